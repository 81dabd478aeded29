/*
 * Represents one ken record from the data layer together with the candidates that belong to it.
 * Candidates loads that ken's people once into a hashtable keyed by IsraelID and also records
 * their column schema. The count properties, GetCandidates and AvailableColumns all read through
 * that cache. PopulateProperties runs once, on the first count read, and splits candidates into
 * graduates and active ones by finding each candidate's layer in the layer lookup table.
 * GetCandidates builds a fixed, captioned grid table from the cached rows, and AddColumns extends
 * such a table with extra columns chosen from the available-column sets.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Collections;
using System.ComponentModel;
using EvnoFen.DataWS;

namespace EvnoFen
{
	/// <summary>
	/// Summary description for Ken.
	/// </summary>
	public class Ken : DBObject
	{
		/// <summary>
		/// Event objects keyed by event id, looked up by CancelEvent.
		/// </summary>
		private Hashtable m_arrEvents = new Hashtable();
		/// <summary>
		/// Null until Candidates is first read; EmptyCandidatesObject resets it to null to force a
		/// reload.
		/// </summary>
		private Hashtable m_arrPeople;
		/// <summary>
		/// Schema of the loaded People table, set together with m_arrPeople; it stays null until
		/// Candidates has been read.
		/// </summary>
		private DataColumnCollection m_arrColumns;
        /// <summary>
        /// Set by PopulateProperties so the three counts are computed once; the count fields hold
        /// valid values only once it is true.
        /// </summary>
        bool isCalculate=false;
        int m_CurrentActiveCount, m_BogrimCnt, m_TotalCnt;
		
		// The PrimaryKey property points to the a KenId
		public int KenId
		{
			// Reuses the DBObject primary key, so a ken's id is the key it was constructed with.
			get { return PrimaryKey;}
		}
		public string KenName
		{
			get { return GetStringData("KenName");}
		}
		
		public string RegionName
		{
			get { return GetStringData("RegionName");}
		}
		
		/// <summary>
		/// Returns a region id.
		/// </summary>
		public int RegionId
		{
			get { return GetIntData("RegionId");}
		}
		
		/// <summary>
		/// Loaded on first read and cached, keyed by IsraelID. Hashtable.Add throws
		/// ArgumentException if two rows share an IsraelID, and nothing is cached then, so the
		/// next read tries again. This getter also fills m_arrColumns,
		/// which AvailableColumns relies on.
		/// </summary>
		public Hashtable Candidates
		{
			get
			{
				if (m_arrPeople == null)
				{
					Hashtable people = new Hashtable();
					DSPeople candidateds = (DSPeople) DataLayerSingleton.Instance().GetPeople(KenId).DataSet;
					foreach (DataRow candidate in candidateds.People.Rows)
					{
						people.Add(candidate["IsraelID"],candidate);
					}
					m_arrColumns = candidateds.People.Columns;
					m_arrPeople = people;
				}
				return m_arrPeople;
			}
		}

        /// <summary>
        /// Only the candidate cache is cleared, so the next Candidates read reloads it from the
        /// data layer; m_arrColumns and the computed counts keep their current values.
        /// </summary>
        public void EmptyCandidatesObject()
        {
            m_arrPeople = null;
        }

        public int CurrentActiveCount
        {
            get
            {
                // The first read of any of the three counts triggers the single calculation, and
                // later reads return the stored values.
                if (!isCalculate)
                    PopulateProperties();
                return this.m_CurrentActiveCount;
            }
        }

        public int TotalCandidateCount
        {
            get
            {
                if (!isCalculate)
                    PopulateProperties();
                return this.m_TotalCnt;
            }
        }

        public int BogrimCount
        {
            get
            {
                if (!isCalculate)
                    PopulateProperties();
                return this.m_BogrimCnt;
            }
        }
		
		public Ken(int primaryKey, DataRow RawDataRow) : base(primaryKey, RawDataRow)
		{
		}
		
		/// <summary>
		/// Removes every column of Candidates whose name is not a key of Columns, but keeps
		/// CANDIDATE_ID and SELECTED regardless. The columns are copied into an ArrayList first
		/// because removing from a DataColumnCollection while enumerating it throws
		/// InvalidOperationException.
		/// </summary>
		private void SubtractColumns(Hashtable Columns, ref DataTable Candidates)
		{
			foreach (DataColumn column in new ArrayList(Candidates.Columns))
			{
				if (!Columns.ContainsKey(column.ColumnName) && column.ColumnName!= "CANDIDATE_ID" && column.ColumnName != "SELECTED")
				{
					Candidates.Columns.Remove(column.ColumnName);
				}
			}
		}
		
		
		/// <summary>
		/// Counts the candidates once: graduates are those whose layer graduated before today.
		/// </summary>
		private void PopulateProperties()
		{
			DataTable layers = DataLayerSingleton.Instance().DsLookupTables.Layer;
			// Both counters restart at zero. Example: 10 cached candidates, 3 of them in layers
			// whose GraduateYear is before today, give a total of 10, 3 graduates and 7 active.
			m_TotalCnt = m_BogrimCnt = 0;
			// Reading Candidates here loads the cache if needed, so counting also fills
			// m_arrColumns.
			foreach (DataRow candidate in Candidates.Values)
			{
				m_TotalCnt++;
				foreach (DataRow layer in layers.Rows)
				{
					// Layer names are compared as strings, so a DBNull name turns into an empty
					// string. The break stops at the first matching layer, which means a candidate
					// is counted as a graduate at most once even if several layer rows share its
					// name.
					if (layer["LayerName"].ToString() == candidate["LayerName"].ToString() && EmptyData.DateValue(layer["GraduateYear"]) < DateTime.Today)
					{
						m_BogrimCnt++;
						break;
					}
				}
			}
			m_CurrentActiveCount = m_TotalCnt - m_BogrimCnt;
			isCalculate = true;
		}
		
		
		/// <summary>
		/// Precondition: Candidates must have been read first, because m_arrColumns is null until
		/// then and the loop would throw NullReferenceException. Each call returns a new hashtable
		/// of column name to DataColumn, but the DataColumn objects still belong to the loaded
		/// People table.
		/// </summary>
		public Hashtable AvailableColumns()
		{
			Hashtable returnValue = new Hashtable();
			foreach (DataColumn column in this.m_arrColumns)
			{
				returnValue.Add(column.ColumnName,column);
			}
			return returnValue;		
		}
		
		/// <summary>
		/// Merges this ken's columns into Columns, and names already present keep their existing
		/// column. Merging several kens that share one schema therefore adds each name once.
		/// </summary>
		public void AddAvailableColumns(ref Hashtable Columns)
		{
			Hashtable available = AvailableColumns();
			foreach (string key in available.Keys)
			{
				if (!Columns.ContainsKey(key))
				{
					Columns.Add(key,available[key]);
				}
			}
		}
		
		/// <summary>
		/// Returns the candidates in this ken in a DataTable.
		/// </summary>
		/// <returns></returns>
		public DataTable GetCandidates()
		{
			// Create the columns
			DataTable dt = new DataTable();
			// IsraelID is the primary key, so each output row is unique by id, matching the way
			// Candidates is keyed.
			dt.Columns.Add("IsraelID");
			dt.Columns["IsraelID"].Caption = "ת.ז.";
			dt.Columns["IsraelID"].Unique = true;
			dt.Columns["IsraelID"].DataType = typeof(string); 
			dt.PrimaryKey = new DataColumn[1] {dt.Columns["IsraelID"]};
			
			dt.Columns.Add("SELECTED");
			dt.Columns["SELECTED"].Caption = "נבחר";
			// Marks SELECTED with "bool" and "edit" extended properties. AddColumns copies such
			// properties onto new columns, and PeopleInEvent uses the same "bool" marker for
			// string columns that hold yes/no text.
			dt.Columns["SELECTED"].ExtendedProperties.Add("bool",true);
			dt.Columns["SELECTED"].ExtendedProperties.Add("edit",true);
			
			dt.Columns.Add("FirstName");
			dt.Columns["FirstName"].Caption = "פרטי";
			dt.Columns["FirstName"].DataType = typeof(string);
			
			dt.Columns.Add("LastName");
			dt.Columns["LastName"].Caption = "משפחה";
			dt.Columns["LastName"].DataType = typeof(string);			
			
			dt.Columns.Add("KenName");
			dt.Columns["KenName"].Caption = "קן";
			dt.Columns["KenName"].DataType = typeof(string);	
			
			dt.Columns.Add("GroupName");
			dt.Columns["GroupName"].Caption = "קבוצה";
			dt.Columns["GroupName"].DataType = typeof(string);		
			
			dt.Columns.Add("LayerName");
			dt.Columns["LayerName"].Caption = "שכבה";
			dt.Columns["LayerName"].DataType = typeof(string);		
			
			dt.Columns.Add("Address");
			dt.Columns["Address"].Caption = "כתובת";
			dt.Columns["Address"].DataType = typeof(string);		
			
			dt.Columns.Add("Phone");
			dt.Columns["Phone"].Caption = "טלפון";
			dt.Columns["Phone"].DataType = typeof(string);	
			
			dt.Columns.Add("BirthDate");
			dt.Columns["BirthDate"].Caption = "ת.לידה";
			dt.Columns["BirthDate"].DataType = typeof(DateTime);	
			
			dt.Columns.Add("CellPhone");
			dt.Columns["CellPhone"].Caption = "פלאפון";
			dt.Columns["CellPhone"].DataType = typeof(string);		
			
			dt.Columns.Add("MotherName");
			dt.Columns["MotherName"].Caption = "שם אם";
			dt.Columns["MotherName"].DataType = typeof(string);		
			
			dt.Columns.Add("FatherName");
			dt.Columns["FatherName"].Caption = "שם אב";
			dt.Columns["FatherName"].DataType = typeof(string);		
			
			dt.Columns.Add("MotherCellPhone");
			dt.Columns["MotherCellPhone"].Caption = "פלאפון אם";
			dt.Columns["MotherCellPhone"].DataType = typeof(string);		
			
			dt.Columns.Add("FatherCellPhone");
			dt.Columns["FatherCellPhone"].Caption = "פלאפון אב";
			dt.Columns["FatherCellPhone"].DataType = typeof(string);		
			
			dt.Columns.Add("PersonalEmail");
			dt.Columns["PersonalEmail"].Caption = "דואל";
			dt.Columns["PersonalEmail"].DataType = typeof(string);		
			
			dt.Columns.Add("ParentsEmail");
			dt.Columns["ParentsEmail"].Caption = "דואל הורים";
			dt.Columns["ParentsEmail"].DataType = typeof(string);	
			
			dt.Columns.Add("Comments");
			dt.Columns["Comments"].Caption = "הערות";
			dt.Columns["Comments"].DataType = typeof(string);	
			
			dt.Columns.Add("HelthStatus");
			dt.Columns["HelthStatus"].Caption = "מצב רפואי";
			dt.Columns["HelthStatus"].DataType = typeof(string);	
			
			dt.Columns.Add("MotherProffesion");
			dt.Columns["MotherProffesion"].Caption = "עיסוק אם";
			dt.Columns["MotherProffesion"].DataType = typeof(string);	
			
			dt.Columns.Add("FatherProffesion");
			dt.Columns["FatherProffesion"].Caption = "עיסוק אב";
			dt.Columns["FatherProffesion"].DataType = typeof(string);	
			
			dt.Columns.Add("CityName");
			dt.Columns["CityName"].Caption = "יישוב";
			dt.Columns["CityName"].DataType = typeof(string);	
			
			
			// Fill the columns
			dt.BeginLoadData();
			// Rows are added between BeginLoadData and EndLoadData, which suspend notifications,
			// index upkeep and constraint checks. EndLoadData checks them again and throws if a
			// key is duplicated.
			foreach (string key in this.Candidates.Keys)
			{
				DataRow newrow = dt.NewRow();
				DataRow kenrow = (DataRow) this.Candidates[key];
				// Every row starts unselected, using the same "no" text that PeopleInEvent writes
				// for false.
				newrow["SELECTED"] = "לא";
				foreach (DataColumn col in dt.Columns)
				{
					// Each other column is copied by name from the cached People row, so that row
					// must have every column defined above; a missing name throws
					// ArgumentException.
					if (col.ColumnName!= "SELECTED")
						newrow[col.ColumnName] = kenrow[col.ColumnName];
				}
				dt.Rows.Add(newrow);
			}
			dt.EndLoadData();	
			return dt;
		}
		
		/// <summary>
		/// Adds a list of columns.
		/// Depends on each result to hold the same query which contains the same set of columns 
		/// and all the results are combined.
		/// </summary>
		/// <param name="Columns">The columns to add - should come from the Available columns function.</param>
		/// <param name="Source">a ref to a Source DataTable</param>
		public void AddColumns(Hashtable Columns, ref DataTable Source)
		{
			// Columns must hold DataColumn values, such as those from AvailableColumns, because
			// any other value type fails the cast in this loop.
			foreach (DataColumn column in Columns.Values)
			{
				if (!Source.Columns.Contains(column.ColumnName))
				{
					// Only the name, type, extended properties and caption are copied. The new
					// column starts empty, and its values must be filled separately, for example
					// by PeopleInEvent.AddColumns.
					DataColumn newcolumn = new DataColumn(column.ColumnName,column.DataType);
					foreach(object key in column.ExtendedProperties.Keys)
					{
						newcolumn.ExtendedProperties.Add(key,column.ExtendedProperties[key]);
					}
					// The caption is prefixed with "x", so a source caption of Comments becomes
					// xComments.
					newcolumn.Caption = "x" + column.Caption;
					Source.Columns.Add(newcolumn);
				}
			}
		}

        public void ProgressCandidates(PeopleList CandidateIds, int PathId, int NextNodeId, string ExitComment, string EnterComment)
        {
        }

		public void AddCandidates(string CandidateIds, Ken PreviousNode)
		{
		}
		
		public PeopleList CreateLetter(int FormatId, DateTime SendDate, int SenderId, string Comment, string Description,PeopleList Candidates)
		{
			PeopleList returnValue = new PeopleList();
			return returnValue;            
		}
		
		public void CancelEvent(int EventId)
		{
			// Unknown event ids are ignored.
			if (m_arrEvents.ContainsKey(EventId))
			{
				((Event)m_arrEvents[EventId]).Cancel();
			}
		}
		
		public void AddEvent (Event EventToAdd)
		{
					
		}
		
		public DataTable GetEventsTable()
		{
            DataTable returnValue = null;
			return returnValue;
		}

        public DataTable GetEventCandidates(int EventId)
        {
            DataTable returnValue = new DataTable();
            return returnValue;
        }
    }
}
