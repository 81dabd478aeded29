// A stand-in for DevExpress XtraGrid's GridView: the rows of its data source in display order,
// grouped by the grouping columns, with selection, focus, summaries and cell editing. Data rows
// have handles 0..n-1 in display order; group rows have negative handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Rebuilds one list of rows from a bound DataView or DataRow array on each layout change. The
    /// rows are sorted by the grouping columns first and then by the other sorted columns, split
    /// into nested groups, and flattened into the shown rows through the set of expanded group
    /// keys. BeginUpdate and EndUpdate nest a counter, and a layout asked for meanwhile waits until
    /// the counter is back at zero. Expansion is remembered by a key built from the parent keys and
    /// the group values, so it lasts across rebuilds. Handles are numbered again and the selection
    /// keeps only handles still shown. ColumnView has no members here, whereas the library's
    /// ColumnView carries the column and data-source members that this stub's GridView declares
    /// itself.
    /// </summary>
    public class ColumnView : Component
    {
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : ColumnView, ISupportInitialize
    {
        private class GroupRow
        {
            public int Handle;
            public int Level;
            public GridColumn Column;
            public object Value;
            public string Key;
            public List<int> Children = new List<int>();
            public List<int> DataRows = new List<int>();
        }

        private GridControl m_GridControl;
        private GridColumnCollection m_Columns;
        private object m_Source;
        private List<DataRow> m_DataRows = new List<DataRow>();
        private List<GroupRow> m_Groups = new List<GroupRow>();
        private List<int> m_TopRows = new List<int>();
        private List<int> m_Visible = new List<int>();
        private HashSet<string> m_Expanded = new HashSet<string>();
        private List<int> m_Selected = new List<int>();
        private int m_Focused = GridControl.InvalidRowHandle;
        private int m_UpdateLevel;
        private bool m_Pending;
        private bool m_ShowQueued;
        private GridGroupSummaryItemCollection m_GroupSummary = new GridGroupSummaryItemCollection();

        internal List<GridColumn> VisibleOrder = new List<GridColumn>();
        internal List<GridColumn> GroupOrder = new List<GridColumn>();

        // Settings only the designer sets, kept without effect.
        public string Name;
        public BehaviorOptionsFlags BehaviorOptions;
        public ViewOptionsFlags ViewOptions;
        public MenuOptionsFlags MenuOptions;
        public GroupFooterShowMode GroupFooterShowMode;
        public DrawFocusRectStyle FocusRectStyle;
        public int CustomizationRowCount;
        public RepositoryItem DefaultEdit;
        public string VertScrollTipFieldName;
        public string GroupPanelText = "";
        public string GroupFormat = "{0}: {1} {2}";

        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event RowCellStyleEventHandler RowCellStyle;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler DoubleClick;

        public GridView()
        {
            m_Columns = new GridColumnCollection(this);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public GridControl GridControl
        {
            get { return m_GridControl; }
            internal set { m_GridControl = value; }
        }

        public GridColumnCollection Columns
        {
            get { return m_Columns; }
        }

        public GridGroupSummaryItemCollection GroupSummary
        {
            get { return m_GroupSummary; }
        }

        /// <summary>
        /// The DataView of a bound DataTable, or the bound array of DataRows.
        /// </summary>
        public object DataSource
        {
            get { return m_Source; }
        }

        internal void SetDataSource(object source)
        {
            DataTable table = source as DataTable;
            if (m_Source is DataView)
                ((DataView)m_Source).ListChanged -= Source_ListChanged;
            m_Source = table != null ? table.DefaultView : source;
            // A bound table or view tells of its rows' changes, and the view shows them.
            if (m_Source is DataView)
                ((DataView)m_Source).ListChanged += Source_ListChanged;
            m_Selected.Clear();
            m_Focused = GridControl.InvalidRowHandle;
            LayoutChanged();
        }

        /// <summary>
        /// One column per data column, captioned as the data column, all shown.
        /// </summary>
        public void PopulateColumns()
        {
            BeginUpdate();
            m_Columns.Clear();
            DataTable table = SourceTable;
            if (table != null)
                foreach (DataColumn dataColumn in table.Columns)
                    m_Columns.Add(new GridColumn(dataColumn.ColumnName, dataColumn.Caption)).VisibleIndex = VisibleOrder.Count;
            EndUpdate();
        }

        private DataTable SourceTable
        {
            get
            {
                if (m_Source is DataView)
                    return ((DataView)m_Source).Table;
                DataRow[] rows = m_Source as DataRow[];
                return rows != null && rows.Length > 0 ? rows[0].Table : null;
            }
        }

        #region Updates

        public void BeginUpdate()
        {
            m_UpdateLevel++;
        }

        public void EndUpdate()
        {
            if (m_UpdateLevel > 0)
                m_UpdateLevel--;
            if (m_UpdateLevel == 0 && m_Pending)
                LayoutChanged();
        }

        public void BeginSort() { BeginUpdate(); }
        public void EndSort() { EndUpdate(); }
        public void BeginSelection() { BeginUpdate(); }
        public void EndSelection() { EndUpdate(); }

        /// <summary>
        /// Orders and groups the rows again and shows them, unless an update holds it back.
        /// </summary>
        public void LayoutChanged()
        {
            if (m_UpdateLevel > 0)
            {
                m_Pending = true;
                return;
            }
            m_Pending = false;
            BuildRows();
            if (m_GridControl != null)
                m_GridControl.ShowRows();
        }

        // The rows are worked out again at once, but shown once the code that changes them is
        // done, so that a loop of changes fills the grid once.
        private void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (m_UpdateLevel > 0)
            {
                m_Pending = true;
                return;
            }
            BuildRows();
            if (m_GridControl == null || m_ShowQueued)
                return;
            if (!m_GridControl.IsHandleCreated)
            {
                m_GridControl.ShowRows();
                return;
            }
            m_ShowQueued = true;
            m_GridControl.BeginInvoke(new MethodInvoker(delegate
            {
                m_ShowQueued = false;
                if (!m_GridControl.IsDisposed)
                    m_GridControl.ShowRows();
            }));
        }

        public void RefreshData()
        {
            LayoutChanged();
        }

        internal void MoveColumn(List<GridColumn> order, GridColumn column, int index)
        {
            order.Remove(column);
            if (index >= 0)
                order.Insert(Math.Min(index, order.Count), column);
            LayoutChanged();
        }

        #endregion

        #region Rows

        private static int Compare(object a, object b)
        {
            bool aEmpty = a == null || a == DBNull.Value, bEmpty = b == null || b == DBNull.Value;
            if (aEmpty || bEmpty)
                return aEmpty == bEmpty ? 0 : (aEmpty ? -1 : 1);
            return Comparer.Default.Compare(a, b);
        }

        private void BuildRows()
        {
            List<DataRow> rows = new List<DataRow>();
            if (m_Source is DataView)
                foreach (DataRowView view in (DataView)m_Source)
                    rows.Add(view.Row);
            else if (m_Source is DataRow[])
                rows.AddRange(((DataRow[])m_Source).Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached));

            List<GridColumn> sorted = new List<GridColumn>(GroupOrder);
            foreach (GridColumn column in m_Columns)
                if (column.SortOrder != ColumnSortOrder.None && !sorted.Contains(column))
                    sorted.Add(column);
            IEnumerable<DataRow> ordered = rows;
            if (sorted.Count > 0)
            {
                IOrderedEnumerable<DataRow> sorting = null;
                foreach (GridColumn column in sorted)
                {
                    GridColumn c = column;
                    Comparer<object> comparer = Comparer<object>.Create((a, b) => c.SortOrder == ColumnSortOrder.Descending ? Compare(b, a) : Compare(a, b));
                    sorting = sorting == null ? rows.OrderBy(r => r[c.FieldName], comparer) : sorting.ThenBy(r => r[c.FieldName], comparer);
                }
                ordered = sorting;
            }
            m_DataRows = ordered.ToList();

            m_Groups.Clear();
            m_TopRows = BuildGroups(0, Enumerable.Range(0, m_DataRows.Count).ToList(), "");
            m_Visible.Clear();
            AddVisible(m_TopRows);
            m_Selected.RemoveAll(h => !m_Visible.Contains(h));
        }

        private List<int> BuildGroups(int level, List<int> handles, string parentKey)
        {
            if (level >= GroupOrder.Count)
                return handles;
            GridColumn column = GroupOrder[level];
            List<int> result = new List<int>();
            GroupRow group = null;
            foreach (int handle in handles)
            {
                object value = m_DataRows[handle][column.FieldName];
                if (group == null || Compare(group.Value, value) != 0)
                {
                    group = new GroupRow();
                    group.Handle = -(m_Groups.Count + 1);
                    group.Level = level;
                    group.Column = column;
                    group.Value = value;
                    group.Key = parentKey + "/" + value;
                    m_Groups.Add(group);
                    result.Add(group.Handle);
                }
                group.DataRows.Add(handle);
            }
            foreach (int handle in result.ToArray())
            {
                GroupRow g = Group(handle);
                g.Children = BuildGroups(level + 1, g.DataRows, g.Key);
            }
            return result;
        }

        private void AddVisible(List<int> handles)
        {
            foreach (int handle in handles)
            {
                m_Visible.Add(handle);
                if (handle < 0 && m_Expanded.Contains(Group(handle).Key))
                    AddVisible(Group(handle).Children);
            }
        }

        private GroupRow Group(int handle)
        {
            int index = -handle - 1;
            return handle < 0 && index < m_Groups.Count ? m_Groups[index] : null;
        }

        /// <summary>
        /// The number of shown rows, group rows included.
        /// </summary>
        public int RowCount
        {
            get { return m_Visible.Count; }
        }

        public int DataRowCount
        {
            get { return m_DataRows.Count; }
        }

        /// <summary>
        /// One footer row while a column shows a footer summary.
        /// </summary>
        public int FooterRowCount
        {
            get
            {
                foreach (GridColumn column in m_Columns)
                    if (column.SummaryItem.SummaryType != SummaryItemType.None)
                        return 1;
                return 0;
            }
        }

        public int GetVisibleRowHandle(int rowVisibleIndex)
        {
            return rowVisibleIndex >= 0 && rowVisibleIndex < m_Visible.Count ? m_Visible[rowVisibleIndex] : GridControl.InvalidRowHandle;
        }

        public int GetVisibleIndex(int rowHandle)
        {
            return m_Visible.IndexOf(rowHandle);
        }

        public bool IsGroupRow(int rowHandle)
        {
            return Group(rowHandle) != null;
        }

        public int GetChildRowCount(int rowHandle)
        {
            GroupRow group = Group(rowHandle);
            return group == null ? 0 : group.Children.Count;
        }

        public int GetChildRowHandle(int rowHandle, int childIndex)
        {
            GroupRow group = Group(rowHandle);
            return group == null || childIndex < 0 || childIndex >= group.Children.Count ? GridControl.InvalidRowHandle : group.Children[childIndex];
        }

        public int GetRowLevel(int rowHandle)
        {
            GroupRow group = Group(rowHandle);
            return group == null ? GroupOrder.Count : group.Level;
        }

        public DataRow GetDataRow(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < m_DataRows.Count ? m_DataRows[rowHandle] : null;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            GroupRow group = Group(rowHandle);
            if (group != null)
                return group.Column == column ? group.Value : null;
            DataRow row = GetDataRow(rowHandle);
            return row == null || column == null ? null : row[column.FieldName];
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            return FormatValue(GetRowCellValue(rowHandle, column), column);
        }

        internal static string FormatValue(object value, GridColumn column)
        {
            if (value == null || value == DBNull.Value)
                return "";
            if (column.FormatType != FormatTypeEnum.None && column.FormatString != "" && value is IFormattable)
                return ((IFormattable)value).ToString(column.FormatString, CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public void DeleteRow(int rowHandle)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row != null)
            {
                row.Table.Rows.Remove(row);
                LayoutChanged();
            }
        }

        /// <summary>
        /// The handle is ignored in this stub, and the whole view is ordered, grouped and shown
        /// again, whereas the library's view refreshes only the given row.
        /// </summary>
        public void RefreshRow(int rowHandle)
        {
            LayoutChanged();
        }

        #endregion

        #region Columns

        public int VisibleColumnCount
        {
            get { return VisibleColumns.Count; }
        }

        internal List<GridColumn> VisibleColumns
        {
            get { return VisibleOrder.Where(c => !GroupOrder.Contains(c)).ToList(); }
        }

        public GridColumn GetVisibleColumn(int index)
        {
            List<GridColumn> columns = VisibleColumns;
            return index >= 0 && index < columns.Count ? columns[index] : null;
        }

        public int GroupedColumnCount
        {
            get { return GroupOrder.Count; }
        }

        public GridColumn GetGroupColumn(int index)
        {
            return GroupOrder[index];
        }

        /// <summary>
        /// Fits each shown column to its caption and texts.
        /// </summary>
        public void BestFitColumns()
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Font font = m_GridControl != null ? m_GridControl.Font : Control.DefaultFont;
                foreach (GridColumn column in VisibleColumns)
                {
                    float width = g.MeasureString(column.Caption ?? "", font).Width;
                    for (int handle = 0; handle < m_DataRows.Count; handle++)
                        width = Math.Max(width, g.MeasureString(GetRowCellDisplayText(handle, column), font).Width);
                    column.Width = (int)Math.Ceiling(width) + 20;
                }
            }
            LayoutChanged();
        }

        #endregion

        #region Groups and summaries

        public void ExpandAllGroups()
        {
            // Groups held back by an update are worked out first, so that they open too.
            BuildRows();
            foreach (GroupRow group in m_Groups)
                m_Expanded.Add(group.Key);
            LayoutChanged();
        }

        public void CollapseAllGroups()
        {
            m_Expanded.Clear();
            LayoutChanged();
        }

        public void SetRowExpanded(int rowHandle, bool expanded)
        {
            GroupRow group = Group(rowHandle);
            if (group == null)
                return;
            if (expanded)
                m_Expanded.Add(group.Key);
            else
                m_Expanded.Remove(group.Key);
            LayoutChanged();
        }

        public bool GetRowExpanded(int rowHandle)
        {
            GroupRow group = Group(rowHandle);
            return group != null && m_Expanded.Contains(group.Key);
        }

        /// <summary>
        /// The group summaries of a group row: each item with its value.
        /// </summary>
        public Hashtable GetGroupSummaryValues(int rowHandle)
        {
            GroupRow group = Group(rowHandle);
            if (group == null)
                return null;
            Hashtable values = new Hashtable();
            foreach (GridSummaryItem item in m_GroupSummary)
                values[item] = SummaryValue(item, group.DataRows);
            return values;
        }

        /// <summary>
        /// Only the Count type gives a value in this stub, and every other summary type gives null,
        /// whereas the library also works out Sum, Min, Max and Average over the rows. This holds
        /// for group summaries and footer summaries alike.
        /// </summary>
        private object SummaryValue(GridSummaryItem item, List<int> handles)
        {
            return item.SummaryType == SummaryItemType.Count ? (object)handles.Count : null;
        }

        /// <summary>
        /// The group row's text, by GroupFormat: {0} the column's caption, {1} the value, {2} the
        /// group summaries.
        /// </summary>
        public string GetRowGroupDisplayText(int rowHandle)
        {
            GroupRow group = Group(rowHandle);
            if (group == null)
                return "";
            string summary = string.Join(" ", m_GroupSummary.Select(item => item.GetDisplayText(SummaryValue(item, group.DataRows))).ToArray());
            return string.Format(GroupFormat, group.Column.Caption, FormatValue(group.Value, group.Column), summary).Trim();
        }

        internal string FooterText(GridColumn column)
        {
            if (column.SummaryItem.SummaryType == SummaryItemType.None)
                return "";
            return column.SummaryItem.GetDisplayText(SummaryValue(column.SummaryItem, Enumerable.Range(0, m_DataRows.Count).ToList()));
        }

        #endregion

        #region Selection and focus

        public int FocusedRowHandle
        {
            get { return m_Focused; }
            set
            {
                m_Focused = value;
                if (m_GridControl != null)
                    m_GridControl.ShowSelection();
            }
        }

        public int SelectedRowsCount
        {
            get { return m_Selected.Count; }
        }

        /// <summary>
        /// The selected rows' handles, in display order.
        /// </summary>
        public int[] GetSelectedRows()
        {
            return m_Visible.Where(h => m_Selected.Contains(h)).ToArray();
        }

        public bool IsRowSelected(int rowHandle)
        {
            return m_Selected.Contains(rowHandle);
        }

        public void SelectRow(int rowHandle)
        {
            if (m_Visible.Contains(rowHandle) && !m_Selected.Contains(rowHandle))
                m_Selected.Add(rowHandle);
            if (m_GridControl != null)
                m_GridControl.ShowSelection();
        }

        public void UnselectRow(int rowHandle)
        {
            m_Selected.Remove(rowHandle);
            if (m_GridControl != null)
                m_GridControl.ShowSelection();
        }

        /// <summary>
        /// Selects the shown rows from one handle to the other.
        /// </summary>
        public void SelectRange(int startRowHandle, int endRowHandle)
        {
            int start = m_Visible.IndexOf(startRowHandle), end = m_Visible.IndexOf(endRowHandle);
            if (start < 0 || end < 0)
                return;
            for (int i = Math.Min(start, end); i <= Math.Max(start, end); i++)
                if (!m_Selected.Contains(m_Visible[i]))
                    m_Selected.Add(m_Visible[i]);
            if (m_GridControl != null)
                m_GridControl.ShowSelection();
        }

        public void ClearSelection()
        {
            m_Selected.Clear();
            if (m_GridControl != null)
                m_GridControl.ShowSelection();
        }

        // The shown rows the user selected in the grid.
        internal void SetSelection(IEnumerable<int> handles, int focused)
        {
            m_Selected = handles.ToList();
            m_Focused = focused;
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            return m_GridControl == null ? new GridHitInfo() : m_GridControl.CalcHitInfo(pt);
        }

        #endregion

        #region Editing and events

        /// <summary>
        /// Writes a value into a data row's cell: a check box raises CellValueChanging as it
        /// changes, other cells CellValueChanged once it is written.
        /// </summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row == null || (column.Options & ColumnOptions.ReadOnly) != 0)
                return;
            // In this stub a check-box column raises CellValueChanging and never CellValueChanged,
            // whereas the library's SetRowCellValue raises CellValueChanged after the write for a
            // column of any editor.
            bool check = column.ColumnEdit is RepositoryItemCheckEdit;
            if (check && CellValueChanging != null)
                CellValueChanging(this, new CellValueChangedEventArgs(rowHandle, column, value));
            row[column.FieldName] = value ?? DBNull.Value;
            if (!check && CellValueChanged != null)
                CellValueChanged(this, new CellValueChangedEventArgs(rowHandle, column, value));
            if (m_GridControl != null)
                m_GridControl.ShowRows();
        }

        internal ViewStyle CellStyle(int rowHandle, GridColumn column)
        {
            if (RowCellStyle == null)
                return null;
            RowCellStyleEventArgs e = new RowCellStyleEventArgs(rowHandle, column, null);
            RowCellStyle(this, e);
            return e.CellStyle;
        }

        internal void RaiseMouseDown(MouseEventArgs e) { if (MouseDown != null) MouseDown(this, e); }
        internal void RaiseMouseUp(MouseEventArgs e) { if (MouseUp != null) MouseUp(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { if (MouseMove != null) MouseMove(this, e); }
        internal void RaiseDoubleClick(EventArgs e) { if (DoubleClick != null) DoubleClick(this, e); }

        #endregion
    }
}
