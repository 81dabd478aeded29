/*
 * ChartItem holds one chart entry's label, integer value and colour, together with the angles,
 * points and flags used to draw it. Every property is a plain read and write of its private field,
 * except Color, whose setter also derives HighlightColor. Because of that, a HighlightColor
 * assigned directly is replaced the next time Color is set.
 */
namespace QuameRen.Controls.ChartControl
{
    using System;
    using System.Drawing;

    /// <summary>
    /// One item of the chart: its data, its colours and the geometry used to draw it.
    /// </summary>
    public class ChartItem
    {
        /// <summary>
        /// Values are assigned through the properties, so the Color setter runs and HighlightColor
        /// is already derived when construction ends. The geometry and state members keep their
        /// defaults: empty points, zero floats and false flags.
        /// </summary>
        public ChartItem(string label, int value, Color color)
        {
            this.Label = label;
            this.Value = value;
            this.Color = color;
        }

        public Color Color
        {
            get
            {
                return this.m_Color;
            }
            set
            {
                this.m_Color = value;
                // Each RGB channel is scaled by 1.5, rounded and capped at 255, and alpha is
                // forced to 255, so any transparency in the item's colour is dropped. R=100 gives
                // 150; R=200 gives 300, which is capped to 255. Black stays black, and Math.Round
                // rounds halves to even, so 3 gives 4.
                this.HighlightColor = Color.FromArgb(0xff, Math.Min(0xff, (int) Math.Round(value.R * 1.5f)), Math.Min(0xff, (int) Math.Round(value.G * 1.5f)), Math.Min(0xff, (int) Math.Round(value.B * 1.5f)));
            }
        }

        public Point CenterPoint
        {
            get
            {
                return this.m_CenterPoint;
            }
            set
            {
                this.m_CenterPoint = value;
            }
        }

        public Point ExpandOffset
        {
            get
            {
                return this.m_ExpandOffset;
            }
            set
            {
                this.m_ExpandOffset = value;
            }
        }

        /// <summary>
        /// The public setter allows a custom highlight, but any later Color assignment overwrites
        /// it.
        /// </summary>
        public Color HighlightColor
        {
            get
            {
                return this.m_HighlightColor;
            }
            set
            {
                this.m_HighlightColor = value;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this.m_Expand;
            }
            set
            {
                this.m_Expand = value;
            }
        }

        /// <summary>
        /// This flag is internal, so only code in the same assembly can read or set it.
        /// </summary>
        internal bool IsOver
        {
            get
            {
                return this.m_Over;
            }
            set
            {
                this.m_Over = value;
            }
        }

        public string Label
        {
            get
            {
                return this.m_Label;
            }
            set
            {
                this.m_Label = value;
            }
        }

        /// <summary>
        /// StartPos and SweepSize store any float given. Nothing here checks their range or keeps
        /// them in step with Value.
        /// </summary>
        public float StartPos
        {
            get
            {
                return this.m_StartPos;
            }
            set
            {
                this.m_StartPos = value;
            }
        }

        public float SweepSize
        {
            get
            {
                return this.m_SweepSize;
            }
            set
            {
                this.m_SweepSize = value;
            }
        }

        /// <summary>
        /// Value is not validated, so zero or negative numbers are accepted. Changing it leaves
        /// StartPos and SweepSize as they were.
        /// </summary>
        public int Value
        {
            get
            {
                return this.m_Value;
            }
            set
            {
                this.m_Value = value;
            }
        }

        /// <summary>
        /// m_Color and m_HighlightColor stay matched only when the colour is changed through the
        /// Color property.
        /// </summary>
        private Color m_Color;
        private Point m_CenterPoint;
        private bool m_Expand;
        private Point m_ExpandOffset;
        private Color m_HighlightColor;
        private string m_Label;
        private bool m_Over;
        private float m_StartPos;
        private float m_SweepSize;
        private int m_Value;
    }
}
