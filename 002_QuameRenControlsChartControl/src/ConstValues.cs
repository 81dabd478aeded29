namespace QuameRen.Controls.ChartControl
{
    internal class ConstValues
    {
        // How far an expanded item is moved out of its place, in pixels.
        public const int ExpandSize = 10;
    }
}
