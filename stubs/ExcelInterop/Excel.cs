// A stand-in for Excel's interop types (Microsoft.Office.Interop.Excel): only the members the
// exporters call. The workbook work is handed to NPOI, which writes real .xls files; bold text,
// merged cells, the sheet's direction, orientation and header are written, the other
// formatting is kept without effect. The "Excel program" is the stand-in EXCEL.EXE beside it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate { xlWBATWorksheet = -4167 }
    public enum XlPageOrientation { xlPortrait = 1, xlLandscape = 2 }
    public enum XlLineStyle { xlContinuous = 1, xlDouble = -4119 }
    public enum XlBorderWeight { xlThin = 2, xlMedium = -4138, xlThick = 4 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10, xlInsideVertical = 11, xlInsideHorizontal = 12 }

    public class ApplicationClass
    {
        private Workbooks m_Workbooks = new Workbooks();
        private Window m_ActiveWindow = new Window();

        /// <summary>
        /// Kept without effect; in Excel, false stops the application's prompts.
        /// </summary>
        public bool DisplayAlerts;

        public Workbooks Workbooks
        {
            get { return m_Workbooks; }
        }

        public Window ActiveWindow
        {
            get { return m_ActiveWindow; }
        }

        /// <summary>
        /// The folder of the stand-in Excel program.
        /// </summary>
        public string Path
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>
        /// Showing the application opens its last workbook in the Excel program.
        /// </summary>
        public bool Visible
        {
            // Always false, unlike Excel, which gives whether the application is shown; the copy
            // is saved at that moment, so later changes to the book do not reach the opened file.
            get { return false; }
            set
            {
                if (!value || m_Workbooks.Count == 0)
                    return;
                string file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Excel-" + Guid.NewGuid() + ".xls");
                m_Workbooks.Last.SaveCopyAs(file);
                Process.Start(Path + @"\EXCEL.EXE", "/e \"" + file + "\"");
            }
        }

        public void Quit()
        {
            m_Workbooks.Close();
        }
    }

    public class Window
    {
        /// <summary>
        /// Without effect; in Excel, setting it freezes the panes at the active cell.
        /// </summary>
        public bool FreezePanes;
    }

    public class Workbooks
    {
        private List<WorkbookClass> m_Books = new List<WorkbookClass>();

        /// <summary>
        /// A new workbook: an empty one-sheet book, or an unsaved copy of a template file.
        /// </summary>
        public Workbook Add(object template)
        {
            HSSFWorkbook book;
            if (template is string)
                using (FileStream stream = File.OpenRead((string)template))
                    book = new HSSFWorkbook(stream);
            else
            {
                book = new HSSFWorkbook();
                book.CreateSheet("Sheet1");
            }
            WorkbookClass workbook = new WorkbookClass(book);
            m_Books.Add(workbook);
            return workbook;
        }

        public int Count
        {
            get { return m_Books.Count; }
        }

        internal WorkbookClass Last
        {
            get { return m_Books[m_Books.Count - 1]; }
        }

        public void Close()
        {
            m_Books.Clear();
        }
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }
        void SaveCopyAs(object filename);
        void Close(object saveChanges, object filename, object routeWorkbook);
    }

    public class WorkbookClass : Workbook
    {
        private Sheets m_Sheets;
        internal HSSFWorkbook Book;

        internal WorkbookClass(HSSFWorkbook book)
        {
            Book = book;
            m_Sheets = new Sheets(this);
        }

        public Sheets Worksheets
        {
            get { return m_Sheets; }
        }

        public void SaveCopyAs(object filename)
        {
            using (FileStream stream = File.Create((string)filename))
                Book.Write(stream);
        }

        /// <summary>
        /// Empty: nothing is saved and the book stays listed, unlike Excel, which closes the
        /// workbook and can save it.
        /// </summary>
        public void Close(object saveChanges, object filename, object routeWorkbook)
        {
        }
    }

    public class Sheets
    {
        private WorkbookClass m_Book;

        internal Sheets(WorkbookClass book)
        {
            m_Book = book;
        }

        public int Count
        {
            get { return m_Book.Book.NumberOfSheets; }
        }

        /// <summary>
        /// A sheet by its 1-based place or its name.
        /// </summary>
        public object get_Item(object index)
        {
            ISheet sheet = index is string ? m_Book.Book.GetSheet((string)index) : m_Book.Book.GetSheetAt(Convert.ToInt32(index) - 1);
            return new WorksheetClass(m_Book, sheet);
        }

        [System.Runtime.CompilerServices.IndexerName("Sheet")]
        public object this[object index]
        {
            get { return get_Item(index); }
        }

        /// <summary>
        /// Adds count new sheets after the given sheet (or at the end), and returns the last.
        /// </summary>
        public object Add(object before, object after, object count, object type)
        {
            // Before and type are ignored, and with no after sheet the sheets go at the end,
            // whereas Excel puts them before the active sheet.
            int n = count is int ? (int)count : 1;
            int position = after is WorksheetClass ? m_Book.Book.GetSheetIndex(((WorksheetClass)after).Sheet) + 1 : Count;
            ISheet sheet = null;
            for (int i = 0; i < n; i++)
            {
                string name = "Sheet" + (Count + 1);
                for (int k = Count + 2; m_Book.Book.GetSheet(name) != null; k++)
                    name = "Sheet" + k;
                sheet = m_Book.Book.CreateSheet(name);
                m_Book.Book.SetSheetOrder(name, position + i);
            }
            return new WorksheetClass(m_Book, sheet);
        }
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        bool DisplayRightToLeft { get; set; }
        PageSetup PageSetup { get; }
        Range Cells { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range get_Range(object cell1, object cell2);
        void Delete();
        void Activate();
    }

    public interface Worksheet : _Worksheet
    {
    }

    public class WorksheetClass : Worksheet
    {
        private WorkbookClass m_Book;
        internal ISheet Sheet;

        internal WorksheetClass(WorkbookClass book, ISheet sheet)
        {
            m_Book = book;
            Sheet = sheet;
        }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { m_Book.Book.SetSheetName(m_Book.Book.GetSheetIndex(Sheet), value); }
        }

        public bool DisplayRightToLeft
        {
            get { return Sheet.IsRightToLeft; }
            set { Sheet.IsRightToLeft = value; }
        }

        public PageSetup PageSetup
        {
            get { return new PageSetup(Sheet); }
        }

        public Range Cells
        {
            get { return new Range(Sheet, 0, 0, Range.MaxRows, Range.MaxColumns); }
        }

        public Range Rows
        {
            get { return Cells; }
        }

        /// <summary>
        /// The same whole-sheet range as Cells, so Columns[n] picks the nth row through the Range
        /// indexer, whereas in Excel it picks the nth column.
        /// </summary>
        public Range Columns
        {
            get { return Cells; }
        }

        /// <summary>
        /// The range at an address such as "A1" or "B3", or from one address to another.
        /// </summary>
        public Range get_Range(object cell1, object cell2)
        {
            CellReference first = new CellReference((string)cell1);
            CellReference last = cell2 is string ? new CellReference((string)cell2) : first;
            return new Range(Sheet, first.Row, first.Col, last.Row - first.Row + 1, last.Col - first.Col + 1);
        }

        public void Delete()
        {
            m_Book.Book.RemoveSheetAt(m_Book.Book.GetSheetIndex(Sheet));
        }

        public void Activate()
        {
            m_Book.Book.SetActiveSheet(m_Book.Book.GetSheetIndex(Sheet));
        }
    }

    public class PageSetup
    {
        private ISheet m_Sheet;

        internal PageSetup(ISheet sheet)
        {
            m_Sheet = sheet;
        }

        public XlPageOrientation Orientation
        {
            get { return m_Sheet.PrintSetup.Landscape ? XlPageOrientation.xlLandscape : XlPageOrientation.xlPortrait; }
            set { m_Sheet.PrintSetup.Landscape = value == XlPageOrientation.xlLandscape; }
        }

        public string CenterHeader
        {
            get { return m_Sheet.Header.Center; }
            set { m_Sheet.Header.Center = value; }
        }
    }

    /// <summary>
    /// A block of cells: its first row and column (0-based) and its size.
    /// </summary>
    public class Range
    {
        internal const int MaxRows = 65536, MaxColumns = 256;

        private ISheet m_Sheet;
        private int m_Row, m_Column, m_Rows, m_Columns;

        internal Range(ISheet sheet, int row, int column, int rows, int columns)
        {
            m_Sheet = sheet;
            m_Row = row;
            m_Column = column;
            m_Rows = rows;
            m_Columns = columns;
        }

        public Range get_Resize(object rows, object columns)
        {
            return new Range(m_Sheet, m_Row, m_Column, Convert.ToInt32(rows), Convert.ToInt32(columns));
        }

        /// <summary>
        /// The cell at a 1-based row and column of the range, or its whole row when no column is
        /// given; setting it writes that cell.
        /// </summary>
        public object this[object row, object column]
        {
            get
            {
                if (column == null || column is Missing)
                    return new Range(m_Sheet, m_Row + Convert.ToInt32(row) - 1, m_Column, 1, m_Columns);
                return new Range(m_Sheet, m_Row + Convert.ToInt32(row) - 1, m_Column + Convert.ToInt32(column) - 1, 1, 1);
            }
            set { ((Range)this[row, column]).Value2 = value; }
        }

        public Range Columns
        {
            get { return this; }
        }

        public Range Rows
        {
            get { return this; }
        }

        /// <summary>
        /// The first cell's value; setting one value fills the range, one row (object[]) or a
        /// block (object[,]) fills it from its first cell.
        /// </summary>
        public object Value2
        {
            // Excel gives an object[,] here for a range of more than one cell.
            get
            {
                ICell cell = m_Sheet.GetRow(m_Row) == null ? null : m_Sheet.GetRow(m_Row).GetCell(m_Column);
                if (cell == null)
                    return null;
                return cell.CellType == CellType.Numeric ? (object)cell.NumericCellValue : cell.StringCellValue;
            }
            set
            {
                if (value is object[,])
                {
                    object[,] block = (object[,])value;
                    for (int r = 0; r < Math.Min(block.GetLength(0), m_Rows); r++)
                        for (int c = 0; c < Math.Min(block.GetLength(1), m_Columns); c++)
                            SetCell(m_Row + r, m_Column + c, block[r, c]);
                }
                else if (value is object[])
                {
                    object[] line = (object[])value;
                    for (int c = 0; c < Math.Min(line.Length, m_Columns); c++)
                        SetCell(m_Row, m_Column + c, line[c]);
                }
                else
                    foreach (ICell cell in CellsOf())
                        Write(cell, value);
            }
        }

        private void SetCell(int row, int column, object value)
        {
            if (value != null)
                Write(GetCell(row, column), value);
        }

        private static void Write(ICell cell, object value)
        {
            if (value is double || value is int || value is decimal || value is float || value is long)
                cell.SetCellValue(Convert.ToDouble(value));
            else if (value is bool)
                cell.SetCellValue((bool)value);
            else
                cell.SetCellValue(Convert.ToString(value));
        }

        private ICell GetCell(int row, int column)
        {
            IRow line = m_Sheet.GetRow(row) ?? m_Sheet.CreateRow(row);
            return line.GetCell(column) ?? line.CreateCell(column);
        }

        // The range's cells, within the sheet's used rows for a whole-sheet range.
        private IEnumerable<ICell> CellsOf()
        {
            int lastRow = Math.Min(m_Row + m_Rows - 1, Math.Max(m_Sheet.LastRowNum, m_Row));
            for (int r = m_Row; r <= lastRow; r++)
            {
                int lastColumn = m_Column + m_Columns - 1;
                if (m_Columns == MaxColumns)
                    lastColumn = m_Sheet.GetRow(r) == null ? -1 : m_Sheet.GetRow(r).LastCellNum - 1;
                for (int c = m_Column; c <= lastColumn; c++)
                    yield return GetCell(r, c);
            }
        }

        public bool MergeCells
        {
            // Always false, unlike Excel, which reports whether the range is merged; setting false
            // does not unmerge here.
            get { return false; }
            set
            {
                if (value && (m_Rows > 1 || m_Columns > 1))
                    m_Sheet.AddMergedRegion(new CellRangeAddress(m_Row, m_Row + m_Rows - 1, m_Column, m_Column + m_Columns - 1));
            }
        }

        public void AutoFit()
        {
            int lastColumn = Math.Min(m_Column + m_Columns, MaxColumns) - 1;
            for (int c = m_Column; c <= lastColumn; c++)
            {
                if (m_Sheet.GetColumnWidth(c) == 0)
                    continue;
                try
                {
                    m_Sheet.AutoSizeColumn(c);
                }
                catch (Exception)
                {
                    // Fonts may be missing; the width is then left as it was.
                }
            }
        }

        // Selecting cells only moves Excel's cursor.
        public object Select()
        {
            return true;
        }

        public Font Font
        {
            get { return new Font(this); }
        }

        public Interior Interior
        {
            get { return new Interior(); }
        }

        public Borders Borders
        {
            get { return new Borders(); }
        }

        /// <summary>
        /// Makes the range's text bold or plain.
        /// </summary>
        internal void SetBold(bool bold)
        {
            IWorkbook book = m_Sheet.Workbook;
            // Each call replaces the cells' whole style with a new one holding only this font,
            // whereas Excel changes only the boldness.
            IFont font = book.CreateFont();
            font.Boldweight = (short)(bold ? FontBoldWeight.Bold : FontBoldWeight.Normal);
            ICellStyle style = book.CreateCellStyle();
            style.SetFont(font);
            foreach (ICell cell in CellsOf())
                cell.CellStyle = style;
        }
    }

    public class Font
    {
        private Range m_Range;

        public object ColorIndex;

        internal Font(Range range)
        {
            m_Range = range;
        }

        public object Bold
        {
            // Always null, unlike Excel, which gives the range's bold state.
            get { return null; }
            set { m_Range.SetBold(Convert.ToBoolean(value)); }
        }
    }

    public class Interior
    {
        /// <summary>
        /// Without effect, as are Font.ColorIndex and Border's fields, which Excel uses to colour
        /// cells and draw borders.
        /// </summary>
        public object ColorIndex;
    }

    public class Border
    {
        public object LineStyle;
        public object Weight;
        public object ColorIndex;
    }

    public class Borders : Border
    {
        public Border this[XlBordersIndex index]
        {
            // A new Border each time, so values set on it are lost.
            get { return new Border(); }
        }
    }
}
