/*
 * Moves applicant data between Excel and the program in two directions. GetDataSet reads one named
 * worksheet of a workbook through the Jet OLE DB provider into a DataSet, and ImportPeople simply
 * returns that result. MakeExcelTemplate uses Excel interop to open a new workbook whose single
 * sheet carries that same name and a bold header row of Hebrew captions, then hands it to the
 * user. The two methods share only the sheet name and the header row, so renaming the sheet in one
 * place breaks the import.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace TaskVision
{
    public class ExcelImport
    {
        /// <summary>
        /// Missing.Value stands in for COM optional arguments left at their defaults, as in the
        /// Rows indexer below.
        /// </summary>
        private object _optionalValue = Missing.Value;

        public DataSet GetDataSet(string FileName)
        {
            OleDbConnection dbConnect = null;
            // DS is returned even when opening or reading fails, so callers get an empty or partly
            // filled DataSet rather than an exception.
            DataSet DS = new DataSet(); // Here your file is converted to a dataset.
            try
            {
                // Jet reads .xls workbooks with Excel 8.0 extended properties, and by default
                // takes the first sheet row as column names.
                dbConnect = new OleDbConnection(@"provider=Microsoft.Jet.OLEDB.4.0;" + "data source='" + FileName + " ';Extended Properties=Excel 8.0;");

                // The sheet name must match the one MakeExcelTemplate gives the template, with $
                // appended as Jet requires for a worksheet.
                OleDbDataAdapter OleDBAdaptor = new OleDbDataAdapter("select * from [הוספת חניכים מקובץ$]", dbConnect);
                // Fill adds a table named "Table" whose columns come from the header row. Because
                // the template writes captions there, imported columns carry the Hebrew captions,
                // not the English DataColumn names.
                OleDBAdaptor.Fill(DS);
            }
            catch(Exception exp)
            {
                HebMessageBox.Show("אירעה שגיאה במהלך פתיחת הקובץ: "+ exp.Message);
            }
            finally
            {
                // The null check covers a failure before the connection object exists.
                if (dbConnect != null)
                    dbConnect.Close();
            }
            return DS;
        }

        public DataSet ImportPeople(string FileName)
        {
            return GetDataSet(FileName);
        }

        #region new method

        public void MakeExcelTemplate()
        {
            Excel.ApplicationClass excel;
            Excel.Workbook workbook;
            Excel.Worksheet worksheet;
            Excel.Range cellRange;

            int index_rows = 1;
            int index_cols = 1;
            
            try
            {
                // Any COM failure while starting Excel or adding the workbook lands here, and the
                // method returns before anything is shown.
                excel = new Excel.ApplicationClass();
                // xlWBATWorksheet creates a workbook with exactly one worksheet, so index 1 is
                // that sheet.
                workbook = excel.Workbooks.Add(Excel.XlWBATemplate.xlWBATWorksheet);
                worksheet = (Excel.Worksheet)workbook.Worksheets[1];
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("An incompatible version of Microsoft Excel is intalled on your system.");
                return;
            }
            // Must equal the name GetDataSet selects, minus the $ suffix.
            worksheet.Name = "הוספת חניכים מקובץ";

            // The table only supplies an ordered list of captions; its column names are never
            // written to the sheet.
            DataTable dtbl = new DataTable();
            DataColumnCollection columns = dtbl.Columns;
            columns.Add("IsraelID");
            columns["IsraelID"].Caption = "ת.ז.";
            columns.Add("FirstName");
            columns["FirstName"].Caption = "פרטי";
            columns.Add("LastName");
            columns["LastName"].Caption = "משפחה";
            columns.Add("KenName");
            columns["KenName"].Caption = "קן";
            columns.Add("GroupName");
            columns["GroupName"].Caption = "קבוצה";
            columns.Add("LayerName");
            columns["LayerName"].Caption = "שכבה";
            columns.Add("Address");
            columns["Address"].Caption = "כתובת";
            columns.Add("Phone");
            columns["Phone"].Caption = "טלפון";
            columns.Add("BirthDate");
            columns["BirthDate"].Caption = "ת.לידה";
            columns.Add("CellPhone");
            columns["CellPhone"].Caption = "פלאפון";
            columns.Add("MotherName");
            columns["MotherName"].Caption = "שם אם";
            columns.Add("FatherName");
            columns["FatherName"].Caption = "שם אב";
            columns.Add("MotherCellPhone");
            columns["MotherCellPhone"].Caption = "פלאפון אם";
            columns.Add("FatherCellPhone");
            columns["FatherCellPhone"].Caption = "פלאפון אב";
            columns.Add("PersonalEmail");
            columns["PersonalEmail"].Caption = "דוא\"ל";
            columns.Add("ParentsEmail");
            columns["ParentsEmail"].Caption = "דוא\"ל הורים";
            columns.Add("Comments");
            columns["Comments"].Caption = "הערות";
            columns.Add("HelthStatus");
            columns["HelthStatus"].Caption = "מצב רפואי";
            columns.Add("MotherProffesion");
            columns["MotherProffesion"].Caption = "עיסוק אם";
            columns.Add("FatherProffesion");
            columns["FatherProffesion"].Caption = "עיסוק אב";

            // The 20 captions fill row 1, cells A1 through T1, in the order they were added.
            foreach (DataColumn dc in columns)
            {
                worksheet.Cells[index_rows, index_cols] = dc.Caption;
                index_cols += 1;
            }
            index_cols = 1;

            // Indexing Rows with 1 and a missing second argument selects the whole first row.
            cellRange = (Range)worksheet.Rows[1, _optionalValue];
            cellRange.Font.Bold = true;
            // AutoFit runs after the captions are written, so the widths fit the header text.
            worksheet.Columns.AutoFit();
            worksheet.Rows.AutoFit();
            
            // The blocking warning appears before Excel becomes visible, so the user reads it
            // first.
            HebMessageBox.Show("!על מנת שהוספת החניכים למערכת הרישום תתבצע אין לבצע שינויים בקובץ זה מלבד הדבקת נתונים בעמודות",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
             
            ((Excel._Worksheet)workbook.Worksheets[1]).Activate();

            // Excel stays open and unsaved; saving the template is left to the user.
            excel.Visible = true;
        }

        #endregion
    }
}
