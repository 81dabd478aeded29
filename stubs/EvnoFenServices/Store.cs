// A stand-in for the database behind the data and sign-in web services: one DataSet, read from
// a working copy of the shipped seed (SeedData.xml) and written back after every change.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using EvnoFen.DataWS;

namespace EvnoFen
{
    internal static class Store
    {
        private static DataSet m_Data;
        private static string m_Path;
        // Tickets issued since the program started, each with its user's ID.
        private static Dictionary<string, int> m_Tickets = new Dictionary<string, int>();

        /// <summary>
        /// The working copy: EVNOFEN_DATA names it, else it sits in the user's application data.
        /// A missing copy starts from the seed in the program's folder.
        /// </summary>
        public static string WorkingCopyPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("EVNOFEN_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Path.Combine("EvnoFen", "EvnoFenData.xml"));
                return path;
            }
        }

        public static DataSet Data
        {
            get
            {
                string path = WorkingCopyPath;
                if (m_Data == null || m_Path != path)
                {
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SeedData.xml"), path);
                    }
                    DataSet data = CreateSchema();
                    data.ReadXml(path, XmlReadMode.IgnoreSchema);
                    data.AcceptChanges();
                    m_Data = data;
                    m_Path = path;
                }
                return m_Data;
            }
        }

        public static DataTable Table(string name)
        {
            return Data.Tables[name];
        }

        public static void Save()
        {
            Data.AcceptChanges();
            Data.WriteXml(m_Path);
        }

        private static DataSet CreateSchema()
        {
            DataSet data = new DataSet("EvnoFenData");
            AddTable(data, "Regions", "RegionID:i,RegionName");
            AddTable(data, "Kens", "KenID:i,KenName,RegionId:i");
            AddTable(data, "Layer", "LayerID:i,LayerName,GraduateYear:d");
            AddTable(data, "Cities", "CityID:i,CityName");
            AddTable(data, "People", ServiceDataSet.PeopleColumns);
            AddTable(data, "Events", ServiceDataSet.EventColumns);
            AddTable(data, "PeopleInEvent", "PeopleInEventID:i,PeopleId:i,EventId:i,StatusId:i,Payment:m,PaymentTypeID:i,StatusUpdateDate:d,Comments,IsStillProblem:b,Discount:m,CanceledDate:d,EventHealthStatus");
            AddTable(data, "PeopleInEventStatuses", "StatusID:i,StatusText,IsCancelStatus:b,CancelFinePercent:i");
            AddTable(data, "PaymentTypes", "PaymentTypeID:i,PaymentTypeName");
            AddTable(data, "Users", ServiceDataSet.UserColumns + ",UserPassword");
            AddTable(data, "UsersAuthorizations", "AuthLevelId:i,UserID:i,KenID:i");
            AddTable(data, "UsersEventAuthorizations", "AuthLevelId:i,UserID:i,EventID:i");
            return data;
        }

        private static void AddTable(DataSet data, string name, string spec)
        {
            DataTable table = data.Tables.Add(name);
            ServiceDataSet.AddColumns(table, spec);
            // Each row is one element with its values as attributes.
            foreach (DataColumn column in table.Columns)
                column.ColumnMapping = MappingType.Attribute;
        }

        /// <summary>
        /// The next free ID of the table's integer key.
        /// </summary>
        public static int NextID(string table, string column)
        {
            object max = Table(table).Compute("MAX(" + column + ")", "");
            return max == DBNull.Value ? 1 : Convert.ToInt32(max) + 1;
        }

        /// <summary>
        /// Copies the values of the columns that both rows have.
        /// </summary>
        public static void CopyRow(DataRow from, DataRow to)
        {
            foreach (DataColumn column in to.Table.Columns)
                if (from.Table.Columns.Contains(column.ColumnName) && !column.ReadOnly)
                    to[column] = from[column.ColumnName];
        }

        public static DataRow Find(string table, string column, object value)
        {
            foreach (DataRow row in Table(table).Rows)
                if (row[column].ToString() == value.ToString())
                    return row;
            return null;
        }

        /// <summary>
        /// The row with the value, which must be there.
        /// </summary>
        public static DataRow Get(string table, string column, object value)
        {
            DataRow row = Find(table, column, value);
            if (row == null)
                throw new ArgumentException("No " + table + " row with " + column + " " + value);
            return row;
        }

        public static string Issue(int userID)
        {
            string ticket = Guid.NewGuid().ToString();
            m_Tickets[ticket] = userID;
            return ticket;
        }

        /// <summary>
        /// A ticket that was never issued, which the services answer as a rejected ticket.
        /// </summary>
        public static bool Rejected(string ticket)
        {
            return UserOf(ticket) == null;
        }

        /// <summary>
        /// The signed-in user's row, or null for a ticket that was never issued.
        /// </summary>
        public static DataRow UserOf(string ticket)
        {
            int userID;
            if (ticket == null || !m_Tickets.TryGetValue(ticket, out userID))
                return null;
            return Find("Users", "UserID", userID);
        }
    }
}
