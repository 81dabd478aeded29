using System;
using System.Drawing;

namespace QuameRen.Controls.ChartControl
{
    /// <summary>
    /// The shape a CustomChart draws its items in; it keeps the chart it draws for.
    /// </summary>
    internal abstract class ChartDrawing
    {
        protected CustomChart m_Parent;

        protected ChartDrawing(CustomChart parent)
        {
            m_Parent = parent;
        }

        // Works out each item's StartPos, SweepSize, ExpandOffset and CenterPoint inside rc.
        public abstract void LayoutItems(Rectangle rc);

        public abstract void DrawShape(Graphics g, Brush br, Rectangle rc, ChartItem item);

        public abstract void DrawEmptyChart(Graphics g, Rectangle rc);
    }
}
