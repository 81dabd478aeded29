// A stand-in for the data web service (WELTAREXDataService): it answers from the stand-in data
// of Store and writes changes back to its working copy. Any call with a ticket it did not issue
// is answered as a rejected ticket: null, or -1 for an int.
using System;
using System.Collections.Generic;
using System.Data;
using EvnoFen.AuthWS;

namespace EvnoFen.DataWS
{
    public class WELTAREXDataService
    {
        /// <summary>
        /// Timeout is never read here, so no call is cut short. A web service proxy
        /// (SoapHttpClientProtocol) takes it in milliseconds and ends a longer call with a
        /// WebException.
        /// </summary>
        public int Timeout;

        #region Kens and regions

        /// <summary>
        /// The regions and kens the user may see (an administrator all of them, others the kens
        /// they are authorized for), and all the kens.
        /// </summary>
        public DSKens GetKensAndRegions(string ticket)
        {
            DataRow user = Store.UserOf(ticket);
            if (user == null)
                return null;
            DSKens ds = new DSKens();
            foreach (DataRow ken in Store.Table("Kens").Rows)
            {
                DataRow region = Store.Find("Regions", "RegionID", ken["RegionId"]);
                DataRow row = ds.Kens.NewRow();
                Store.CopyRow(ken, row);
                row["RegionName"] = region["RegionName"];
                ds.Kens.Rows.Add(row);
                if (!(bool)user["IsAdministrator"] && Store.Table("UsersAuthorizations").Select("UserID = " + user["UserID"] + " AND KenID = " + ken["KenID"]).Length == 0)
                    continue;
                ds.KensByUser.ImportRow(row);
                if (ds.RegionsByUser.Rows.Find(region["RegionID"]) == null)
                    ds.RegionsByUser.ImportRow(region);
            }
            return ds;
        }

        public int InsertKen(string ticket, string kenName, int regionId)
        {
            if (Store.Rejected(ticket))
                return -1;
            DataRow ken = Store.Table("Kens").NewRow();
            ken["KenID"] = Store.NextID("Kens", "KenID");
            ken["KenName"] = kenName;
            ken["RegionId"] = regionId;
            Store.Table("Kens").Rows.Add(ken);
            Store.Save();
            return (int)ken["KenID"];
        }

        #endregion

        #region People

        // A person's row with the names of the ken, layer and city.
        private static void FillPerson(DataRow person, DataRow target)
        {
            Store.CopyRow(person, target);
            SetName(target, "KenName", Store.Find("Kens", "KenID", person["KenID"]), "KenName");
            SetName(target, "LayerName", Store.Find("Layer", "LayerID", person["LayerID"]), "LayerName");
            SetName(target, "CityName", Store.Find("Cities", "CityID", person["CityID"]), "CityName");
        }

        private static void SetName(DataRow target, string column, DataRow found, string name)
        {
            if (found != null)
                target[column] = found[name];
        }

        private static DSPeople PeopleWhere(Predicate<DataRow> match)
        {
            DSPeople ds = new DSPeople();
            foreach (DataRow person in Store.Table("People").Rows)
                if (match(person))
                {
                    DataRow row = ds.People.NewRow();
                    FillPerson(person, row);
                    ds.People.Rows.Add(row);
                }
            return ds;
        }

        public DSPeople GetPeople(string ticket, int kenID)
        {
            if (Store.Rejected(ticket))
                return null;
            return PeopleWhere(delegate(DataRow person) { return (int)person["KenID"] == kenID; });
        }

        /// <summary>
        /// The person with the ID number, or those whose name holds the partial name.
        /// </summary>
        public DSPeople FindPeople(string ticket, string israelID, string partialName)
        {
            if (Store.Rejected(ticket))
                return null;
            return PeopleWhere(delegate(DataRow person)
            {
                if (!string.IsNullOrEmpty(israelID))
                    return person["IsraelID"].ToString() == israelID;
                string name = person["FirstName"] + " " + person["LastName"];
                return !string.IsNullOrEmpty(partialName) && name.Contains(partialName);
            });
        }

        /// <summary>
        /// One table of ID, first name and last name for the listed IDs ("id,id,..."); a list
        /// that is not made of numbers throws.
        /// </summary>
        public DataSet GetPeopleNames(string ticket, string israelIDs)
        {
            if (Store.Rejected(ticket))
                return null;
            DataSet ds = new DataSet();
            DataTable names = ds.Tables.Add("PeopleNames");
            ServiceDataSet.AddColumns(names, "IsraelID,FirstName,LastName");
            foreach (string item in israelIDs.Split(','))
            {
                if (item.Trim().Length == 0)
                    continue;
                DataRow person = Store.Find("People", "IsraelID", int.Parse(item.Trim()));
                if (person != null)
                    names.Rows.Add(person["IsraelID"], person["FirstName"], person["LastName"]);
            }
            return ds;
        }

        /// <summary>
        /// The person's name and ken, or "" when there is no such person.
        /// </summary>
        public string CheckPeopleExist(string ticket, string israelID)
        {
            if (Store.Rejected(ticket))
                return null;
            DSPeople ds = FindPeople(ticket, israelID, null);
            if (ds.People.Rows.Count == 0)
                return "";
            DataRow row = ds.People.Rows[0];
            return row["FirstName"] + " " + row["LastName"] + ", " + row["KenName"];
        }

        public DSPeople InsertPeople(string ticket, DSPeople ds)
        {
            if (Store.Rejected(ticket))
                return null;
            foreach (DataRow row in ds.People.Rows)
            {
                DataRow person = Store.Table("People").NewRow();
                Store.CopyRow(row, person);
                Store.Table("People").Rows.Add(person);
            }
            Store.Save();
            return ds;
        }

        public DSPeople UpdatePeople(string ticket, DSPeople ds)
        {
            if (Store.Rejected(ticket))
                return null;
            foreach (DataRow row in ds.People.Rows)
            {
                Store.CopyRow(row, Store.Get("People", "IsraelID", row["IsraelID"]));
            }
            Store.Save();
            return ds;
        }

        #endregion

        public DSLookupTables GetLookupTables(string ticket)
        {
            if (Store.Rejected(ticket))
                return null;
            DSLookupTables ds = new DSLookupTables();
            foreach (DataTable table in ds.Tables)
                table.Merge(Store.Table(table.TableName), false, MissingSchemaAction.Ignore);
            return ds;
        }

        #region Events

        private static DSEvents EventsWhere(Predicate<DataRow> match)
        {
            DSEvents ds = new DSEvents();
            foreach (DataRow ev in Store.Table("Events").Rows)
                if (match(ev))
                    ds.Event.ImportRow(ev);
            return ds;
        }

        /// <summary>
        /// The events, leaving out those that have ended unless they are asked for.
        /// </summary>
        public DSEvents GetEvents(string ticket, bool isIncludeClosedEvents)
        {
            if (Store.Rejected(ticket))
                return null;
            return EventsWhere(delegate(DataRow ev) { return isIncludeClosedEvents || (DateTime)ev["EndDate"] >= DateTime.Today; });
        }

        public DSEvents GetOneEvent(string ticket, int eventID)
        {
            if (Store.Rejected(ticket))
                return null;
            return EventsWhere(delegate(DataRow ev) { return (int)ev["EventID"] == eventID; });
        }

        public int InsertEvent(string ticket, string eventName, DateTime startDate, DateTime endDate, DateTime registrationEndDate, string eventComments,
            decimal price, decimal memPrice, decimal broPrice, bool isAfterEndRegistrationStillOpen, bool isSwimming, string layers, string regions, string kens)
        {
            if (Store.Rejected(ticket))
                return -1;
            int eventID = Store.NextID("Events", "EventID");
            Store.Table("Events").Rows.Add(eventID, eventName, startDate, endDate, registrationEndDate, eventComments,
                price, memPrice, broPrice, isAfterEndRegistrationStillOpen, isSwimming, layers, regions, kens);
            Store.Save();
            return eventID;
        }

        /// <summary>
        /// Answers 1 when the event was updated, 0 when there is no such event.
        /// </summary>
        public int UpdateEvent(string ticket, int eventID, string eventName, DateTime startDate, DateTime endDate, DateTime registrationEndDate, string eventComments,
            decimal price, decimal memPrice, decimal broPrice, bool isAfterEndRegistrationStillOpen, bool isSwimming, string layers, string regions, string kens)
        {
            if (Store.Rejected(ticket))
                return -1;
            DataRow ev = Store.Find("Events", "EventID", eventID);
            if (ev == null)
                return 0;
            ev.ItemArray = new object[] { eventID, eventName, startDate, endDate, registrationEndDate, eventComments,
                price, memPrice, broPrice, isAfterEndRegistrationStillOpen, isSwimming, layers, regions, kens };
            Store.Save();
            return 1;
        }

        /// <summary>
        /// Answers 1 when the event was deleted, 0 when there is no such event.
        /// </summary>
        public object DeleteEvent(string ticket, string eventID)
        {
            if (Store.Rejected(ticket))
                return null;
            DataRow ev = Store.Find("Events", "EventID", eventID);
            if (ev == null)
                return 0;
            ev.Delete();
            Store.Save();
            return 1;
        }

        #endregion

        #region Registrations

        // A registration with its status and payment type texts.
        private static void FillRegistration(DataRow registration, DataRow target)
        {
            Store.CopyRow(registration, target);
            DataRow status = Store.Find("PeopleInEventStatuses", "StatusID", registration["StatusId"]);
            if (status != null)
                Store.CopyRow(status, target);
            SetName(target, "PaymentTypeName", Store.Find("PaymentTypes", "PaymentTypeID", registration["PaymentTypeID"]), "PaymentTypeName");
        }

        public DSPeopleInEvent GetPeopleInEvent(string ticket, int eventID)
        {
            if (Store.Rejected(ticket))
                return null;
            DSPeopleInEvent ds = new DSPeopleInEvent();
            foreach (DataRow registration in Store.Table("PeopleInEvent").Select("EventId = " + eventID))
            {
                DataRow row = ds.PeopleInEvent.NewRow();
                FillRegistration(registration, row);
                ds.PeopleInEvent.Rows.Add(row);
            }
            return ds;
        }

        /// <summary>
        /// The event's registrations, each with the person's details.
        /// </summary>
        public DSPeopleInEvent GetAllPeopleInEvent(string ticket, int eventID)
        {
            if (Store.Rejected(ticket))
                return null;
            DSPeopleInEvent ds = new DSPeopleInEvent();
            foreach (DataRow registration in Store.Table("PeopleInEvent").Select("EventId = " + eventID))
            {
                DataRow row = ds.AllPeopleInEvent.NewRow();
                DataRow person = Store.Find("People", "IsraelID", registration["PeopleId"]);
                if (person != null)
                    FillPerson(person, row);
                row["ParentEMail"] = person == null ? DBNull.Value : person["ParentsEmail"];
                FillRegistration(registration, row);
                row["IsraelID"] = registration["PeopleId"].ToString();
                row["EventComments"] = registration["Comments"];
                row["Comments"] = person == null ? DBNull.Value : person["Comments"];
                ds.AllPeopleInEvent.Rows.Add(row);
            }
            return ds;
        }

        /// <summary>
        /// Registers each listed person ("id,id,") in the event, or updates the person's
        /// registration there, and answers the last registration's ID.
        /// </summary>
        public int InsertPeopleToEvent(string ticket, string peopleIDs, int eventID, decimal price, int paymentType, int statusID, DateTime statusUpdateDate, string comments, bool isStillProblem)
        {
            if (Store.Rejected(ticket))
                return -1;
            DataTable registrations = Store.Table("PeopleInEvent");
            DataRow status = Store.Find("PeopleInEventStatuses", "StatusID", statusID);
            int last = -1;
            foreach (string item in peopleIDs.Split(','))
            {
                if (item.Trim().Length == 0)
                    continue;
                int peopleID = int.Parse(item.Trim());
                DataRow[] found = registrations.Select("EventId = " + eventID + " AND PeopleId = " + peopleID);
                DataRow registration = found.Length > 0 ? found[0] : registrations.NewRow();
                if (found.Length == 0)
                {
                    registration["PeopleInEventID"] = Store.NextID("PeopleInEvent", "PeopleInEventID");
                    registration["PeopleId"] = peopleID;
                    registration["EventId"] = eventID;
                    registration["Discount"] = 0m;
                }
                registration["StatusId"] = statusID;
                registration["Payment"] = price;
                registration["PaymentTypeID"] = paymentType;
                registration["StatusUpdateDate"] = statusUpdateDate;
                registration["Comments"] = comments;
                registration["IsStillProblem"] = isStillProblem;
                registration["CanceledDate"] = status != null && (bool)status["IsCancelStatus"] ? (object)statusUpdateDate : DBNull.Value;
                if (found.Length == 0)
                    registrations.Rows.Add(registration);
                last = (int)registration["PeopleInEventID"];
            }
            Store.Save();
            return last;
        }

        private static DSEventByPeople RegistrationsOf(object peopleID)
        {
            DSEventByPeople ds = new DSEventByPeople();
            foreach (DataRow registration in Store.Table("PeopleInEvent").Select("PeopleId = " + Convert.ToInt32(peopleID)))
            {
                DataRow row = ds.EventByPeople.NewRow();
                FillRegistration(registration, row);
                SetName(row, "EventName", Store.Find("Events", "EventID", registration["EventId"]), "EventName");
                ds.EventByPeople.Rows.Add(row);
            }
            return ds;
        }

        public DSEventByPeople GetEventRegistrationByPeople(string ticket, string israelID)
        {
            if (Store.Rejected(ticket))
                return null;
            return RegistrationsOf(israelID);
        }

        /// <summary>
        /// Writes the registrations given, by their PeopleInEventID.
        /// </summary>
        public DSEventByPeople UpdateEventRegistrationByPeople(string ticket, DSEventByPeople ds)
        {
            if (Store.Rejected(ticket))
                return null;
            foreach (DataRow row in ds.EventByPeople.Rows)
            {
                Store.CopyRow(row, Store.Get("PeopleInEvent", "PeopleInEventID", row["PeopleInEventID"]));
            }
            Store.Save();
            return ds;
        }

        /// <summary>
        /// Deletes the registration and answers the person's remaining ones.
        /// </summary>
        public DSEventByPeople DeleteEventRegistrationByPeople(string ticket, int peopleInEventID)
        {
            if (Store.Rejected(ticket))
                return null;
            DataRow registration = Store.Find("PeopleInEvent", "PeopleInEventID", peopleInEventID);
            if (registration == null)
                return new DSEventByPeople();
            object peopleID = registration["PeopleId"];
            registration.Delete();
            Store.Save();
            return RegistrationsOf(peopleID);
        }

        #endregion
    }
}
