namespace TaskVision.Components
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Threading;
    using System.Resources;
    using System.Windows.Forms;
    using System.Collections;
    using EvnoFen;

    /// <summary>
    /// Grid that formats task rows; formatImage and formatDate take the event args of a
    /// cell-formatting request and apply the formatting to that cell.
    /// </summary>
    class DataGridViewTasks : DataGridView
    {

        const string c_PriorityImagesPath = @"Images\"; //image taken from directory
        Hashtable m_HtImages = new Hashtable();
        ResourceManager m_ResourceManager = new ResourceManager("TaskVision.Localize", System.Reflection.Assembly.GetExecutingAssembly());

        public DataGridViewTasks()
        {
            ApplyStyle();
        }

        /// <summary>
        /// This function provides the entry point the assignment of the grid
        /// defaults for styles and other properties.  This was done so that these
        /// settings could be applied from the form and also more easily from designer
        /// </summary>
        public void ApplyStyle()
        {
            // Assign the default cell style for each table row (odd)
            this.RowsDefaultCellStyle.BackColor = Color.White;
           
            // Assign the alternating table row cell style (even)
            this.AlternatingRowsDefaultCellStyle.BackColor = Color.Wheat;

            // turn off row headers since they will never be clicked
            this.RowHeadersVisible = false; 
        }

        /// <summary>
        /// this function is called when a specific cell requests formating to replace the image name in the cell with the image
        /// </summary>
        /// <param name="imageCell">the cell to be manipulated</param>
        public void formatImage( DataGridViewCellFormattingEventArgs imageCell )
        {
            Image thisImage;
            string getImageValue;

            //take the image name from the cell
            getImageValue = this[imageCell.ColumnIndex, imageCell.RowIndex].Value.ToString(); 

            // Loaded images are cached by name for the grid's lifetime, so each file is read once
            // and then reused for every cell.
            if(m_HtImages.ContainsKey(getImageValue))
            {
                thisImage = (Image)m_HtImages[getImageValue];
                // A missing file is cached as null: it was reported once, and the cell keeps its text.
                if (thisImage == null)
                    return;
            }
            else
            {
                //the images that will be used in the grid
                try
                {
                    // Example: the value "High" loads Images\High.gif under the program's folder.
                    thisImage = Image.FromFile(Application.StartupPath + @"\" + c_PriorityImagesPath + getImageValue + ".gif");
                    m_HtImages.Add(getImageValue, thisImage);
                }
                catch (Exception)
                {
                    HebMessageBox.Show(m_ResourceManager.GetString("The_image_file") + " "
                        + Application.StartupPath + @"\Images\" + getImageValue
                        + m_ResourceManager.GetString("gif_was_not_found"), m_ResourceManager.GetString("File_Not_Found"));
                    LogError.Write(m_ResourceManager.GetString("The_image_file") + " "
                        + Application.StartupPath + @"\Images\" + getImageValue
                         + m_ResourceManager.GetString("gif_was_not_found"));
                    m_HtImages.Add(getImageValue, null);
                    // Leaves the cell's value unchanged and FormattingApplied false.
                    return;
                }
            }


            // assign the image to the cell
            imageCell.Value = thisImage;

            //apply the formatting
            imageCell.FormattingApplied = true;
        }

        /// <summary>
        /// this function is called when a specific cell requests formating to manipulate the Date cell to the proper format
        /// </summary>
        /// <param name="cell">the cell to be manipulated</param>
        public void formatDate( DataGridViewCellFormattingEventArgs cell )
        {
            // germany culture support
            if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == "de")
            {
                // In "dd/MM/yy", "/" is replaced by the current culture's date separator, and day,
                // month and year each take two digits.
                cell.Value = string.Format("{0:d}", Convert.ToDateTime(cell.Value).ToString("dd/MM/yy"));
            }
            else
            {
                // "{0:d}" gives the current culture's short date pattern.
                cell.Value = string.Format("{0:d}", Convert.ToDateTime(cell.Value)); // accepts a string and DateTime input as an argument

            }

            // Only the DateDue column turns red; other date columns keep the default colour.
            if (this.Columns[cell.ColumnIndex].Name == "DateDue")
            {
                cell.CellStyle.ForeColor = Color.Red;
            }

            //apply the formatting
            cell.FormattingApplied = true;
        }
    }
}
