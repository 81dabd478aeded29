/*
 * Paints its whole background with a gradient between two colors in one direction, white to white
 * and vertical by default, and repaints when any of the three settings changes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TaskVision.Components
{
    /// <summary>
    /// A panel painted with a linear gradient from FirstColor to SecondColor.
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color m_FirstColor = Color.White;
        private Color m_SecondColor = Color.White;
        private LinearGradientMode m_GradientMode = LinearGradientMode.Vertical;

        public GradientPanel()
        {
            // ResizeRedraw repaints on every resize, since the gradient is stretched over the full
            // client area.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color FirstColor
        {
            get { return m_FirstColor; }
            // Each setter invalidates so the change shows at once.
            set { m_FirstColor = value; Invalidate(); }
        }

        public Color SecondColor
        {
            get { return m_SecondColor; }
            set { m_SecondColor = value; Invalidate(); }
        }

        public LinearGradientMode GradientMode
        {
            get { return m_GradientMode; }
            set { m_GradientMode = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // A zero-sized client area is skipped, since a gradient brush cannot be built over an
            // empty rectangle.
            if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
                return;
            // The base background is not painted; the gradient covers the whole area.
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, m_FirstColor, m_SecondColor, m_GradientMode))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
