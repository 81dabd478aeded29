using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace fenbeMex
{
    public class ShadowPanel : System.Windows.Forms.Panel 
    {
        //SHADOW BITMAP OF EACH CONTROL
        private Hashtable m_controlBitmaps;

        //THE COLOR OF THE SHADOW
        private Color m_color;
        
        /// <summary>
        /// Alpha added per shadow ring, worked out again on each shadow bitmap.
        /// </summary>
        private short m_nAlphaDifference;

        //THICK OF THE SHADOW
        protected byte m_nShadowWidth;

        //CONSTRUCTOR
        public ShadowPanel()
        {
            m_controlBitmaps = new Hashtable();
            SetDefaultValues();
        }

        //SET SOME INITIAL VALUES
        private void SetDefaultValues()
        {
            //THICK OF THE SHADOW
            this.m_nShadowWidth = 3;

            this.BackColor = Color.Transparent;

            this.m_color = Color.DimGray;

            this.Font = new Font("Arial", 10f, FontStyle.Regular);
        }

        //BIND BITMAP FROM THE CONTROL, WE SAVE BITMAPS TO HUGE AN INCREASE PERFORMANCES
        private void SetControlShadowBitmap(Control control) 
        {
            Bitmap bitmap = CalculateControlShadow(control);
            Bitmap old = (Bitmap)m_controlBitmaps[control];
            m_controlBitmaps[control] = bitmap;
            if (old != null)
                old.Dispose();
        }
        
        //PAINT THE SHADOWS
        private Bitmap CalculateControlShadow(Control control) 
        {
            Color beginColor;
            Pen pen;
            SolidBrush brush;
            // Splits full opacity across the rings; a width of 3 gives 85 per step, so the rings
            // reach 85, 170 and 255. A width of zero gives zero and no rings.
            m_nAlphaDifference = m_nShadowWidth > 0 ? (short)(255 / (short)m_nShadowWidth) : (short)0;

            //NEW BLANK BITMAP
            Bitmap bitmap = new Bitmap(control.Width + m_nShadowWidth, control.Height + m_nShadowWidth);

            //CREATE A GRAPHIC FROM MY BITMAP
            Graphics graphics = Graphics.FromImage(bitmap);

            //WITHOUT REGION
            if (control.Region == null)
            {
                //TRANSPARENT FIRST PIXEL
                beginColor = Color.FromArgb(0, this.m_color);

                pen = new Pen(Color.Empty);
                //DRAW N RECTANGLES AROUND THE CONTROL
                for (int i = 0; i <= m_nShadowWidth - 1; i++)
                {
                    // The alpha climbs step by step, so ring i ends up at (i + 1) times the
                    // difference and never goes over 255.
                    beginColor = Color.FromArgb(beginColor.A + m_nAlphaDifference, beginColor);

                    //TRANSPARENT PIXEL
                    pen.Color = beginColor;

                    //DRAW A RECTANGLE
                    graphics.DrawRectangle(pen, m_nShadowWidth + i, m_nShadowWidth + i, control.Width - 2 * i - 1, control.Height - 2 * i - 1);
                }
                pen.Dispose();
            }
            else
            {
                //WITH A REGION

                //TRANSPARENT BRUSH
                beginColor = Color.FromArgb(0, m_color);
                brush = new SolidBrush(Color.Empty);

                //MOVE REGION
                Region newRegion = (Region)control.Region.Clone();
                // The region starts one pixel past the full shadow offset because the loop moves
                // it back one pixel before every fill.
                newRegion.Translate(m_nShadowWidth + 1, m_nShadowWidth + 1);

                //FILL N REGION AROUND THE CONTROL
                for (int i = 0; i <= m_nShadowWidth - 1; i++)
                {
                    // Keeps the RGB of the shadow color and changes only the alpha.
                    beginColor = Color.FromArgb(beginColor.A + m_nAlphaDifference, m_color);
                    brush.Color = beginColor;

                    //MOVE REGION BACK BY ONE PIXEL
                    newRegion.Translate(-1, -1);

                    //FILL REGION
                    graphics.FillRegion(brush, newRegion);
                }
                brush.Dispose();
                newRegion.Dispose();
            }
            graphics.Dispose();
            return bitmap;
        }

        //PRESSED CHANGED
        void OnPressedChanged(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            // Pressed children move down-right by the shadow width, and OnPaint then skips their
            // shadow, so they look pushed into it. Moving them back relies on the width being the
            // same as when they were pressed.
            if (((IPressable)control).bPressed) 
                control.Location = new Point(control.Location.X + m_nShadowWidth, control.Location.Y + m_nShadowWidth);
            else 
                control.Location = new Point(control.Location.X - m_nShadowWidth, control.Location.Y - m_nShadowWidth);
        }

        //CONTROL ADDED
        protected override void OnControlAdded(ControlEventArgs e) 
        {
            //IF THE CONTROL IMPLEMENTS THE INTERFACE IPRESSABLE THEN WE HAVE TO SUBSCRIBE THE EVENT PRESSED
            if (e.Control is IPressable)
                (e.Control as IPressable).ePressedChanged += new EventHandler(OnPressedChanged);

            // A cached shadow is sized to the control, so a size change has to rebuild it.
            e.Control.SizeChanged += new EventHandler(OnControlSizeChanged);
            e.Control.VisibleChanged += new EventHandler(OnVisibleChanged);

            //BASE ON CONTROL ADDED
            base.OnControlAdded(e);
        }

        //CONTROL REMOVED: UNDO WHAT OnControlAdded SUBSCRIBED AND DROP ITS SHADOW
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            if (e.Control is IPressable)
                (e.Control as IPressable).ePressedChanged -= new EventHandler(OnPressedChanged);
            e.Control.SizeChanged -= new EventHandler(OnControlSizeChanged);
            e.Control.VisibleChanged -= new EventHandler(OnVisibleChanged);
            Bitmap bitmap = (Bitmap)m_controlBitmaps[e.Control];
            if (bitmap != null)
                bitmap.Dispose();
            m_controlBitmaps.Remove(e.Control);
            base.OnControlRemoved(e);
        }

        //DISPOSE THE CACHED SHADOWS; THE NEXT PAINT BUILDS THEM AGAIN
        private void ClearShadowBitmaps()
        {
            foreach (Bitmap bitmap in m_controlBitmaps.Values)
                bitmap.Dispose();
            m_controlBitmaps.Clear();
            Invalidate();
        }

        //WHEN A CONTROL CHANGES SIZE THEN EVENT CALLS FOR RECREATE THE BITMAP OF SHADOW
        private void OnControlSizeChanged (object sender, EventArgs e) 
        {
            SetControlShadowBitmap ( (Control)sender );
        }
        
        protected virtual void OnLoad()
        {
        }

        protected override void InitLayout()
        {
            base.InitLayout();
            OnLoad();
        }

        //WHEN THE USER RESIZES THE FORM THEN INVALIDATE() FOR REPAINT
        protected override void OnSizeChanged(EventArgs e)
        {
            // The panel may now show a different area, so the shadows are repainted.
            base.Invalidate();
            base.OnSizeChanged(e);
        }

        protected virtual void OnVisibleChanged(Object sender, EventArgs e) {
            // Visibility decides whether a shadow is drawn, so the panel is repainted.
            base.Invalidate();
        }
	    	
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap;

            foreach (Control control in this.Controls)
            {
                // The cache is keyed by the control itself and is filled lazily on the first
                // paint.
                bitmap = (Bitmap)m_controlBitmaps[control];

                //IF THE BITMAP DON'T EXIST YEST THEN CREATE IT AND RETRIEVE AGAIN
                if (bitmap == null)
                {				
                    SetControlShadowBitmap(control);
                    bitmap = (Bitmap)m_controlBitmaps[control];
                }

                //RENDER THE BITMAP
                if (control.Visible)
                {
                    // A pressed pressable control is drawn without a shadow.
                    if (!(control is IPressable) || !(control as IPressable).bPressed)
                    {
                        // Drawn at the control's own top-left, so the ShadowWidth offset built
                        // into the bitmap puts the shadow down-right of it.
                        e.Graphics.DrawImage(bitmap, control.Bounds.Left, control.Bounds.Top);
                    }
                }
            }
            //BASE ON PAINT
            base.OnPaint(e);
        }

        [
        System.ComponentModel.Category("Shadow"),
        System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.Repaint ),
        System.ComponentModel.Description("The shadow color next to the control.")
        ]
        public Color ShadowColor
        {
            get { return m_color; }
            // The cached bitmaps have the old color, so they are built again on the next paint.
            set { m_color = value; ClearShadowBitmaps(); }
        }

        [
        System.ComponentModel.Category("Shadow"),
        System.ComponentModel.RefreshProperties( System.ComponentModel.RefreshProperties.Repaint ),
        System.ComponentModel.Description("The width of the shadow.")
        ]
        public byte ShadowWidth
        {
            get { return m_nShadowWidth; }
            // The cached bitmaps are built again on the next paint, and pressed controls move to
            // the new width so that releasing them moves them back by as much.
            set
            {
                foreach (Control control in Controls)
                    if (control is IPressable && (control as IPressable).bPressed)
                        control.Location = new Point(control.Location.X + value - m_nShadowWidth, control.Location.Y + value - m_nShadowWidth);
                m_nShadowWidth = value;
                ClearShadowBitmaps();
            }
        }
    }
}
