/*
 * Exports DevExpress grid views and DataTables into Excel workbooks through COM interop, with a
 * DevExpress grid view as the view layer. The constructor starts one Excel instance, which stays
 * in objExcel until DestroyExcel quits it. Each report method fills the shared objBooks, objBook
 * and objSheets fields for one workbook made from a template, writes cells with bulk Value2
 * assignments, saves a copy with SaveCopyAs, and closes the workbook without saving. The
 * PromptAndReport overloads run the user-facing path: they check that Excel has an install path,
 * ask for a target file, test that the file can be opened, then call CreateGridReport or
 * CreateMultiGridReport. Multi-sheet reports give each sheet a list of title strings and grids or
 * tables, and stack them down the sheet.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Excel = Microsoft.Office.Interop.Excel;

namespace TaskVision
{
	/// <summary>
	/// One instance owns one Excel application for its whole life, so its report methods share that
	/// application and the workbook fields.
	/// </summary>
	public class CExporter
	{
		/// <summary>
		/// Passed for every optional COM parameter the caller does not set.
		/// </summary>
		object objOpt = System.Reflection.Missing.Value; 

		/// <summary>
		/// These fields point to the current report's workbook objects. They are set at the start
		/// of each report, and CreateMultiGridReportSheet reads objBook to save the workbook
		/// midway.
		/// </summary>
		Excel.WorkbookClass objBook;
		Excel.Workbooks objBooks;
		Excel.Sheets objSheets;
		Excel.ApplicationClass objExcel;
		/// <summary>
		/// Read at the end of CreateGridReport to decide whether to re-expand the groups it
		/// collapses.
		/// </summary>
		private bool autoexpand;

		public CExporter()
		{
			// This changes the culture of the calling thread, so every later formatting on that
			// thread is affected, not only this exporter.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("he-IL");

			// Starts a new Excel instance. DisplayAlerts is turned off so that calls such as
			// deleting sheets and closing workbooks run without Excel showing prompts.
			objExcel = new Excel.ApplicationClass();
			objExcel.DisplayAlerts = false;
			// The folder is made here because PromptAndReport opens its save dialog in it.
			ValidateExportPath();
		}

        private void ValidateExportPath()
        {
            // The folder sits under the user's Personal (Documents) folder and is created only
            // when it is missing, so calling this again does nothing.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\דוחות רישום חניכים\\"))
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\דוחות רישום חניכים\\");
        }

		/// <summary>
		/// Removes the characters Excel rejects in sheet names (/ \ * [ ] ? :), and also '.', then
		/// cuts the name to Excel's 31-character limit. The caller's list is changed in place.
		/// </summary>
		private void CheckSheetNames(ArrayList arrNames)
		{
			for(int i = 0; i < arrNames.Count; i++)
			{
                arrNames[i] = arrNames[i].ToString().Replace("/", "");
                arrNames[i] = arrNames[i].ToString().Replace("\\", "");
                arrNames[i] = arrNames[i].ToString().Replace("*", "");
                arrNames[i] = arrNames[i].ToString().Replace("[", "");
                arrNames[i] = arrNames[i].ToString().Replace("]", "");
                arrNames[i] = arrNames[i].ToString().Replace("?", "");
                arrNames[i] = arrNames[i].ToString().Replace(":", "");
                arrNames[i] = arrNames[i].ToString().Replace(".", "");
                // The length is checked after the characters are removed, so the limit applies to
                // the cleaned name. Example: a 40-character name keeps its first 31 characters.
                if (arrNames[i].ToString().Length > 31)
                    arrNames[i]=arrNames[i].ToString().Substring(0, 31);
			}
		}

		/// <summary>
		/// Returns false at once, without touching Excel, when the grid has no rows or no visible
		/// columns. Otherwise it fills sheet 1 of a new workbook based on the template and saves a
		/// copy to the file name. It returns true only after SaveCopyAs succeeds. Any exception
		/// still runs the finally block, which closes the workbook and restores the grid.
		/// </summary>
		public bool CreateGridReport(GridView gridView1, bool landscape,string reportname, string systemname, string filename, string templatepath, bool ShowCounter)
		{
			if (gridView1.RowCount+gridView1.FooterRowCount == 0 || gridView1.VisibleColumnCount == 0)
				return false;
			
			Excel.Worksheet objSheet=null;
			Excel.Range objResizeRange=null;
			bool result=false;  
			string previousgrouping="";
			
			objBooks = objExcel.Workbooks;
			// Add with a template path creates a new unsaved workbook based on that template.
			objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);
			// Expanding every group first gives each data row a visible row handle, so the loop
			// over visible indices reaches all of them. BeginUpdate stops repainting until
			// EndUpdate runs in the finally block.
			gridView1.ExpandAllGroups();
			gridView1.GridControl.BeginUpdate();
			previousgrouping=gridView1.GroupFormat;
			try
			{


				objSheets = objBook.Worksheets;
				objSheet = (Excel.Worksheet)objSheets.get_Item(1);
				objSheet.DisplayRightToLeft=gridView1.GridControl.RightToLeft==RightToLeft.Yes;
				// The page-setup calls sit in an empty catch, so a failure there leaves the
				// default setup and the export goes on.
				try
				{
					objSheet.PageSetup.Orientation= landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
					// In Excel header codes "&14" sets the font size to 14, and the line break
					// puts the system name on a second header line.
					objSheet.PageSetup.CenterHeader ="&14" + reportname + "\n"+systemname;
				}
				catch{}
				int i;
				// When ShowCounter is set, an extra column 0 holds a running number for data rows,
				// so colsize grows by one.
				int counter = ShowCounter? 1: 0;
				int counterrow=1;
				// A group caption is prefixed with this string once per nesting level. Example: a
				// level-2 group gets two copies in front of its text.
				string _leveler="       ";
				int numbersplit=0;
				int colsize=gridView1.VisibleColumnCount+counter;

				// Room for a summary row under each group row, besides one row per row handle.
	            object[,] objData = new object[2 * gridView1.RowCount + gridView1.FooterRowCount, colsize];
				int v=0;
				int summaryrows=0;
				for(v=0;v<gridView1.RowCount+gridView1.FooterRowCount;v++)
				{
				
					// The loop works by visible index, so each index is turned into a row handle.
					// Indices without a handle leave their array row empty.
					int rowHan=gridView1.GetVisibleRowHandle(v);
	                if (rowHan != GridControl.InvalidRowHandle)
	                {
	                    object temp;
	                    int tempint;
	                    if (gridView1.IsGroupRow(rowHan))
	                    {
	                        // The group caption always goes to column 0. Without a counter, that
	                        // is also the column that holds the last visible grid column on data
	                        // rows.
	                        temp = gridView1.GetRowGroupDisplayText(rowHan);
	                        tempint = gridView1.GetRowLevel(rowHan);
	                        for (i = 1; i <= tempint; i++)
	                            temp = _leveler + temp;
	                        objData[v + summaryrows, 0] = temp;
	                        Hashtable htr = gridView1.GetGroupSummaryValues(rowHan);
	                        int htrcount = 0;
	                        // A group counts as having summaries only when the table holds two or
	                        // more entries, because Count is halved.
	                        if (htr != null)
	                            htrcount = htr.Count / 2;
	                        // When a group row has summaries, every later row shifts down by one,
	                        // so the summaries sit on the row after the group caption. Example: a
	                        // group at v = 3 puts its caption at row 3, its summaries at row 4, and
	                        // grid row v = 4 at row 5.
	                        if (htrcount > 0)
	                            summaryrows++;
	                        if (htr != null)
	                            foreach (DictionaryEntry de in htr)
	                            {
	                                // Keys are the summary items and values are their computed
	                                // results. Only GroupRow-style summaries are written.
	                                GridSummaryItem gs = (GridSummaryItem)de.Key;
	                                if (gs.ShowStyle == SummaryItemShowStyle.GroupRow)
	                                    if (gs.ShowInColumn.VisibleIndex >= 0)
	                                        objData[v + summaryrows, colsize - (gs.ShowInColumn.VisibleIndex + 1)] = de.Value.ToString();
	                                    else
	                                        objData[v + summaryrows, gs.ShowInColumn.GroupIndex] = de.Value.ToString();
	                            }
	                    }
	                    else
	                    {
	                        temp = "";
	                        // Columns are written in reverse order: visible column i goes to index
	                        // colsize-1-i. Example: with a counter and two visible columns,
	                        // colsize is 3, column 0 goes to 2, column 1 goes to 1, and the
	                        // counter stays at 0.
	                        for (i = 0; i < gridView1.VisibleColumnCount; i++)
	                        {
	                            temp = gridView1.GetRowCellDisplayText(rowHan, gridView1.GetVisibleColumn(i));
	                            tempint = colsize - 1 - i;
	                            objData[v + summaryrows, tempint] = temp;
	                        }
	                        if (ShowCounter)
	                        {
	                            // Only data rows advance the counter, so the numbering skips group
	                            // and summary rows.
	                            objData[v + summaryrows, 0] = counterrow.ToString();
	                            counterrow++;
	                        }
	                    }
	                }
				}
				object[] objHeaders = new object[colsize];
				for(i=0;i<colsize;i++)
					objHeaders[i]=null;
				i=0;
				// Column 0's header is a fixed caption followed by " » " and the caption of each
				// grouped column. Without a counter, the loop below overwrites it with the last
				// visible column's caption.
				objHeaders[0]="מס\"ד";
				for(v=0;v<gridView1.GroupedColumnCount;v++)
				{
					objHeaders[0]+=" » "+gridView1.GetGroupColumn(v).Caption;
					i++;
				}
				i=0;
				for(v=0;v<gridView1.VisibleColumnCount;v++)
				{
				
						// Header captions use the same reversed index as the data cells, so each
						// caption sits above its data.
						objHeaders[colsize-1-i]=gridView1.GetVisibleColumn(v).Caption;
						i++;
				}
				// The header row is A1 and is as wide as the data array. One Value2 assignment
				// writes the whole one-dimensional header array across the row.
				objResizeRange = objSheet.get_Range("A1",objOpt).get_Resize(1,colsize); 
				objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
				objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
				// A range has inside vertical borders only when it has two or more columns, so the
				// weight is set only then.
				if (colsize > 1)
						objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;  
				objResizeRange.Borders.ColorIndex=1;
				objResizeRange.Interior.ColorIndex = 37;        
				objResizeRange.Value2= objHeaders;

				// The data range starts at A2 and is exactly as tall as the rows filled in
				// objData, including summary rows.
				objResizeRange = objSheet.get_Range("A2",objOpt).get_Resize(gridView1.RowCount+gridView1.FooterRowCount+summaryrows,colsize); 
				objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
				objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
				if ((gridView1.RowCount+gridView1.FooterRowCount+summaryrows) > 1)
					objResizeRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;  
				if (colsize > 1)
					objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin; 
				// One Value2 assignment writes the whole 2-D array in a single call. The range
				// holds the grid's rows and the summary rows; the array's unused rows are left out.
				objResizeRange.Value2= objData;
				// A second pass bolds and shades the group rows. It walks RowCount only, so footer
				// rows are never shaded.
				int shifted=0;
				for(i=0;i<gridView1.RowCount;i++)
				{
					int rowHan=gridView1.GetVisibleRowHandle(i);
	                if (rowHan != GridControl.InvalidRowHandle)
					if (gridView1.IsGroupRow(rowHan))
					{
						int tempint = gridView1.GetRowLevel(rowHan);
						// Row i + 2 is used because the header takes Excel row 1 and Excel rows start
						// at 1, and the summary rows of earlier groups move it down. Example:
						// visible row 0 is shaded at A2.
						objResizeRange = objSheet.get_Range("A"+Convert.ToString(i+shifted+2),objOpt).get_Resize(1,colsize); 
						objResizeRange.Interior.ColorIndex = 37;        
						objResizeRange.Font.Bold=true;
						// This uses the same halved-count test as the first pass, so shifted grows
						// exactly where summaryrows grew and the shaded row matches the caption
						// row.
						Hashtable htr = gridView1.GetGroupSummaryValues(rowHan);
						if (htr != null && htr.Count / 2 > 0)
							shifted++;
					}
				}
			
				// AutoFit runs over the header and every written row, so the widths account for
				// summary cells too.
				objResizeRange = objSheet.get_Range("A1",objOpt).get_Resize(gridView1.RowCount+gridView1.FooterRowCount+summaryrows+1,colsize); 
				objResizeRange.Columns.AutoFit();
				if (numbersplit > 0)
				{
					objResizeRange = objSheet.get_Range("A1",objOpt).get_Resize(gridView1.RowCount+gridView1.FooterRowCount,numbersplit); 
					objResizeRange.Font.Bold=true;
					objResizeRange.Borders[Excel.XlBordersIndex.xlEdgeRight].Weight =Excel.XlBorderWeight.xlMedium;
					objResizeRange.Borders[Excel.XlBordersIndex.xlEdgeRight].LineStyle = Excel.XlLineStyle.xlDouble;
				}
				// Selecting A1 sets the active cell of the workbook before its copy is saved.
				objResizeRange = objSheet.get_Range("A1","A1");
				objResizeRange.Select();
				result=false;  

				// SaveCopyAs writes the file but leaves the in-memory workbook unsaved, which is
				// why it is closed with false later.
				objBook.SaveCopyAs(filename);
				result=true;
			}
			finally
			{
				//Release all objects
				release(objResizeRange);
				objResizeRange=null;
				release(objSheet);
				objSheet=null;
				release(objSheets);
				objSheets=null;
				// The workbook is closed without saving, because only the copy on disk is kept.
				// Then every workbook in the application's collection is closed.
				objBook.Close(false,objOpt,objOpt);
				release(objBook);
				objBook = null;
				objBooks.Close();
				release(objBooks);
				objBooks=null;
				// The grid's group format is restored, its groups are collapsed, and EndUpdate
				// pairs with the BeginUpdate above. This happens even when the export throws.
				gridView1.GroupFormat=previousgrouping;
				gridView1.CollapseAllGroups();
				gridView1.GridControl.EndUpdate();
			}
			System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(50));
			// The groups were collapsed in the finally block, so they are expanded again here only
			// when AutoExpand is set.
			if (autoexpand)
				gridView1.ExpandAllGroups();
			return result;
		}
		/// <summary>
		/// Builds one worksheet per entry of dataSheetList. Each entry is an ArrayList of strings
		/// and GridViews, and it is named by names at the same index, so names must have at least
		/// as many items. It returns false only for an empty list. The workbook is saved by
		/// SaveCopyAs and then closed unsaved.
		/// </summary>
		public bool CreateMultiGridReport(ArrayList dataSheetList, ArrayList names, bool landscape, string reportname, string systemname, string filename, string templatepath)
		{
			if (dataSheetList.Count<1) return false;
			bool result=true;
			Excel.Worksheet objSheet=null;
			CheckSheetNames(names);
			objBooks = objExcel.Workbooks;
			objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);
			objSheets = objBook.Worksheets;
			int Sheetcount =objSheets.Count;
			int i;
			// Every template sheet except the first is deleted from the end, so the remaining
			// indices stay valid. Example: with 3 sheets, sheet 3 and then sheet 2 are deleted,
			// leaving sheet 1.
			for(i=0;i<(Sheetcount-1);i++)
					((Excel.Worksheet)objSheets[Sheetcount-i]).Delete();
			for(i=0;i<dataSheetList.Count;i++)
			{
				// For i > 0, one new sheet is added after sheet i, which is the last one so far.
				// The new sheet therefore sits at index i + 1, where the next line fetches it.
				if (i > 0) objSheets.Add(objOpt,				((Excel.Worksheet)objSheets.get_Item(i)),				1, objOpt);

				objSheet = (Excel.Worksheet)objSheets.get_Item(i+1);
				objSheet.DisplayRightToLeft=true;
				try
				{
					objSheet.PageSetup.Orientation= landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
					objSheet.PageSetup.CenterHeader ="&14" + reportname + "\n" + systemname;
				}catch{}
				// The names were already cleaned in place by CheckSheetNames.
				objSheet.Name=names[i].ToString();
				
				result&=CreateMultiGridReportSheet((ArrayList)(dataSheetList[i]), ref objSheet, landscape, reportname,systemname, filename, templatepath);
			}
			// Saved once more after the last sheet, so sheets without a grid are in the file too.
			objBook.SaveCopyAs(filename);
			// Only the sheets made for the data list are released. The loop gets each one again by
			// index, from 1 to the list count.
			for(i=0;i<dataSheetList.Count;i++)
			{
				objSheet = (Excel.Worksheet)objSheets.get_Item(i+1);
				release(objSheet);
				objSheet=null;
			}

			release(objSheets);
			objBook.Close(false, objOpt, objOpt);
			release(objBook);
			return result;
		}
		/// <summary>
		/// Stacks the items of one sheet from row 1 down, with rowposition as the next free row. A
		/// string item writes a title in column A and moves two rows. A GridView with rows and
		/// columns writes a header row, then its data and summary rows, then one blank row. Grids
		/// that are empty are skipped. The method always returns true.
		/// </summary>
		private bool CreateMultiGridReportSheet(ArrayList inputGrids, ref Excel.Worksheet theSheet, bool landscape, string reportname, string systemname, string filename, string templatepath)
		{
			Excel.Range objResizeRange=null;

			
			int rowposition=1;
			int maxcolcount=0;

			if (inputGrids.Count > 0)
			{
				for (int x=0; x<inputGrids.Count ; x++)
				{
					// An item is treated as a title when its runtime type equals the type of the
					// template path, which is a string. Any other item is cast to GridView.
					if (inputGrids[x].GetType()==templatepath.GetType())
					{
						objResizeRange = theSheet.get_Range("A"+rowposition.ToString(),objOpt).get_Resize(1,1);
						objResizeRange.MergeCells=true;
						rowposition+=2;
						objResizeRange.Value2=(string)inputGrids[x];
					}
					else if (((GridView)inputGrids[x]).RowCount>0 && ((GridView)inputGrids[x]).Columns.Count > 0)
					{
						GridView gridView1=(GridView)inputGrids[x];
						string previousgrouping="";
			
						gridView1.ExpandAllGroups();
						gridView1.GridControl.BeginUpdate();
						previousgrouping=gridView1.GroupFormat;


						objSheets = objBook.Worksheets;
						theSheet.DisplayRightToLeft=gridView1.GridControl.RightToLeft==RightToLeft.Yes;
						try
						{
							theSheet.PageSetup.Orientation= landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
							theSheet.PageSetup.CenterHeader ="&14" + reportname + "\n"+systemname;
						} catch {}
						int i;
						// Unlike CreateGridReport, each grouped column gets its own leading
						// column, and there is no counter column.
						int colsize=gridView1.GroupedColumnCount+gridView1.VisibleColumnCount;

						// Room for a summary row under each group row, as in CreateGridReport.
						object[,] objData = new object[2*gridView1.RowCount+gridView1.FooterRowCount, colsize];
						int v=0;
						int summaryrows=0;
						for(v=0;v<gridView1.RowCount+gridView1.FooterRowCount;v++)
						{
				
							int rowHan=gridView1.GetVisibleRowHandle(v);
                            if (rowHan != GridControl.InvalidRowHandle)
                            {
                                object temp;
                                int tempint;
                                if (gridView1.IsGroupRow(rowHan))
                                {
                                    temp = gridView1.GetRowGroupDisplayText(rowHan);
                                    tempint = gridView1.GetRowLevel(rowHan);
                                    // The group caption is placed in the column equal to its
                                    // level, so nested groups step one column to the right.
                                    // Example: a level-1 group's caption lands in column 1.
                                    objData[v + summaryrows, tempint] = temp;
                                    Hashtable htr = gridView1.GetGroupSummaryValues(rowHan);
                                    int htrcount = 0;
                                    if (htr != null) htrcount = htr.Count / 2;
                                    if (htrcount > 0)
                                        summaryrows++;
                                    if (htr != null) foreach (DictionaryEntry de in htr)
                                        {
                                            GridSummaryItem gs = (GridSummaryItem)de.Key;
                                            if (gs.ShowStyle == SummaryItemShowStyle.GroupRow)
                                                if (gs.ShowInColumn.VisibleIndex >= 0)
                                                    objData[v + summaryrows, colsize - (gs.ShowInColumn.VisibleIndex + 1)] = de.Value.ToString();
                                                else
                                                    objData[v + summaryrows, gs.ShowInColumn.GroupIndex] = de.Value.ToString();
                                        }
                                }
                                else
                                {
                                    temp = "";
                                    for (i = 0; i < gridView1.VisibleColumnCount; i++)
                                    {
                                        temp = gridView1.GetRowCellDisplayText(rowHan, gridView1.GetVisibleColumn(i));
                                        tempint = colsize - 1 - i;
                                        objData[v + summaryrows, tempint] = temp;
                                    }
                                }
                            }
						}
						object[] objHeaders = new object[colsize];
						for(i=0;i<colsize;i++)
							objHeaders[i]=null;
						i=0;
						for(v=0;v<gridView1.GroupedColumnCount;v++)
						{
							// Grouped captions fill the leading indices and visible captions fill
							// from the end in reverse. Example: 1 grouped and 3 visible columns
							// give colsize 4, the group caption at index 0, and visible columns 0,
							// 1, 2 at indices 3, 2, 1.
							objHeaders[i]=gridView1.GetGroupColumn(v).Caption;
							i++;
						}
						i=0;
						for(v=0;v<gridView1.VisibleColumnCount;v++)
						{
				
							objHeaders[colsize-1-i]=gridView1.GetVisibleColumn(v).Caption;
							i++;
						}
						objResizeRange = theSheet.get_Range("A"+rowposition.ToString(),objOpt).get_Resize(1,colsize); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if (colsize > 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;  
						objResizeRange.Font.Bold=true;
						objResizeRange.Font.ColorIndex=2;
						objResizeRange.Borders.ColorIndex=1;
						objResizeRange.Interior.ColorIndex = 11;        
						objResizeRange.Value2=objHeaders;

						// The data block starts on the row right after its header.
						int MyCurrentRow=rowposition+1;
						objResizeRange = theSheet.get_Range("A"+MyCurrentRow.ToString(),objOpt).get_Resize(gridView1.RowCount+gridView1.FooterRowCount+summaryrows,colsize); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if ((gridView1.RowCount+gridView1.FooterRowCount+summaryrows) > 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;  
						if (colsize > 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin; 
						objResizeRange.Value2= objData;
						// Each block takes a header row, its data and summary rows and one blank row.
						// Example: starting at row 1 with 5 rows and no summaries gives header 1,
						// data 2 to 6, a blank row 7, and the next block at 8.
						rowposition+=gridView1.RowCount+gridView1.FooterRowCount+summaryrows+2;
						// The widest grid is measured by all of its columns, not only the visible
						// ones, and this sets the AutoFit width.
						if (gridView1.Columns.Count>maxcolcount)
							maxcolcount=gridView1.Columns.Count;
						
						//Restore display
						gridView1.GroupFormat=previousgrouping;
						// The groups are left expanded here. Only the group format is restored and
						// the update lock released.
						gridView1.GridControl.EndUpdate();
					}
				}
				if (rowposition > 0 && maxcolcount>0)
				{
					// AutoFit spans from A1 to the last used row position, as wide as the widest
					// grid.
					objResizeRange = theSheet.get_Range("A1",objOpt).get_Resize(rowposition,maxcolcount); 
					objResizeRange.Columns.AutoFit();
					if (inputGrids.Count > 1)
						this.objExcel.ActiveWindow.FreezePanes=false;
					// Each sheet that has a grid saves the whole workbook as it stands;
					// CreateMultiGridReport saves it once more after the last sheet.
					objBook.SaveCopyAs(filename);
				}
			}
			return true;
		}

		/// <summary>
		/// Sets up the sheets the same way as CreateMultiGridReport, but each sheet's list holds
		/// strings and DataTables and is laid out by SheetReport. The copy is saved once, after all
		/// sheets are filled.
		/// </summary>
		public bool CreateMultiReport(ArrayList dataSheetList, ArrayList names, bool landscape, string reportname, string systemname, string filename, string templatepath)
		{
			if (dataSheetList.Count<1) return false;
			bool result=true;
			Excel.Worksheet objSheet=null;
			CheckSheetNames(names);
			objBooks = objExcel.Workbooks;
			objBook = (Excel.WorkbookClass)objBooks.Add(templatepath);
			objSheets = objBook.Worksheets;
			int Sheetcount =objSheets.Count;
			int i;
			for(i=0;i<(Sheetcount-1);i++)
				((Excel.Worksheet)objSheets[Sheetcount-i]).Delete();
			for(i=0;i<dataSheetList.Count;i++)
			{
				if (i > 0) objSheets.Add(objOpt,				((Excel.Worksheet)objSheets.get_Item(i)),				1, objOpt);

				objSheet = (Excel.Worksheet)objSheets.get_Item(i+1);
				objSheet.DisplayRightToLeft=true;
				try
				{
					objSheet.PageSetup.Orientation= landscape ? Excel.XlPageOrientation.xlLandscape : Excel.XlPageOrientation.xlPortrait;
					objSheet.PageSetup.CenterHeader ="&14" + reportname + "\n" + systemname;
				}catch{}
				objSheet.Name=names[i].ToString();
				
				result&=SheetReport((ArrayList)(dataSheetList[i]), ref objSheet, landscape, reportname,systemname, filename, templatepath);
			}
			objBook.SaveCopyAs(filename);
			for(i=0;i<dataSheetList.Count;i++)
			{
				objSheet = (Excel.Worksheet)objSheets.get_Item(i+1);
				release(objSheet);
				objSheet=null;
			}

			release(objSheets);
			objBook.Close(false, objOpt, objOpt);
			release(objBook);
			return result;
		}
		
		/// <summary>
		/// Quits the Excel instance started in the constructor and releases it. The exporter's
		/// report methods then have no application to work with.
		/// </summary>
		public void DestroyExcel()
		{
			objExcel.Quit();
			release(objExcel);
		}
		/// <summary>
		/// Returns the full executable path built from Excel's install folder, or an empty string
		/// when Excel reports no path. Callers treat the empty string as "Excel not available".
		/// </summary>
		public string DoesExcelExist()
		{
			if (objExcel.Path!="")
				return objExcel.Path+"\\EXCEL.EXE";
			else
				return "";
		}
	 
		~CExporter()
		{
		}
		/// <summary>
		/// Uses the template Report.xlt under the application's Components folder. If that file is
		/// missing, it shows a warning and returns false before any Excel work.
		/// </summary>
		public bool PromptAndReport(GridView gridView, bool landscape, string reportname, string systemname, bool ShowCounter)
		{
			string sTemplatePath=Application.StartupPath+@"\Components\Report.xlt";
            if (!File.Exists(sTemplatePath))
            {
                HebMessageBox.Show("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון שלא ניתן היה לאתר את התבנית במחשבך.", MessageBoxIcon.Warning);
                return false;
            }
			return PromptAndReport(gridView, landscape, reportname, systemname, sTemplatePath, ShowCounter);
		}

		public bool PromptAndReport(GridView gridView, bool landscape, string reportname, string systemname, string sTemplatePath, bool ShowCounter)
		{
			bool result = false;
			// The executable path is fetched first, because it is needed both for the check and
			// later to open the saved file.
			string sFile = this.DoesExcelExist();
			if (sFile == "")
			{
                HebMessageBox.Show("שים לב!", "לא ניתן ליצא ל-Excel\nמכיוון ולא מותקן על מחשבך Microsoft Excel 2000/XP/2003/2007", MessageBoxIcon.Warning);
				return false;
			}
			
			// The report name is cleaned of invalid file name characters before it is offered.
			// Example: "Q1/Q2" becomes "Q1Q2.xls".
			string sSuggestedFileName = MakeGoodFileName(reportname.Trim() + ".xls");
			SaveFileDialog fileDialog = new SaveFileDialog();
			fileDialog.Filter = "Excel Files (*.xls)|*.xls|All files (*.*)|*.*";
			fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\דוחות רישום חניכים\\";
			fileDialog.FileName = sSuggestedFileName;
			fileDialog.FilterIndex = 1;
			// A file name of three characters or fewer is rejected as if the dialog had been
			// cancelled.
			if(fileDialog.ShowDialog() == DialogResult.OK && fileDialog.FileName.Length > 3)
			{
				Stream TestStream=null;
				
				// The extension test ignores case, so "A.XLS" is kept as it is, and "A" becomes
				// "A.xls".
				if (!fileDialog.FileName.ToLower().EndsWith(".xls"))
					fileDialog.FileName = fileDialog.FileName + ".xls";
				
				// OpenFile tries to open the chosen file. If that throws, for example because the
				// file is locked, the stream stays null and no report is made. An open stream is
				// closed at once so SaveCopyAs can write the file.
				try{TestStream = fileDialog.OpenFile();} catch{}
				if (TestStream != null)
				{
					TestStream.Close();
					
					result = this.CreateGridReport(gridView, landscape, reportname,systemname, fileDialog.FileName, sTemplatePath, ShowCounter);
				}
				else result = false;
			}
			else
				result = false;
			if (result)
			{
                System.Diagnostics.ProcessStartInfo infoStart = new System.Diagnostics.ProcessStartInfo();
                //Start Shell
                infoStart.FileName = sFile;
                // The path is quoted so that a path with spaces reaches Excel as one argument.
                infoStart.Arguments = "/e \"" + fileDialog.FileName + "\"";
                //Using shell execution
                infoStart.UseShellExecute = true;
                System.Diagnostics.Process.Start(infoStart);
			}
			return result;
		}
		/// <summary>
		/// Removes the first invalid file name character and calls itself again until none remain.
		/// Example: "a:b?.xls" takes three calls and becomes "ab.xls".
		/// </summary>
		private string MakeGoodFileName(string fileName)
		{
			int index = fileName.IndexOfAny(Path.GetInvalidFileNameChars());
			if(index == -1)
				return fileName;

			return MakeGoodFileName(fileName.Remove(index,1));
		}
		/// <summary>
		/// This multi-grid overload needs the template path from the caller and suggests report.xls
		/// in the Personal folder. Unlike the single-grid overloads, it does not open the file in
		/// Excel afterwards.
		/// </summary>
		public bool PromptAndReport(ArrayList gridView, bool landscape, ArrayList sname, string reportname, string systemname, string sTemplatePath)
		{
			bool result=false;
			string sFile=this.DoesExcelExist();
			if (sFile=="")
			{
				HebMessageBox.Show("שים לב!","לא ניתן ליצא ל-Excel\nמכיוון ולא מותקן על מחשבך Microsoft Excel 2000/XP",MessageBoxIcon.Warning);
				return false;
			}
			
			SaveFileDialog fileDialog = new SaveFileDialog();
			fileDialog.Filter = "Excel Files (*.xls)|*.xls|All files (*.*)|*.*";
			fileDialog.FileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+"\\report.xls";
			fileDialog.FilterIndex = 1;
			if(fileDialog.ShowDialog() == DialogResult.OK && fileDialog.FileName.Length > 3)
			{
				Stream TestStream=null;
			  
			
				if (!fileDialog.FileName.ToLower().EndsWith(".xls"))
					fileDialog.FileName = fileDialog.FileName + ".xls";
				
				try{TestStream = fileDialog.OpenFile();} catch{}
				if (TestStream != null)
				{
					TestStream.Close();
					result = this.CreateMultiGridReport(gridView, sname, landscape, reportname,systemname, fileDialog.FileName, sTemplatePath);
				}
				else result = false;
			}
			else
				result = false;
			return result;
		}

		/// <summary>
		/// Lowers the COM reference count of the object. Any exception from the call is swallowed
		/// so the cleanup sequences around it keep going.
		/// </summary>
		private void release(Object o) 
		{ 
			try 
			{ 
				Marshal.ReleaseComObject(o); 
			} 
			catch 
			{ 
			} 
			finally 
			{ 
				o = null; 
			} 
		} 
		/// <summary>
		/// Lays out one sheet in two passes over the same list. The first pass writes the table
		/// headers, values and borders, with a string item only moving the position by two rows,
		/// and then AutoFits. The second pass restarts at row 1 and writes the title strings into
		/// their reserved rows, then reapplies the header and border formatting. Example: a title
		/// and then a 4-row table put the title at row 1, the header at 3, data at 4 to 7, and the
		/// next item at 9.
		/// </summary>
		private bool SheetReport(ArrayList inputTables, ref Excel.Worksheet theSheet, bool landscape, string reportname, string systemname, string filename, string templatepath)
		{
			Excel.Range objResizeRange=null;

			
			int rowposition=1;
			int maxcolcount=0;
			if (inputTables.Count > 0)
			{
					
				for (int x=0; x<inputTables.Count ; x++)
				{
					if (inputTables[x].GetType()==templatepath.GetType())
					{
						rowposition+=2;
					}
					else if (((DataTable)inputTables[x]).Rows.Count>0 && ((DataTable)inputTables[x]).Columns.Count > 0)
					{
						// Every cell is written as its ToString text, so a DBNull value becomes an
						// empty cell and numbers are stored as text.
						object[,] objData = new object[((DataTable)inputTables[x]).Rows.Count, ((DataTable)inputTables[x]).Columns.Count];
						for (int i=0; i<((DataTable)inputTables[x]).Rows.Count; i++)
							for (int j=0;j<((DataTable)inputTables[x]).Columns.Count; j++)
								objData[i,j]=((DataTable)inputTables[x]).Rows[i][j].ToString();

						object[] objHeaders = new object[((DataTable)inputTables[x]).Columns.Count];
						for (int i=0; i<((DataTable)inputTables[x]).Columns.Count; i++)
							objHeaders[i]=((DataTable)inputTables[x]).Columns[i].Caption;

						objResizeRange = theSheet.get_Range("A"+rowposition.ToString(),objOpt).get_Resize(1,((DataTable)inputTables[x]).Columns.Count); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if (((DataTable)inputTables[x]).Columns.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;  
						objResizeRange.Borders.ColorIndex=1;
						objResizeRange.Interior.ColorIndex = 11;   
						objResizeRange.Font.ColorIndex=2;
						objResizeRange.Font.Bold=true;
						objResizeRange.Value2=objHeaders;

						int MyCurrentRow=rowposition+1;
						objResizeRange = theSheet.get_Range("A"+MyCurrentRow.ToString(),objOpt).get_Resize(((DataTable)inputTables[x]).Rows.Count,((DataTable)inputTables[x]).Columns.Count); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if (((DataTable)inputTables[x]).Rows.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;  
						if (((DataTable)inputTables[x]).Columns.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin; 
						objResizeRange.Value2= objData;
						rowposition+=((DataTable)inputTables[x]).Rows.Count+2;
						if (((DataTable)inputTables[x]).Columns.Count>maxcolcount)
							maxcolcount=((DataTable)inputTables[x]).Columns.Count;
					}
				}
				if (rowposition > 0 && maxcolcount>0)
				{
					objResizeRange = theSheet.get_Range("A1",objOpt).get_Resize(rowposition,maxcolcount); 
					objResizeRange.Columns.AutoFit();
					if (inputTables.Count > 1)
						this.objExcel.ActiveWindow.FreezePanes=false;
				}
                // The position is reset so the second pass reaches the same rows as the first.
                rowposition = 1;
				for (int x=0; x<inputTables.Count ; x++)
				{
					if (inputTables[x].GetType()==templatepath.GetType())
					{
						objResizeRange = theSheet.get_Range("A"+rowposition.ToString(),objOpt).get_Resize(1,1);
						objResizeRange.MergeCells=true;
						rowposition+=2;
						objResizeRange.Value2=(string)inputTables[x];
					}
					else if (((DataTable)inputTables[x]).Rows.Count>0 && ((DataTable)inputTables[x]).Columns.Count > 0)
					{
						object[,] objData = new object[((DataTable)inputTables[x]).Rows.Count, ((DataTable)inputTables[x]).Columns.Count];
						for (int i=0; i<((DataTable)inputTables[x]).Rows.Count; i++)
							for (int j=0;j<((DataTable)inputTables[x]).Columns.Count; j++)
								objData[i,j]=((DataTable)inputTables[x]).Rows[i][j].ToString();

						object[] objHeaders = new object[((DataTable)inputTables[x]).Columns.Count];
						for (int i=0; i<((DataTable)inputTables[x]).Columns.Count; i++)
							objHeaders[i]=((DataTable)inputTables[x]).Columns[i].Caption;

						objResizeRange = theSheet.get_Range("A"+rowposition.ToString(),objOpt).get_Resize(1,((DataTable)inputTables[x]).Columns.Count); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if (((DataTable)inputTables[x]).Columns.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThick;  
						objResizeRange.Borders.ColorIndex=1;
						objResizeRange.Interior.ColorIndex = 11;   
						objResizeRange.Font.ColorIndex=2;
						objResizeRange.Font.Bold=true;

						int MyCurrentRow=rowposition+1;
						objResizeRange = theSheet.get_Range("A"+MyCurrentRow.ToString(),objOpt).get_Resize(((DataTable)inputTables[x]).Rows.Count,((DataTable)inputTables[x]).Columns.Count); 
						objResizeRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous;
						objResizeRange.Borders.Weight=Excel.XlBorderWeight.xlThick;
						if (((DataTable)inputTables[x]).Rows.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideHorizontal].Weight = Excel.XlBorderWeight.xlThin;  
						if (((DataTable)inputTables[x]).Columns.Count> 1)
							objResizeRange.Borders[Excel.XlBordersIndex.xlInsideVertical].Weight = Excel.XlBorderWeight.xlThin; 
						rowposition+=((DataTable)inputTables[x]).Rows.Count+2;
						if (((DataTable)inputTables[x]).Columns.Count>maxcolcount)
							maxcolcount=((DataTable)inputTables[x]).Columns.Count;
					}
				}
				if (rowposition > 0 && maxcolcount>0)
				{
                    objResizeRange = theSheet.get_Range("A1", objOpt).get_Resize(rowposition, maxcolcount);
                    if (inputTables.Count > 1)
						this.objExcel.ActiveWindow.FreezePanes=false;
				}
			}
			return true;
		}

		/// <summary>
		/// When true, CreateGridReport expands all groups again after its export collapses them.
		/// </summary>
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

	}
}
