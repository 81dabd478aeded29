/*
 * Draws a vertical progress gauge whose fill level is the rounded average of one numeric column of
 * a bound DataTable. Setting DataTable or DataMember, and every ListChanged event from the table's
 * default view, runs DataBind, which recomputes the stored value and invalidates. The Paint
 * handler then draws a hatched shadow, a gradient background bar, a gradient fill rising from the
 * bottom and, if enabled, the value as a percentage. Both the table and the column name must be
 * set before any value is computed, and appearance setters and resizing only invalidate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Data;

namespace QuameRen.Controls.ProgressControl
{
    public class ProgressControl : UserControl
    {
        private IContainer components = null;

        /// <summary>
        /// Margin kept clear on every side of the bar; once either dimension is 20 pixels or less,
        /// only the background is drawn.
        /// </summary>
        private const int BorderSize = 10;
        /// <summary>
        /// Pixels by which the hatched shadow is offset right and down from each bar.
        /// </summary>
        private const int ShadowSize = 3;

        /// <summary>
        /// Average of the bound column, read by painting as a percentage where 100 fills the bar;
        /// only DataBind sets it.
        /// </summary>
        private int m_Value;
        private bool m_ShowPercent;
        private Color m_ProgressBackColor;
        private Color m_ProgressBarColor;

        private DataView m_DataView;
        private string m_DataMember;

        [Browsable(false), Description("Table used for data binding.")]
        public DataTable DataTable
        {
            set
            {
                // Detach from the previous view first so it no longer raises updates into this
                // control.
                if (m_DataView != null)
                    m_DataView.ListChanged -= new ListChangedEventHandler(OnDataChanged);
                // Binds to the table's default view, so its row filter decides which rows count
                // toward the average.
                m_DataView = value.DefaultView;

                m_DataView.ListChanged +=
                    new ListChangedEventHandler(OnDataChanged);

                DataBind();
            }
        }

        [Description("Field in table used for binding."), Browsable(false)]
        public string DataMember
        {
            set
            {
                m_DataMember = value;
                // With an empty name DataBind returns at once and the current value is kept.
                DataBind();
            }
        }

        [Category("Appearance"), DefaultValue("Khaki"), Description("Back color of progress bar.")]
        public Color ProgressBackColor
        {
            get { return m_ProgressBackColor; }

            set
            {
                m_ProgressBackColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue("SteelBlue"), Description("Progress bar color.")]
        public Color ProgressBarColor
        {
            get { return m_ProgressBarColor; }

            set
            {
                m_ProgressBarColor = value;
                Invalidate();
            }
        }

        [Category("Appearance"), DefaultValue(true), Description("Show item percent.")]
        public bool ShowPercent
        {
            get { return m_ShowPercent; }
            set
            {
                m_ShowPercent = value;
                Invalidate();
            }
        }

        public ProgressControl()
        {
            Resize +=
                new EventHandler(ProgressControl_Resize);

            Paint +=
                new PaintEventHandler(ProgressControl_Paint);

            // These match the DefaultValue attributes on the properties.
            m_ShowPercent = true;
            m_ProgressBackColor = Color.Khaki;
            m_ProgressBarColor = Color.SteelBlue;

            m_DataView = null;
            m_DataMember = string.Empty;

            InitializeComponent();

            // Double buffering with all painting in WM_PAINT avoids flicker when every data change
            // or resize repaints.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Unsubscribing lets the view, which may outlive the control, drop its reference
                // to it.
                if (m_DataView != null)
                    m_DataView.ListChanged -= new ListChangedEventHandler(OnDataChanged);
            }

            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.Name = "ProgressControl";
            this.Size = new System.Drawing.Size(112, 112);
        }

        private void ProgressControl_Resize(object sender, System.EventArgs e)
        {
            // The bar's geometry depends on the client size, so any resize repaints the whole
            // control.
            Invalidate();
        }

        private void ProgressControl_Paint(object sender, PaintEventArgs e)
        {
            DrawProgress(e.Graphics);
        }

        private void DrawProgress(Graphics g)
        {
            // This check keeps the bar's width and height positive.
            if (Width <= BorderSize * 2 || Height <= BorderSize * 2)
            {
                g.Clear(BackColor);
                return;
            }

            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // At the default 112 by 112, width is 92, x is round(20 / 2) − 3 = 7, y is 7 and
            // height is 92; with the shadow the bar spans x 7 to 102.
            int width = (Width - BorderSize * 2);

            Rectangle rect = new Rectangle
            (
                (Convert.ToInt32(Math.Round((Width - width) / 2d)) - ShadowSize),
                (BorderSize - ShadowSize),
                width,
                (Height - BorderSize * 2)
            );

            DrawBar
            (
                g,
                rect.Left,
                rect.Top,
                rect.Width,
                rect.Height,
                m_ProgressBackColor
            );

            if (m_Value > 0)
            {
                // The fill height is a share of the inner rectangle. With a height of 92 and a
                // value of 50, it gives 46 pixels, drawn upward from the bottom; a small value on a
                // short bar still gets one pixel, since the gradient needs a height.
                int fillHeight = Math.Max(1, Convert.ToInt32(Math.Round(rect.Height * m_Value / 100d)));

                DrawBar
                (
                    g,
                    rect.Left,
                    (rect.Bottom - fillHeight),
                    rect.Width,
                    fillHeight,
                    m_ProgressBarColor
                );

                if (m_ShowPercent)
                    DrawPercent
                    (
                        g,
                        rect.Left,
                        (rect.Bottom - fillHeight),
                        rect.Width,
                        fillHeight
                    );
            }
        }

        private void DrawBar(Graphics g, int x, int y, int width, int height, Color color)
        {
            HatchBrush hatchBrush = new HatchBrush(HatchStyle.Percent50, color);

            // Hatched copies are painted from offset 3 down to 0, so the gradient at offset 0
            // leaves a 3-pixel hatched strip to the right and below that reads as a shadow.
            for (int i = ShadowSize; i >= 0; i--)
                g.FillRectangle(hatchBrush, (x + i), (y + i), width, height);

            Rectangle rect = new Rectangle(x, y, width, height);

            LinearGradientBrush gradientBrush =
                new LinearGradientBrush(
                    rect, color, GetHighlightColor(color), LinearGradientMode.Horizontal);

            g.FillRectangle(gradientBrush, x, y, width, height);
            gradientBrush.Dispose();
            hatchBrush.Dispose();
        }

        private void DrawPercent(Graphics g, int x, int y, int width, int height)
        {
            string text = m_Value.ToString() + "%";
            // MeasureString returns a SizeF that ToSize truncates; the text is centered on the
            // filled segment, not on the whole bar.
            Size size = g.MeasureString(text, this.Font).ToSize();

            using (SolidBrush brush = new SolidBrush(ForeColor))
                g.DrawString
                (
                    text,
                    Font,
                    brush,
                    (float)(x + ((width - size.Width) / 2d)),
                    (float)(y + ((height - size.Height) / 2d))
                );
        }

        private Color GetHighlightColor(Color color)
        {
            // Each channel is scaled by 1.5 and capped at 255, with alpha forced opaque: SteelBlue
            // (70, 130, 180) becomes (105, 195, 255) and Khaki (240, 230, 140) becomes (255, 255,
            // 210).
            return Color.FromArgb
                (
                    255,
                    Math.Min(255, (int)Math.Round(color.R * 1.5f)),
                    Math.Min(255, (int)Math.Round(color.G * 1.5f)),
                    Math.Min(255, (int)Math.Round(color.B * 1.5f))
                );
        }

        /// <summary>
        /// Any change to the view, such as an added, deleted or edited row, triggers a full
        /// recount.
        /// </summary>
        private void OnDataChanged(object sender, ListChangedEventArgs args)
        {
            DataBind();
        }

        private void DataBind()
        {
            if (m_DataView == null || m_DataMember.Length == 0)
                return;

            // Reset first so any failure below leaves the value at zero.
            m_Value = 0;

            try
            {
                int sum = 0;

                foreach (DataRowView view in m_DataView)
                    sum = checked(sum + Convert.ToInt32(view[m_DataMember]));

                // Values 40, 55 and 60 sum to 155, and 155 / 3 rounds to 52. An empty view gives 0
                // / 0, which is NaN; the checked cast throws, so the value stays 0.
                m_Value = checked((int)Math.Round((double)sum / m_DataView.Count));
            }
            catch (Exception)
            {
            }

            // Runs even after a failure, so the reset to zero gets drawn.
            Invalidate();
        }
    }
}
