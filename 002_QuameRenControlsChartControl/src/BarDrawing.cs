/*
 * Draws the chart as one vertical stacked bar. LayoutItems gives each item a band of the height in
 * proportion to its share of the total, stacking bands upward. DrawShape then fills each band
 * measured from the bottom edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuameRen.Controls.ChartControl
{
    internal class BarDrawing : ChartDrawing
	{
		public BarDrawing(CustomChart parent)  : base(parent)
		{
		}

		public override void LayoutItems(Rectangle rc)
		{
			if ( rc.Width <= 1 || rc.Height <= 1 )
				return;
			float pos = 0;
			foreach (ChartItem item in m_Parent.List)
			{
				item.StartPos = pos;
				// With Value 25, TotalValue 100 and height 200, SweepSize is 50.
				item.SweepSize = Convert.ToSingle(item.Value * rc.Height) / Convert.ToSingle(m_Parent.TotalValue);
				item.ExpandOffset = new Point(ConstValues.ExpandSize, 0);
				// Screen y grows downward, so the band's midpoint is subtracted from the height.
				item.CenterPoint = new Point(Convert.ToInt32(Math.Round(rc.Width / 2.0)), rc.Height - Convert.ToInt32(Math.Round(item.StartPos + item.SweepSize / 2)));
				pos += item.SweepSize;
			}
		}

		public override void DrawShape(Graphics g, Brush br, Rectangle rc, ChartItem item)
		{
			if ( rc.Width <= 1 || rc.Height <= 1 )
				return;
			g.FillRectangle(br, rc.Left, rc.Bottom - Convert.ToInt32(Math.Round(item.StartPos)) - Convert.ToInt32(Math.Round(item.SweepSize)), rc.Width, Convert.ToInt32(Math.Round(item.SweepSize)));
		}

		public override void DrawEmptyChart(Graphics g, Rectangle rc)
		{
			if ( rc.Width <= 1 || rc.Height <= 1 )
				return;
			using (Pen pen = new Pen(Color.DarkGray))
				g.DrawRectangle(pen, rc);
		}

	}
}
