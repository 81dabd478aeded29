/*
 * Drives the main window end to end through the EvnoFen data layer. It covers sign-in, the region
 * and ken tree, the events list, the tab pages that open kens, events and members, refreshing and
 * closing pages, saving a registration status, and exporting to Excel. Screens.Start opens a
 * MainForm, and each test closes it at the end. Screens helpers reach private controls by field
 * name, and Screens.Pump is called after a page opens and before it is inspected. Dialogs, inside
 * a using block, collects message box texts in Said and passes other forms to its Other delegate.
 * The ServiceData fixture is created once and shared by every test in the class.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EvnoFen;
using Xunit;

namespace TaskVision.Tests
{
    public class MainWindowTests : IClassFixture<ServiceData>
    {
        [Fact]
        public void SignInListsRegionsKensAndOpenEvents()
        {
            int attempts = 0;
            using (Dialogs dialogs = new Dialogs())
            {
                // Returns false for any form that is not a SignIn. The counter makes the first
                // attempt use a wrong password and the second the right one.
                dialogs.Other = delegate(Form form)
                {
                    SignIn signIn = form as SignIn;
                    if (signIn == null)
                        return false;
                    signIn.UserName = "admin";
                    signIn.Password = attempts++ == 0 ? "wrong" : "admin123";
                    signIn.DialogResult = DialogResult.OK;
                    return true;
                };
                // Run succeeds on the second attempt, and the single rejected attempt leaves
                // exactly one error message.
                Assert.True(SignIn.Run(DataLayerSingleton.Instance()));
                Assert.Equal(new[] { "שם המשתמש או הסיסמה שגויים." }, dialogs.Said);
            }
            MainForm main = Screens.Start();
            TreeView tree = Screens.Field<TreeView>(main, "tvKens");
            // Top-level nodes are regions and their children are kens. The events list holds Event
            // objects, read here by EventName in list order.
            Assert.Equal(new[] { "צפון", "מרכז", "דרום" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "קן חיפה", "קן עפולה" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            ListBox events = Screens.Field<ListBox>(main, "lstEvents");
            Assert.Equal(new[] { "מחנה קיץ", "סמינר חורף" }, events.Items.Cast<Event>().Select(e => e.EventName));
            main.Close();
        }

        [Fact]
        public void SelectedKenShowsItsCounts()
        {
            MainForm main = Screens.Start();
            TreeView tree = Screens.Field<TreeView>(main, "tvKens");
            // Selecting a ken node puts its KenProperties into the property grid. The total of 6
            // equals the other two counts added together, 2 + 4.
            tree.SelectedNode = tree.Nodes[0].Nodes[0];
            KenProperties properties = (KenProperties)Screens.Field<PropertyGrid>(main, "propertyGrid").SelectedObject;
            Assert.Equal(new[] { 6, 2, 4 }, new[] { properties.מספר_חניכים_כולל, properties.מספר_בוגרים_בקן, properties.מספר_חניכים_בקן });
            main.Close();
        }

        [Fact]
        public void OpeningAKenOrAnEventAddsItsPageOnce()
        {
            MainForm main = Screens.Start();
            TreeView tree = Screens.Field<TreeView>(main, "tvKens");
            ListBox events = Screens.Field<ListBox>(main, "lstEvents");
            // The ken is opened twice with an event in between. The second open adds no page and
            // makes the ken's page current again, so there is one page per item, named K plus the
            // ken key and E plus the event name.
            main.OpenItem(tree.Nodes[0].Nodes[0].Tag);
            main.OpenItem(events.Items[0]);
            main.OpenItem(tree.Nodes[0].Nodes[0].Tag);
            Screens.Pump();
            TabControl tabs = Screens.Tabs(main);
            Assert.Equal(new[] { "K1", "Eמחנה קיץ" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Name));
            Assert.IsType<ManageNode>(Screens.CurrentPage(main));
            main.Close();
        }

        [Fact]
        public void CandidateTabShowsTheMembersDetails()
        {
            MainForm main = Screens.Start();
            // The first candidate tab is built from a row already fetched by FindPeople, the
            // second from the ID alone. Both use the member's full name as the tab text.
            DataRow noa = DataLayerSingleton.Instance().FindPeople("626018154", "").DataSet.Tables[0].Rows[0];
            main.CreateNewCandidateTab(626018154, noa);
            main.CreateNewCandidateTab(757975438);
            TabControl tabs = Screens.Tabs(main);
            Assert.Equal(new[] { "נועה כהן", "דניאל שפירא" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            // The current page is a ListView of field names, with each value in the second column.
            ListView details = (ListView)Screens.CurrentPage(main);
            Assert.Contains(details.Items.Cast<ListViewItem>(), i => i.Text == "CityName" && i.SubItems[1].Text == "תל אביב");
            main.Close();
        }

        [Fact]
        public void RefreshPageReloadsTheOpenPage()
        {
            MainForm main = Screens.Start();
            main.OpenItem(Screens.Field<ListBox>(main, "lstEvents").Items[1]);
            Screens.Pump();
            DevExpress.XtraGrid.Views.Grid.GridView grid = ((ShowEvent)Screens.CurrentPage(main)).ExcelReportGrid;
            Assert.Equal(0, grid.DataRowCount);

            DataTable people = new DataTable();
            people.Columns.Add("תעודת זהות");
            people.Rows.Add("626018154");
            int last = -1;
            // Registers the member in event 2, which is the event at list index 1 whose page is
            // open. The page keeps showing 0 rows until it is reloaded.
            DataLayerSingleton.Instance().InsertPeopleToEvent(ref last, people, 2, 400, 1, 1, System.DateTime.Today, "", false);
            // A key that names no open page changes nothing.
            main.RefreshPage("Eאין כזה");
            Assert.Equal(0, grid.DataRowCount);
            ((Event)Screens.Field<ListBox>(main, "lstEvents").Items[1]).ReloadPeople();
            main.RefreshPage("Eסמינר חורף");
            Assert.Equal(1, grid.DataRowCount);

            // The only page closes with the focus in its grid; opened again, it shows the
            // registration's change.
            Screens.Grid(Screens.CurrentPage(main)).Focus();
            main.CloseCurrentPage();
            Screens.Pump();
            Assert.Empty(Screens.Tabs(main).TabPages);
            // A second call for the same member, with payment 100 and status 4, changes the
            // registration. Row 0 of the reopened page carries the new status and payment.
            DataLayerSingleton.Instance().InsertPeopleToEvent(ref last, people, 2, 100, 1, 4, System.DateTime.Today, "", false);
            main.OpenItem(Screens.Field<ListBox>(main, "lstEvents").Items[1]);
            Screens.Pump();
            DataRow noa = ((ShowEvent)Screens.CurrentPage(main)).ExcelReportGrid.GetDataRow(0);
            Assert.Equal(new object[] { "ביטול בקנס 25%", 100.0 }, new[] { noa["StatusText"], noa["Payment"] });
            main.Close();
        }

        [Fact]
        public void StatusSavedFromTheDialogShowsOnTheOpenEventsPage()
        {
            MainForm main = Screens.Start();
            main.OpenItem(Screens.Field<ListBox>(main, "lstEvents").Items[0]);
            Screens.Pump();
            ShowEvent page = (ShowEvent)Screens.CurrentPage(main);
            DevExpress.XtraGrid.Views.Grid.GridView view = page.ExcelReportGrid;
            // Selects the row whose IsraelID matches the member, marks it, and opens the
            // registration dialog from the page's menu.
            view.SelectRow(Enumerable.Range(0, view.DataRowCount).First(h => (string)view.GetDataRow(h)["IsraelID"] == "183016617"));
            Screens.Click(page, "mnuMark");
            Screens.Click(page, "mnuRegisterEvent");
            Screens.Pump();
            frmEventStatus dialog = Application.OpenForms.OfType<frmEventStatus>().Single();
            // Index 3 is the cancelling status that keeps a 25% fine, so the payment becomes 850 ×
            // 0.25 = 212.5.
            Screens.Field<ComboBox>(dialog, "cbState").SelectedIndex = 3;
            using (Dialogs dialogs = new Dialogs())
            {
                Screens.Call(dialog, "OKButton_Click", dialog, System.EventArgs.Empty);
                Assert.Equal(new[] { "1 חניכים עודכנו באירוע." }, dialogs.Said);
            }
            // Reads the page's own DataTable, keyed by IsraelID through Rows.Find, without
            // reopening the page.
            DataRow yonatan = ((DataTable)Screens.Field<DevExpress.XtraGrid.GridControl>(page, "grdCandidates").DataSource).Rows.Find("183016617");
            Assert.Equal(new object[] { "ביטול בקנס 25%", 212.5 }, new[] { yonatan["StatusText"], yonatan["Payment"] });

            // The page keeps its look: status groups with their counts, and the check boxes.
            Assert.Equal(new[] { "מצב הרשמה: רשימת המתנה כמות חניכים: 1", "מצב הרשמה: רשום לאירוע כמות חניכים: 1", "מצב הרשמה: ביטול בקנס 25% כמות חניכים: 1" },
                Enumerable.Range(0, view.RowCount).Select(view.GetVisibleRowHandle).Where(view.IsGroupRow).Select(view.GetRowGroupDisplayText));
            DataGridView grid = Screens.Grid(page);
            // The marking column must still be a DataGridViewCheckBoxColumn after the status
            // update.
            Assert.IsType<DataGridViewCheckBoxColumn>(grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "נבחר"));
            main.Close();
        }

        [Fact]
        public void ExportWritesTheCurrentPageWithItsCounter()
        {
            MainForm main = Screens.Start();
            main.OpenItem(Screens.Field<TreeView>(main, "tvKens").Nodes[0].Nodes[0].Tag);
            Screens.Pump();
            // The test host's folder has no Components\Report.xlt, so the program says so.
            using (Dialogs dialogs = new Dialogs())
            {
                main.ExportCurrentPage();
                Assert.Equal(new[] { "לא ניתן ליצא ל-Excel\nמכיוון שלא ניתן היה לאתר את התבנית במחשבך." }, dialogs.Said);
            }
            // Workbook.NewFile supplies the target path and Screens.SaveAs answers the save dialog
            // with it. The exporter is called directly, with the template path passed in.
            string file = Workbook.NewFile();
            using (Dialogs dialogs = new Dialogs())
            {
                dialogs.Other = Screens.SaveAs(file);
                Assert.True(new CExporter().PromptAndReport(((ManageNode)Screens.CurrentPage(main)).ExcelReportGrid, true, "קן חיפה", "", "Components/Report.xlt", true));
            }
            // Seven rows: a header plus the ken's six members, matching the total of 6 in
            // SelectedKenShowsItsCounts. The first column numbers the members 1 to 6.
            string[][] rows = Workbook.Read(file);
            Assert.Equal(7, rows.Length);
            Assert.Equal(new[] { "מס\"ד", "1", "6" }, new[] { rows[0][0], rows[1][0], rows[6][0] });
            Assert.Equal(new[] { "נבחר", "הערות" }, new[] { rows[0][1], rows[0].Last() });
            main.Close();
        }
    }
}
