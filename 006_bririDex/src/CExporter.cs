/*
 * Exports DevExpress grid views and DataTables into Excel workbooks created from a template,
 * driving Excel through COM interop. The constructor starts one Excel instance. PromptAndReport
 * checks for Excel, asks the user for an .xls path and passes it to CreateGridReport for one grid
 * or CreateMultiGridReport for several sheets; CreateMultiReport does the same for lists of tables
 * and text. Each builder fills the shared objBooks, objBook and objSheets fields, writes cell
 * blocks by assigning whole object arrays to ranges, saves a copy to the chosen file and releases
 * its COM objects. DestroyExcel is the only code here that quits Excel, so the owner must call it
 * when done.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Diagnostics;

using Excel = Microsoft.Office.Interop.Excel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;

namespace bririDex
{
    /// <summary>
    /// helper class to help with exporting (to Excel(!)) :)
    /// </summary>
    public class CExporter
    {          

        #region "Member Variables"
        /// <summary>
        /// When true, CreateGridReport expands the grid's groups again after exporting; when false
        /// the grid is left collapsed.
        /// </summary>
        private bool autoexpand = false;
        /// <summary>
        /// Passed wherever a COM method has an optional parameter, so Excel uses that parameter's
        /// default.
        /// </summary>
        private object objOpt = System.Reflection.Missing.Value;
        /// <summary>
        /// The single Excel instance made in the constructor and reused by every export until
        /// DestroyExcel quits it.
        /// </summary>
        private Excel.ApplicationClass objExcel = null;
        /// <summary>
        /// Workbook collection, current workbook and its sheet collection are shared between a
        /// builder and its sheet helpers; each builder sets them again when it opens a workbook
        /// from the template.
        /// </summary>
        private Excel.Workbooks objBooks = null;
        private Excel.WorkbookClass objBook = null;
        private Excel.Sheets objSheets = null;
        #endregion

        #region "Constructors"
        public CExporter()
        {
            // Changes the culture of the calling thread for everything that thread does
            // afterwards, not only the export, and does so before Excel is started.
            Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("he-IL");
            // Alerts are turned off so Excel shows no confirmation dialogs, such as the one that
            // would otherwise appear when the multi-sheet builders delete template sheets.
            objExcel = new Excel.ApplicationClass();
            objExcel.DisplayAlerts = false;
        }

        /// <summary>
        /// The finalizer does nothing: it neither quits Excel nor releases any COM object.
        /// </summary>
        ~CExporter()
        {
        }
        #endregion

        #region "Public Functions"
        public void DestroyExcel()
        {
            // Quit closes the Excel application and release drops this process's reference to it;
            // objExcel is never recreated, so the exporter cannot export after this call.
            objExcel.Quit();
            release(objExcel);
        }
        #endregion

        #region "Public Properties"
        public bool AutoExpand
        {
            get
            {
                return autoexpand;
            }
            set
            {
                autoexpand = value;
            }
        }
        #endregion

        #region "Private Functions"
        
        /// <summary>
        /// removes illegal characters from sheet names.
        /// </summary>
        /// <param name="arrNames">ArrayList of names to be manipulated.</param>
        private void CheckSheetNames(ArrayList arrNames)
        {
            // Works in place on the caller's list, so the cleaned names are the ones later
            // assigned to sheets. Each of / \ * [ ] ? : and . is removed, then names longer than
            // 31 characters, Excel's sheet-name limit, are cut. Example: "a/b:c.d" becomes "abcd".
            // Entries go through ToString, so non-string entries come back as strings; empty names
            // stay empty and duplicates are left as they are.
            for (int i=0; i<arrNames.Count; i++)
            {
                arrNames[i] = arrNames[i].ToString().Replace("/", "");
                arrNames[i] = arrNames[i].ToString().Replace(@"\", "");
                arrNames[i] = arrNames[i].ToString().Replace("*", "");
                arrNames[i] = arrNames[i].ToString().Replace("[", "");
                arrNames[i] = arrNames[i].ToString().Replace("]", "");
                arrNames[i] = arrNames[i].ToString().Replace("?", "");
                arrNames[i] = arrNames[i].ToString().Replace(":", "");
                arrNames[i] = arrNames[i].ToString().Replace(".", "");
                if (arrNames[i].ToString().Length > 31) arrNames[i] = arrNames[i].ToString().Substring(0, 31);
            }
            
        }

        /// <summary>
        /// returns Excel.Application.Path + "\EXCEL.exe"
        /// or an empty string if Excel doesn't exist on this machine.
        /// </summary>
        /// <returns></returns>
        public string DoesExcelExist()
        {
            // Path is Excel's install folder as Excel reports it; callers treat the empty string
            // as "Excel is not installed" and otherwise launch the returned executable.
            if (objExcel.Path != "") return objExcel.Path + @"\EXCEL.EXE"; else return "";
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// prompts the user and last and executes the export from one grid to an Excel file
        /// </summary>
        /// <param name="gridView1">the grid view to execute</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool PromptAndReport(GridView gridView, bool landscape, string reportname, string systemname)
        {
            // The template is looked up at a fixed path under the Program Files folder; only this
            // overload does the lookup, the other overloads take the path from the caller.
            string TargetPath =
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string sTemplatePath = TargetPath + @"\IST\talvaLor\ist_template.xlt";

            // A missing template ends the call with an error dialog and false, before the save
            // dialog is shown.
            if (!File.Exists(sTemplatePath))
            {
                fenbeMex.MessageDialog.Instance.ShowMessage("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון שלא ניתן היה לאתר את הTemplate במחשבך.",
                    fenbeMex.MessageDialogType.Error);
                return false;
            }
            else return PromptAndReport(gridView, landscape, reportname, systemname, sTemplatePath);
        }

        /// <summary>
        /// prompts the user and last and executes the export from one grid to an Excel file
        /// </summary>
        /// <param name="gridView1">the grid view to execute</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="sTemplatePath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool PromptAndReport(GridView gridView, bool landscape, string reportname, string systemname, string sTemplatePath)
        {
            bool b = false;
            // The executable path is kept so the finished report can be opened with it at the end.
            string excelexe = DoesExcelExist();
            
            if (excelexe == "")
            {
                fenbeMex.MessageDialog.Instance.ShowMessage("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון ולא מותקן על מחשבך Microsoft Excel 2000/XP",
                    fenbeMex.MessageDialogType.Error);
                return false;
            }
            
            // The dialog starts with report.xls in the user's documents folder, and FilterIndex 1
            // selects the .xls filter.
            SaveFileDialog s1 = new SaveFileDialog();
            s1.Filter = "Excel Files (*.xls)|*.xls|All files (*.*)|*.*";
            s1.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\report.xls";
            s1.FilterIndex = 1;
            // Cancelling, or a name of three characters or fewer, leaves b false: nothing is
            // written and no message is shown.
            if (s1.ShowDialog() == DialogResult.OK && s1.FileName.Length > 3)
            {
                Stream myStream = null;
                // The check ignores case, so "Report.XLS" stays as typed while "report" becomes
                // "report.xls"; the new name is what OpenFile and the export use.
                if (!s1.FileName.ToLower().EndsWith(".xls")) s1.FileName = s1.FileName + ".xls";
                try
                {
                    // OpenFile creates or truncates the chosen file, checking that the path can be
                    // written before Excel runs. Any exception leaves myStream null, and the
                    // method tells the user and returns false.
                    myStream = s1.OpenFile();
                }
                catch
                {
                    fenbeMex.MessageDialog.Instance.ShowMessage("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון שלא ניתן לכתוב לקובץ שנבחר.",
                        fenbeMex.MessageDialogType.Error);
                }
                if (myStream != null)
                {
                    // The stream is closed right away because Excel writes the file itself through
                    // SaveCopyAs; only the successful open mattered.
                    myStream.Close();
                    b = CreateGridReport(gridView, landscape, reportname, systemname, s1.FileName, sTemplatePath);
                }
                else b = false;
            }
            else b = false;
            // Only a successful export leads to the question whether to open the file now.
            if (b)
            {
                              
                string s = "הדו\"ח הופק בהצלחה!";
                s += "\nהאם ברצונך לפתוח כעת את הדו\"ח באמצעות Excel?";
                if (fenbeMex.MessageDialog.Instance.ShowMessage("הדו\"ח הופק בהצלחה!", s, fenbeMex.MessageDialogType.Question)
                    == DialogResult.Yes)
                {
                    // Starts the Excel executable found earlier with the saved path in quotes, so
                    // a path containing spaces stays one argument.
                    ProcessStartInfo PSI = new ProcessStartInfo();
                    PSI.FileName = excelexe;
                    PSI.Arguments = "/e \"" + s1.FileName + "\"";
                    PSI.UseShellExecute = true;
                    Process.Start(PSI);
                }
            }
            return b;
        }

        /// <summary>
        /// prompts the user and last and executes the export from many grids to an Excel file
        /// </summary>
        /// <param name="gridView1">arraylist of grids to be exported</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="sTemplatePath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool PromptAndReport(ArrayList gridView, bool landscape, ArrayList sname, string reportname, string systemname, string sTemplatePath)
        {
            // Same flow as the single-grid overload, but gridView is a list whose entries are
            // themselves lists of GridViews and strings, one list per sheet, and sname holds the
            // sheet names; no offer to open the file follows.
            bool b = false;
            string excelexe = DoesExcelExist();

            if (excelexe == "")
            {
                fenbeMex.MessageDialog.Instance.ShowMessage("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון ולא מותקן על מחשבך Microsoft Excel 2000/XP",
                    fenbeMex.MessageDialogType.Error);
                return false;
            }

            SaveFileDialog s1 = new SaveFileDialog();
            s1.Filter = "Excel Files (*.xls)|*.xls|All files (*.*)|*.*";
            s1.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\report.xls";
            s1.FilterIndex = 1;
            if (s1.ShowDialog() == DialogResult.OK && s1.FileName.Length > 3)
            {
                Stream myStream = null;
                if (!s1.FileName.ToLower().EndsWith(".xls")) s1.FileName = s1.FileName + ".xls";
                try
                {
                    myStream = s1.OpenFile();
                }
                catch
                {
                    fenbeMex.MessageDialog.Instance.ShowMessage("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון שלא ניתן לכתוב לקובץ שנבחר.",
                        fenbeMex.MessageDialogType.Error);
                }
                if (myStream != null)
                {
                    myStream.Close();
                    string excelfile = s1.FileName;
                    // The file is built by CreateMultiGridReport, which also saves it to the
                    // chosen path.
                    b = CreateMultiGridReport(gridView, sname, landscape, reportname, systemname, s1.FileName, sTemplatePath);
                }
                else b = false;
            }
            else b = false;
            if (b)
            {
            }
            return b;
        }


        /// <summary>
        /// ReleaseComObject lowers the runtime wrapper's reference count; any exception, for
        /// example from a null argument, is swallowed. Setting o to null clears only this
        /// parameter, so callers clear their own variables, as CreateGridReport does after each
        /// call.
        /// </summary>
        private void release(Object o)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
            }
            catch { }
            finally
            {
                o = null;
            }
        }


        /// <summary>
        /// creates an Miritro (using Excel TEMPLATE) based on the GridView's data.
        /// </summary>
        /// <param name="gridView1">the grid view to execute</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="filename">string of the file's location</param>
        /// <param name="sTemplatePath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool CreateGridReport(GridView gridView1, bool landscape, string reportname, string systemname, string filename, string templatepath)
        {
            // A grid with no rows or no visible columns yields false before Excel is touched.
            if (gridView1.RowCount + gridView1.FooterRowCount == 0 || gridView1.VisibleColumnCount == 0) return false;
            Excel.Worksheet theSheet = null;
            Excel.Range thisRange = null;
            bool bSuccess = false;
            
            #region "variable declaration"
            string grpfrmt = "";
            
            // Adding with the template path creates a new unsaved workbook based on the template;
            // the template file itself is not written.
            objBooks = objExcel.Workbooks;
            objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);
            
            // Expanding first makes every group's child rows visible, so RowCount and
            // GetVisibleRowHandle cover them. BeginUpdate stops repainting until the EndUpdate
            // near the end of the method, and the two calls must stay paired.
            gridView1.ExpandAllGroups();
            gridView1.GridControl.BeginUpdate();
            // The group format is saved here and written back after the export.
            grpfrmt = gridView1.GroupFormat;

            objSheets = objBook.Worksheets;

            // Only the first sheet of the new workbook is filled.
            theSheet = (Excel.Worksheet)objSheets.get_Item(1);
            object val;

            // The sheet reads right to left exactly when the grid control does.
            theSheet.DisplayRightToLeft = gridView1.GridControl.RightToLeft == RightToLeft.Yes;
            try
            {
                // "&14" is Excel's header code for a 14-point font, followed by the report and
                // system names on two lines; an error from page setup is ignored so the export
                // goes on.
                theSheet.PageSetup.Orientation = landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
                theSheet.PageSetup.CenterHeader = "&14" + reportname + "\n" + systemname;
            }
            catch { }
            
            int rowindex, colindex, tempindex;
            int colcounter = 0;
            int summaryrows = 0;
            // One column per grouped column plus one per visible column. Example: 1 grouped and 3
            // visible columns give 4 sheet columns.
            int totalcols = gridView1.GroupedColumnCount + gridView1.VisibleColumnCount;

            // One array row per grid row handle, and room for a summary row under each group row;
            // footer rows are counted in the height.
            object[,] dataholder = new object[2 * gridView1.RowCount + gridView1.FooterRowCount, totalcols];
            #endregion

            #region "create view"
            // The array row for visible index rowindex is rowindex + summaryrows, because each
            // group with summaries pushes every later row down by one.
            for (rowindex = 0; rowindex < gridView1.RowCount + gridView1.FooterRowCount; rowindex++)
            {
                // An invalid handle is skipped, and its array row stays empty.
                tempindex = gridView1.GetVisibleRowHandle(rowindex);
                if (tempindex != GridControl.InvalidRowHandle)
                    if (gridView1.IsGroupRow(tempindex))
                    {
                        // A group row's text goes in the column of its nesting level, so top-level
                        // groups land in column 0 and nested groups further right.
                        val = gridView1.GetRowGroupDisplayText(tempindex);
                        colindex = gridView1.GetRowLevel(tempindex);
                        dataholder[rowindex + summaryrows, colindex] = val;

                        Hashtable sumries = (Hashtable)gridView1.GetGroupSummaryValues(tempindex);
                        int g = 0;
                        // Count / 2 is above zero once the table holds at least two entries, and
                        // only then is an extra row reserved under the group.
                        if (sumries != null) g = sumries.Count / 2;
                        // Raising the count before writing the summaries puts them on the row just
                        // below the group text. Example: a group at visible index 0 with summaries
                        // has its text in array row 0, its summaries in row 1, and the data row at
                        // visible index 1 lands in row 2.
                        if (g > 0) summaryrows++;
                        
                        if (sumries != null)
                        {
                            IDictionaryEnumerator en = sumries.GetEnumerator();
                            while (en.MoveNext())
                            {
                                DictionaryEntry p =
                                    (DictionaryEntry)en.Current;
                                GridSummaryItem s = (GridSummaryItem)p.Key;
                                // Only summaries shown manually are written. A summary of a
                                // visible column goes in that column's mirrored position, for
                                // example visible index 0 of 4 columns gives column 3; a grouped
                                // column's summary uses its group index, the same column as the
                                // group captions.
                                if (s.ShowStyle == SummaryItemShowStyle.Manual)
                                {
                                    if (s.ShowInColumn.VisibleIndex >= 0)
                                        dataholder[rowindex + summaryrows, totalcols - (s.ShowInColumn.VisibleIndex + 1)] = p.Value.ToString();
                                    else
                                        dataholder[rowindex + summaryrows, s.ShowInColumn.GroupIndex] = p.Value.ToString();
                                }
                            }
                        }

                    }
                    else
                    {
                        val = "";
                        colindex = 0;
                        // Data cells are mirrored: with 4 columns, visible column 0 goes to array
                        // column 3 and visible column 3 to column 0, matching the header order
                        // below.
                        for (colindex = 0; colindex < gridView1.VisibleColumnCount; colindex++)
                        {
                            val = gridView1.GetRowCellDisplayText(tempindex, gridView1.GetVisibleColumn(colindex));
                            int targetindex = totalcols - 1 - colindex;
                            dataholder[rowindex + summaryrows, targetindex] = val;
                        }
                    }
            }
            #endregion

            #region "write to sheet"
            //write headers
            object[] colheader = new object[totalcols];
            {
                // Group captions fill from column 0 left to right and visible-column captions are
                // mirrored from the right, so each caption sits above the cells the loop above
                // wrote for it.
                for (int l = 0; l < totalcols; l++) colheader[l] = null;

                colindex = 0;
                for (rowindex = 0; rowindex < gridView1.GroupedColumnCount; rowindex++)
                {
                    colheader[colindex] = gridView1.GetGroupColumn(rowindex).Caption;
                    colindex++;
                }

                colindex = 0;
                for (rowindex = 0; rowindex < gridView1.VisibleColumnCount; rowindex++)
                {
                    colheader[totalcols - 1 - colindex] = gridView1.GetVisibleColumn(rowindex).Caption;
                    colindex++;
                }

                // The header occupies row 1. Inside vertical borders are set only when there is
                // more than one column, since a one-column range has no inner vertical edge.
                thisRange = theSheet.get_Range("A1", objOpt);
                thisRange = thisRange.get_Resize(1, totalcols);
                thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                if (totalcols > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;
                thisRange.Borders.ColorIndex = 1;
                // Both values are Excel palette indexes, used for the border and fill of the
                // header.
                thisRange.Interior.ColorIndex = 11;
                // A one-dimensional array fills the single header row from left to right.
                thisRange.Value2 = colheader;
            }

            thisRange = theSheet.get_Range("A2", objOpt);
            // The body starts under the header and is as tall as the grid's rows plus the inserted
            // summary rows; inside horizontal lines are set only when it has more than one row.
            thisRange = thisRange.get_Resize(gridView1.RowCount + gridView1.FooterRowCount + summaryrows, totalcols);
            thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
            thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
            if (gridView1.RowCount + gridView1.FooterRowCount + summaryrows > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;
            if (totalcols > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin;
            // The range holds the grid's rows and the summary rows, so each array cell it covers
            // maps to one sheet cell starting under the header; the array's unused rows are left out.
            thisRange.Value2 = dataholder;

            // AutoFit is applied to the header and all body rows together, so column widths fit
            // both captions and cell text.
            thisRange = theSheet.get_Range("A1", objOpt);
            thisRange = thisRange.get_Resize(gridView1.RowCount + gridView1.FooterRowCount + summaryrows + 1, totalcols);
            thisRange.Columns.AutoFit();

            #endregion

            #region "finishing report"
            if (colcounter > 0)
            {
                thisRange = theSheet.get_Range("A1", objOpt);
                thisRange = thisRange.get_Resize(gridView1.RowCount + gridView1.FooterRowCount, colcounter);
                thisRange.Font.Bold = true;
                thisRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight = Excel.XlBorderWeight.xlMedium;
                thisRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlDouble;
            }
            #endregion

            #region "kill the CATs"
            bSuccess = false;
            // SaveCopyAs writes the workbook to the chosen file without changing the in-memory
            // book's own name; bSuccess turns true only once it returns.
            objBook.SaveCopyAs(filename);
            bSuccess = true;
            // COM objects are released from the smallest outward; the book is closed with
            // SaveChanges false because the copy is already on disk, and Workbooks.Close closes
            // every workbook still open in this Excel instance.
            release(thisRange); thisRange = null;
            release(theSheet); theSheet = null;
            release(objSheets); objSheets = null;
            objBook.Close(false, objOpt, objOpt);
            release(objBook); objBook = null;
            objBooks.Close();
            release(objBooks); objBooks = null;
            // Restores the group format, collapses all groups and ends the update begun at the
            // start, so the grid repaints once.
            gridView1.GroupFormat = grpfrmt;
            gridView1.CollapseAllGroups();
            gridView1.GridControl.EndUpdate();
            #endregion

            // After a short pause the groups are expanded again only when AutoExpand is set;
            // otherwise the grid stays collapsed.
            Thread.Sleep(TimeSpan.FromMilliseconds(50));
            if(autoexpand) gridView1.ExpandAllGroups();

            return bSuccess;
        }

        /// <summary>
        /// creates an Miritro (using Excel TEMPLATE) based on all the grids given.
        /// </summary>
        /// <param name="gridViewList">list of gridviews to execute</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="names">list of strings of the sheets' names</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="filename">string of the file's location</param>
        /// <param name="templatepath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool CreateMultiReport(ArrayList dataSheetList,
            ArrayList names,
            bool landscape,
            string reportname,
            string systemname,
            string filename,
            string templatepath)
        {
            // An empty list yields false before a workbook is opened. Each entry of dataSheetList
            // is a list of DataTables and strings for one sheet, and names needs at least as many
            // entries as there are sheets.
            if (dataSheetList.Count < 1) return false;
            bool b = true;
            int i;
            Excel.Worksheet theSheet = null;
            // Sheet names are cleaned in the caller's list before any of them is assigned.
            CheckSheetNames(names);

            objBooks = objExcel.Workbooks;
            objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);

            objSheets = objBook.Worksheets;
            int sheetsInBook = objSheets.Count;

            // Deleting from the last sheet backwards leaves only the first. Example: with 3
            // sheets, i = 0 deletes sheet 3 and i = 1 deletes sheet 2.
            for (i = 0; i < sheetsInBook - 1; i++) ((Excel.Worksheet)objSheets[sheetsInBook - i]).Delete();

            for (i = 0; i < dataSheetList.Count; i++)
            {
                // The first pass reuses the template's remaining sheet; later passes add one sheet
                // after sheet i, the last one built, so it becomes sheet i + 1, which the next
                // line fetches.
                if (i > 0) objSheets.Add(objOpt, (Excel.Worksheet)objSheets.get_Item(i), 1, objOpt);
                theSheet = (Excel.Worksheet)objSheets.get_Item(i + 1);
                // Right to left is set on every sheet here; unlike the grid builders, nothing
                // later changes it.
                theSheet.DisplayRightToLeft = true;
                try
                {
                    theSheet.PageSetup.Orientation = landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
                    theSheet.PageSetup.CenterHeader = "&14" + reportname + "\n" + systemname;
                }
                catch { }
                theSheet.Name = names[i].ToString();
                // b is the AND of the results of all sheets.
                b &= SheetReport((ArrayList)dataSheetList[i], ref theSheet, landscape, reportname, systemname, filename, templatepath);
            }
            // A single save writes the workbook once all sheets are built.
            objBook.SaveCopyAs(filename);
            // Each sheet is fetched again by index and released, then the sheet collection; the
            // book is closed without saving and released, while objBooks is released without being
            // closed here.
            for (i = 0; i < dataSheetList.Count; i++)
            {
                theSheet = (Excel.Worksheet)objSheets.get_Item(i + 1);
                release(theSheet);
                theSheet = null;
            }
            release(objSheets);
            objBook.Close(false, objOpt, objOpt);
            release(objBook);
            release(objBooks);
            return b;
        }

        /// <summary>
        /// creates an Miritro (using Excel TEMPLATE) based on the data lists given.
        /// please note: you can insert datatables and strings
        /// </summary>
        /// <param name="inputTables">arraylist of main body table of the report - this will be written to the first sheet.</param>
        /// <param name="theSheet">reference to the current sheet</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">the report name.</param>
        /// <param name="systemname">the system name.</param>
        /// <param name="filename">the file name.</param>
        /// <param name="templatepath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        private bool
            SheetReport(ArrayList inputTables,
            ref Excel.Worksheet theSheet,
            bool landscape,
            string reportname,
            string systemname,
            string filename,
            string templatepath)
        {
            int i, j, k;
            object[] arrColheader;
            object[,] arrData;
            Excel.Range thisRange = null;
            int y = 1;
            int x = 0;

            // Builds one sheet in two passes over its items. An item whose runtime type equals
            // that of templatepath, a string, is text; any other item is cast to DataTable, so
            // every item must be a string or a DataTable.
            if (inputTables.Count > 0)
            {
                // First pass: strings only reserve their rows, while tables with at least one row
                // and one column are written with their header and data; empty tables take no
                // rows.
                for (i = 0; i < inputTables.Count; i++)
                    if(inputTables[i].GetType() == templatepath.GetType()) y += 2;
                    else if (((DataTable)inputTables[i]).Rows.Count > 0 && ((DataTable)inputTables[i]).Columns.Count > 0)
                    {
                        // Every cell is converted with ToString, so numbers and dates reach Excel
                        // as text, and DBNull becomes an empty string.
                        arrData = new object[((DataTable)inputTables[i]).Rows.Count, ((DataTable)inputTables[i]).Columns.Count];
                        for (j = 0; j < ((DataTable)inputTables[i]).Rows.Count; j++)
                        {
                            for (k = 0; k < ((DataTable)inputTables[i]).Columns.Count; k++)
                                arrData[j, k] = ((DataTable)inputTables[i]).Rows[j][k].ToString();
                        }

                        arrColheader = new object[((DataTable)inputTables[i]).Columns.Count];
                        for (j = 0; j < ((DataTable)inputTables[i]).Columns.Count; j++)
                            arrColheader[j] = ((DataTable)inputTables[i]).Columns[j].Caption;
                        // The header row goes at row y, using each column's Caption.
                        thisRange = theSheet.get_Range("A" + y.ToString(), objOpt);
                        thisRange = thisRange.get_Resize(1, ((DataTable)inputTables[i]).Columns.Count);
                        thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                        if (((DataTable)inputTables[i]).Columns.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;
                        thisRange.Borders.ColorIndex = 1;
                        thisRange.Interior.ColorIndex = 11;
                        thisRange.Font.ColorIndex = 2;
                        thisRange.Font.Bold = true;
                        thisRange.Value2 = arrColheader;
                        // Data starts on the row just below the header.
                        thisRange = theSheet.get_Range("A" + (y + 1).ToString(), objOpt);
                        thisRange = thisRange.get_Resize(((DataTable)inputTables[i]).Rows.Count, ((DataTable)inputTables[i]).Columns.Count);
                        thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                        if (((DataTable)inputTables[i]).Rows.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;
                        if (((DataTable)inputTables[i]).Columns.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin;
                        thisRange.Value2 = arrData;
                        // Example: y = 1 and a 3-row table put the header in row 1 and data in
                        // rows 2 to 4; y becomes 6, leaving row 5 blank.
                        y += ((DataTable)inputTables[i]).Rows.Count + 2;
                        // x keeps the widest table's column count for the AutoFit range.
                        if (((DataTable)inputTables[i]).Columns.Count > x) x = ((DataTable)inputTables[i]).Columns.Count;
                    }
                // y starts at 1, so only x decides this: with no table written, AutoFit is
                // skipped. AutoFit runs before any text item is written, so text does not widen
                // columns.
                if (y > 0 && x > 0)
                {
                    thisRange = theSheet.get_Range("A1", objOpt);
                    thisRange = thisRange.get_Resize(y, x);
                    thisRange.Columns.AutoFit();
                    // Freeze panes are turned off on Excel's active window when the sheet holds
                    // more than one item.
                    if (inputTables.Count > 1) objExcel.ActiveWindow.FreezePanes = false;
                }
                // Second pass: rows restart at 1 and the same arithmetic is repeated, so every
                // item maps to the rows the first pass gave it.
                y = 1;
                for (i = 0; i < inputTables.Count; i++)
                    if (inputTables[i].GetType() == templatepath.GetType())
                    {
                        // Each text item goes in column A of its reserved row, followed by one
                        // blank row.
                        thisRange = theSheet.get_Range("A" + y.ToString(), objOpt);
                        thisRange = thisRange.get_Resize(1, 1);
                        thisRange.MergeCells = true;
                        y += 2;
                        thisRange.Value2 = inputTables[i];
                    }
                    else if (((DataTable)inputTables[i]).Rows.Count > 0 && ((DataTable)inputTables[i]).Columns.Count > 0)
                    {
                        // For tables this pass only applies header and body borders and colours
                        // again to the same rows; the values remain those written in the first
                        // pass.
                        arrData = new object[((DataTable)inputTables[i]).Rows.Count, ((DataTable)inputTables[i]).Columns.Count];
                        for (j = 0; j < ((DataTable)inputTables[i]).Rows.Count; j++)
                        {
                            for (k = 0; k < ((DataTable)inputTables[i]).Columns.Count; k++)
                                arrData[j, k] = ((DataTable)inputTables[i]).Rows[j][k].ToString();
                        }

                        arrColheader = new object[((DataTable)inputTables[i]).Columns.Count];
                        for (j = 0; j < ((DataTable)inputTables[i]).Columns.Count; j++)
                            arrColheader[j] = ((DataTable)inputTables[i]).Columns[j].Caption;
                        thisRange = theSheet.get_Range("A" + y.ToString(), objOpt);
                        thisRange = thisRange.get_Resize(1, ((DataTable)inputTables[i]).Columns.Count);
                        thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                        if (((DataTable)inputTables[i]).Columns.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;
                        thisRange.Borders.ColorIndex = 1;
                        thisRange.Interior.ColorIndex = 11;
                        thisRange.Font.ColorIndex = 2;
                        thisRange.Font.Bold = true;
                        thisRange = theSheet.get_Range("A" + (y + 1).ToString(), objOpt);
                        thisRange = thisRange.get_Resize(((DataTable)inputTables[i]).Rows.Count, ((DataTable)inputTables[i]).Columns.Count);
                        thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                        if (((DataTable)inputTables[i]).Rows.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;
                        if (((DataTable)inputTables[i]).Columns.Count > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin;
                        y += ((DataTable)inputTables[i]).Rows.Count + 2;
                        if (((DataTable)inputTables[i]).Columns.Count > x) x = ((DataTable)inputTables[i]).Columns.Count;
                    }
                // Recomputes the full range; only the freeze-pane setting is applied here.
                if (y > 0 && x > 0)
                {
                    thisRange = theSheet.get_Range("A1", objOpt);
                    thisRange = thisRange.get_Resize(y, x);
                    if (inputTables.Count > 1) objExcel.ActiveWindow.FreezePanes = false;
                }
            }
            // The result is true whatever was written, including for an empty item list.
            return true;
        }

        /// <summary>
        /// creates an Miritro (using Excel TEMPLATE) based on the GridViews given.
        /// </summary>
        /// <param name="gridView1">arraylist of gridviews to be exported</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="names">arraylist of string to be used as the Excel sheets' names</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="filename">string of the file's location</param>
        /// <param name="templatepath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        public bool CreateMultiGridReport(ArrayList dataSheetList,
            ArrayList names,
            bool landscape,
            string reportname,
            string systemname,
            string filename,
            string templatepath)
        {
            // Same structure as CreateMultiReport, except that each sheet's list holds GridViews
            // and strings and is built by CreateMultiGridReportSheet.
            if (dataSheetList.Count < 1) return false;
            bool b = true;
            int i;
            Excel.Worksheet theSheet = null;
            CheckSheetNames(names);

            objBooks = objExcel.Workbooks;
            objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);

            objSheets = objBook.Worksheets;
            int sheetsInBook = objSheets.Count;

            // As in CreateMultiReport, only the template's first sheet survives this loop.
            for (i = 0; i < sheetsInBook - 1; i++) ((Excel.Worksheet)objSheets[sheetsInBook - i]).Delete();

            for (i = 0; i < dataSheetList.Count; i++)
            {
                // Each new sheet is placed after the last one built, so index i + 1 refers to it.
                if (i > 0) objSheets.Add(objOpt, (Excel.Worksheet)objSheets.get_Item(i), 1, objOpt);
                theSheet = (Excel.Worksheet)objSheets.get_Item(i + 1);
                theSheet.DisplayRightToLeft = true;
                try
                {
                    theSheet.PageSetup.Orientation = landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
                    theSheet.PageSetup.CenterHeader = "&14" + reportname + "\n" + systemname;
                }
                catch { }
                theSheet.Name = names[i].ToString();
                // CreateMultiGridReportSheet rewrites the file each time a sheet holds a grid
                // with data; the save below then writes the whole book, text-only sheets included.
                b &= CreateMultiGridReportSheet((ArrayList)dataSheetList[i], ref theSheet, landscape, reportname, systemname, filename, templatepath);
            }
            // This final save includes sheets whose items were all text, which the per-sheet saves
            // skip.
            objBook.SaveCopyAs(filename);

            // Sheets are fetched again by index and released, then the collection and the book,
            // which is closed without saving.
            for (i = 0; i < dataSheetList.Count; i++)
            {
                theSheet = (Excel.Worksheet)objSheets.get_Item(i + 1);
                release(theSheet);
                theSheet = null;
            }

            release(objSheets);
            objBook.Close(false, objOpt, objOpt);
            release(objBook);
            release(objBooks);
            return b;
        }

        /// <summary>
        /// creates an Miritro (using Excel TEMPLATE) based on the GridViews given.
        /// </summary>
        /// <param name="gridView1">arraylist of gridviews to be exported</param>
        /// <param name="landscape">bool to export in landscape or portrait layout.</param>
        /// <param name="reportname">string of the report's name</param>
        /// <param name="systemname">string of the system's name</param>
        /// <param name="filename">string of the file's location</param>
        /// <param name="templatepath">string of the template file's location</param>
        /// <returns>bool - true for success, false for failure.</returns>
        private bool
            CreateMultiGridReportSheet(ArrayList inputGrids,
            ref Excel.Worksheet theSheet,
            bool landscape,
            string reportname,
            string systemname,
            string filename,
            string templatepath)
        {
            // y is the next free sheet row, starting at 1; x is the widest column count of any
            // grid written, used for AutoFit.
            Excel.Range thisRange = null;
            int y = 1;
            int x = 0;

            // A single pass writes items in list order. Strings are recognised by type as in
            // SheetReport and every other item is cast to GridView.
            if (inputGrids.Count > 0)
            {
                for (int gridcounter = 0; gridcounter < inputGrids.Count; gridcounter++)
                    if (inputGrids[gridcounter].GetType() == templatepath.GetType())
                    {
                        // Text goes in column A of row y, and one blank row follows it.
                        thisRange = theSheet.get_Range("A" + y.ToString(), objOpt);
                        thisRange = thisRange.get_Resize(1, 1);
                        thisRange.MergeCells = true;
                        y += 2;
                        thisRange.Value2 = inputGrids[gridcounter];
                    }
                    else if (((GridView)inputGrids[gridcounter]).RowCount > 0 && ((GridView)inputGrids[gridcounter]).Columns.Count > 0)
                    {
                        GridView gridView1 = (GridView)inputGrids[gridcounter];
                        
                        int rowindex, colindex, tempindex;
                        int colcounter = 0;
                        // Example: 1 grouped and 3 visible columns give 4 sheet columns, as in
                        // CreateGridReport.
                        int totalcols = gridView1.GroupedColumnCount + gridView1.VisibleColumnCount;

                        #region "variable declaration"
                        string grpfrmt = "";

                        // Groups are expanded so child rows get visible handles, and BeginUpdate
                        // is paired with the EndUpdate at the end of this block; unlike
                        // CreateGridReport, the groups are left expanded afterwards.
                        gridView1.ExpandAllGroups();
                        gridView1.GridControl.BeginUpdate();
                        grpfrmt = gridView1.GroupFormat;
                        object val;

                        // Orientation, header and right-to-left are set on the sheet being built.
                        // objSheets is also fetched again here.
                        objSheets = objBook.Worksheets;
                        theSheet.DisplayRightToLeft = gridView1.GridControl.RightToLeft == RightToLeft.Yes;
                        try
                        {
                            theSheet.PageSetup.Orientation = landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
                            theSheet.PageSetup.CenterHeader = "&14" + reportname + "\n" + systemname;
                        }
                        catch { }

                        // Room for a summary row under each group row, as in CreateGridReport.
                        object[,] dataholder = new object[2 * gridView1.RowCount + gridView1.FooterRowCount, totalcols];

                        #endregion

                        #region "create view"
                        // Same row loop as CreateGridReport, with colcounter counting inserted
                        // summary rows; since the header sits at row y and data starts at y + 1,
                        // array row r lands on sheet row y + 1 + r.
                        for (rowindex = 0; rowindex < gridView1.RowCount + gridView1.FooterRowCount; rowindex++)
                        {
                            tempindex = gridView1.GetVisibleRowHandle(rowindex);
                            if (tempindex != GridControl.InvalidRowHandle)
                                if (gridView1.IsGroupRow(tempindex))
                                {
                                    val = gridView1.GetRowGroupDisplayText(tempindex);
                                    colindex = gridView1.GetRowLevel(tempindex);
                                    dataholder[rowindex + colcounter, colindex] = val;
                                    
                                    // A group with at least two summary entries gets one extra
                                    // row, and its summaries are written on that row below the
                                    // group text.
                                    Hashtable sumries = (Hashtable)gridView1.GetGroupSummaryValues(tempindex);
                                    int g = 0;
                                    if (sumries != null) g = sumries.Count / 2;
                                    if (g > 0) colcounter++;

                                    if (sumries != null)
                                    {
                                        IDictionaryEnumerator en = sumries.GetEnumerator();
                                        while (en.MoveNext())
                                        {
                                            DictionaryEntry p =
                                                (DictionaryEntry)en.Current;
                                            GridSummaryItem s = (GridSummaryItem)p.Key;
                                            if (s.ShowStyle == SummaryItemShowStyle.Manual)
                                            {
                                                // Visible-column summaries use the mirrored column;
                                                // grouped-column summaries use the group index.
                                                if (s.ShowInColumn.VisibleIndex >= 0)
                                                    dataholder[rowindex + colcounter, totalcols - (s.ShowInColumn.VisibleIndex + 1)] = p.Value.ToString();
                                                else
                                                    dataholder[rowindex + colcounter, s.ShowInColumn.GroupIndex] = p.Value.ToString();
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    val = "";
                                    colindex = 0;
                                    // Visible column 0 lands in the last array column, matching
                                    // the mirrored header.
                                    for (colindex = 0; colindex < gridView1.VisibleColumnCount; colindex++)
                                    {
                                        val = gridView1.GetRowCellDisplayText(tempindex, gridView1.GetVisibleColumn(colindex));
                                        int targetindex = totalcols - 1 - colindex;
                                        dataholder[rowindex + colcounter, targetindex] = val;
                                    }
                                }
                        }
                        #endregion

                        #region "write to sheet"
                        //write headers
                        object[] colheader = new object[totalcols];
                        {
                            // Captions follow the same layout as in CreateGridReport, with grouped
                            // columns from the left and mirrored visible columns from the right.
                            for (int l = 0; l < totalcols; l++) colheader[l] = null;

                            colindex = 0;
                            for (rowindex = 0; rowindex < gridView1.GroupedColumnCount; rowindex++)
                            {
                                colheader[colindex] = gridView1.GetGroupColumn(rowindex).Caption;
                                colindex++;
                            }

                            colindex = 0;
                            for (rowindex = 0; rowindex < gridView1.VisibleColumnCount; rowindex++)
                            {
                                colheader[totalcols - 1 - colindex] = gridView1.GetVisibleColumn(rowindex).Caption;
                                colindex++;
                            }

                            // Unlike CreateGridReport, this header also gets bold text in palette
                            // colour 2.
                            thisRange = theSheet.get_Range("A" + y.ToString(), objOpt);
                            thisRange = thisRange.get_Resize(1, totalcols);
                            thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                            thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                            if (totalcols > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;
                            thisRange.Font.Bold = true;
                            thisRange.Font.ColorIndex = 2;
                            thisRange.Borders.ColorIndex = 1;
                            thisRange.Interior.ColorIndex = 11;
                            thisRange.Value2 = colheader;
                        }

                        thisRange = theSheet.get_Range("A" + (y + 1).ToString(), objOpt);
                        // The body height matches the rows actually filled, so the unused rows at
                        // the end of the array are not written.
                        thisRange = thisRange.get_Resize(gridView1.RowCount + gridView1.FooterRowCount + colcounter, totalcols);
                        thisRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
                        thisRange.Borders.Weight = Excel.XlBorderWeight.xlThick;
                        if (gridView1.RowCount + gridView1.FooterRowCount + colcounter > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;
                        if (totalcols > 1) thisRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin;
                        thisRange.Value2 = dataholder;
                        // The next block starts after the header, the data and summary rows and one
                        // blank row. Example: y = 1 with 10 rows, no footer and no summaries puts the
                        // header in row 1, data in rows 2 to 11, and the next block at row 13.
                        y += gridView1.RowCount + gridView1.FooterRowCount + colcounter + 2;
                        // x uses the grid's total column count, hidden columns included, so it can
                        // exceed totalcols and widen the AutoFit range.
                        if (gridView1.Columns.Count > x) x = gridView1.Columns.Count;

                        //restore orig
                        gridView1.GroupFormat = grpfrmt;
                        gridView1.GridControl.EndUpdate();
                        #endregion
                    }

                // When at least one grid was written, columns are auto-fitted over every row used
                // and the whole workbook is saved to filename.
                if (y > 0 && x > 0)
                {
                    thisRange = theSheet.get_Range("A1", objOpt);
                    thisRange = thisRange.get_Resize(y, x);
                    thisRange.Columns.AutoFit();
                    if (inputGrids.Count > 1) objExcel.ActiveWindow.FreezePanes = false;
                    objBook.SaveCopyAs(filename);
                }

            }
            // The result is true whatever was written, including for an empty list.
            return true;
        }

        #endregion
    }
}
