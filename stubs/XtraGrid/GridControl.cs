// A stand-in for DevExpress XtraGrid's GridControl: a Windows Forms control that shows its
// GridView's rows in a DataGridView, under a group panel and above a footer, and hands the
// user's clicks, selection and edits back to the view.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = -999999;

        private GridView m_MainView;
        private object m_DataSource;
        private StyleCollection m_Styles = new StyleCollection();
        private DataGridView m_Grid = new DataGridView();
        private Label m_GroupPanel = new Label();
        private Label m_Footer = new Label();
        private bool m_Showing;

        public PersistentRepository EditorsRepository;

        public GridControl()
        {
            // Not a container: Mono would have a container take the focus back to the DataGridView
            // when its cell editor closes, even as the page moves the focus to another control.
            SetStyle(ControlStyles.Selectable, false);
            m_Grid.Dock = DockStyle.Fill;
            m_Grid.AllowUserToAddRows = m_Grid.AllowUserToDeleteRows = false;
            m_Grid.RowHeadersVisible = false;
            m_Grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_Grid.MultiSelect = true;
            m_Grid.BackgroundColor = SystemColors.Window;
            m_Grid.SelectionChanged += new EventHandler(Grid_SelectionChanged);
            m_Grid.CellContentClick += new DataGridViewCellEventHandler(Grid_CellContentClick);
            m_Grid.CellValueChanged += new DataGridViewCellEventHandler(Grid_CellValueChanged);
            m_Grid.CellDoubleClick += new DataGridViewCellEventHandler(Grid_CellDoubleClick);
            m_Grid.ControlRemoved += new ControlEventHandler(Grid_ControlRemoved);
            m_Grid.RowPostPaint += new DataGridViewRowPostPaintEventHandler(Grid_RowPostPaint);
            m_Grid.MouseDown += delegate(object sender, MouseEventArgs e) { if (m_MainView != null) m_MainView.RaiseMouseDown(ToGrid(e)); };
            m_Grid.MouseMove += delegate(object sender, MouseEventArgs e) { if (m_MainView != null) m_MainView.RaiseMouseMove(ToGrid(e)); };
            m_Grid.MouseUp += delegate(object sender, MouseEventArgs e)
            {
                if (m_MainView != null)
                    m_MainView.RaiseMouseUp(ToGrid(e));
                OnMouseUp(ToGrid(e));
            };
            m_Grid.MouseClick += delegate(object sender, MouseEventArgs e) { OnClick(e); OnMouseClick(ToGrid(e)); };
            m_Grid.MouseDoubleClick += delegate(object sender, MouseEventArgs e)
            {
                // A double click on a group row only opens or closes it (Grid_CellDoubleClick).
                if (m_MainView != null && m_MainView.IsGroupRow(CalcHitInfo(ToGrid(e).Location).RowHandle))
                    return;
                if (m_MainView != null)
                    m_MainView.RaiseDoubleClick(e);
                OnDoubleClick(e);
                OnMouseDoubleClick(ToGrid(e));
            };
            m_Grid.KeyUp += delegate(object sender, KeyEventArgs e) { OnKeyUp(e); };
            m_Grid.KeyDown += delegate(object sender, KeyEventArgs e) { OnKeyDown(e); };

            m_GroupPanel.Dock = DockStyle.Top;
            m_GroupPanel.Height = 24;
            m_GroupPanel.TextAlign = ContentAlignment.MiddleRight;
            m_GroupPanel.BackColor = Color.FromArgb(85, 116, 205);
            m_GroupPanel.ForeColor = Color.White;
            m_Footer.Dock = DockStyle.Bottom;
            m_Footer.Height = 20;
            m_Footer.TextAlign = ContentAlignment.MiddleRight;
            m_Footer.Visible = false;
            Controls.Add(m_Grid);
            Controls.Add(m_GroupPanel);
            Controls.Add(m_Footer);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public GridView MainView
        {
            get { return m_MainView; }
            set
            {
                m_MainView = value;
                m_MainView.GridControl = this;
                m_MainView.SetDataSource(m_DataSource);
            }
        }

        /// <summary>
        /// The DataTable, DataView or DataRow array the grid shows, as it was given.
        /// </summary>
        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                if (m_MainView != null)
                    m_MainView.SetDataSource(value);
            }
        }

        public StyleCollection Styles
        {
            get { return m_Styles; }
        }

        public void BeginUpdate()
        {
            m_MainView.BeginUpdate();
        }

        public void EndUpdate()
        {
            m_MainView.EndUpdate();
        }

        /// <summary>
        /// Shows the data source's rows again, with their changed values.
        /// </summary>
        public void RefreshDataSource()
        {
            if (m_MainView != null)
                m_MainView.LayoutChanged();
        }

        public override void Refresh()
        {
            RefreshDataSource();
            base.Refresh();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            m_Grid.RightToLeft = RightToLeft;
            base.OnRightToLeftChanged(e);
        }

        private MouseEventArgs ToGrid(MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + m_Grid.Left, e.Y + m_Grid.Top, e.Delta);
        }

        private ViewStyle Style(string name)
        {
            return m_Styles[name];
        }

        #region Showing the view's rows

        /// <summary>
        /// Fills the DataGridView with the view's shown columns and rows.
        /// </summary>
        internal void ShowRows()
        {
            GridView view = m_MainView;
            m_Showing = true;
            m_GroupPanel.Text = view.GroupedColumnCount > 0 ? string.Join(" > ", Enumerable.Range(0, view.GroupedColumnCount).Select(i => view.GetGroupColumn(i).Caption).ToArray()) : view.GroupPanelText;
            List<GridColumn> columns = view.VisibleColumns;
            m_Grid.Rows.Clear();
            m_Grid.Columns.Clear();
            foreach (GridColumn column in columns)
            {
                RepositoryItemCheckEdit check = column.ColumnEdit as RepositoryItemCheckEdit;
                DataGridViewColumn gridColumn;
                if (check != null)
                    gridColumn = new DataGridViewCheckBoxColumn();
                else
                    gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.HeaderText = column.Caption;
                gridColumn.Width = Math.Max(column.Width, 20);
                gridColumn.ReadOnly = (column.Options & ColumnOptions.ReadOnly) != 0;
                gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                gridColumn.Tag = column;
                m_Grid.Columns.Add(gridColumn);
            }
            ViewStyle header = Style("HeaderPanel");
            if (header != null)
                m_Grid.ColumnHeadersDefaultCellStyle.ForeColor = header.ForeColor;
            ApplyStyle(m_Grid.DefaultCellStyle, Style("Row"));
            ApplyStyle(m_Grid.AlternatingRowsDefaultCellStyle, Style("OddRow"));

            for (int i = 0; i < view.RowCount && columns.Count > 0; i++)
            {
                int handle = view.GetVisibleRowHandle(i);
                DataGridViewRow row = new DataGridViewRow();
                row.CreateCells(m_Grid);
                row.Tag = handle;
                if (view.IsGroupRow(handle))
                {
                    // The group's caption is drawn across the row (Grid_RowPostPaint).
                    row.DefaultCellStyle.Font = new Font(m_Grid.Font, FontStyle.Bold);
                    ApplyStyle(row.DefaultCellStyle, Style("GroupRow"));
                    row.ReadOnly = true;
                }
                else
                {
                    for (int c = 0; c < columns.Count; c++)
                    {
                        RepositoryItemCheckEdit check = columns[c].ColumnEdit as RepositoryItemCheckEdit;
                        if (check != null)
                            row.Cells[c].Value = Equals(view.GetRowCellValue(handle, columns[c]), check.Properties.ValueChecked);
                        else
                            row.Cells[c].Value = view.GetRowCellDisplayText(handle, columns[c]);
                        ApplyStyle(row.Cells[c].Style, view.CellStyle(handle, columns[c]));
                    }
                }
                m_Grid.Rows.Add(row);
            }
            m_Footer.Text = string.Join("   ", columns.Select(c => view.FooterText(c)).Where(t => t != "").ToArray());
            m_Footer.Visible = view.FooterRowCount > 0;
            m_Showing = false;
            ShowSelection();
        }

        private static void ApplyStyle(DataGridViewCellStyle cellStyle, ViewStyle style)
        {
            if (style == null)
                return;
            cellStyle.BackColor = style.BackColor;
            cellStyle.ForeColor = style.ForeColor;
        }

        internal void ShowSelection()
        {
            m_Showing = true;
            foreach (DataGridViewRow row in m_Grid.Rows)
            {
                row.Selected = m_MainView.IsRowSelected((int)row.Tag);
                if ((int)row.Tag == m_MainView.FocusedRowHandle && row.Cells.Count > 0 && m_Grid.CurrentCell == null)
                    m_Grid.CurrentCell = row.Cells[0];
            }
            m_Showing = false;
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            if (m_Showing)
                return;
            int focused = m_Grid.CurrentRow == null ? InvalidRowHandle : (int)m_Grid.CurrentRow.Tag;
            m_MainView.SetSelection(m_Grid.SelectedRows.Cast<DataGridViewRow>().Select(r => (int)r.Tag), focused);
        }

        // A click on a check box writes it to the row at once: Mono's check box cell changes its
        // edited value without marking the cell dirty, so only the click tells of it.
        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (m_Grid.CurrentCell is DataGridViewCheckBoxCell)
                m_Grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_Showing || e.RowIndex < 0)
                return;
            int handle = (int)m_Grid.Rows[e.RowIndex].Tag;
            GridColumn column = (GridColumn)m_Grid.Columns[e.ColumnIndex].Tag;
            object value = m_Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            RepositoryItemCheckEdit check = column.ColumnEdit as RepositoryItemCheckEdit;
            if (check != null)
                value = Equals(value, true) ? check.Properties.ValueChecked : check.Properties.ValueUnchecked;
            BeginInvoke(new MethodInvoker(delegate { m_MainView.SetRowCellValue(handle, column, value); }));
        }

        // Under Mono a cell editor that closes with the focus (Escape, or rows shown again) takes
        // it with it, and no control of the form gets it back; it goes back to the grid. An
        // editor that closes as the focus moves elsewhere is no longer the active control.
        private void Grid_ControlRemoved(object sender, ControlEventArgs e)
        {
            IContainerControl container = m_Grid.GetContainerControl();
            if (e.Control.Focused && container != null && container.ActiveControl == e.Control)
                m_Grid.Focus();
        }

        // A group row is one band across its shown cells, with the group's whole caption on the side
        // of the grid's text, as the grid this stands in for draws it.
        private void Grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            DataGridViewRow row = m_Grid.Rows[e.RowIndex];
            int handle = (int)row.Tag;
            if (!m_MainView.IsGroupRow(handle))
                return;
            Rectangle[] cells = row.Cells.Cast<DataGridViewCell>().Select(c => m_Grid.GetCellDisplayRectangle(c.ColumnIndex, e.RowIndex, true)).Where(r => !r.IsEmpty).ToArray();
            if (cells.Length == 0)
                return;
            Rectangle band = Rectangle.FromLTRB(cells.Min(r => r.Left), e.RowBounds.Top, cells.Max(r => r.Right) - 1, e.RowBounds.Bottom - 1);
            // Under Mono a row's inherited style leaves out the grid's colours; a cell's holds them.
            DataGridViewCellStyle style = row.Cells[0].InheritedStyle;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            using (Brush back = new SolidBrush(selected ? style.SelectionBackColor : style.BackColor))
                e.Graphics.FillRectangle(back, band);
            bool rightToLeft = RightToLeft == RightToLeft.Yes;
            int indent = 4 + 16 * m_MainView.GetRowLevel(handle);
            band.Width -= indent;
            if (!rightToLeft)
                band.X += indent;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | (rightToLeft ? TextFormatFlags.Right | TextFormatFlags.RightToLeft : TextFormatFlags.Left);
            string caption = (m_MainView.GetRowExpanded(handle) ? "- " : "+ ") + m_MainView.GetRowGroupDisplayText(handle);
            TextRenderer.DrawText(e.Graphics, caption, style.Font, band, selected ? style.SelectionForeColor : style.ForeColor, flags);
        }

        private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double click on a group row opens or closes it.
            if (e.RowIndex >= 0 && m_MainView.IsGroupRow((int)m_Grid.Rows[e.RowIndex].Tag))
            {
                int handle = (int)m_Grid.Rows[e.RowIndex].Tag;
                m_MainView.SetRowExpanded(handle, !m_MainView.GetRowExpanded(handle));
            }
        }

        /// <summary>
        /// What lies under a point given in the grid control's coordinates.
        /// </summary>
        internal GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo info = new GridHitInfo();
            if (m_GroupPanel.Bounds.Contains(pt))
            {
                info.InGroupPanel = true;
                return info;
            }
            DataGridView.HitTestInfo hit = m_Grid.HitTest(pt.X - m_Grid.Left, pt.Y - m_Grid.Top);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                info.InColumnPanel = true;
            else if (hit.RowIndex >= 0 && (hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader))
            {
                info.InRow = true;
                info.RowHandle = (int)m_Grid.Rows[hit.RowIndex].Tag;
            }
            return info;
        }

        #endregion
    }
}
