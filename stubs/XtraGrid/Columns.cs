// A stand-in for DevExpress XtraGrid: columns, summaries and the flags the designer code sets.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Declares the grid's column, summary, hit-test and cell-event types, with the enums their
    /// settings use. A GridColumn learns its GridView only when it is added through a
    /// GridColumnCollection, which hands it the collection's view. Until then, VisibleIndex reads
    /// -1, and a GroupIndex that is set is only kept in a field and read back from there. Once the
    /// column has a view, VisibleIndex and GroupIndex are read as its place in the view's
    /// VisibleOrder and GroupOrder and are set through the view's MoveColumn, and a new SortOrder
    /// makes the view lay itself out again. The collection's Clear empties both of those orders
    /// before it removes the columns themselves.
    /// </summary>
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum FormatTypeEnum { None, Numeric, DateTime, Custom }

    public enum SummaryItemType { None, Count, Sum, Min, Max, Average, Custom }

    public enum SummaryItemShowStyle { Default, GroupRow, Manual }

    /// <summary>
    /// A summary of a column (its footer) or of each group; only Count is worked out.
    /// </summary>
    public class GridSummaryItem
    {
        public SummaryItemType SummaryType = SummaryItemType.None;
        public string FieldName;
        public string DisplayFormat = "{0}";
        public SummaryItemShowStyle ShowStyle;
        public Columns.GridColumn ShowInColumn;

        public string GetDisplayText(object value)
        {
            return string.Format(DisplayFormat, value);
        }
    }

    public class GridGroupSummaryItemCollection : List<GridSummaryItem>
    {
        public GridSummaryItem Add(SummaryItemType summaryType, string fieldName, Columns.GridColumn showInColumn, SummaryItemShowStyle showStyle)
        {
            GridSummaryItem item = new GridSummaryItem();
            item.SummaryType = summaryType;
            item.FieldName = fieldName;
            item.ShowInColumn = showInColumn;
            item.ShowStyle = showStyle;
            Add(item);
            return item;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    [Flags]
    public enum ColumnOptions
    {
        CanFocused = 1, CanMoved = 2, CanResized = 4, CanSorted = 8, CanGrouped = 16, CanFiltered = 32, ReadOnly = 64,
        Default = CanFocused | CanMoved | CanResized | CanSorted | CanGrouped | CanFiltered
    }

    public class GridColumn
    {
        internal GridView m_View;
        private int m_GroupIndex = -1;
        private ColumnSortOrder m_SortOrder = ColumnSortOrder.None;

        public string FieldName;
        public string Caption;
        public int Width = 75;
        public RepositoryItem ColumnEdit;
        public FormatTypeEnum FormatType = FormatTypeEnum.None;
        public string FormatString = "";
        public ColumnOptions Options = ColumnOptions.Default;
        public GridSummaryItem SummaryItem = new GridSummaryItem();

        public GridColumn()
        {
        }

        public GridColumn(string fieldName, string caption)
        {
            FieldName = fieldName;
            Caption = caption;
        }

        public GridView View
        {
            get { return m_View; }
        }

        /// <summary>
        /// The column's place among the shown columns; setting it moves the column there and
        /// renumbers the others, -1 hides it.
        /// </summary>
        public int VisibleIndex
        {
            get { return m_View == null ? -1 : m_View.VisibleOrder.IndexOf(this); }
            set { m_View.MoveColumn(m_View.VisibleOrder, this, value); }
        }

        /// <summary>
        /// The column's place among the grouping columns, -1 when it does not group; a grouping
        /// column is not among the shown columns.
        /// </summary>
        public int GroupIndex
        {
            get { return m_View == null ? m_GroupIndex : m_View.GroupOrder.IndexOf(this); }
            set
            {
                m_GroupIndex = value;
                if (m_View != null)
                    m_View.MoveColumn(m_View.GroupOrder, this, value);
            }
        }

        public ColumnSortOrder SortOrder
        {
            get { return m_SortOrder; }
            set
            {
                m_SortOrder = value;
                if (m_View != null)
                    m_View.LayoutChanged();
            }
        }

        public override string ToString()
        {
            return Caption;
        }
    }

    public class GridColumnCollection : CollectionBase
    {
        private GridView m_View;

        internal GridColumnCollection(GridView view)
        {
            m_View = view;
        }

        public GridColumn this[int index]
        {
            get { return (GridColumn)List[index]; }
        }

        /// <summary>
        /// The column bound to the field, or null.
        /// </summary>
        public GridColumn this[string fieldName]
        {
            get
            {
                foreach (GridColumn column in List)
                    if (column.FieldName == fieldName)
                        return column;
                return null;
            }
        }

        public GridColumn Add(GridColumn column)
        {
            column.m_View = m_View;
            List.Add(column);
            return column;
        }

        public void Sort(Comparison<GridColumn> comparison)
        {
            GridColumn[] columns = new GridColumn[Count];
            InnerList.CopyTo(columns);
            Array.Sort(columns, comparison);
            InnerList.Clear();
            InnerList.AddRange(columns);
        }

        public new void Clear()
        {
            m_View.VisibleOrder.Clear();
            m_View.GroupOrder.Clear();
            base.Clear();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    // Designer settings, kept without effect.
    [Flags]
    public enum BehaviorOptionsFlags
    {
        AllowFocusGroups = 1, AllowSummaryUpdate = 2, FocusMode = 4, MouseChangeColumn = 8, MouseChangeFocus = 16,
        MouseChangeRowPosition = 32, MouseDownFocusCell = 64, MouseDownFocusRow = 128, PopupMenuAllowColumnRemoving = 256,
        PopupMenuAllowGroupingColumns = 512, PopupMenuAllowSort = 1024, PopupMenuAllReason = 2048, PopupMenuShowAggregates = 4096,
        PopupMenuShowColumns = 8192, PopupMenuShowFooter = 16384, PopupMenuShowGroupBy = 32768, PopupMenuShowGroupSummary = 65536,
        RowClick = 131072, FocusMode_Default = 262144, RowClick_MouseDown = 524288
    }

    [Flags]
    public enum ViewOptionsFlags
    {
        AllowHtmlDrawGroups = 1, AllowHtmlPreview = 2, AlwaysRowCollection = 4, ColorInPlace = 8, ColumnAutoWidth = 16,
        HighlightFocusedRow = 32, PaintStyleFlat = 64, RowAutoHeight = 128, ShowColumnMenu = 256, ShowColumnStyles = 512,
        ShowGroupedColumns = 1024, ShowPreview = 2048, UseDisappearingViewInfoCache = 4096
    }

    [Flags]
    public enum MenuOptionsFlags { None = 0, ShowColumnMenu = 1 }

    public enum GroupFooterShowMode { Hidden, VisibleIfExpanded, VisibleAlways }

    public enum DrawFocusRectStyle { None, CellFocus, RowFocus }

    public class RowCellStyleEventArgs : EventArgs
    {
        public readonly int RowHandle;
        public readonly Columns.GridColumn Column;
        public DevExpress.Utils.ViewStyle CellStyle;

        public RowCellStyleEventArgs(int rowHandle, Columns.GridColumn column, DevExpress.Utils.ViewStyle style)
        {
            RowHandle = rowHandle;
            Column = column;
            CellStyle = style;
        }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>
    /// What lies under a point of the grid.
    /// </summary>
    public class GridHitInfo
    {
        public bool InRow;
        public bool InGroupPanel;
        public bool InColumnPanel;
        public int RowHandle = GridControl.InvalidRowHandle;
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public readonly int RowHandle;
        public readonly Columns.GridColumn Column;
        public readonly object Value;

        public CellValueChangedEventArgs(int rowHandle, Columns.GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}
