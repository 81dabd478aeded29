/*
 * Wraps one database row per object behind typed, read-only properties, with People as a concrete
 * row type. DBObject keeps the row in m_drRawData and the key in m_PrimaryKey. The Get*Data
 * helpers read a named column of that row through EmptyData, and the Refresh overloads either
 * reload the row or only notify DBObjectUpdated subscribers. People builds, once per process, a
 * set of DataColumns from its properties marked ShowInGrid(true), then fills a caller's table row
 * with those values, writing bool values as yes/no text.
 */
using System;
using System.Data;
using System.Collections;

namespace EvnoFen
{
	/// <summary>
	/// This class represents the heart of all DBObjects. In order to create a representation of new object in the DB
	/// (By adding a file for new class, and create a new folder for all data concerning DB objects). 
	/// </summary>
	public partial class DBObject
	{
		/// <summary>
		/// The row every getter reads; GetTable and ConnectRow replace it with a copy placed in
		/// another table, so later reads follow that copy.
		/// </summary>
		protected DataRow m_drRawData;

        /// <summary>
        /// Subscribers receive the object raising the event and, when set, the child object whose
        /// change caused it; the Refresh overloads here always pass null for the child.
        /// </summary>
        public delegate void dbobjectUpdated(DBObject sender, DBObject updatedSon);
        public event dbobjectUpdated DBObjectUpdated;

        protected DataRow RawData
        {
            get
            {
                return m_drRawData;
            }
        }

		protected int m_PrimaryKey;
		public int PrimaryKey
		{
			get
			{
				return m_PrimaryKey;
			}
		}

		public DateTime LastUpdate
		{
			get
			{
                return GetDateData("LAST_UPDATE");
			}
		}

		protected DBObject()
		{
		}

		/// <summary>
		/// The key is assigned before Load runs because the load is done by that key.
		/// </summary>
		protected DBObject(int primaryKey)
		{
			m_PrimaryKey = primaryKey;

			Load(PrimaryKey);
		}

		/// <summary>
		/// Takes an already fetched row instead of loading; the key is stored as given and is not
		/// checked against the row.
		/// </summary>
		protected DBObject(int primaryKey, DataRow RawDataRow)
		{
			m_PrimaryKey = primaryKey;
			LoadDataRow(RawDataRow);	
		}

		/// <summary>
		/// Each Get*Data helper indexes the current row by column name, so a name missing from the
		/// row's table throws, and passes the raw value to EmptyData for conversion.
		/// </summary>
		protected int GetIntData(string Name)
		{
			return EmptyData.IntValue(RawData[Name]);
		}

		protected string GetStringData(string Name)
		{
			return EmptyData.StringValue(RawData[Name]);
		}

		protected bool GetBoolData(string Name)
		{
			return EmptyData.BoolValue(RawData[Name]);
		}

		protected DateTime GetDateData(string Name)
		{
			return EmptyData.DateValue(RawData[Name]);
		}

		protected decimal GetDecimalData(string Name)
		{
			return EmptyData.DecimalValue(RawData[Name]);
		}

        protected char GetCharData(string Name)
        {
            return EmptyData.CharValue(RawData[Name]);
        }

		protected void LoadDataRow(DataRow RawData)
		{
			m_drRawData = RawData;
		}

        public virtual void Refresh(DateTime DBLastUpdate)
        {
            // Reloads only when the database timestamp is strictly later than the row's
            // LAST_UPDATE: a stored 10:00 against a database 10:05 reloads and notifies, while
            // equal times do nothing.
            if (DBLastUpdate > LastUpdate)
            {
                Load(PrimaryKey);
                PopEvent(null);
            }
        }

        public virtual void Refresh()
        {
        }

        public virtual void Refresh(Type MarshaledType, int MarshaledId)
        {
            // No reload happens here; subscribers are notified with no child, whatever type and id
            // are passed.
            PopEvent(null);
        }

        protected void PopEvent(DBObject updatedSon)
        {
            // The null check keeps an event with no subscribers from throwing
            // NullReferenceException.
            if (DBObjectUpdated != null)
            {
                DBObjectUpdated(this, updatedSon);
            }
        }

        /// <summary>
        /// Gets the raw datatable
        /// </summary>
        /// <returns>the table</returns>
        public DataTable GetTable()
        {
            // Clone copies the columns and constraints but no rows, so the returned table holds
            // exactly one row, the copy ConnectRow adds.
            DataTable dtRes = m_drRawData.Table.Clone();
            // This also rebinds the object to the new row, so the getters then read from the
            // returned table.
            ConnectRow(ref dtRes);
            return dtRes;
        }

        /// <summary>
        /// Connects the row to a given table
        /// </summary>
        /// <param name="MainTable">the table to connect to</param>
        public void ConnectRow(ref DataTable MainTable)
        {
            DataRow newRow = MainTable.NewRow();
            // Values are copied by the target table's column names, so each of them must exist in
            // the current row or the indexer throws; columns only the current row has are dropped.
            foreach (DataColumn col in MainTable.Columns)
            {
                newRow[col.ColumnName] = m_drRawData[col.ColumnName];
            }
            MainTable.Rows.Add(newRow);
            // The rebinding comes after Rows.Add, so a constraint failure in Add leaves the object
            // on its old row.
            m_drRawData = newRow;
        }
    }
    public class People : DBObject
    {
        /// <summary>
        /// Cache shared by all People instances, keyed by property name, each value a DataColumn
        /// describing one grid column.
        /// </summary>
        private static Hashtable m_arrAvailableColumns;

        [ShowInGrid(false), GridCaption("ת.ז.")]
        public int IdNumber
        {
            get
            {
                return PrimaryKey;
            }
        }

        [ShowInGrid(true), GridCaption("שם פרטי")]
        public string Firstname
        {
            get
            {
                return GetStringData("FIRST_NAME");
            }
        }

        [ShowInGrid(true), GridCaption("שם משפחה")]
        public string Lastname
        {
            get
            {
                return GetStringData("LAST_NAME");
            }
        }

        [ShowInGrid(true), GridCaption("מין")]
        public string Sex
        {
            get
            {
                return GetStringData("SEX");
            }
        }

        public string MotherName
        {
            get
            {
                return GetStringData("MOTHER_NAME");
            }
        }

        public string FatherName
        {
            get
            {
                return GetStringData("FATHER_NAME");
            }
        }

        [ShowInGrid(true), GridCaption("ת. לידה")]
        public DateTime BirthDate
        {
            get
            {
                return GetDateData("BIRTH_DATE");
            }
        }

        public new DateTime LastUpdate
        {
            get
            {
                return base.LastUpdate;
            }
        }

        private int m_ninternetCandNum = -1;
        public int internetCandNum
        {
            get
            {
                return m_ninternetCandNum;
            }
        }

        private int m_nInternetPassword = -1;
        public int InternetPassword
        {
            get
            {
                return m_nInternetPassword;
            }
        }

        [ShowInGrid(true), GridCaption("כל הטלפונים")]
        public string AllPhones
        {
            get
            {
                string strRes = "";

                return strRes;
            }
        }

        public People(int IdNumber) : base(IdNumber)
        {
        }

        public People(int primaryKey, DataRow RawDataRow) : base(primaryKey, RawDataRow)
        {
        }

        /// <summary>
        /// Built on the first call and reused afterwards. Only properties with ShowInGrid(true)
        /// become columns, so IdNumber, marked false, and properties with no attribute are left
        /// out; in People that gives Firstname, Lastname, Sex, BirthDate and AllPhones.
        /// </summary>
        public static Hashtable AvailableColumns()
        {
            if (m_arrAvailableColumns == null)
            {
                m_arrAvailableColumns = new Hashtable();

                Type myType = typeof(People);
                System.Reflection.PropertyInfo[] properties = myType.GetProperties();
                foreach (System.Reflection.PropertyInfo p in properties)
                {
                    bool bShow = false;
                    // Stays null when the property has no GridCaption, which leaves the column
                    // caption null.
                    string strCaption = null;
                    foreach (Attribute t in p.GetCustomAttributes(false))
                    {
                        // Attributes of other types are ignored, and an exception while reading
                        // one is swallowed, keeping the values found so far.
                        try
                        {
                            if (t.GetType() == typeof(ShowInGrid))
                            {
                                bShow = ((ShowInGrid)t).Show;
                            }
                            else if (t.GetType() == typeof(GridCaption))
                            {
                                strCaption = ((GridCaption)t).Caption;
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (bShow)
                    {
                        DataColumn dcColumn = new DataColumn(p.Name);
                        dcColumn.Caption = strCaption;

                        // Bool properties keep the default column type and only get the "bool"
                        // extended property, because AddColumns writes them as yes/no text rather
                        // than true/false.
                        if (p.PropertyType == typeof(bool))
                        {
                            dcColumn.ExtendedProperties.Add("bool", true);
                        }
                        else
                        {
                            dcColumn.DataType = p.PropertyType;
                        }

                        m_arrAvailableColumns.Add(p.Name, dcColumn);
                    }
                }
            }

            return m_arrAvailableColumns;
        }

        /// <summary>
        /// Merges without overwriting: a key the caller already has, such as its own "Sex" entry,
        /// keeps the caller's column, and only missing names are added.
        /// </summary>
        public static void AddAvailableColumns(ref Hashtable Columns)
        {
            Hashtable allAvailableColumns = AvailableColumns();

            foreach (string key in allAvailableColumns.Keys)
            {
                if (!Columns.ContainsKey(key))
                {
                    Columns.Add(key, allAvailableColumns[key]);
                }
            }
        }

        public void AddColumns(Hashtable Columns, ref DataTable Source)
        {
            Hashtable allAvailableColumns = AvailableColumns();

            // Source must have a primary key and already hold a row whose key equals IdNumber;
            // Find throws without a primary key and returns null when no row matches, so the
            // writes below then fail.
            DataRow drRow = Source.Rows.Find(IdNumber);

            object oValue;
            foreach (DataColumn col in allAvailableColumns.Values)
            {
                // Only names both cached and requested in Columns are written; other columns of
                // the row are left untouched.
                if (Columns.ContainsKey(col.ColumnName))
                {
                    oValue  = ValueByPropName(col.ColumnName);

                    // Flagged bool columns receive the Hebrew words for yes and no instead of the
                    // bool value.
                    if (col.ExtendedProperties.ContainsKey("bool"))
                    {
                        if ((bool)oValue)
                        {
                            oValue = "כן";
                        }
                        else
                        {
                            oValue = "לא";
                        }
                    }

                    drRow[col.ColumnName] = EmptyData.EmptyValue(oValue);
                }
            }
        }

        /// <summary>
        /// Maps a column name to its property through a case-sensitive switch; a name with no case,
        /// such as IdNumber, yields null.
        /// </summary>
        private object ValueByPropName(string PropName)
        {
            object oRes = null;
            switch (PropName)
            {
                case "Firstname":
                    oRes = Firstname;
                    break;
                case "Lastname":
                    oRes = Lastname;
                    break;
                case "Sex":
                    oRes = Sex;
                    break;
                case "BirthDate":
                    oRes = BirthDate;
                    break;
                case "AllPhones":
                    oRes = AllPhones;
                    break;
            }

            return oRes;
        }

    }
}
