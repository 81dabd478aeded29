/*
 * Holds a list of chart items and both paints and hit-tests them through one ChartDrawing, which
 * starts as a BarDrawing. Painting and hit-testing each shrink the client area by ExpandSize and
 * ask the drawing to lay out every item in it. Each then shifts an expanded item's band by its
 * ExpandOffset, so both see the same positions. Mouse moves update each item's IsOver flag and
 * repaint only when a flag changed, and a click raises ItemClick with the index ItemAt finds. When
 * the values add up to zero, painting draws the empty chart and hit-testing finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuameRen.Controls.ChartControl
{
    /// <summary>
    /// The chart control: lays out and paints its items through its drawing, highlights the item
    /// under the mouse and reports the clicked item's index.
    /// </summary>
    public class CustomChart : Control
    {
        /// <summary>
        /// Items in display order; an index in this list is what ItemAt returns and ItemClick
        /// reports. Callers change it through List directly, and changing it does not repaint by
        /// itself.
        /// </summary>
        private List<ChartItem> m_List = new List<ChartItem>();
        private ChartDrawing m_Drawing;

        public event ClickItemEventHandler ItemClick;

        public CustomChart()
        {
            // Bars are the shape unless the drawing is replaced; the drawing keeps this chart as
            // its parent.
            m_Drawing = new BarDrawing(this);
            // Double buffering with all painting in WM_PAINT avoids flicker while OnPaint clears
            // and redraws every item. ResizeRedraw repaints the whole control on a size change,
            // since the layout depends on the client size.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public List<ChartItem> List
        {
            get { return m_List; }
        }

        public int TotalValue
        {
            get
            {
                // Recomputed on each read; an empty list gives zero, which tells painting and
                // hit-testing that there is nothing to lay out.
                int total = 0;
                foreach (ChartItem item in m_List)
                    total += item.Value;
                return total;
            }
        }

        // The area the items are laid out in, leaving room for an expanded item.
        private Rectangle ChartRectangle
        {
            get
            {
                Rectangle rc = ClientRectangle;
                // Example: a 200 x 100 client area becomes 180 x 80 at (10, 10), so an item moved
                // out by up to 10 pixels still fits inside the control.
                rc.Inflate(-ConstValues.ExpandSize, -ConstValues.ExpandSize);
                return rc;
            }
        }

        // The item's band in the chart area, moved by its offset when it is expanded.
        private Rectangle ItemBounds(Rectangle rc, ChartItem item)
        {
            if (item.IsExpanded)
                rc.Offset(item.ExpandOffset);
            return rc;
        }

        /// <summary>
        /// The index of the item at the point, or -1.
        /// </summary>
        public int ItemAt(Point pt)
        {
            Rectangle rc = ChartRectangle;
            if (TotalValue == 0)
                return -1;
            // Layout is redone here rather than reused from the last paint, so StartPos and
            // SweepSize match the current size and items.
            m_Drawing.LayoutItems(rc);
            // The first item whose range holds the point wins, so overlapping items resolve to the
            // lower index.
            for (int i = 0; i < m_List.Count; i++)
            {
                Rectangle bounds = ItemBounds(rc, m_List[i]);
                // Positions run upward from the band's bottom: with Bottom 90, StartPos 20 and
                // SweepSize 30, top is 40 and the item covers y from 40 up to but not including
                // 70.
                float top = bounds.Bottom - m_List[i].StartPos - m_List[i].SweepSize;
                if (pt.X >= bounds.Left && pt.X < bounds.Right && pt.Y >= top && pt.Y < top + m_List[i].SweepSize)
                    return i;
            }
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rc = ChartRectangle;
            e.Graphics.Clear(BackColor);
            if (TotalValue == 0)
                m_Drawing.DrawEmptyChart(e.Graphics, rc);
            else
            {
                m_Drawing.LayoutItems(rc);
                foreach (ChartItem item in m_List)
                {
                    Rectangle bounds = ItemBounds(rc, item);
                    // One brush per item, disposed right after its shape is drawn; the hovered
                    // item uses its highlight color.
                    using (Brush br = new SolidBrush(item.IsOver ? item.HighlightColor : item.Color))
                        m_Drawing.DrawShape(e.Graphics, br, bounds, item);
                }
                // Labels are drawn in a second pass after all shapes, so no shape covers another
                // item's label; each is centered on its CenterPoint, measured from its band's
                // corner.
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                using (Brush text = new SolidBrush(ForeColor))
                    foreach (ChartItem item in m_List)
                    {
                        Rectangle bounds = ItemBounds(rc, item);
                        e.Graphics.DrawString(item.Label, Font, text, bounds.Left + item.CenterPoint.X, bounds.Top + item.CenterPoint.Y, format);
                    }
            }
            base.OnPaint(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            int over = ItemAt(e.Location);
            // Only items whose IsOver flag actually changes cause a repaint, so moving within one
            // item does not redraw the control.
            bool changed = false;
            for (int i = 0; i < m_List.Count; i++)
                if (m_List[i].IsOver != (i == over))
                {
                    m_List[i].IsOver = i == over;
                    changed = true;
                }
            if (changed)
                Invalidate();
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving the control clears every highlight and always repaints.
            foreach (ChartItem item in m_List)
                item.IsOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            int index = ItemAt(e.Location);
            // -1 means no item was hit; the event fires only for a hit and only when it has a
            // subscriber.
            if (index >= 0 && ItemClick != null)
                ItemClick(this, new ClickItemEventArgs(index));
            base.OnMouseClick(e);
        }
    }
}
