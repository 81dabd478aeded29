using System;
using System.Windows.Forms;

namespace QuameRen.Controls.ChartControl
{
    public delegate void ClickItemEventHandler(object sender, ClickItemEventArgs e);

	/// <summary>
	/// Carries the index of the clicked item to ClickItemEventHandler listeners.
	/// </summary>
	public class ClickItemEventArgs : System.EventArgs
	{
		private int m_SelItem; 

        public ClickItemEventArgs(int item) => this.SelectedItem = item;

        public int SelectedItem
        {
            get
            {
                return m_SelItem;
            }
            set
            {
                m_SelItem = value;
            }
        }
	}
}
