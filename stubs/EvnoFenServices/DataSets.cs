// A stand-in for the typed DataSets of the data and sign-in web services: only the tables,
// columns and typed members that EvnoFen and TaskVision read.
using System;
using System.Data;

namespace EvnoFen.DataWS
{
    /// <summary>
    /// Builds tables from a column list such as "KenID:i,KenName": i int, d DateTime, m decimal,
    /// f double, b bool, and text where no type is given.
    /// </summary>
    public class ServiceDataSet : DataSet
    {
        internal static void AddColumns(DataTable table, string spec)
        {
            foreach (string item in spec.Split(','))
            {
                string[] parts = item.Split(':');
                Type type = typeof(string);
                if (parts.Length > 1)
                {
                    switch (parts[1])
                    {
                        case "i": type = typeof(int); break;
                        case "d": type = typeof(DateTime); break;
                        case "m": type = typeof(decimal); break;
                        case "f": type = typeof(double); break;
                        case "b": type = typeof(bool); break;
                    }
                }
                table.Columns.Add(parts[0], type);
            }
        }

        /// <summary>
        /// Adds the table unless a clone already has it; keyed tables get their first column as
        /// primary key, so a Merge updates rows instead of repeating them.
        /// </summary>
        protected void AddTable(DataTable table, string name, bool keyed, string spec)
        {
            if (Tables.Contains(name))
                return;
            table.TableName = name;
            AddColumns(table, spec);
            if (keyed)
                table.PrimaryKey = new DataColumn[] { table.Columns[0] };
            Tables.Add(table);
        }

        internal const string PeopleColumns = "IsraelID,FirstName,LastName,KenID:i,KenName,GroupName,LayerID:i,LayerName,Address,Phone,BirthDate:d,CellPhone,MotherName,FatherName,MotherCellPhone,FatherCellPhone,PersonalEmail,ParentsEmail,Comments,HelthStatus,MotherProffesion,FatherProffesion,CityID:i,CityName";
        internal const string EventColumns = "EventID:i,EventName,StartDate:d,EndDate:d,RegistrationEndDate:d,EventComments,Price:m,MemPrice:m,BroPrice:m,IsAfterEndRegistrationStillOpen:b,IsSwimming:b,Layers,Regions,Kens";
        internal const string RegistrationColumns = "PeopleInEventID:i,PeopleId:i,EventId:i,StatusId:i,StatusText,IsCancelStatus:b,CancelFinePercent:i,Payment:m,PaymentTypeID:i,PaymentTypeName,StatusUpdateDate:d,Comments,IsStillProblem:b,Discount:m,CanceledDate:d,EventHealthStatus";
        internal const string UserColumns = "UserID:i,UserName,UserFullName,UserEmail,IsAdministrator:b,IsAccountLocked:b,MustChangePassword:b";
    }

    /// <summary>
    /// A table whose rows are of type TRow.
    /// </summary>
    public class TypedTable<TRow> : DataTable, System.Collections.IEnumerable where TRow : DataRow
    {
        public System.Collections.IEnumerator GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (DataRow)Activator.CreateInstance(typeof(TRow), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new object[] { builder }, null);
        }
    }

    public class DSKens : ServiceDataSet
    {
        public DSKens()
        {
            AddTable(new RegionsByUserDataTable(), "RegionsByUser", true, "RegionID:i,RegionName");
            AddTable(new KensByUserDataTable(), "KensByUser", true, "KenID:i,KenName,RegionId:i,RegionName");
            AddTable(new DataTable(), "Kens", true, "KenID:i,KenName,RegionId:i,RegionName");
        }

        public RegionsByUserDataTable RegionsByUser { get { return (RegionsByUserDataTable)Tables["RegionsByUser"]; } }
        public KensByUserDataTable KensByUser { get { return (KensByUserDataTable)Tables["KensByUser"]; } }
        public DataTable Kens { get { return Tables["Kens"]; } }

        public class RegionsByUserDataTable : TypedTable<RegionsByUserRow> { }
        public class KensByUserDataTable : TypedTable<KensByUserRow> { }

        public class RegionsByUserRow : DataRow
        {
            public RegionsByUserRow(DataRowBuilder builder) : base(builder) { }
        }

        public class KensByUserRow : DataRow
        {
            public KensByUserRow(DataRowBuilder builder) : base(builder) { }
        }
    }

    public class DSPeople : ServiceDataSet
    {
        public DSPeople()
        {
            AddTable(new DataTable(), "People", true, PeopleColumns);
        }

        public DataTable People { get { return Tables["People"]; } }
    }

    public class DSEvents : ServiceDataSet
    {
        public DSEvents()
        {
            AddTable(new EventDataTable(), "Event", true, EventColumns);
        }

        public EventDataTable Event { get { return (EventDataTable)Tables["Event"]; } }

        public class EventDataTable : TypedTable<EventRow> { }

        public class EventRow : DataRow
        {
            public EventRow(DataRowBuilder builder) : base(builder) { }
        }
    }

    public class DSPeopleInEvent : ServiceDataSet
    {
        public DSPeopleInEvent()
        {
            // A registration joined with the person's details, as Event.GetPeople copies them:
            // Comments are the person's, EventComments the registration's.
            AddTable(new DataTable(), "AllPeopleInEvent", true, "IsraelID,FirstName,LastName,KenName,GroupName,LayerName,Address,Phone,BirthDate:d,CellPhone,MotherName,FatherName,MotherCellPhone,FatherCellPhone,PersonalEmail,ParentEMail,Comments,HelthStatus,MotherProffesion,FatherProffesion,CityName,"
                + "PeopleInEventID:i,PeopleId:i,EventId:i,StatusId:i,StatusText,IsCancelStatus:b,CancelFinePercent:i,Payment:m,PaymentTypeID:i,PaymentTypeName,StatusUpdateDate:d,EventComments,IsStillProblem:b,Discount:m,CanceledDate:d,EventHealthStatus");
            AddTable(new DataTable(), "PeopleInEvent", true, RegistrationColumns);
        }

        public DataTable AllPeopleInEvent { get { return Tables["AllPeopleInEvent"]; } }
        public DataTable PeopleInEvent { get { return Tables["PeopleInEvent"]; } }
    }

    public class DSEventByPeople : ServiceDataSet
    {
        public DSEventByPeople()
        {
            AddTable(new DataTable(), "EventByPeople", true, RegistrationColumns + ",EventName");
        }

        public DataTable EventByPeople { get { return Tables["EventByPeople"]; } }
    }

    public class DSLookupTables : ServiceDataSet
    {
        public DSLookupTables()
        {
            AddTable(new DataTable(), "Users", true, UserColumns);
            AddTable(new DataTable(), "Layer", true, "LayerID:i,LayerName,GraduateYear:d");
            AddTable(new DataTable(), "Cities", true, "CityID:i,CityName");
            AddTable(new PeopleInEventStatusesDataTable(), "PeopleInEventStatuses", true, "StatusID:i,StatusText,IsCancelStatus:b,CancelFinePercent:i");
            AddTable(new DataTable(), "PaymentTypes", true, "PaymentTypeID:i,PaymentTypeName");
        }

        public DataTable Users { get { return Tables["Users"]; } }
        public DataTable Layer { get { return Tables["Layer"]; } }
        public DataTable Cities { get { return Tables["Cities"]; } }
        public PeopleInEventStatusesDataTable PeopleInEventStatuses { get { return (PeopleInEventStatusesDataTable)Tables["PeopleInEventStatuses"]; } }
        public DataTable PaymentTypes { get { return Tables["PaymentTypes"]; } }

        public class PeopleInEventStatusesDataTable : DataTable
        {
            public DataColumn StatusIDColumn { get { return Columns["StatusID"]; } }
            public DataColumn StatusTextColumn { get { return Columns["StatusText"]; } }
        }
    }
}

namespace EvnoFen.AuthWS
{
    public class DSUsersAuthorizations : EvnoFen.DataWS.ServiceDataSet
    {
        public DSUsersAuthorizations()
        {
            AddTable(new UsersAuthorizationsDataTable(), "UsersAuthorizations", false, "AuthLevelId:i,UserID:i,KenID:i");
            AddTable(new DataTable(), "UsersEventAuthorizations", false, "AuthLevelId:i,UserID:i,EventID:i");
        }

        public UsersAuthorizationsDataTable UsersAuthorizations { get { return (UsersAuthorizationsDataTable)Tables["UsersAuthorizations"]; } }
        public DataTable UsersEventAuthorizations { get { return Tables["UsersEventAuthorizations"]; } }

        public class UsersAuthorizationsDataTable : DataTable
        {
            public DataColumn AuthLevelIdColumn { get { return Columns["AuthLevelId"]; } }
            public DataColumn UserIDColumn { get { return Columns["UserID"]; } }
            public DataColumn KenIDColumn { get { return Columns["KenID"]; } }
        }
    }

    public class UserInformation
    {
        public int UserID;
        public string UserName;
        public string UserPassword;
        public string UserFullName;
        public string UserEmail;
        public bool IsAdministrator;
        public bool IsAccountLocked;
        public bool MustChangePassword;
    }
}
