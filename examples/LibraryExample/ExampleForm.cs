/*
 * Builds one right-to-left window that uses each library control on small sample data. The
 * constructor lays out a progress control bound to an int column, a two-item chart, a date picker
 * inside a shadow panel, a tab collection tied to a standard TabControl, and two buttons. A status
 * label is where the chart click, the balloon failure and the export result are reported. The tray
 * icon made in the constructor is what the balloon button shows on, and Dispose removes it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using QuameRen.Controls.BalloonControl;
using QuameRen.Controls.ChartControl;
using QuameRen.Controls.ProgressControl;

namespace LibraryExample
{
    /// <summary>
    /// Uses each library part as a calling program would.
    /// </summary>
    public class ExampleForm : Form
    {
        private Label lblStatus = new Label();
        private NotifyIcon notifyIcon = new NotifyIcon();

        public ExampleForm()
        {
            Text = "דוגמה";
            RightToLeft = RightToLeft.Yes;
            Size = new Size(520, 420);

            DataTable tasks = new DataTable();
            tasks.Columns.Add("Progress", typeof(int));
            // The two rows, 40 and 61, are the values in the int column named by DataMember.
            tasks.Rows.Add(40);
            tasks.Rows.Add(61);
            ProgressControl progress = new ProgressControl();
            progress.Location = new Point(10, 10);
            progress.DataTable = tasks;
            progress.DataMember = "Progress";
            Controls.Add(progress);

            CustomChart chart = new CustomChart();
            chart.Bounds = new Rectangle(140, 10, 120, 220);
            chart.List.Add(new ChartItem("פעילים", 30, Color.SteelBlue));
            chart.List.Add(new ChartItem("בוגרים", 10, Color.Khaki));
            // The handler uses e.SelectedItem as an index into chart.List. Clicking the second
            // item (index 1) therefore writes that item's label into the status label.
            chart.ItemClick += delegate(object sender, ClickItemEventArgs e)
            {
                lblStatus.Text = "נבחר: " + chart.List[e.SelectedItem].Label;
            };
            Controls.Add(chart);

            fenbeMex.ShadowPanel shadowPanel = new fenbeMex.ShadowPanel();
            shadowPanel.Bounds = new Rectangle(280, 10, 220, 80);
            fenbeMex.DateTimePicker picker = new fenbeMex.DateTimePicker();
            picker.Location = new Point(10, 20);
            shadowPanel.Controls.Add(picker);
            Controls.Add(shadowPanel);

            TabControl tabControl = new TabControl();
            tabControl.Bounds = new Rectangle(280, 100, 220, 130);
            fenbeMex.TabCollection tabs = new fenbeMex.TabCollection(tabControl);
            // This handler turns each added tab into a TabPage with the same text in tabControl.
            // It is attached before tabs.Add, so the first tab is caught too.
            tabs.eTabAdded += delegate(object sender, ControlEventArgs e)
            {
                TabPage page = new TabPage(e.Control.Text);
                tabControl.TabPages.Add(page);
            };
            fenbeMex.Tab tab = new fenbeMex.Tab();
            tab.Text = "לשונית";
            tabs.Add(tab);
            Controls.Add(tabControl);

            Button balloon = new Button();
            balloon.Text = "הודעה";
            balloon.Location = new Point(10, 250);
            balloon.Click += new EventHandler(balloon_Click);
            Controls.Add(balloon);

            Button export = new Button();
            export.Text = "ייצוא";
            export.Location = new Point(100, 250);
            export.Click += new EventHandler(export_Click);
            Controls.Add(export);

            lblStatus.Bounds = new Rectangle(10, 290, 480, 60);
            Controls.Add(lblStatus);

            // A NotifyIcon appears in the notification area only with an Icon set and Visible
            // true. balloon_Click shows its balloon on this icon.
            notifyIcon.Icon = SystemIcons.Information;
            notifyIcon.Visible = true;
        }

        private void balloon_Click(object sender, EventArgs e)
        {
            try
            {
                new NotifyBalloon().ShowBalloon(notifyIcon, "דוגמה", "שלום", 3000, NotifyBalloon.NotifyStyle.Info);
            }
            catch (Exception ex)
            {
                // The balloon needs the Windows shell; elsewhere its failure is shown.
                lblStatus.Text = ex.GetBaseException().Message;
            }
        }

        private void export_Click(object sender, EventArgs e)
        {
            DataTable members = new DataTable();
            // Columns.Add returns the new column, so its Caption is set in the same statement
            // while the column names stay Name and Ken.
            members.Columns.Add("Name").Caption = "שם";
            members.Columns.Add("Ken").Caption = "קן";
            members.Rows.Add("נועה", "חיפה");
            members.Rows.Add("דניאל", "תל אביב");
            DevExpress.XtraGrid.GridControl grid = new DevExpress.XtraGrid.GridControl();
            DevExpress.XtraGrid.Views.Grid.GridView view = new DevExpress.XtraGrid.Views.Grid.GridView();
            grid.MainView = view;
            grid.DataSource = members;
            // PopulateColumns builds the view's columns from the bound table. It must come after
            // DataSource is set, or the view has no columns to export.
            view.PopulateColumns();

            // The report's template: an empty one-sheet workbook.
            string template = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-template.xlt");
            // This starts Excel through COM interop, so Excel must be installed. It adds a
            // workbook from the built-in one-worksheet template and saves a copy at the temp path.
            new Microsoft.Office.Interop.Excel.ApplicationClass().Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet).SaveCopyAs(template);
            // Only the bool result is used: it picks between the saved and not-saved status texts.
            bool done = new bririDex.CExporter().PromptAndReport(view, false, "חניכים", "דוגמה", template);
            lblStatus.Text = done ? "הדוח נשמר" : "הדוח לא נשמר";
        }

        protected override void Dispose(bool disposing)
        {
            // The NotifyIcon is in no container, so base.Dispose does not dispose it. Disposing it
            // here takes the icon out of the notification area when the form closes.
            notifyIcon.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Windows Forms and the Excel COM calls need a single-threaded apartment on the main
        /// thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
