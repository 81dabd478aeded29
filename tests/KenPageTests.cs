/*
 * Drives the ManageNode page for ken 1 inside the running MainForm: opening it from the kens tree,
 * marking members of its candidates grid by selection, checkbox, count, typed ID or pasted list,
 * and checking the messages it shows. Helpers click menu items by name, type into the page's
 * number boxes and call their key handlers directly, and read marks from the SELECTED column of
 * the grid's DataTable. Two tests move a member to ken 2 through the data layer and move them back
 * in a finally block, as the ken membership is shared with the other tests of the ServiceData
 * fixture.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// The ServiceData fixture is shared by all tests here, so a test that changes the data puts it
    /// back.
    /// </summary>
    public class KenPageTests : IClassFixture<ServiceData>
    {
        // Members of ken 1 (קן חיפה): Noa, Maya and Tamar in group א, Yonatan, Itai and Yuval in group ב.
        private const string Noa = "626018154", Yonatan = "183016617", Maya = "418609137", Tamar = "346281942", Daniel = "757975438";

        private static ManageNode Open()
        {
            MainForm main = Screens.Start();
            // The first child of the tree's first node is ken 1; its Tag is what OpenItem opens.
            main.OpenItem(Screens.Field<TreeView>(main, "tvKens").Nodes[0].Nodes[0].Tag);
            // Pump lets the page finish loading before the current page is read.
            Screens.Pump();
            return (ManageNode)Screens.CurrentPage(main);
        }

        private static DataTable Table(ManageNode page)
        {
            return (DataTable)Screens.Field<GridControl>(page, "grdCandidates").DataSource;
        }

        private static string[] Marked(ManageNode page)
        {
            // Sorted by ID so that comparisons do not depend on the grid's row order.
            return Table(page).Select("SELECTED = 'כן'").Select(r => (string)r["IsraelID"]).OrderBy(id => id).ToArray();
        }

        /// <summary>
        /// Searches data row handles 0 to DataRowCount - 1 for the member with this ID, and throws
        /// if none has it.
        /// </summary>
        private static int Handle(ManageNode page, string id)
        {
            GridView view = page.ExcelReportGrid;
            return Enumerable.Range(0, view.DataRowCount).First(h => (string)view.GetDataRow(h)["IsraelID"] == id);
        }

        private static void MoveToKen(string id, int kenId)
        {
            // The same data layer instance the page loads from, so changes made here show on the
            // next LoadAll.
            EvnoFen.DataLayer dataLayer = EvnoFen.DataLayerSingleton.Instance();
            EvnoFen.DataWS.DSPeople person = (EvnoFen.DataWS.DSPeople)dataLayer.FindPeople(id, "").DataSet;
            person.People.Rows[0]["KenID"] = kenId;
            Assert.Equal(EvnoFen.DataLayerResultType.Success, dataLayer.UpdatePeople(person).ResultType);
        }

        /// <summary>
        /// Collects the messages of all the given commands clicked in order, which also closes each
        /// message so the next click can run.
        /// </summary>
        private static string[] Said(ManageNode page, params string[] commands)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                foreach (string command in commands)
                    Screens.Click(page, command);
                return dialogs.Said.ToArray();
            }
        }

        private static string[] Type(ManageNode page, string panelBox, string handler, string text)
        {
            // Find with true also searches nested controls; Last takes the final match when more
            // than one box has this name.
            TextBox box = (TextBox)page.Controls.Find(panelBox, true).Last();
            box.Text = text;
            using (Dialogs dialogs = new Dialogs())
            {
                // The handler is called directly with Return, as if the key had been pressed in
                // the box.
                Screens.Call(page, handler, box, new KeyEventArgs(Keys.Return));
                return dialogs.Said.ToArray();
            }
        }

        [Fact]
        public void LoadAllShowsTheKensMembersWithTheDefaultColumns()
        {
            GridView view = Open().ExcelReportGrid;
            Assert.Equal(6, view.DataRowCount);
            // Visible columns are listed from the last one back to the check column, in the grid's
            // mirrored order.
            Assert.Equal(new[] { "הערות", "פלאפון", "טלפון", "כתובת", "ת.ז.", "שכבה", "קבוצה", "משפחה", "פרטי", "נבחר" },
                Enumerable.Range(0, view.VisibleColumnCount).Select(i => view.GetVisibleColumn(i).Caption));
            // The ID column's footer summary shows the member count, and the grid has one footer
            // row.
            Assert.Equal("מספר חניכים: 6", view.Columns["IsraelID"].SummaryItem.GetDisplayText(view.DataRowCount));
            Assert.Equal(1, view.FooterRowCount);
        }

        [Fact]
        public void MarkAndUnmarkTheSelectedRows()
        {
            ManageNode page = Open();
            GridView view = page.ExcelReportGrid;
            // Marking with nothing selected shows the message that members must be chosen first.
            Assert.Equal(new[] { "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה" }, Said(page, "mnuMark"));

            view.SelectRow(Handle(page, Yonatan));
            Said(page, "mnuMark");
            Assert.Equal(new[] { Yonatan }, Marked(page));

            // A selected group row stands for all its members.
            view.Columns["GroupName"].GroupIndex = 0;
            // With grouping on, visible row 0 is the first group row; marking it also marks its
            // members Noa, Maya and Tamar next to the earlier Yonatan.
            view.ClearSelection();
            view.SelectRow(view.GetVisibleRowHandle(0));
            Said(page, "mnuMark");
            Assert.Equal(new[] { Yonatan, Maya, Tamar, Noa }.OrderBy(id => id), Marked(page));
            // A double click on it opens no member's details.
            page.ShowSelectedCandidate();
            // The page's tab stays the only one open.
            Assert.Equal(1, Screens.Tabs((MainForm)page.ParentForm).TabCount);

            // The groups are expanded so that the member row can be selected on its own.
            view.ExpandAllGroups();
            view.ClearSelection();
            view.SelectRow(Handle(page, Noa));
            Said(page, "mnuUnMark");
            Assert.Equal(new[] { Yonatan, Maya, Tamar }.OrderBy(id => id), Marked(page));
        }

        [Fact]
        public void TickingTwoBoxesMarksBothAtOnce()
        {
            ManageNode page = Open();
            DataGridView grid = Screens.Grid(page);
            // The index of the checkbox column, found by its header.
            int box = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "נבחר").Index;
            foreach (int row in new[] { 0, 1 })
            {
                System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(box, row, false);
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                // The full down, up and click sequence goes to the grid for each row, with Pump
                // between rows, so the second tick is handled after the first and must not undo
                // it.
                Screens.Call(grid, "OnMouseDown", click);
                Screens.Call(grid, "OnMouseUp", click);
                Screens.Call(grid, "OnMouseClick", click);
                Screens.Pump();
            }
            GridView view = page.ExcelReportGrid;
            Assert.Equal(new[] { view.GetDataRow(0)["IsraelID"], view.GetDataRow(1)["IsraelID"] }.OrderBy(id => id), Marked(page));
        }

        [Fact]
        public void TheFocusStaysInThePageWhenAnEditorAPanelOrAMessageBoxCloses()
        {
            ManageNode page = Open();
            DataGridView grid = Screens.Grid(page);
            // A notes cell is made current so BeginEdit opens a text editor that can take the
            // focus.
            grid.CurrentCell = grid.Rows[0].Cells[grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "הערות").Index];
            grid.Focus();
            grid.BeginEdit(true);
            Assert.True(grid.EditingControl.Focused);
            grid.CancelEdit();
            // Cancelling the edit gives the focus back to the grid itself.
            Assert.True(grid.Focused);

            // The ID panel takes the focus from a cell editor, and gives it back as it closes.
            grid.BeginEdit(true);
            // The ID panel opens while a cell editor is still active.
            Said(page, "mnuTypeMark");
            TextBox box = (TextBox)page.Controls.Find("txtNum1", true).Last();
            Assert.True(box.Focused);
            // Escape closes the ID panel.
            Screens.Call(page, "TxtNum1_KeyDown", box, new KeyEventArgs(Keys.Escape));
            Assert.True(page.ContainsFocus);

            // A message box shown and closed leaves the focus inside the page.
            Assert.Equal(new[] { "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה" }, Said(page, "mnuCopyMark"));
            Assert.True(page.ContainsFocus);
        }

        [Fact]
        public void MarkAllUnmarkAllAndTheFirstRows()
        {
            ManageNode page = Open();
            // Unmarking all with nothing marked shows the same message as an empty selection.
            Assert.Equal(new[] { "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה" }, Said(page, "mnuUnMarkAll"));
            Said(page, "mnuMarkAll");
            Assert.Equal(6, Marked(page).Length);
            Said(page, "mnuUnMarkAll");
            Assert.Empty(Marked(page));

            Said(page, "mnuMarkX");
            // Typing 2 into the count box marks the first two members and shows no message.
            Assert.Empty(Type(page, "txtNum", "TxtNum_KeyUp", "2"));
            Assert.Equal(2, Marked(page).Length);
            Said(page, "mnuMarkX");
            // A count that is not a number gives the numbers-only message.
            Assert.Equal(new[] { "יש להכניס מספרים בלבד" }, Type(page, "txtNum", "TxtNum_KeyUp", "x"));
        }

        [Fact]
        public void MarkByTypedId()
        {
            ManageNode page = Open();
            Said(page, "mnuTypeMark");
            Assert.Empty(Type(page, "txtNum1", "TxtNum1_KeyDown", Noa));
            Assert.Equal(new[] { Noa }, Marked(page));
            // The same number with its last digit changed fails the ID check.
            Assert.Equal(new[] { "מספר תעודת הזהות לא חוקי." }, Type(page, "txtNum1", "TxtNum1_KeyDown", "626018155"));
            // A valid ID of a member in another ken is reported as not in the list.
            Assert.Equal(new[] { "החניך לא נמצא ברשימה." }, Type(page, "txtNum1", "TxtNum1_KeyDown", Daniel));
            // Neither failed ID changes the marks.
            Assert.Equal(new[] { Noa }, Marked(page));
        }

        [Fact]
        public void CopyMarkedAndMarkByPaste()
        {
            ManageNode page = Open();
            Said(page, "mnuMarkAll");
            Said(page, "mnuCopyMark");
            string copied = Clipboard.GetText();
            // Copy puts the marked IDs on the clipboard as one comma-separated string.
            Assert.Equal(Marked(page), copied.Split(',').OrderBy(id => id));
            Said(page, "mnuUnMarkAll");

            // The true argument keeps the clipboard data after the call returns.
            Clipboard.SetDataObject(copied, true);
            Assert.Empty(Said(page, "mnuPasteMark"));
            Assert.Equal(6, Marked(page).Length);

            Said(page, "mnuUnMarkAll");
            // Line breaks and tabs also separate IDs; the ken 2 member and the unknown ID are not
            // in this ken, so a message is shown and only Noa is marked.
            Clipboard.SetDataObject(Noa + "\r\n" + Daniel + "\t123456782", true);
            Assert.Equal(new[] { "חלק מהחניכים שניסית לבחור לא קיימים בקן." }, Said(page, "mnuPasteMark"));
            Assert.Equal(new[] { Noa }, Marked(page));

            Clipboard.SetDataObject("נועה", true);
            // Text that is not IDs gives the message asking for comma-separated IDs.
            Assert.Equal(new[] { "החניכים שניסית להוסיף לא התווספו. יש לשמור על התבנית של תעודות זהות מופרדות בפסיקים." }, Said(page, "mnuPasteMark"));
        }

        [Fact]
        public void ReloadKeepsTheMarksAndTheLayout()
        {
            ManageNode page = Open();
            GridView view = page.ExcelReportGrid;
            view.SelectRow(Handle(page, Noa));
            Said(page, "mnuMark");
            view.Columns["GroupName"].GroupIndex = 0;
            view.Columns["Phone"].VisibleIndex = -1;
            view.ExpandAllGroups();
            view.ClearSelection();
            view.SelectRow(Handle(page, Maya));

            // LoadAll reloads the members but keeps the marks, the grouping, the hidden column and
            // the selection.
            page.LoadAll();
            Assert.Equal(new[] { Noa }, Marked(page));
            Assert.Equal("GroupName", view.GetGroupColumn(0).FieldName);
            Assert.Equal(-1, view.Columns["Phone"].VisibleIndex);
            Assert.Equal(new[] { Maya }, view.GetSelectedRows().Select(h => (string)view.GetDataRow(h)["IsraelID"]));

            // A marked member who has left the ken loses the mark.
            MoveToKen(Noa, 2);
            // The member is moved back in finally so that later tests still find six members in
            // ken 1.
            try
            {
                page.LoadAll();
                Assert.Empty(Marked(page));
            }
            finally
            {
                MoveToKen(Noa, 1);
            }
        }

        [Fact]
        public void RegisterToEventOpensTheDialogWithTheMarkedMembers()
        {
            ManageNode page = Open();
            // Before any action there is no last selection to mark again.
            Assert.Equal(new[] { "לא נעשתה פעולה ולכן אין חניכים לסמן" }, Said(page, "mnuMarkLastSelected"));
            Assert.Equal(new[] { "יש לבחור חניכים עליהם ברצונך לבצע את הפעולה" }, Said(page, "mnuRegisterEvent"));
            page.ExcelReportGrid.SelectRow(Handle(page, Noa));
            page.ExcelReportGrid.SelectRow(Handle(page, Yonatan));
            // Registering opens the event dialog with the members marked just before it.
            Said(page, "mnuMark", "mnuRegisterEvent");
            Screens.Pump();

            frmEventStatus dialog = Application.OpenForms.OfType<frmEventStatus>().Single();
            DataTable members = (DataTable)Screens.Field<GridControl>(dialog, "gridControl1").DataSource;
            // The dialog's table holds the two members, sorted here by its first-name column.
            Assert.Equal(new[] { "יונתן", "נועה" }, members.Select("", "שם פרטי").Select(r => r["שם פרטי"]));
            dialog.Close();
            // Closing the dialog clears the marks in the page.
            Assert.Empty(Marked(page));

            Said(page, "mnuMarkLastSelected");
            // Marking the last selected brings back the two members that were registered.
            Assert.Equal(new[] { Yonatan, Noa }.OrderBy(id => id), Marked(page));

            // Of the last selected, one who has left the ken is passed over.
            Said(page, "mnuUnMarkAll");
            MoveToKen(Yonatan, 2);
            try
            {
                page.LoadAll();
                // Of the last selected, the member now in ken 2 is passed over and only Noa is
                // marked.
                Said(page, "mnuMarkLastSelected");
                Assert.Equal(new[] { Noa }, Marked(page));
            }
            finally
            {
                MoveToKen(Yonatan, 1);
            }
        }
    }
}
