/*
 * Tests the bririDex.CExporter report writer on DevExpress grids and DataTables. Workbook makes
 * unique temp paths and blank one-sheet templates, and reads written books back through NPOI as
 * arrays of cell texts, where a missing cell reads as null and a missing row as an empty array.
 * Each test builds the members table, groups it by ken and adds group summaries where needed,
 * writes a report and compares the cells row by row.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// Writes workbooks through the Excel stand-in and reads them back with NPOI.
    /// </summary>
    public static class Workbook
    {
        public static string NewFile()
        {
            // A new GUID in every name keeps tests from writing over each other's files.
            return Path.Combine(Path.GetTempPath(), "report-" + System.Guid.NewGuid() + ".xls");
        }

        /// <summary>
        /// Writes an .xls book with one empty sheet named Sheet1, for use as a report template.
        /// </summary>
        public static string Template()
        {
            string path = NewFile();
            HSSFWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            using (FileStream stream = File.Create(path))
                book.Write(stream);
            return path;
        }

        /// <summary>
        /// Reads rows 0 to LastRowNum and cells 0 to LastCellNum - 1, as LastCellNum is one past
        /// the last cell, and turns each cell into its display string.
        /// </summary>
        public static string[][] Read(string path, int sheet = 0)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                ISheet s = new HSSFWorkbook(stream).GetSheetAt(sheet);
                // An absent row is kept as an empty array and an absent cell as null, so gaps in
                // the sheet stay at their index.
                return Enumerable.Range(0, s.LastRowNum + 1).Select(r => s.GetRow(r) == null ? new string[0]
                    : Enumerable.Range(0, s.GetRow(r).LastCellNum).Select(c => s.GetRow(r).GetCell(c) == null ? null : s.GetRow(r).GetCell(c).ToString()).ToArray()).ToArray();
            }
        }

        public static string[] SheetNames(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                return Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)).ToArray();
            }
        }
    }

    public class ExportTests
    {
        /// <summary>
        /// The view is made the grid's main view before the data source is set, so PopulateColumns
        /// can create one column per table column.
        /// </summary>
        internal static GridView Grid(DataTable table)
        {
            GridControl grid = new GridControl();
            GridView view = new GridView();
            grid.MainView = view;
            grid.DataSource = table;
            view.PopulateColumns();
            return view;
        }

        private static DataTable Members()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name").Caption = "שם";
            table.Columns.Add("Ken").Caption = "קן";
            // Age is an int column, so its cells are compared as the number's text, such as "14".
            table.Columns.Add("Age", typeof(int)).Caption = "גיל";
            table.Rows.Add("נועה", "חיפה", 14);
            table.Rows.Add("דניאל", "תל אביב", 15);
            table.Rows.Add("יונתן", "חיפה", 16);
            return table;
        }

        [Fact]
        public void GridReportWritesMirroredHeaderAndGroupedRows()
        {
            GridView view = Grid(Members());
            view.Columns["Ken"].GroupIndex = 0;
            string file = Workbook.NewFile();
            // Grid reports come out mirrored: the header is Ken, Age, Name, the reverse of the
            // table order.
            Assert.True(new bririDex.CExporter().CreateGridReport(view, false, "דוח", "מערכת", file, Workbook.Template()));

            string[][] rows = Workbook.Read(file);
            Assert.Equal(new[] { "קן", "גיל", "שם" }, rows[0]);
            // A group row holds only its caption, the column's caption, a colon and the value.
            Assert.Equal(new[] { "קן: חיפה" }, rows[1]);
            // Member rows leave the grouped Ken column empty.
            Assert.Equal(new[] { null, "14", "נועה" }, rows[2]);
            Assert.Equal(new[] { null, "16", "יונתן" }, rows[3]);
            Assert.Equal(new[] { "קן: תל אביב" }, rows[4]);
            // Header, Haifa group row, two members, Tel Aviv group row and one member make six
            // rows.
            Assert.Equal(6, rows.Length);
        }

        internal static GridView GroupedWithSummaries(SummaryItemShowStyle style)
        {
            GridView view = Grid(Members());
            view.Columns["Ken"].GroupIndex = 0;
            view.GroupSummary.Add(SummaryItemType.Count, "Name", view.Columns["Name"], style);
            // Two identical count summaries on Name are added to the same group summary list.
            view.GroupSummary.Add(SummaryItemType.Count, "Name", view.Columns["Name"], style);
            return view;
        }

        [Fact]
        public void GroupSummariesGetARowUnderEachGroup()
        {
            string file = Workbook.NewFile();
            Assert.True(new bririDex.CExporter().CreateGridReport(GroupedWithSummaries(SummaryItemShowStyle.Manual), false, "", "", file, Workbook.Template()));
            string[][] rows = Workbook.Read(file);
            // With Manual style, each group's count comes on a row under its group row and before
            // its members: 2 for the first group.
            Assert.Equal(new[] { null, null, "2" }, rows[2]);
            Assert.Equal(new[] { null, "14", "נועה" }, rows[3]);
            // The second group's summary, a count of 1, comes at row 6, just after its group row
            // at row 5.
            Assert.Equal(new[] { null, null, "1" }, rows[6]);
            Assert.Equal(new[] { null, "15", "דניאל" }, rows[7]);

            file = Workbook.NewFile();
            // A string after the grid is written below it, in the first cell of a later row.
            ArrayList sheets = new ArrayList { new ArrayList { GroupedWithSummaries(SummaryItemShowStyle.Manual), "סוף" }, new ArrayList { "כותרת בלבד" } };
            Assert.True(new bririDex.CExporter().CreateMultiGridReport(sheets, new ArrayList { "א", "ב" }, false, "", "", file, Workbook.Template()));
            Assert.Equal(new[] { null, "15", "דניאל" }, Workbook.Read(file, 0)[7]);
            Assert.Equal("סוף", Workbook.Read(file, 0)[9][0]);
            Assert.Equal("כותרת בלבד", Workbook.Read(file, 1)[0][0]);
        }

        [Fact]
        public void EmptyGridWritesNothing()
        {
            string file = Workbook.NewFile();
            // Clone copies the columns but no rows; an empty grid returns false and leaves no file
            // behind.
            Assert.False(new bririDex.CExporter().CreateGridReport(Grid(Members().Clone()), false, "", "", file, Workbook.Template()));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void MultiReportsWriteOneSheetPerListWithCleanNames()
        {
            DataTable table = Members();
            string file = Workbook.NewFile();
            // Sheet names have the characters Excel disallows removed, here the slash and the
            // star, and the dot is dropped too; names longer than 31 characters, Excel's limit,
            // are cut to 31.
            ArrayList names = new ArrayList { "א/ב*ג.ד", new string('x', 40) };
            Assert.True(new bririDex.CExporter().CreateMultiReport(new ArrayList { new ArrayList { "כותרת", table }, new ArrayList { table } }, names, false, "", "", file, Workbook.Template()));
            Assert.Equal(new[] { "אבגד", new string('x', 31) }, Workbook.SheetNames(file));
            // CreateMultiReport writes a string item as a caption above the table, so the header
            // starts at row 2, in table order and not mirrored.
            Assert.Equal(new[] { "שם", "קן", "גיל" }, Workbook.Read(file, 0)[2]);
            Assert.Equal(new[] { "נועה", "חיפה", "14" }, Workbook.Read(file, 1)[1]);

            file = Workbook.NewFile();
            // The question mark and the square brackets are removed from these names as well.
            names = new ArrayList { "קבוצה ?1", "קבוצה [2]" };
            Assert.True(new bririDex.CExporter().CreateMultiGridReport(new ArrayList { new ArrayList { "כותרת", Grid(table) }, new ArrayList { Grid(table) } }, names, false, "", "", file, Workbook.Template()));
            Assert.Equal(new[] { "קבוצה 1", "קבוצה 2" }, Workbook.SheetNames(file));
            Assert.Equal("כותרת", Workbook.Read(file, 0)[0][0]);
            // A grid in a multi-grid report is mirrored in the same way as a single grid report.
            Assert.Equal(new[] { "גיל", "קן", "שם" }, Workbook.Read(file, 1)[0]);
        }
    }
}
