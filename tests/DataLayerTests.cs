/*
 * Runs the EvnoFen data layer against the data set up by the ServiceData fixture: sign-in and
 * tickets, kens and regions by authorization, people, lookup tables, events, registrations, users
 * and the small value helpers. Most tests sign in through ServiceData.SignIn, call DataLayer
 * methods and check DataLayerResult.ResultType and the returned DataSets. Some sign in again as
 * another user and keep reading through the DataLayer they already hold, so they expect the new
 * sign-in to change the user of that same object. Inserted rows get ids after the seeded ones,
 * such as event 4 after events 1 to 3.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using EvnoFen;
using EvnoFen.AuthWS;
using EvnoFen.DataWS;
using Xunit;

namespace TaskVision.Tests
{
    /// <summary>
    /// IClassFixture gives all tests in this class one shared ServiceData instance, so changes one
    /// test makes to the data can be seen by the others.
    /// </summary>
    public class DataLayerTests : IClassFixture<ServiceData>
    {
        // Seeded members: the first six are in ken 1 (two of them in graduated layers).
        private const string Noa = "626018154", Yonatan = "183016617", Daniel = "757975438";

        /// <summary>
        /// MakeKensRegionObjects returns its regions as an ArrayList in data; asserting Success
        /// first makes a failed load show up here and not as a cast error.
        /// </summary>
        private static Region[] Regions(DataLayer dataLayer)
        {
            DataLayerResult result = dataLayer.MakeKensRegionObjects();
            Assert.Equal(DataLayerResultType.Success, result.ResultType);
            return ((ArrayList)result.data).Cast<Region>().ToArray();
        }

        private static Ken Ken1(DataLayer dataLayer)
        {
            // In the seeded data, ken 1 is among the kens of the first region.
            return Regions(dataLayer)[0].Kens.Cast<Ken>().First(k => k.KenId == 1);
        }

        [Fact]
        public void SignInChecksThePassword()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            Assert.True(dataLayer.CurrentUserInformation.IsAdministrator);
            Assert.Equal("מנהל המערכת", dataLayer.CurrentUserInformation.UserFullName);
            // A wrong password gives AuthenticationFailure instead of throwing.
            Assert.Equal(DataLayerResultType.AuthenticationFailure, dataLayer.Login("admin", "wrong").ResultType);
            // The failed login leaves no ticket, so later calls cannot go on with the earlier
            // session.
            Assert.Null(dataLayer.m_Ticket);
            // Error text from a unique-key violation is turned into the message that the object
            // already exists in the system.
            Assert.Equal("אובייקט קיים כבר במערכת.", dataLayer.TranslateErrorMessage(new DataLayerResult(DataLayerResultType.ServiceFailure, "Violation of UNIQUE KEY")));
            // Any other failure text, here a timeout, gets the general error message.
            Assert.Equal("שגיאה כללית.", dataLayer.TranslateErrorMessage(new DataLayerResult(DataLayerResultType.UnknownFailure, "timeout")));
        }

        [Fact]
        public void RejectedTicketIsReplacedOnce()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            // A ticket the service does not know makes it reject the next call.
            dataLayer.m_Ticket = "stale";
            Assert.Equal(DataLayerResultType.Success, dataLayer.GetEvents(false).ResultType);
            // GetEvents still succeeds and the ticket has changed, so the data layer signed in
            // again and retried the call with a new ticket.
            Assert.NotEqual("stale", dataLayer.m_Ticket);
        }

        [Fact]
        public void KensAndRegionsFollowTheUsersAuthorizations()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            Region[] regions = Regions(dataLayer);
            // Regions come in the seeded order, and each ken carries the name of its region.
            Assert.Equal(new[] { "צפון", "מרכז", "דרום" }, regions.Select(r => r.RegionName));
            Assert.Contains(regions[1].Kens.Cast<Ken>(), k => k.KenName == "קן תל אביב" && k.RegionName == "מרכז");

            ServiceData.SignIn("madrich", "madrich123");
            // This user is authorized for kens 1 and 3, which lie in regions 1 and 2 only.
            Assert.Equal(new[] { 1, 2 }, Regions(dataLayer).Select(r => r.RegionID));
            Assert.Equal(new[] { 1, 3 }, dataLayer.DsKens.KensByUser.Select().Select(r => (int)r["KenID"]));
            // KensByUser holds only the user's kens, while the Kens table still holds all five.
            Assert.Equal(5, dataLayer.DsKens.Kens.Rows.Count);
        }

        [Fact]
        public void InsertKenReturnsTheNewKen()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            // -1 is replaced through ref by the id of the new ken.
            int kenID = -1;
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertKen(ref kenID, "קן אילת", 3).ResultType);
            // Loading the regions again refreshes DsKens, so the new ken can be found in
            // KensByUser.
            Regions(dataLayer);
            Assert.Equal("קן אילת", dataLayer.DsKens.KensByUser.Select("KenID = " + kenID)[0]["KenName"]);
        }

        [Fact]
        public void KenCandidatesAndTheirColumns()
        {
            Ken ken = Ken1(ServiceData.SignIn());
            // Ken 1 has six members, graduates included.
            Assert.Equal(6, ken.Candidates.Count);
            DataTable candidates = ken.GetCandidates();
            DataRow noa = candidates.Rows.Find(Noa);
            // GetCandidates keys rows by IsraelID and joins in the ken, layer and city names, with
            // SELECTED starting at the not-selected text.
            Assert.Equal(new object[] { "לא", "נועה", "קן חיפה", "ט'", "חיפה" }, new[] { noa["SELECTED"], noa["FirstName"], noa["KenName"], noa["LayerName"], noa["CityName"] });

            Hashtable columns = new Hashtable();
            // AddAvailableColumns fills the Hashtable passed by ref with the columns that can be
            // added, keyed by field name.
            ken.AddAvailableColumns(ref columns);
            Assert.True(columns.ContainsKey("ParentsEmail"));
            DataTable source = new DataTable();
            Hashtable wanted = new Hashtable();
            wanted.Add("Comments", columns["Comments"]);
            // AddColumns adds only the columns named in wanted, using the entry stored for
            // Comments in the available columns, which gives the expected caption.
            ken.AddColumns(wanted, ref source);
            Assert.Equal("xComments", source.Columns["Comments"].Caption);
        }

        [Fact]
        public void KenPropertiesCountActiveAndGraduates()
        {
            KenProperties properties = new KenProperties(Ken1(ServiceData.SignIn()));
            Assert.Equal(6, properties.מספר_חניכים_כולל);
            Assert.Equal(2, properties.מספר_בוגרים_בקן);
            // Six in total, two of them in graduated layers, leaves four active members.
            Assert.Equal(4, properties.מספר_חניכים_בקן);
            Ken1(ServiceData.SignIn()).CancelEvent(1);
        }

        [Fact]
        public void PeopleAreFoundNamedCheckedAndWritten()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            // FindPeople takes an ID or a family name; the other argument is left empty.
            Assert.Equal(Noa, dataLayer.FindPeople(Noa, "").DataSet.Tables[0].Rows[0]["IsraelID"]);
            Assert.Equal("יונתן", dataLayer.FindPeople("", "לוי").DataSet.Tables[0].Rows[0]["FirstName"]);
            // The ids go in as one comma-separated string; row 1 holds the second id's ID, first
            // name and family name and nothing more.
            DataTable names = dataLayer.GetPeopleNames(Noa + "," + Daniel).DataSet.Tables[0];
            Assert.Equal(new object[] { Daniel, "דניאל", "שפירא" }, names.Rows[1].ItemArray);
            // A non-numeric id makes the call return UnknownFailure instead of throwing.
            Assert.Equal(DataLayerResultType.UnknownFailure, dataLayer.GetPeopleNames("12,abc").ResultType);

            string details = null;
            // details starts null; a known ID fills it with the full name and the ken name.
            dataLayer.CheckPeopleExist(ref details, Noa);
            Assert.Equal("נועה כהן, קן חיפה", details);
            dataLayer.CheckPeopleExist(ref details, "123456782");
            // An ID that no member has sets details to an empty string.
            Assert.Equal("", details);

            DSPeople ds = new DSPeople();
            DataRow ron = ds.People.NewRow();
            ron["IsraelID"] = "123456782";
            ron["FirstName"] = "רון";
            ron["KenID"] = 2;
            ds.People.Rows.Add(ron);
            // The row sets only ID, first name and ken 2, which is enough for the insert.
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertPeople(ds).ResultType);
            ron["LastName"] = "חדש";
            // The same DataSet is sent again after the family name changes, this time as an
            // update.
            Assert.Equal(DataLayerResultType.Success, dataLayer.UpdatePeople(ds).ResultType);
            DataTable ken2 = dataLayer.GetPeople(2).DataSet.Tables[0];
            Assert.Equal("חדש", ken2.Rows.Find("123456782")["LastName"]);

            dataLayer.GetPeople(1, true);
            dataLayer.GetPeople(2, false);
            // With true the table is cleared before loading and with false rows are added: ken 1's
            // six members plus ken 2's three give 9.
            Assert.Equal(9, dataLayer.DsPeople.People.Rows.Count);
            dataLayer.GetPeople(2, true);
            // Loading ken 2 again with true leaves only its three members.
            Assert.Equal(3, dataLayer.DsPeople.People.Rows.Count);
        }

        [Fact]
        public void LookupTablesAreLoaded()
        {
            DSLookupTables lookup = ServiceData.SignIn().DsLookupTables;
            // The first status row is read through the typed StatusText column.
            Assert.Equal("רשום לאירוע", lookup.PeopleInEventStatuses.Rows[0][lookup.PeopleInEventStatuses.StatusTextColumn]);
            Assert.Equal(6, lookup.PeopleInEventStatuses.Rows.Count);
            Assert.Equal("מזומן", lookup.PaymentTypes.Rows[0]["PaymentTypeName"]);
            Assert.Equal(6, lookup.Layer.Rows.Count);
            // The Users lookup table has no password column.
            Assert.False(lookup.Users.Columns.Contains("UserPassword"));
        }

        [Fact]
        public void EventsAreListedInsertedUpdatedAndDeleted()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            // GetEvents(false) lists events 1 and 2, and GetEvents(true) lists all three seeded
            // events.
            Assert.Equal(new[] { 1, 2 }, ((DSEvents)dataLayer.GetEvents(false).DataSet).Event.Select().Select(r => (int)r["EventID"]));
            Assert.Equal(3, ((DSEvents)dataLayer.GetEvents(true).DataSet).Event.Rows.Count);
            Assert.Equal("טיול פסח", dataLayer.GetOneEvent(3).DataSet.Tables[0].Rows[0]["EventName"]);

            Hashtable layers = new Hashtable(), regions = new Hashtable(), kens = new Hashtable();
            // Layer 1 is built from the first row of the layer lookup table.
            layers.Add(1, new Layer(1, dataLayer.DsLookupTables.Layer.Rows[0]));
            kens.Add(1, Ken1(dataLayer));
            DateTime start = DateTime.Today.AddDays(30);
            // Constructing an Event with these values saves it through the data layer and sets its
            // EventId.
            Event created = new Event("כנס", start, start.AddDays(2), start.AddDays(-5), "", 120, 100, 90, false, false, layers, regions, kens);
            Assert.Equal(4, created.EventId);
            // The Event keeps the Hashtable it was given rather than a copy.
            Assert.Same(kens, created.Kens);
            DataRow inserted = dataLayer.GetOneEvent(4).DataSet.Tables[0].Rows[0];
            // Layers and kens are stored as comma-terminated id lists, "1," for the single id 1,
            // and the empty regions Hashtable as an empty string.
            Assert.Equal(new object[] { "כנס", 120m, "1,", "", "1," }, new[] { inserted["EventName"], inserted["Price"], inserted["Layers"], inserted["Regions"], inserted["Kens"] });

            Assert.Equal(DataLayerResultType.Success, dataLayer.UpdateEvent(4, "כנס חורף", start, start, start, "", 150, 100, 90, true, false, layers, regions, kens).ResultType);
            // An Event built from an id and a loaded row reads back the updated values.
            Event ev = new Event(4, dataLayer.GetOneEvent(4).DataSet.Tables[0].Rows[0]);
            Assert.Equal("כנס חורף", ev.EventName);
            Assert.True(ev.IsValidForAssign);

            Assert.Equal(DataLayerResultType.Success, dataLayer.DeleteEvent(4).ResultType);
            // Deleting the same event a second time fails, the row being gone.
            Assert.Equal(DataLayerResultType.UnknownFailure, dataLayer.DeleteEvent(4).ResultType);
        }

        [Fact]
        public void RegistrationsAreShownByEventAndByPerson()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            DataTable people = new DataTable();
            // The member IDs for the registration are read from a column with this Hebrew caption.
            people.Columns.Add("תעודת זהות");
            people.Rows.Add(Noa);
            people.Rows.Add(Daniel);
            int last = -1;
            // last comes back by ref as the id of the last registration made, here that of the
            // second input row.
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertPeopleToEvent(ref last, people, 2, 400, 2, 1, DateTime.Today, "הערה", true).ResultType);

            Event ev = new Event(2, dataLayer.GetOneEvent(2).DataSet.Tables[0].Rows[0]);
            Assert.Equal(2, ev.People.Count);
            DataRow daniel = ev.GetPeople().Rows.Find(Daniel);
            // The 400 payment, the payment type, the comment and the still-a-problem flag are
            // saved with each registration, and the status begins as registered.
            Assert.Equal(new object[] { "רשום לאירוע", 400.0, "צ'ק", "הערה", "כן" }, new[] { daniel["StatusText"], daniel["Payment"], daniel["PaymentTypeName"], daniel["EventComments"], daniel["IsStillProblem"] });

            DataTable registrations = dataLayer.GetPeopleInEvent(2).DataSet.Tables["PeopleInEvent"];
            PeopleInEvent registration = new PeopleInEvent(last, registrations.Select("PeopleInEventID = " + last)[0]);
            // The registration with id last belongs to the second input row, with status 1 and not
            // a cancel status.
            Assert.Equal(new object[] { int.Parse(Daniel), 1, false }, new object[] { registration.PeopleId, registration.StatusId, registration.IsCancelStatus });

            DSEventByPeople byPerson = (DSEventByPeople)dataLayer.GetEventRegistrationByPeople(Daniel).DataSet;
            // Sorted by event id descending, event 2 comes before event 1.
            Assert.Equal(new object[] { "סמינר חורף", "מחנה קיץ" }, byPerson.EventByPeople.Select("", "EventId DESC").Select(r => r["EventName"]));
            DataRow row = byPerson.EventByPeople.Select("EventId = 2")[0];
            row["StatusId"] = 5;
            // Changing StatusId in the by-person DataSet and saving it updates that registration
            // in the database.
            Assert.Equal(DataLayerResultType.Success, dataLayer.UpdateEventRegistartionByPeople(byPerson).ResultType);
            // The Event keeps the people it loaded, so it must reload them to see the new status.
            ev.ReloadPeople();
            Assert.Equal("ביטול בקנס 50%", ev.GetPeople().Rows.Find(Daniel)["StatusText"]);

            Assert.Equal(DataLayerResultType.Success, dataLayer.DeleteEventRegistration(last).ResultType);
            // After the registration in event 2 is deleted, only the registration in event 1
            // remains for this member.
            Assert.Equal(1, dataLayer.GetEventRegistrationByPeople(Daniel).DataSet.Tables[0].Rows.Count);
        }

        [Fact]
        public void UsersAndAuthorizationsAreKept()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            UserInformation user = new UserInformation();
            user.UserName = "rakaz";
            user.UserPassword = "first";
            user.UserFullName = "רכז";
            int userID = -1;
            // userID comes back by ref as the id of the new user, and is set on the object before
            // the update.
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertUser(ref userID, user).ResultType);
            user.UserID = userID;
            user.UserEmail = "rakaz@example.org";
            Assert.Equal(DataLayerResultType.Success, dataLayer.UpdateUser(user).ResultType);
            user.UserPassword = "second";
            // ChangePassword stores the new password; the sign-in below uses it.
            Assert.Equal(DataLayerResultType.Success, dataLayer.ChangePassword(user).ResultType);

            // The same arguments are used below to remove this authorization, and it alone gives
            // the user a region.
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertUserAuthorization(userID, 4, 1).ResultType);
            Assert.Equal(DataLayerResultType.Success, dataLayer.InsertUserEventAuth(userID, 1, 1).ResultType);
            dataLayer.GetUsersAuthorizations();
            Assert.Single(dataLayer.DsUsersAuth.UsersAuthorizations.Select("UserID = " + userID));
            Assert.Single(dataLayer.DsUsersAuth.UsersEventAuthorizations.Select("UserID = " + userID));

            // Signing in with the new password proves ChangePassword took effect, and the e-mail
            // read back proves UpdateUser did.
            ServiceData.SignIn("rakaz", "second");
            Assert.Equal("rakaz@example.org", dataLayer.CurrentUserInformation.UserEmail);
            Assert.Equal(new[] { 2 }, Regions(dataLayer).Select(r => r.RegionID));
            Assert.Equal(DataLayerResultType.Success, dataLayer.RemoveUserAuthorization(userID, 4, 1).ResultType);
            // With that authorization removed, the user sees no regions at all.
            Assert.Empty(Regions(dataLayer));
            dataLayer.RemoveUserEventAuth(userID, 1, 1);
            dataLayer.GetUsersAuthorizations();
            Assert.Empty(dataLayer.DsUsersAuth.UsersEventAuthorizations.Select("UserID = " + userID));
        }

        [Fact]
        public void EmptyDataConvertsEmptyValues()
        {
            // Null and DBNull both give each type's empty value: 0, an empty string, false,
            // DateTime.MinValue, 0m and the NUL char.
            Assert.Equal(new object[] { 0, "", false, DateTime.MinValue, 0m, '\0' },
                new object[] { EmptyData.IntValue(DBNull.Value), EmptyData.StringValue(null), EmptyData.BoolValue(DBNull.Value), EmptyData.DateValue(null), EmptyData.DecimalValue(DBNull.Value), EmptyData.CharValue(DBNull.Value) });
            // Other values are converted, for example the string "7" to 7 and the double 2.5 to
            // 2.5m.
            Assert.Equal(new object[] { 7, "7", true, 2.5m, 'x' },
                new object[] { EmptyData.IntValue("7"), EmptyData.StringValue(7), EmptyData.BoolValue("True"), EmptyData.DecimalValue(2.5), EmptyData.CharValue("x") });
            Assert.Equal(DBNull.Value, EmptyData.EmptyValue(""));
            Assert.Equal(DBNull.Value, EmptyData.EmptyValue(null));
            // EmptyValue turns an empty string and null into DBNull and passes any other value
            // through unchanged.
            Assert.Equal(3, EmptyData.EmptyValue(3));
        }

        [Fact]
        public void PeopleListParsesAndPrintsIds()
        {
            // Spaces around ids are allowed and the empty entry between the two commas is skipped.
            PeopleList list = new PeopleList(" 12, 34,,56");
            // Removes the id 34, leaving 12 and 56.
            list.Remove(34);
            // ToString writes the ids joined by commas, with no spaces and no trailing comma.
            Assert.Equal("12,56", list.ToString());
            Assert.Equal(new[] { 12, 56 }, list.Cast<int>());
            // A non-numeric entry makes the constructor throw FormatException.
            Assert.Throws<FormatException>(() => new PeopleList("12,x"));
        }

        [Fact]
        public void ObserverServesRegionKenAndEvent()
        {
            DataLayer dataLayer = ServiceData.SignIn();
            Region region = Regions(dataLayer)[0];
            // The observer returns the same Region instance that MakeKensRegionObjects created.
            Assert.Same(region, DBObjectsObserver.Instance().GetDBObject(typeof(Region), region.RegionID));
            Ken ken = (Ken)region.Kens[0];
            Assert.Same(ken, DBObjectsObserver.Instance().GetDBObject(typeof(Ken), ken.KenId));
            DataRow row = dataLayer.GetOneEvent(1).DataSet.Tables[0].Rows[0];
            // For an Event not yet held, the object array carries the id and the row to build it
            // from.
            Event ev = (Event)DBObjectsObserver.Instance().GetDBObject(typeof(Event), 1, new object[] { 1, row });
            Assert.Equal("מחנה קיץ", ev.EventName);
            // A second lookup with no arguments returns the Event built by the first.
            Assert.Same(ev, DBObjectsObserver.Instance().GetDBObject(typeof(Event), 1));
            // Keeps ev reachable up to here, so the same-instance check cannot meet a collected
            // object.
            GC.KeepAlive(ev);
        }
    }
}
