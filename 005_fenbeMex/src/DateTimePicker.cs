/*
 * Wraps the Windows Forms date picker so that its native window can use right-to-left layout. The
 * Mirrored flag, which the constructor sets to true, decides whether CreateParams adds the layout
 * bit to the extended window style.
 */
using System;
using System.Windows.Forms;

namespace fenbeMex
{
    public class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
        #region Constructor

        public DateTimePicker()
        {
            // Starts mirrored, the default that the Mirrored attribute declares.
            this.Mirrored = true;
        }

        #endregion

        #region Private & Protected Methods

        /// <summary>
        /// Extended window style bit that mirrors the window's layout. It is OR-ed into ExStyle
        /// only while the control is mirrored.
        /// </summary>
        private const int WS_EX_LAYOUTRTL = 0x400000;

        #endregion

        #region Properties

        private bool _mirrored = false;
        [System.ComponentModel.Category("Appearance"),
        System.ComponentModel.Description("Change to the right-to-left layout."),
        System.ComponentModel.Localizable(true),
        System.ComponentModel.DefaultValue(true),
        System.ComponentModel.Browsable(true)]
        public bool Mirrored
        {
            get
            {
                return _mirrored;
            }
            set
            {
                // Only a real change notifies, so assigning the same value again does nothing. The
                // constructor's assignment does notify, because the field starts false.
                if (_mirrored != value)
                {
                    _mirrored = value;
                    this.OnRightToLeftChanged(EventArgs.Empty);
                }
            }
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                if (_mirrored)
                {
                    CreateParams cp = base.CreateParams;
                    // Adds the layout bit on top of the extended styles the base control already
                    // requests, keeping them intact.
                    cp.ExStyle |= WS_EX_LAYOUTRTL;
                    return cp;
                }
                return base.CreateParams;
            }
        }

        #endregion
    }
}
