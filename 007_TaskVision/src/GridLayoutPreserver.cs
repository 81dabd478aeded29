/*
 * Snapshots a grid view's per-column settings, keyed by field name, and puts them back later. It
 * keeps the selection the same way, by remembering the primary key value of each selected row.
 * LoadLayout does nothing until SaveLayout has run. It rebuilds visible and group positions as
 * unbroken sequences in the saved order rather than copying the raw indexes, so columns that have
 * vanished leave no gaps. Selection is kept only for rows whose table has a primary key, matched
 * on its first column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace TaskVision
{
    /// <summary>
    /// Keeps a page's grid layout across reloads: the columns' visible order, widths, grouping,
    /// sorting, editors, options, formats and summaries, and the selected rows, found again by
    /// their key.
    /// </summary>
    public class GridLayoutPreserver
    {
        private class ColumnLayout
        {
            public int VisibleIndex;
            public int GroupIndex;
            public int Width;
            public ColumnSortOrder SortOrder;
            public RepositoryItem ColumnEdit;
            public ColumnOptions Options;
            public FormatTypeEnum FormatType;
            public string FormatString;
            public GridSummaryItem SummaryItem;
        }

        private GridView m_View;
        /// <summary>
        /// Null until SaveLayout runs, which is what HasLayout tests; keyed by field name, so of
        /// two columns with the same field name the later one is kept.
        /// </summary>
        private Dictionary<string, ColumnLayout> m_Columns;
        /// <summary>
        /// Primary key values of the rows that were selected when SaveSelectedRows last ran.
        /// </summary>
        private List<object> m_SelectedKeys = new List<object>();

        public GridLayoutPreserver(GridView view)
        {
            m_View = view;
        }

        public bool HasLayout
        {
            get { return m_Columns != null; }
        }

        public void SaveLayout()
        {
            // Each save replaces the whole snapshot, so columns removed since the last save are
            // forgotten.
            m_Columns = new Dictionary<string, ColumnLayout>();
            foreach (GridColumn column in m_View.Columns)
            {
                ColumnLayout layout = new ColumnLayout();
                layout.VisibleIndex = column.VisibleIndex;
                layout.GroupIndex = column.GroupIndex;
                layout.Width = column.Width;
                layout.SortOrder = column.SortOrder;
                layout.ColumnEdit = column.ColumnEdit;
                layout.Options = column.Options;
                layout.FormatType = column.FormatType;
                layout.FormatString = column.FormatString;
                layout.SummaryItem = column.SummaryItem;
                m_Columns[column.FieldName] = layout;
            }
        }

        /// <summary>
        /// Gives the view's columns their saved places, widths, sorting and settings; a column the
        /// saved layout does not know stays hidden.
        /// </summary>
        public void LoadLayout()
        {
            if (!HasLayout)
                return;
            // Changes are batched between BeginUpdate and EndUpdate, so the view redraws once.
            m_View.BeginUpdate();
            List<GridColumn> shown = new List<GridColumn>(), grouped = new List<GridColumn>();
            foreach (GridColumn column in m_View.Columns)
            {
                ColumnLayout layout;
                // Every column is first hidden and ungrouped, so a column missing from the
                // snapshot stays out of view and ungrouped.
                column.VisibleIndex = -1;
                column.GroupIndex = -1;
                if (!m_Columns.TryGetValue(column.FieldName, out layout))
                    continue;
                column.Width = layout.Width;
                column.SortOrder = layout.SortOrder;
                column.ColumnEdit = layout.ColumnEdit;
                column.Options = layout.Options;
                column.FormatType = layout.FormatType;
                column.FormatString = layout.FormatString;
                column.SummaryItem = layout.SummaryItem;
                if (layout.VisibleIndex >= 0)
                    shown.Add(column);
                if (layout.GroupIndex >= 0)
                    grouped.Add(column);
            }
            // Example: saved visible indexes 0, 3 and 7 for three columns still present become 0,
            // 1 and 2 in the same order; group indexes are renumbered the same way.
            shown.Sort((a, b) => m_Columns[a.FieldName].VisibleIndex.CompareTo(m_Columns[b.FieldName].VisibleIndex));
            grouped.Sort((a, b) => m_Columns[a.FieldName].GroupIndex.CompareTo(m_Columns[b.FieldName].GroupIndex));
            // Indexes are given in ascending order, so each column lands after the ones already
            // placed.
            for (int i = 0; i < shown.Count; i++)
                shown[i].VisibleIndex = i;
            for (int i = 0; i < grouped.Count; i++)
                grouped[i].GroupIndex = i;
            m_View.EndUpdate();
        }

        /// <summary>
        /// Orders the view's columns: the shown ones in their visible order, then the hidden ones
        /// by caption.
        /// </summary>
        public void OrderColumns()
        {
            // Shown columns come before hidden ones; two shown columns compare by visible index,
            // two hidden ones by caption in the current culture.
            m_View.Columns.Sort(delegate(GridColumn a, GridColumn b)
            {
                bool aShown = a.VisibleIndex >= 0, bShown = b.VisibleIndex >= 0;
                if (aShown != bShown)
                    return aShown ? -1 : 1;
                return aShown ? a.VisibleIndex.CompareTo(b.VisibleIndex) : string.Compare(a.Caption, b.Caption, StringComparison.CurrentCulture);
            });
        }

        private object KeyOf(int rowHandle)
        {
            DataRow row = m_View.GetDataRow(rowHandle);
            // Null for a missing row or a table with no primary key; only the first key column is
            // read, so a composite key matches on its first part alone.
            return row == null || row.Table.PrimaryKey.Length == 0 ? null : row[row.Table.PrimaryKey[0]];
        }

        public void SaveSelectedRows()
        {
            m_SelectedKeys.Clear();
            foreach (int rowHandle in m_View.GetSelectedRows())
            {
                object key = KeyOf(rowHandle);
                // Rows without a key are left out and so are not selected again.
                if (key != null)
                    m_SelectedKeys.Add(key);
            }
        }

        /// <summary>
        /// Selects again the rows whose keys were selected.
        /// </summary>
        public void LoadSelectedRows()
        {
            m_View.BeginSelection();
            m_View.ClearSelection();
            // Scans every data row and selects those whose key is in the saved list; with no saved
            // keys the call only clears the selection. BeginSelection and EndSelection batch the
            // changes.
            for (int rowHandle = 0; rowHandle < m_View.DataRowCount; rowHandle++)
                if (m_SelectedKeys.Contains(KeyOf(rowHandle)))
                    m_View.SelectRow(rowHandle);
            m_View.EndSelection();
        }
    }
}
