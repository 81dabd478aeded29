/*
 * Exercises the registration dialog frmEventStatus and an event's page ShowEvent against the
 * shared test data. Helpers open the dialog for a comma-separated list of IDs, read its private
 * controls by field name, choose an event, and save while recording any message box. The tests
 * cover what the dialog lists, the order of its checks before saving, and how choosing a status
 * recalculates the payment, notes and problem flag. They also cover the ID box and how the event
 * page groups, styles, marks and opens its registrations. Several tests write registrations
 * through the data layer itself.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using EvnoFen;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// The registration dialog (frmEventStatus) and an event's page (ShowEvent).
    /// </summary>
    public class RegistrationTests : IClassFixture<ServiceData>
    {
        /// <summary>
        /// The IDs of the fixture's four members; the dialog lists them by first name.
        /// </summary>
        private const string Noa = "626018154", Yonatan = "183016617", Maya = "418609137", Daniel = "757975438";

        /// <summary>
        /// Builds the dialog and shows it inside a Dialogs scope, pumping messages so its loading
        /// code runs before the scope ends. said is copied with ToArray before the scope is
        /// disposed, and holds every message shown while loading.
        /// </summary>
        private static frmEventStatus Show(string ids, bool isNew, int eventId, string paymentType, out string[] said)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                frmEventStatus dialog = new frmEventStatus(new PeopleList(ids), isNew, eventId, paymentType);
                dialog.Show();
                Screens.Pump();
                said = dialogs.Said.ToArray();
                return dialog;
            }
        }

        /// <summary>
        /// Same as above for callers that expect no loading message; anything said is discarded.
        /// </summary>
        private static frmEventStatus Show(string ids, bool isNew, int eventId, string paymentType)
        {
            string[] said;
            return Show(ids, isNew, eventId, paymentType, out said);
        }

        private static T Get<T>(frmEventStatus dialog, string name)
        {
            return Screens.Field<T>(dialog, name);
        }

        /// <summary>
        /// First names from the member table behind gridControl1, in the table's row order.
        /// </summary>
        private static string[] Members(frmEventStatus dialog)
        {
            return ((DataTable)Get<GridControl>(dialog, "gridControl1").DataSource).Rows.Cast<DataRow>().Select(r => (string)r["שם פרטי"]).ToArray();
        }

        /// <summary>
        /// Clears the selection so only the named event is selected, then calls grdEvents_Click
        /// directly in place of a real click. First throws if no listed event has that name.
        /// </summary>
        private static void ChooseEvent(frmEventStatus dialog, string name)
        {
            GridView events = Get<GridView>(dialog, "gvEvents");
            events.ClearSelection();
            events.SelectRow(Enumerable.Range(0, events.DataRowCount).First(h => (string)events.GetDataRow(h)["EventName"] == name));
            Screens.Call(dialog, "grdEvents_Click", dialog, EventArgs.Empty);
        }

        /// <summary>
        /// Calls the OK handler and returns the one message it shows. Single throws on none or on
        /// more than one, so every save path tested here must show exactly one message.
        /// </summary>
        private static string Save(frmEventStatus dialog)
        {
            using (Dialogs dialogs = new Dialogs())
            {
                Screens.Call(dialog, "OKButton_Click", dialog, EventArgs.Empty);
                return dialogs.Said.Single();
            }
        }

        [Fact]
        public void DialogListsTheMembersByNameAndTheEvents()
        {
            Screens.Start();
            {
                string[] said;
                // The first ID is passed twice. The dialog keeps one copy, in first-seen order,
                // and warns once.
                frmEventStatus dialog = Show(Noa + "," + Daniel + "," + Noa, true, -1, "", out said);
                Assert.Equal(new[] { "נועה", "דניאל" }, Members(dialog));
                Assert.Equal(new[] { "אחד החניכים שניסית להזין כבר קיים ברשימה הזמנית." }, said);
                GridView events = Get<GridView>(dialog, "gvEvents");
                Assert.Equal(new[] { "מחנה קיץ", "סמינר חורף" }, Enumerable.Range(0, events.DataRowCount).Select(h => events.GetDataRow(h)["EventName"]));
                // Ticking cbIncludeEndedEvents adds one ended event to the two shown before.
                Get<CheckBox>(dialog, "cbIncludeEndedEvents").Checked = true;
                Assert.Equal(3, events.DataRowCount);
                // A new registration offers a single status; the existing one opened below offers
                // six.
                Assert.Equal(new[] { "רשום לאירוע" }, Get<ComboBox>(dialog, "cbState").Items.Cast<DataRowView>().Select(r => r["StatusText"]));

                ChooseEvent(dialog, "סמינר חורף");
                // Choosing an event fills the payment with its price: 400 for this event, 850 for
                // the other.
                Assert.Equal("400", Get<TextBox>(dialog, "txtPayment").Text);
                dialog.Close();

                // Opened for an existing registration (isNew false, event 1), the dialog shows
                // only that event and selects the payment type passed in.
                dialog = Show(Noa, false, 1, "מזומן");
                Assert.Equal(new[] { "מחנה קיץ" }, Enumerable.Range(0, Get<GridView>(dialog, "gvEvents").DataRowCount).Select(h => Get<GridView>(dialog, "gvEvents").GetDataRow(h)["EventName"]));
                Assert.Equal(new object[] { "850", "מזומן", 6 }, new object[] { Get<TextBox>(dialog, "txtPayment").Text, Get<ComboBox>(dialog, "cbPaymentType").SelectedItem, Get<ComboBox>(dialog, "cbState").Items.Count });
                dialog.Close();
            }
        }

        [Fact]
        public void EachCheckBeforeSavingStopsWithItsMessage()
        {
            Screens.Start();
            {
                // An empty ID list fails the first check, before any event is needed.
                frmEventStatus empty = Show("", true, -1, "");
                Assert.Equal("יש להוסיף חניכים לשם שינוי מצב ההרשמה.", Save(empty));
                empty.Close();

                // Each save stops at the first check that fails, so the fields are fixed one at a
                // time to reach the next message: members, event, a payment other than the price
                // without a note, payment type, brothers' details, then subsidy details.
                frmEventStatus dialog = Show(Noa, true, -1, "");
                Assert.Equal("יש לבחור אירוע אליו רושמים את החניכים.", Save(dialog));
                ChooseEvent(dialog, "מחנה קיץ");
                // 800 differs from the event's 850. Putting 850 back passes this check without
                // adding a note.
                Get<TextBox>(dialog, "txtPayment").Text = "800";
                Assert.Equal("הסכום לתשלום אינו זהה לסכום האירוע יש להוסיף הערת הסבר.", Save(dialog));
                Get<TextBox>(dialog, "txtPayment").Text = "850";
                Assert.Equal("יש לבחור את סוג התשלום.", Save(dialog));
                Get<ComboBox>(dialog, "cbPaymentType").SelectedIndex = 0;
                Get<CheckBox>(dialog, "IsBrothers").Checked = true;
                Assert.Equal("יש למלא את פרטי האח במפעל האחר.", Save(dialog));
                Get<CheckBox>(dialog, "IsBrothers").Checked = false;
                Get<CheckBox>(dialog, "IsSubsidizing").Checked = true;
                Assert.Equal("יש למלא את פרטי מקור הסבסוד.", Save(dialog));
                dialog.Close();

                // Without a registered status in the lookup, a new registration has no status.
                DataRow registered = DataLayerSingleton.Instance().DsLookupTables.PeopleInEventStatuses.Rows[0];
                // Row 0 of the shared lookup table is the registered status offered to new
                // registrations. The finally block restores its text, because the lookup belongs
                // to the shared data layer and later tests depend on it.
                registered["StatusText"] = "אחר";
                try
                {
                    dialog = Show(Noa, true, -1, "");
                    ChooseEvent(dialog, "מחנה קיץ");
                    Assert.Equal("יש לבחור את מצב ההרשמה החדש.", Save(dialog));
                    dialog.Close();
                }
                finally
                {
                    registered["StatusText"] = "רשום לאירוע";
                }
            }
        }

        [Fact]
        public void GoodSaveRegistersEveryoneAndTheEventPageShowsThem()
        {
            MainForm main = Screens.Start();
            // Two members are saved together into event 2, with the second payment type and the
            // IsMadatz box ticked.
            frmEventStatus dialog = Show(Yonatan + "," + Maya, true, -1, "");
            ChooseEvent(dialog, "סמינר חורף");
            Get<ComboBox>(dialog, "cbPaymentType").SelectedIndex = 1;
            Get<CheckBox>(dialog, "IsMadatz").Checked = true;
            // The count in the message is the number of members saved, and DialogResult is set to
            // OK.
            Assert.Equal("2 חניכים עודכנו באירוע.", Save(dialog));
            Assert.Equal(DialogResult.OK, dialog.DialogResult);

            main.OpenItem(Screens.Field<ListBox>(main, "lstEvents").Items.Cast<Event>().Single(ev => ev.EventName == "סמינר חורף"));
            Screens.Pump();
            DataTable shown = (DataTable)Screens.Field<GridControl>(Screens.CurrentPage(main), "grdCandidates").DataSource;
            // Both ID lists are sorted before comparing, so only which members are shown matters,
            // not their order.
            Assert.Equal(new[] { Yonatan, Maya }.OrderBy(id => id), shown.Rows.Cast<DataRow>().Select(r => (string)r["IsraelID"]).OrderBy(id => id));
            DataRow yonatan = shown.Rows.Find(Yonatan);
            // The payment of 400 comes from the event's price. Ticking IsMadatz writes its note
            // into the registration comments, followed by "; ".
            Assert.Equal(new object[] { "רשום לאירוע", "צ'ק", 400.0, "מד\"צ; " }, new[] { yonatan["StatusText"], yonatan["PaymentTypeName"], yonatan["Payment"], yonatan["EventComments"] });
            main.Close();
        }

        // The payment, the notes and the problem flag that choosing a status writes.
        private static object[] Recalculated(frmEventStatus dialog)
        {
            return new object[] { Get<TextBox>(dialog, "txtPayment").Text, Get<TextBox>(dialog, "txtComments").Text, Get<CheckBox>(dialog, "cbIsProblem").Checked };
        }

        [Fact]
        public void CancelStatusSetsTheFineAndTheRefund()
        {
            Screens.Start();
            frmEventStatus dialog = Show(Noa, false, 1, "מזומן");
            ComboBox state = Get<ComboBox>(dialog, "cbState");
            // Index 3 keeps a 25% fine of the 850 price: 850 × 0.25 = 212.5 to pay and 850 − 212.5
            // = 637.5 to refund, and the registration is flagged as a problem.
            state.SelectedIndex = 3;
            Assert.Equal(new object[] { "212.5", "יש להחזיר לחניך 637.5 ש\"ח.", true }, Recalculated(dialog));
            // Index 5 brings back the full 850 and clears the note and flag, so each choice is
            // worked out from the price, not from the previous result.
            state.SelectedIndex = 5;
            Assert.Equal(new object[] { "850", "", false }, Recalculated(dialog));
            Get<ComboBox>(dialog, "cbPaymentType").SelectedItem = "חשבונית לקיבוץ";
            // With this payment type, index 4 gives half the price, 850 / 2 = 425, with a note of
            // one space and no problem flag.
            state.SelectedIndex = 4;
            Assert.Equal(new object[] { "425", " ", false }, Recalculated(dialog));
            dialog.Close();
        }

        [Fact]
        public void StatusThatIsNoCancellationKeepsTheFullPrice()
        {
            Screens.Start();
            frmEventStatus dialog = Show(Noa, false, 1, "מזומן");
            ComboBox state = Get<ComboBox>(dialog, "cbState");
            state.SelectedIndex = 3;
            // Moving from the fine to index 1, a status that is not a cancellation, must drop the
            // 212.5 and go back to the full price.
            state.SelectedIndex = 1;
            Assert.Equal("רשימת המתנה", ((DataRowView)state.SelectedItem)["StatusText"]);
            Assert.Equal(new object[] { "850", "", false }, Recalculated(dialog));
            dialog.Close();
        }

        [Fact]
        public void IdBoxTakesDigitsOnlyAndEnterAddsTheMember()
        {
            Screens.Start();
            frmEventStatus dialog = Show(Noa, true, -1, "");
            KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('5');
            // The KeyPress handler is called directly: Handled true swallows the letter, and
            // Handled false lets the digit through.
            Screens.Call(dialog, "singleID_KeyPress", dialog, letter);
            Screens.Call(dialog, "singleID_KeyPress", dialog, digit);
            Assert.Equal(new[] { true, false }, new[] { letter.Handled, digit.Handled });

            Get<TextBox>(dialog, "singleID").Text = Maya;
            // Enter ('\r') adds the typed ID after the existing members and empties the box for
            // the next ID.
            Screens.Call(dialog, "singleID_KeyPress", dialog, new KeyPressEventArgs('\r'));
            Assert.Equal(new[] { "נועה", "מאיה" }, Members(dialog));
            Assert.Equal("", Get<TextBox>(dialog, "singleID").Text);
            dialog.Close();
        }

        private static ShowEvent OpenEvent(MainForm main, string name)
        {
            // Single throws unless exactly one event in the main list has that name.
            main.OpenItem(Screens.Field<ListBox>(main, "lstEvents").Items.Cast<Event>().Single(ev => ev.EventName == name));
            Screens.Pump();
            return (ShowEvent)Screens.CurrentPage(main);
        }

        [Fact]
        public void EventPageGroupsRegistrationsByStatus()
        {
            ShowEvent page = OpenEvent(Screens.Start(), "מחנה קיץ");
            GridView view = page.ExcelReportGrid;
            Assert.Equal("StatusText", view.GetGroupColumn(0).FieldName);
            // Walks the visible row handles and keeps only the group rows. Each group's text shows
            // the status and its member count: one waiting and two registered here.
            int[] groups = Enumerable.Range(0, view.RowCount).Select(view.GetVisibleRowHandle).Where(view.IsGroupRow).ToArray();
            Assert.Equal(new[] { "מצב הרשמה: רשימת המתנה כמות חניכים: 1", "מצב הרשמה: רשום לאירוע כמות חניכים: 2" },
                groups.Select(view.GetRowGroupDisplayText));

            // Daniel's registration has a problem, so his row takes the Problem style.
            GridControl grid = Screens.Field<GridControl>(page, "grdCandidates");
            // Compares the problem member's row with the first child of the second group. The
            // handler runs on hand-built style arguments, and only the problem row is switched to
            // StillProblem.
            int daniel = Enumerable.Range(0, view.DataRowCount).First(h => (string)view.GetDataRow(h)["IsraelID"] == Daniel);
            foreach (int handle in new[] { daniel, view.GetChildRowHandle(groups[1], 0) })
            {
                DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs style = new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs(handle, view.Columns["FirstName"], grid.Styles["Row"]);
                Screens.Call(page, "gvCandidates_RowCellStyle", view, style);
                Assert.Equal(handle == daniel ? "StillProblem" : "Row", style.CellStyle.StyleName);
            }
        }

        private static DataGridViewRow[] MemberRows(DataGridView grid)
        {
            // Each row's Tag holds an XtraGrid row handle. Group rows carry negative handles, so
            // keeping Tag >= 0 keeps only member rows.
            return grid.Rows.Cast<DataGridViewRow>().Where(r => (int)r.Tag >= 0).ToArray();
        }

        [Fact]
        public void EventPageTicksTheBoxesOfMarkAll()
        {
            ShowEvent page = OpenEvent(Screens.Start(), "מחנה קיץ");
            Screens.Click(page, "mnuMarkAll");
            Screens.Pump();
            DataGridView grid = Screens.Grid(page);
            int box = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "נבחר").Index;
            // The event has three registrations, and mnuMarkAll ticks the selection box on every
            // one of them.
            Assert.Equal(new object[] { true, true, true }, MemberRows(grid).Select(r => r.Cells[box].Value));
        }

        [Fact]
        public void DoubleClickOpensAGroupOrAMembersTab()
        {
            MainForm main = Screens.Start();
            ShowEvent page = OpenEvent(main, "מחנה קיץ");
            DataGridView grid = Screens.Grid(page);
            // Plays a double click on the last column's cell of a row by calling the grid's
            // protected handlers in order: mouse down, mouse up, cell double click, mouse double
            // click. It then pumps messages.
            System.Action<int> doubleClick = delegate(int row)
            {
                System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(grid.Columns.Count - 1, row, false);
                MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 2, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
                Screens.Call(grid, "OnMouseDown", click);
                Screens.Call(grid, "OnMouseUp", click);
                // Mono's OnDoubleClick finds the cell under the pointer itself.
                Screens.Call(grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(grid.Columns.Count - 1, row));
                Screens.Call(grid, "OnMouseDoubleClick", click);
                Screens.Pump();
            };
            doubleClick(0);
            // Row 0 is the first group's header. Double-clicking it opens no tab besides the event
            // page and leaves two member rows; that first group holds a single registration.
            Assert.Equal(new[] { 1, 2 }, new[] { Screens.Tabs(main).TabCount, MemberRows(grid).Length });
            // The grid's own double click on a group row opens no member's details either.
            page.ExcelReportGrid.ClearSelection();
            page.ExcelReportGrid.SelectRow(page.ExcelReportGrid.GetVisibleRowHandle(0));
            // Calling ShowSelectedCandidate while the first visible row, a group row, is selected
            // leaves the tab count at 1.
            page.ShowSelectedCandidate();
            Assert.Equal(1, Screens.Tabs(main).TabCount);
            // The last grid row's Tag is its handle, which is used to read the ID of the member it
            // shows before it is double-clicked.
            string last = (string)page.ExcelReportGrid.GetDataRow((int)grid.Rows[grid.Rows.Count - 1].Tag)["IsraelID"];
            doubleClick(grid.Rows.Count - 1);
            // The double click opens that member's tab, named C plus the ID, and selects it.
            Assert.Equal("C" + last, Screens.Tabs(main).SelectedTab.Name);
        }

        [Fact]
        public void EventPageForgetsTheMarksOfARemovedRegistration()
        {
            MainForm main = Screens.Start();
            DataLayer dataLayer = DataLayerSingleton.Instance();
            DataTable people = new DataTable();
            people.Columns.Add("תעודת זהות");
            people.Rows.Add(Daniel);
            int registration = -1;
            // Registers Daniel in event 2 through the data layer, bypassing the dialog. The new
            // registration's id is kept in registration for the delete below.
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertPeopleToEvent(ref registration, people, 2, 400, 2, 1, DateTime.Today, "", false).ResultType);
            ShowEvent page = OpenEvent(main, "סמינר חורף");
            DataTable shown = (DataTable)Screens.Field<GridControl>(page, "grdCandidates").DataSource;
            // Marks the row and saves the marks as the last selection, before the registration is
            // deleted.
            shown.Rows.Find(Daniel)["SELECTED"] = "כן";
            page.SaveLastSelected();

            Assert.Equal(DataLayerResultType.Success, dataLayer.DeleteEventRegistration(registration).ResultType);
            // The Event reloads its people first, then LoadAll rebuilds the page from them, and
            // finally the saved marks are applied.
            Screens.Field<Event>(page, "m_CurrentEvent").ReloadPeople();
            page.LoadAll();
            Screens.Click(page, "mnuMarkLastSelected");
            shown = (DataTable)Screens.Field<GridControl>(page, "grdCandidates").DataSource;
            // The deleted registration is gone, and its saved mark is put on no other row.
            Assert.Null(shown.Rows.Find(Daniel));
            Assert.Empty(shown.Select("SELECTED = 'כן'"));
        }

        [Fact]
        public void EventPageMarksAndChangesTheRegistration()
        {
            ShowEvent page = OpenEvent(Screens.Start(), "מחנה קיץ");
            GridView view = page.ExcelReportGrid;
            // GetVisibleRowHandle(0) is the first group's row. Marking it marks that group's
            // single member, so the dialog lists only Daniel and no message appears.
            view.SelectRow(view.GetVisibleRowHandle(0));
            using (Dialogs dialogs = new Dialogs())
            {
                Screens.Click(page, "mnuMark");
                Screens.Click(page, "mnuRegisterEvent");
                Assert.Empty(dialogs.Said);
            }
            Screens.Pump();
            frmEventStatus dialog = Application.OpenForms.OfType<frmEventStatus>().Single();
            Assert.Equal(new[] { "דניאל" }, Members(dialog));
            GridView events = Get<GridView>(dialog, "gvEvents");
            // Opened from the page, the dialog shows just this event and the registration's
            // payment type.
            Assert.Equal(new object[] { 1, "מחנה קיץ", "צ'ק" }, new object[] { events.DataRowCount, events.GetDataRow(0)["EventName"], Get<ComboBox>(dialog, "cbPaymentType").SelectedItem });
            dialog.Close();
            // Once the dialog is closed, no row of the page's table is marked.
            Assert.Empty(((DataTable)Screens.Field<GridControl>(page, "grdCandidates").DataSource).Select("SELECTED = 'כן'"));
        }
    }
}
