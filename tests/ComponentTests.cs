/*
 * Exercises the components in TaskVision.Components: the Excel exporter and importer, the Israeli
 * ID check, the task progress steps, the task grid's cell formatting, the progress cell's painting
 * and the paged grid printer. Each test builds its input in memory as a DataTable, a DevExpress
 * GridView or a WinForms DataGridView. Results are checked by reading the written workbook back
 * through Workbook, by the dialog texts Dialogs collects, by non-public fields read by name
 * through Screens, or by pixels sampled from a rendered bitmap. The date test switches the
 * thread's UI culture and restores it in a finally block, so later tests run under the original
 * culture.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using TaskVision.Components;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// TaskVision's exporter and importer, and the components no screen calls yet.
    /// </summary>
    public class ComponentTests
    {
        [Fact]
        public void ExporterWritesTheCounterAndTheGroupingChain()
        {
            // Two members in two different kens, so grouping on Ken gives two group rows with one
            // member each.
            DataTable table = new DataTable();
            table.Columns.Add("Name").Caption = "שם";
            table.Columns.Add("Ken").Caption = "קן";
            table.Rows.Add("נועה", "חיפה");
            table.Rows.Add("דניאל", "תל אביב");
            GridView view = ExportTests.Grid(table);
            // GroupIndex 0 makes Ken the only grouping column, so Ken is not expected as a data
            // column of its own in the output.
            view.Columns["Ken"].GroupIndex = 0;
            string file = Workbook.NewFile();
            // Unlike the calls in ExportTests, this one passes a trailing true and the template
            // under Components, and the expected rows then begin with a running-number column.
            Assert.True(new CExporter().CreateGridReport(view, false, "", "", file, "Components/Report.xlt", true));
            string[][] rows = Workbook.Read(file);
            // The first header cell joins the counter's header and the grouped column's caption
            // with a chevron, and the remaining columns follow.
            Assert.Equal(new[] { "מס\"ד » קן", "שם" }, rows[0]);
            // Row 1 is the first group row, with its caption as the column's caption, a colon and
            // the value.
            Assert.Equal("קן: חיפה", rows[1][0]);
            // Members are numbered across groups: the first group's member gets 1 at row 2, and
            // after the second group row at row 3 the next member gets 2 at row 4.
            Assert.Equal(new[] { "1", "נועה" }, rows[2]);
            Assert.Equal(new[] { "2", "דניאל" }, rows[4]);

            // MakeGoodFileName is called by name because it is not public; the expected result
            // shows both the slash and the NUL character dropped from "a/b\0.xls".
            Assert.Equal("ab.xls", Screens.Call(new CExporter(), "MakeGoodFileName", "a/b\0.xls"));
        }

        [Fact]
        public void ExporterPutsGroupSummariesUnderTheirBoldGroupRows()
        {
            string file = Workbook.NewFile();
            // With the GroupRow show style, each group's summaries are written on a row of their
            // own below its group row.
            Assert.True(new CExporter().CreateGridReport(ExportTests.GroupedWithSummaries(DevExpress.XtraGrid.SummaryItemShowStyle.GroupRow), false, "", "", file, "Components/Report.xlt", true));
            string[][] rows = Workbook.Read(file);
            // Row 6 is the second group's summary row, with the count of 1 in the Name column and
            // nothing in the first two.
            Assert.Equal(new[] { null, null, "1" }, rows[6]);
            // The counter carries on across groups: the first group has two members, so the second
            // group's only member gets 3.
            Assert.Equal(new[] { "3", "15", "דניאל" }, rows[7]);
            using (FileStream stream = File.OpenRead(file))
            {
                NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook(stream);
                // Reads the bold flag of the font on column 2 of row r in the first sheet.
                Func<int, bool> bold = r => book.GetSheetAt(0).GetRow(r).GetCell(2).CellStyle.GetFont(book).IsBold;
                // Only rows 1 and 5, the two group rows, are bold; member rows and summary rows
                // are not.
                Assert.Equal(new[] { true, false, false, false, true, false }, new[] { 1, 2, 3, 4, 5, 6 }.Select(bold));
            }

            file = Workbook.NewFile();
            // Each inner ArrayList becomes one sheet: a GridView item is written as a grid, and a
            // string item as a line of text, so the second sheet holds only a caption.
            ArrayList sheets = new ArrayList { new ArrayList { ExportTests.GroupedWithSummaries(DevExpress.XtraGrid.SummaryItemShowStyle.GroupRow) }, new ArrayList { "כותרת בלבד" } };
            Assert.True(new CExporter().CreateMultiGridReport(sheets, new ArrayList { "קבוצה: א", "ב" }, false, "", "", file, "Components/Report.xlt"));
            // The colon in the first sheet name is dropped, as Excel allows no colon in a sheet
            // name.
            Assert.Equal(new[] { "קבוצה א", "ב" }, Workbook.SheetNames(file));
            // The same member row as in the single-grid report, but the counter cell is empty in
            // this report.
            Assert.Equal(new[] { null, "15", "דניאל" }, Workbook.Read(file, 0)[7]);
            Assert.Equal("כותרת בלבד", Workbook.Read(file, 1)[0][0]);

            // A report that fails while it is written leaves no book open and the grid updating.
            CExporter exporter = new CExporter();
            GridView view = ExportTests.GroupedWithSummaries(DevExpress.XtraGrid.SummaryItemShowStyle.GroupRow);
            // Path.Combine puts the new file under the workbook just written as if it were a
            // folder, so the save fails with an IOException.
            Assert.ThrowsAny<IOException>(() => exporter.CreateGridReport(view, false, "", "", Path.Combine(file, "x.xls"), "Components/Report.xlt", true));
            // An update level of 0 shows the view was not left inside a begin-update after the
            // failure.
            Assert.Equal(0, Screens.Field<int>(view, "m_UpdateLevel"));
            // The exporter's Excel application is kept in objExcel; zero open workbooks shows the
            // failed book was closed.
            Assert.Equal(0, Screens.Field<Microsoft.Office.Interop.Excel.ApplicationClass>(exporter, "objExcel").Workbooks.Count);
        }

        [Fact]
        public void ImportTemplateAndTheMissingJetProvider()
        {
            // One second back, so the LastWriteTime filter below still matches a book written in
            // the same second as this line.
            DateTime before = DateTime.Now.AddSeconds(-1);
            using (Dialogs dialogs = new Dialogs())
            {
                // Making the template shows a note about not changing the file and then opens the
                // book in Excel.
                new ExcelImport().MakeExcelTemplate();
                Assert.Equal(new[] { "!על מנת שהוספת החניכים למערכת הרישום תתבצע אין לבצע שינויים בקובץ זה מלבד הדבקת נתונים בעמודות" }, dialogs.Said);
            }
            // Showing Excel saves the open book for the stand-in Excel program.
            string shown = new DirectoryInfo(Path.GetTempPath()).GetFiles("Excel-*.xls").Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last().FullName;
            // The shown book has a single sheet, named for adding members from a file.
            Assert.Equal(new[] { "הוספת חניכים מקובץ" }, Workbook.SheetNames(shown));
            // Only the first three header cells are checked: ID, first name and family name.
            Assert.Equal(new[] { "ת.ז.", "פרטי", "משפחה" }, Workbook.Read(shown)[0].Take(3));

            using (Dialogs dialogs = new Dialogs())
            {
                // With the Jet provider missing, ImportPeople cannot open the file; it reports the
                // error in a dialog and returns a DataSet with no tables.
                DataSet imported = new ExcelImport().ImportPeople(shown);
                Assert.Empty(imported.Tables);
                // Only the prefix is checked, because the rest of the message is the provider's
                // own error text.
                Assert.StartsWith("אירעה שגיאה במהלך פתיחת הקובץ: ", dialogs.Said.Single());
            }
        }

        [Fact]
        public void ValidateIsraelIdChecksTheCheckDigit()
        {
            // CheckLegalID returns -1 for an accepted number and another value, 4 here, when the
            // last digit is changed.
            Assert.Equal(-1, ValidateIsraelID.CheckLegalID("626018154"));
            Assert.Equal(4, ValidateIsraelID.CheckLegalID("626018155"));
            Assert.True(ValidateIsraelID.IsCorrectIDnumber("626018154"));
            // An eight-digit number passes the check while the seven-digit one below fails.
            Assert.True(ValidateIsraelID.IsCorrectIDnumber("12345674"));
            Assert.False(ValidateIsraelID.IsCorrectIDnumber("626018155"));
            Assert.False(ValidateIsraelID.IsCorrectIDnumber("1234567"));
            // A letter in place of a digit, or a leading minus sign, makes the number fail.
            Assert.False(ValidateIsraelID.IsCorrectIDnumber("62601815a"));
            Assert.False(ValidateIsraelID.IsCorrectIDnumber("-12345674"));
        }

        [Fact]
        public void TaskProgressListsItsSteps()
        {
            // GetValues yields five steps from 0 to 100 in steps of 25, each with Text as the
            // percentage and Value as the number.
            ArrayList values = TaskProgress.GetValues();
            Assert.Equal(new[] { "0%", "25%", "50%", "75%", "100%" }, values.Cast<TaskProgress>().Select(p => p.Text));
            Assert.Equal(new[] { 0, 25, 50, 75, 100 }, values.Cast<TaskProgress>().Select(p => p.Value));
        }

        /// <summary>
        /// Builds a task grid with one column named as given and one row, so the formatting
        /// handlers see cell 0,0 in a column of that name.
        /// </summary>
        private static DataGridViewTasks Tasks(string column, object value)
        {
            DataGridViewTasks grid = new DataGridViewTasks();
            grid.Columns.Add(column, column);
            grid.Rows.Add(value);
            return grid;
        }

        [Fact]
        public void TaskGridFormatsDatesAndReportsMissingImages()
        {
            DateTime due = new DateTime(2026, 3, 9);
            DataGridViewTasks grid = Tasks("DateDue", due);
            DataGridViewCellFormattingEventArgs cell = new DataGridViewCellFormattingEventArgs(0, 0, due, typeof(string), new DataGridViewCellStyle());
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Only the UI culture is switched; the expected text is formatted after it is
                // restored, so formatDate's output must not depend on the UI culture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                grid.formatDate(cell);
            }
            finally
            {
                // Restored in finally, so a failing call cannot leave the German UI culture on
                // this thread for other tests.
                Thread.CurrentThread.CurrentUICulture = ui;
            }
            Assert.Equal(due.ToString("dd/MM/yy"), cell.Value);
            Assert.Equal(Color.Red, cell.CellStyle.ForeColor);
            // FormattingApplied true tells the grid to use the formatted value instead of
            // formatting it again.
            Assert.True(cell.FormattingApplied);

            grid = Tasks("Priority", "NoSuchImage");
            // The Priority column's value names an image file; the requested type is Image.
            cell = new DataGridViewCellFormattingEventArgs(0, 0, "NoSuchImage", typeof(Image), new DataGridViewCellStyle());
            using (Dialogs dialogs = new Dialogs())
            {
                grid.formatImage(cell);
                // formatImage looks for Images\<value>.gif under the startup path and names that
                // full path in its message.
                Assert.Equal("קובץ התמונה " + Application.StartupPath + @"\Images\NoSuchImage.gif לא נמצא", dialogs.Said.Single());
            }
            Assert.Equal("NoSuchImage", cell.Value);
            // The value is left as the name with FormattingApplied false, so the grid does its own
            // formatting of the cell.
            Assert.False(cell.FormattingApplied);
            // The missing file is told of once, not at every repaint.
            using (Dialogs dialogs = new Dialogs())
            {
                grid.formatImage(cell);
                // Pump runs pending messages, so a dialog posted for later would also be collected
                // before the check.
                Screens.Pump();
                Assert.Empty(dialogs.Said);
            }
        }

        [Fact]
        public void ProgressCellDrawsItsValue()
        {
            using (Form form = new Form())
            {
                DataGridView grid = new DataGridView();
                grid.Size = new Size(300, 100);
                grid.RowHeadersVisible = false;
                DataGridViewProgressColumn column = new DataGridViewProgressColumn();
                // With a value of 50 and a width of 204, roughly the left half of the cell should
                // be filled.
                column.Width = 204;
                grid.Columns.Add(column);
                grid.Rows.Add(new object[] { 50 });
                form.Controls.Add(grid);
                // Showing the form creates the window handles, so DrawToBitmap paints the cells as
                // on screen.
                form.Show();
                using (Bitmap bitmap = new Bitmap(grid.Width, grid.Height))
                {
                    grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                    Rectangle cell = grid.GetCellDisplayRectangle(0, 0, false);
                    int y = cell.Top + 4;
                    // At 50 the bar covers the left part of the cell, so a point 10 pixels in from
                    // the left is SteelBlue and one 10 pixels in from the right is not.
                    Assert.Equal(Color.SteelBlue.ToArgb(), bitmap.GetPixel(cell.Left + 10, y).ToArgb());
                    Assert.NotEqual(Color.SteelBlue.ToArgb(), bitmap.GetPixel(cell.Right - 10, y).ToArgb());
                }
            }
        }

        [Fact]
        public void PrinterLaysOutTheGridPageByPage()
        {
            DataTable table = new DataTable();
            table.Columns.Add("שם");
            table.Columns.Add("הערות");
            for (int i = 0; i < 60; i++)
                table.Rows.Add("חניך " + i + " עם שם ארוך בהרבה מרוחב העמודה", "");
            DataGridView grid = new DataGridView();
            grid.Columns.Add("שם", "שם");
            grid.Columns.Add("הערות", "הערות");
            // The default DataGridView column width of 100 for the name column plus 1900 here
            // gives the total of 2000 used in the expected excess.
            grid.Columns["הערות"].Width = 1900;
            grid.Width = 500;

            PrintDocument document = new PrintDocument();
            DataGridPrinter printer = new DataGridPrinter(grid, document, table);
            // The columns are wider than the page, so the notes column gives up the difference.
            Assert.True(Screens.Field<bool>(printer, "m_IsTooWide"));
            // The expected excess is 2000 minus the paper height less 100, so the printable width
            // is measured along the paper's height.
            Assert.Equal(2000 - (document.DefaultPageSettings.PaperSize.Height - 100), Screens.Field<int>(printer, "m_AdjColumnBy"));
            // 50 is taken as the left margin, so right is the x of the right margin edge.
            int right = 50 + Screens.Field<int>(printer, "m_PageWidthMinusMargins");

            int pages = 0;
            // A new bitmap is fully transparent, and every page is drawn onto this one, so any
            // pixel with nonzero alpha right of the margin was painted by some page.
            using (Bitmap page = new Bitmap(1200, 900))
            using (Graphics g = Graphics.FromImage(page))
            {
                bool more = true;
                // DrawDataGridView returns true while rows remain; the cap of 10 pages turns a
                // printer that never finishes into a failed assert instead of an endless loop.
                while (more && pages < 10)
                {
                    more = printer.DrawDataGridView(g);
                    pages++;
                    // The page number is advanced by the caller between calls, as a print handler
                    // would.
                    printer.PageNumber++;
                }
                // Nothing is drawn past the right margin, long names included.
                for (int x = right + 2; x < page.Width; x++)
                    for (int y = 0; y < page.Height; y++)
                        Assert.Equal(0, page.GetPixel(x, y).A);
            }
            Assert.True(pages > 1);
            // RowCount ends at 60, every table row having been laid out.
            Assert.Equal(60, printer.RowCount);
        }
    }
}
