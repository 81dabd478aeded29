/*
 * Stores an int and paints it as a filled bar inside the cell, with the percentage centered on it,
 * instead of an image. Formatting yields null, so the base image cell has nothing to show. Paint
 * draws the background and borders through the base class while leaving out its content, then adds
 * the bar on top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TaskVision.Components
{
    /// <summary>
    /// A cell that draws its whole-number value (0 to 100) as a progress bar with its percentage.
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewImageCell
    {
        public DataGridViewProgressCell()
        {
            ValueType = typeof(int);
        }

        // A new row starts at 0 rather than with the image cell's blank picture.
        public override object DefaultNewRowValue
        {
            get { return 0; }
        }

        // The value is drawn by Paint rather than shown as an image.
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return null;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Null and DBNull count as 0, and other values are clamped, so 150 draws as 100% and
            // -5 as 0%.
            int percent = value == null || value == DBNull.Value ? 0 : Math.Max(0, Math.Min(100, Convert.ToInt32(value)));
            // With ContentForeground removed, the base paints background, selection and borders
            // but not its image.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);

            // A two-pixel inset on each side; a cell 4 pixels or less across in either direction
            // gets no bar.
            Rectangle bar = new Rectangle(cellBounds.X + 2, cellBounds.Y + 2, cellBounds.Width - 4, cellBounds.Height - 4);
            if (bar.Width <= 0 || bar.Height <= 0)
                return;
            using (Brush fill = new SolidBrush(Color.SteelBlue))
                graphics.FillRectangle(fill, bar.X, bar.Y, bar.Width * percent / 100, bar.Height);
            graphics.DrawRectangle(Pens.DarkGray, bar);
            using (StringFormat format = new StringFormat())
            using (Brush text = new SolidBrush(cellStyle.ForeColor))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                // Falls back to the default control font when the style has none.
                graphics.DrawString(percent + "%", cellStyle.Font ?? Control.DefaultFont, text, bar, format);
            }
        }
    }
}
