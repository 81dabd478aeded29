using System;

namespace fenbeMex
{
    /// <summary>
    /// A control that can be pressed into its ShadowPanel's shadow; ShadowPanel listens to
    /// ePressedChanged and reads bPressed.
    /// </summary>
    public interface IPressable
    {
        bool bPressed { get; }

        event EventHandler ePressedChanged;
    }
}
