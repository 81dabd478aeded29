/*
 * An image grid column whose cell template, and so each cell it creates, is a
 * DataGridViewProgressCell.
 */
using System.Windows.Forms;

namespace TaskVision.Components
{
    #region DataGridViewProgressColumn
    public class DataGridViewProgressColumn : DataGridViewImageColumn
    {
        public DataGridViewProgressColumn()
        {
            CellTemplate = new DataGridViewProgressCell();
        }
    }
    #endregion
}
