/*
 * Carries the index of a clicked chart item to handlers of the click event.
 */
using System;
using System.Windows.Forms;

namespace QuameRen.Controls.ChartControl
{
    public delegate void ClickItemEventHandler(object sender, ClickItemEventArgs e);

	public class ClickItemEventArgs : EventArgs
	{
		private int m_SelectedItem;

        /// <summary>
        /// Stores the index through the property setter, which has no range check.
        /// </summary>
        public ClickItemEventArgs(int item) => this.SelectedItem = item;

        public int SelectedItem
        {
            get
            {
                return m_SelectedItem;
            }
            set
            {
                m_SelectedItem = value;
            }
        }
	}
}
