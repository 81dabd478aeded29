using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data;
using EvnoFen;

namespace TaskVision
{
    public class DataGridPrinter
    {
        public int RowCount = 0; //will keep track of current record printed
        public int PageNumber = 1;
        private int c_TopMargin = 50, c_BottomMargin = 50, c_LeftMargin = 50, c_RightMargin = 50;  // margins around the page
        private int c_VerticalCellLeeway = 10; // this is added to the columns height and row height to ensure font fits

        private DataTable   m_DataTable;       // holds the information
        private DataGridView m_DataGridView;
        private Image[] m_ImageArray = new Image[3];
        private int m_PageWidth;
        private int m_PageWidthMinusMargins;
        private int m_PageHeight;
        private int m_AdjColumnBy;
        private bool m_IsTooWide;
        private int m_DataGridViewWidth;
        Font m_printerFont;   

        public DataGridPrinter(DataGridView dgv, PrintDocument pd , DataTable dt)
        {
            this.m_DataGridView = dgv;
            this.m_DataTable = dt;
            pd.DefaultPageSettings.Landscape = true;
            // Landscape is set on the settings, but PaperSize still reports portrait sizes, so its
            // width is our page height and its height our page width.
            m_PageHeight = pd.DefaultPageSettings.PaperSize.Width;
            m_PageWidth  = pd.DefaultPageSettings.PaperSize.Height;
            m_PageWidthMinusMargins = m_PageWidth - (c_LeftMargin + c_RightMargin); // we want to know the usable area
            
            m_printerFont = new Font("Arial", 12);
            
            // Calculate the width of the datatable
            m_DataGridViewWidth = GetDataGridViewWidth();

            // Note: the graphics go from top-left in increasing amounts right-down, so
            // for columns we print vertically and rows we print horizontally.
            // Row printing is harder, because a few may be a different height than others depending on their contents.
            // Column printing isn't too bad, since 90% of the time we are only printing what's on the screen, so
            // it's a straightforward operation, just centre them to fit the page. ( m_AdjColumnBy )
            
            // However, if a column is too big to fit on the page, we need to determine how many columns
            // to print per page based on the page's width.

            if (m_DataGridViewWidth > m_PageWidthMinusMargins)
            {
                // adjust by how many pixels per page are needed to print all the columns
                m_AdjColumnBy = m_DataGridViewWidth - m_PageWidthMinusMargins;
                // Only the "הערות" column gets this adjustment, so the whole overflow comes off
                // that one column; e.g. columns of 1200, usable 1000 shrinks it by 200.
                m_DataGridViewWidth = m_DataGridViewWidth - m_AdjColumnBy;
                m_IsTooWide = true;
            }
            else //it fits on the paper ok
            {
                // Here the slack is positive and is given to the "הערות" column so the table fills
                // the page width; e.g. usable 1000, columns of 900 widens it by 100.
                m_AdjColumnBy = m_PageWidthMinusMargins - m_DataGridViewWidth;
                m_DataGridViewWidth = m_DataGridViewWidth + m_AdjColumnBy;
                m_IsTooWide = false;
            }
        }
        
        // returns bool TRUE = end of rows reached, more pages needed to fit rows on
        // return bool FALSE = all done, list contains no more rows to print, don't need to print anymore pages
        public bool DrawDataGridView(Graphics g)
        {
            bool retVal=false;
            try
            {
                DrawPageHeader(g);
                retVal  =DrawPageRows(g); //now get the rows
            }
            catch(Exception ex)
            {
                // An exception ends the job (false) so the print loop cannot run forever on a row
                // that always fails.
                HebMessageBox.Show(ex.Message);
                return false;                
            }
            return retVal;
        }

        //Called by the DrawDataGridView
        private void DrawPageHeader(Graphics g)
        {
            // Band height is font points plus leeway, matching the row height used in
            // DrawPageRows.
            RectangleF headerRectangle = new RectangleF(c_LeftMargin, c_TopMargin, m_PageWidthMinusMargins, this.m_printerFont.SizeInPoints + c_VerticalCellLeeway);
            using (SolidBrush backBrush = new SolidBrush(m_DataGridView.ColumnHeadersDefaultCellStyle.BackColor))
                g.FillRectangle(backBrush, headerRectangle);

            //reset
            float printX = headerRectangle.Right;
            int currentWidth = 0;
            StringFormat headerRowFormat = new StringFormat();
            headerRowFormat.Trimming = StringTrimming.EllipsisCharacter;
            // Columns are laid out right to left: printX starts at the band's right edge and moves
            // left by each column width before the column is drawn, so it is the column's right edge.
            headerRowFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;

            // Note: the size of the "stringHeader" is the number of pixels in the page it wants to print in.
            //       The "width" is the column header width in pixels.
            //       We draw the string in a rectangle the same size as the column header,
            //       and trim it in case it is more than the column pixel width.

            foreach (DataGridViewColumn devColumn in m_DataGridView.Columns)
            {
                if (devColumn.Visible)
                {
                    currentWidth = devColumn.Width;
                    //if the column is note or more then the number of pixels in the page then we are decreasing the OkColumn
                    if ((devColumn.Name == "הערות") && (m_IsTooWide == true))
                    {
                        currentWidth = currentWidth - m_AdjColumnBy;
                    }
                    //if the column is note and the width of the page is smaller then the number of the column's pixels so we are increasing the number of the OkColumn 
                    else if (devColumn.Name == "הערות") 
                    {
                        currentWidth = currentWidth + m_AdjColumnBy;
                    }

                    printX = printX - currentWidth;
                    RectangleF stringHeader = new RectangleF(printX, c_TopMargin, currentWidth, this.m_printerFont.SizeInPoints + c_VerticalCellLeeway);
                    using (SolidBrush textBrush = new SolidBrush(m_DataGridView.ColumnHeadersDefaultCellStyle.ForeColor))
                        g.DrawString(devColumn.HeaderText, this.m_printerFont, textBrush, stringHeader, headerRowFormat);
                }
            }
        }
        
        //Called by the DrawDataGridView
        // return bool TRUE = end of rows reached, more pages needed to print rows on
        // return bool FALSE = all done, list contains no more rows to print, don't need to print anymore pages
        private bool DrawPageRows(Graphics g)
        {
            // Rows start below the header band; the +20 covers font size plus the 10 leeway of the
            // band.
            float printY = ((c_TopMargin) + m_printerFont.SizeInPoints + 20);
            String stringRow = "";
            StringFormat rowFormat = new StringFormat();
            rowFormat.Trimming = StringTrimming.EllipsisCharacter;
            rowFormat.FormatFlags = StringFormatFlags.DirectionRightToLeft;
            int currentWidth = 0;

            // Starts at RowCount so each page resumes where the previous one stopped; rows are
            // read from DefaultView, so the view's sort and filter apply.
            for (int i = RowCount; i < m_DataTable.DefaultView.Count; i++)
            {
                float printX = c_LeftMargin + m_PageWidthMinusMargins;

                foreach (DataGridViewColumn devColumn in m_DataGridView.Columns)
                {
                    if (devColumn.Visible)
                    {
                        currentWidth = devColumn.Width;
                         //if the column is note or more then the number of pixels in the page then we are decreasing the OkColumn
                        if ((devColumn.Name == "הערות") && (m_IsTooWide == true))
                        {
                            currentWidth = currentWidth - m_AdjColumnBy;
                        }
                        //if the column is note and the width of the page is smaller then the number of the column's pixels so we are increasing the number of the OkColumn 
                        else if (devColumn.Name == "הערות")
                        {
                            currentWidth = currentWidth + m_AdjColumnBy;
                        }
                                                
                        stringRow = "";
                        // A DBNull cell is not DateTime and falls through to Convert.ToString.
                        if (m_DataTable.DefaultView[i][devColumn.Name].GetType() == typeof(DateTime))
                        {
                            stringRow = string.Format("{0:d}", m_DataTable.DefaultView[i][devColumn.Name]);
                        }
                        else
                        {
                            stringRow = Convert.ToString(m_DataTable.DefaultView[i][devColumn.Name]);
                        }
                        
                        // The rectangle is the column's, so long text is trimmed to the column width.
                        printX = printX - currentWidth;
                        RectangleF stringRect = new RectangleF(printX,
                                                         printY,
                                                         currentWidth, 
                                                             this.m_printerFont.SizeInPoints + c_VerticalCellLeeway);

                        using (SolidBrush textBrush = new SolidBrush(m_DataGridView.ColumnHeadersDefaultCellStyle.ForeColor))
                            g.DrawString(stringRow,
                                         this.m_printerFont,
                                         textBrush,
                                         stringRect,
                                         rowFormat);
                    }
                }
                // Counted before the page-end check so the row just drawn is not printed again on
                // the next page.
                RowCount++;

                using (Pen linePen = new Pen(m_DataGridView.GridColor, 1))
                    g.DrawLine(linePen,
                               c_LeftMargin,
                               (printY + m_DataGridView.ColumnHeadersDefaultCellStyle.Font.SizeInPoints + c_VerticalCellLeeway - 2),
                               (m_PageWidthMinusMargins + c_LeftMargin),
                               (printY + m_DataGridView.ColumnHeadersDefaultCellStyle.Font.SizeInPoints + c_VerticalCellLeeway) - 1);

                // Row step uses the grid header font, not the printer font, plus leeway and 3
                // pixels of spacing.
                printY = printY + m_DataGridView.ColumnHeadersDefaultCellStyle.Font.SizeInPoints + c_VerticalCellLeeway + 3;

                // PageNumber appears on both sides, so the test is simply printY past page height
                // minus twice the bottom margin.
                if (printY*PageNumber > (PageNumber)*(m_PageHeight - (2 * c_BottomMargin)))
                {
                    // The row that crossed the limit has already been drawn on this page.
                    return true; //end of page, but there's still more to do
                }
            }
            return false; //we did all the rows!
        }

        //You don't need this method if you are only going to use the current size of 
        //the datagridview. However, if you want to format it with new fonts, then you
        //can measure the total width of the datagridview and fit it all on the page.
        //Note: This may make the printing all squished together.
        
        private int GetDataGridViewWidth()
        {
            // Sum of widths of visible columns only, matching what the header and rows draw.
            int width;
            try
            {
                width = 0;
                foreach (DataGridViewColumn dgvColumn in m_DataGridView.Columns)
                {
                    if (dgvColumn.Visible)
                    {
                        width = width + dgvColumn.Width;
                    }
                }

            }
            catch(Exception ex)
            {
                LogError.Write(ex.Message + System.Environment.NewLine + ex.StackTrace);
                throw ex;
                
            }
            return width; 
        }
    }
}
