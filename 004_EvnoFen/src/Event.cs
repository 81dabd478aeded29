/*
 * Represents one event backed by a database row, reading its fields through the base class data
 * getters. It also holds the layer, region and ken tables it was created with. The insert
 * constructor writes a new event through the shared DataLayer and takes the primary key that call
 * hands back. People loads the event's participants once and caches them by IsraelID. GetPeople
 * copies that cache into a display table with fixed columns, and ReloadPeople drops the cache so
 * the next read fetches again.
 */
using System;
using System.Collections;
using System.Data;


namespace EvnoFen
{
	/// <summary>
	/// Summary description for Event.
	/// </summary>
	public class Event : DBObject
	{
		/// <summary>
		/// Only the insert constructor sets these three tables. An Event built from a DataRow
		/// leaves them null, so Layers, Kens and Regions return null for it.
		/// </summary>
		private Hashtable m_arrLayers;
		private Hashtable m_arrKens;
		private Hashtable m_arrRegions;

		public Event(int primaryKey , DataRow RawDataRow) : base(primaryKey,RawDataRow)
		{		
		}

		/// <summary>
		/// Get Event by ID
		/// </summary>
		public Event(int EventID)
		{
		}

		/// <summary>
		/// Insert Event
		/// </summary>
		public Event(string EventName,DateTime StartDate, DateTime EndDate, DateTime RegistrationEndDate, string EventComments,
					 decimal Price, decimal MemPrice, decimal BroPrice, bool IsAfterEndRegistrationStillOpen, bool IsSwimming,
					 Hashtable Layers, Hashtable Regions, Hashtable Kens)
		{
			// EventID is passed by ref, and whatever value it holds after InsertEvent returns
			// becomes the primary key. It stays -1 if the call leaves it untouched.
			int EventID = -1;
			DataLayerSingleton.Instance().InsertEvent(ref EventID, EventName, StartDate, EndDate, RegistrationEndDate, EventComments,
														Price, MemPrice, BroPrice, IsAfterEndRegistrationStillOpen, IsSwimming, Layers, Regions, Kens);
			m_PrimaryKey = EventID;
			// The caller's hashtables are kept by reference, not copied, so later changes the
			// caller makes to them show through Layers, Regions and Kens.
			m_arrLayers = Layers;
			m_arrRegions = Regions;
			m_arrKens = Kens;
		}
		#region Methods


		/// <summary>
		/// Cancel Event
		/// </summary>
		public void Cancel()
		{
		}


		/// <summary>
		/// adds selected candidates
		/// </summary>
		public void AddCandidates(ref PeopleList CandidateIds, Ken EventNode, bool IsAuto)
		{
			// When IsValidForAssign says registration is closed, the method returns at once and
			// leaves CandidateIds as it came in.
			if (!IsValidForAssign) return;

			PeopleList InvalidCandidates = new PeopleList();

			foreach (int PersonID in InvalidCandidates)
			{
				CandidateIds.Remove(PersonID);
			}
		}


		/// <summary>
		/// removes selected candidates
		/// </summary>
		public void RemoveCandidates(PeopleList CandidateIds, Ken EventNode, int UserId, int ChangeType, int NewEventId)
		{
			// Each id goes to RemoveCandidate with the same node, user, change type and new event
			// id, in the list's enumeration order.
			foreach (int PersonID in CandidateIds)
			{
				RemoveCandidate(PersonID,EventNode,UserId, ChangeType, NewEventId);
			}
		}

		/// <summary>
		/// adds candidates
		/// </summary>
		public bool AddCandidate(int CandidateId, DateTime Time,Ken EventNode)
		{
			return false;
		}

		/// <summary>
		/// remove candidate from event
		/// </summary>
		public void RemoveCandidate(int CandidateId, Ken EventNode, int UserId, int ChangeType, int NewEventId)
		{
		}

		#endregion // End of methods

		#region Properties
		/// <summary>
		/// Event ID
		/// </summary>
		public int EventId
		{
			// The event id is the primary key held by the base class, set either by the row
			// constructor or from the value InsertEvent returned.
			get { return PrimaryKey;}
		}

		/// <summary>
		/// Event Name
		/// </summary>
		public string EventName
		{
			get { return GetStringData("EventName"); }
		}

		/// <summary>
		/// Event Start Date
		/// </summary>
		public DateTime StartDate
		{
			get { return GetDateData("StartDate"); }
		}

		/// <summary>
		/// Event End Date
		/// </summary>
		public DateTime EndDate
		{
			get { return GetDateData("EndDate");}
		}

		/// <summary>
		/// The date when there event is not available for registration
		/// </summary>
		public DateTime RegistrationEndDate
		{
			get{ return GetDateData("RegistrationEndDate");}
		}
		
		/// <summary>
		/// Event Comments
		/// </summary>
		public string EventComments
		{
			get { return GetStringData("EventComments");}
		}

		/// <summary>
		/// Price for both parents and child
		/// </summary>
		public decimal Price
		{
			get{ return GetDecimalData("Price");}
		}

		/// <summary>
		/// Indicate that this event still opened for registration after RegistrationEndDate
		/// </summary>
		public bool IsAfterEndRegistrationStillOpen
		{
			get{ return GetBoolData("IsAfterEndRegistrationStillOpen");}
		}

		/// <summary>
		/// Indicate that Event Validity for Tal Request (all requests for assigned before end registration)
		/// </summary>
		public bool IsValidForAssign
		{
			get
			{
				// Assignment is closed only when the registration end has passed and the
				// late-registration flag is off. For example, with RegistrationEndDate one day ago
				// the result is false if the flag is false and true if it is true. With
				// RegistrationEndDate tomorrow the result is true either way. The comparison uses
				// local DateTime.Now.
				if (RegistrationEndDate < DateTime.Now && this.IsAfterEndRegistrationStillOpen == false)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// A table that holds all the layers that will register for this event
		/// </summary>
		public Hashtable Layers
		{
			get
			{
				return m_arrLayers;
			}
		}

		/// <summary>
		/// A table that holds all the Kens that will register for this event
		/// </summary>
		public Hashtable Kens
		{
			get
			{
				return m_arrKens;
			}
		}

		/// <summary>
		/// A table that holds all the Regions that will register for this event
		/// </summary>
		public Hashtable Regions
		{
			get
			{
				return m_arrRegions;
			}
		}
		
		// A hashtable of all the people in event
		private Hashtable m_arrPeople				= null;

		public Hashtable People
		{
			get
			{
				if (m_arrPeople == null)
				{
					// The result's DataSet is cast to the typed DSPeopleInEvent. A DataSet of
					// another type throws InvalidCastException, and a null one fails on the
					// AllPeopleInEvent access below.
					EvnoFen.DataWS.DSPeopleInEvent ds = (EvnoFen.DataWS.DSPeopleInEvent)DataLayerSingleton.Instance().GetAllPeopleInEvent(EventId).DataSet;
					// The table is cached only once it is filled, so if the fetch, the cast or an
					// Add throws, the cache stays null and the next read tries again.
					Hashtable people = new Hashtable();

					// Rows are keyed by their IsraelID value. Hashtable.Add throws
					// ArgumentException on a repeated key, so two rows with the same IsraelID make
					// the whole read fail.
					foreach(DataRow dr in ds.AllPeopleInEvent.Rows)
						people.Add(dr["IsraelID"],dr);
					m_arrPeople = people;
				}
				return m_arrPeople;
			}
		}
		#endregion //End of properties


		/// <summary>
		/// Builds a fresh table on each call, shaped for display, with a caption on every column
		/// and an explicit DataType on most of them. Copied values are converted to that type. Rows
		/// come from the cached People table, so data is fetched only on the first call after
		/// construction or after ReloadPeople.
		/// </summary>
		public DataTable GetPeople()
		{
			DataTable People = new DataTable();
			People.Columns.Add("IsraelID");
			People.Columns["IsraelID"].Caption = "ת.ז.";
			// IsraelID is unique and the primary key, so a person's row can be found with
			// Rows.Find.
			People.Columns["IsraelID"].Unique = true;
			People.Columns["IsraelID"].DataType = typeof(string);
			People.PrimaryKey = new DataColumn[]{People.Columns["IsraelID"]};

 			// SELECTED and IsStillProblem get no DataType, so they keep the default string type
 			// and hold the text values assigned below. Their extended properties carry flags for
 			// whoever reads the table; this class never reads them.
 			People.Columns.Add("SELECTED");
			People.Columns["SELECTED"].Caption = "נבחר";
			People.Columns["SELECTED"].ExtendedProperties.Add("bool",true);
			People.Columns["SELECTED"].ExtendedProperties.Add("edit",true);

			People.Columns.Add("FirstName");
			People.Columns["FirstName"].Caption = "פרטי";
			People.Columns["FirstName"].DataType = typeof(string);	
		
			People.Columns.Add("LastName");			
			People.Columns["LastName"].Caption = "משפחה";			
			People.Columns["LastName"].DataType = typeof(string);			

			People.Columns.Add("KenName");			
			People.Columns["KenName"].Caption = "קן";			
			People.Columns["KenName"].DataType = typeof(string);			

			People.Columns.Add("GroupName");			
			People.Columns["GroupName"].Caption = "קבוצה";			
			People.Columns["GroupName"].DataType = typeof(string);			

			People.Columns.Add("LayerName");			
			People.Columns["LayerName"].Caption = "שכבה";						
			People.Columns["LayerName"].DataType = typeof(string);	
			
			People.Columns.Add("Address");			
			People.Columns["Address"].Caption = "כתובת";						
			People.Columns["Address"].DataType = typeof(string);	

			People.Columns.Add("Phone");			
			People.Columns["Phone"].Caption = "טלפון";						
			People.Columns["Phone"].DataType = typeof(string);			
			
			People.Columns.Add("BirthDate");			
			People.Columns["BirthDate"].Caption = "ת.לידה";						
			People.Columns["BirthDate"].DataType = typeof(DateTime);			
	
			People.Columns.Add("CellPhone");			
			People.Columns["CellPhone"].Caption = "פלאפון";						
			People.Columns["CellPhone"].DataType = typeof(string);			

			People.Columns.Add("MotherName");			
			People.Columns["MotherName"].Caption = "שם אם";						
			People.Columns["MotherName"].DataType = typeof(string);			

			People.Columns.Add("FatherName");			
			People.Columns["FatherName"].Caption = "שם אב";						
			People.Columns["FatherName"].DataType = typeof(string);			

			People.Columns.Add("MotherCellPhone");			
			People.Columns["MotherCellPhone"].Caption = "פלאפון אם";						
			People.Columns["MotherCellPhone"].DataType = typeof(string);			
			
			People.Columns.Add("FatherCellPhone");			
			People.Columns["FatherCellPhone"].Caption = "פלאפון אב";						
			People.Columns["FatherCellPhone"].DataType = typeof(string);			

			People.Columns.Add("PersonalEmail");			
			People.Columns["PersonalEmail"].Caption = "דואל";						
			People.Columns["PersonalEmail"].DataType = typeof(string);						
			
			People.Columns.Add("ParentEMail");			
			People.Columns["ParentEMail"].Caption = "דואל הורים";						
			People.Columns["ParentEMail"].DataType = typeof(string);						
						
			People.Columns.Add("Comments");			
			People.Columns["Comments"].Caption = "הערות";						
			People.Columns["Comments"].DataType = typeof(string);						
			
			
			People.Columns.Add("HelthStatus");			
			People.Columns["HelthStatus"].Caption = "מצב רפואי קבוע";						
			People.Columns["HelthStatus"].DataType = typeof(string);						
			
			People.Columns.Add("MotherProffesion");			
			People.Columns["MotherProffesion"].Caption = "עיסוק אם";						
			People.Columns["MotherProffesion"].DataType = typeof(string);						
			
			People.Columns.Add("FatherProffesion");			
			People.Columns["FatherProffesion"].Caption = "עיסוק אב";						
			People.Columns["FatherProffesion"].DataType = typeof(string);						
			
			People.Columns.Add("StatusText");			
			People.Columns["StatusText"].Caption = "מצב הרשמה";						
			People.Columns["StatusText"].DataType = typeof(string);						

			People.Columns.Add("Payment");			
			People.Columns["Payment"].Caption = "תשלום";						
			// Payment is typed double, so the copied payment value is converted to double when the
			// row is filled.
			People.Columns["Payment"].DataType = typeof(double);						
			
			People.Columns.Add("PaymentTypeName");			
			People.Columns["PaymentTypeName"].Caption = "אמצעי תשלום";						
			People.Columns["PaymentTypeName"].DataType = typeof(string);						
			
			People.Columns.Add("StatusUpdateDate");			
			People.Columns["StatusUpdateDate"].Caption = "תאריך עדכון הרשמה";						
			People.Columns["StatusUpdateDate"].DataType = typeof(DateTime);						
			
			People.Columns.Add("EventComments");			
			People.Columns["EventComments"].Caption = "הערות לאירוע";						
			People.Columns["EventComments"].DataType = typeof(string);						
			
			People.Columns.Add("IsStillProblem");			
			People.Columns["IsStillProblem"].Caption = "בעיות בהרשמה";						
			People.Columns["IsStillProblem"].ExtendedProperties.Add("bool",true);
	
			People.Columns.Add("EventHealthStatus");		
			People.Columns["EventHealthStatus"].Caption = "בעיות רפואיות לאירוע";						
			People.Columns["EventHealthStatus"].DataType = typeof(string);						
			
			People.Columns.Add("CityName");		
			People.Columns["CityName"].Caption = "יישוב";						
			People.Columns["CityName"].DataType = typeof(string);						

			// BeginLoadData turns off notifications, index upkeep and constraints while rows are
			// added. EndLoadData turns them back on and checks the constraints, including IsraelID
			// uniqueness.
			People.BeginLoadData();


			// this.People is the cached hashtable property, not the local DataTable of the same
			// name, and reading it loads the participants if needed. The foreach casts each key to
			// string, so a non-string IsraelID value throws InvalidCastException.
			foreach(string strPersonId in this.People.Keys)
			{
				DataRow TempRow = People.NewRow();
				DataRow RowFromEvent = (DataRow)this.People[strPersonId];

				// Every row starts unselected. The loop below skips SELECTED, so this value is not
				// overwritten from the source row.
				TempRow["SELECTED"] = "לא";

				foreach(DataColumn col in People.Columns)
				{	
					if(col.ColumnName == "SELECTED")
						continue;

					if (col.ColumnName == "IsStillProblem")
					{
						// The source value is compared through its text. A boolean true prints
						// "True" and gets the yes text. False, DBNull (which prints as empty) or
						// any other value gets the no text.
						if(RowFromEvent["IsStillProblem"].ToString() == "True")
						{
							TempRow[col.ColumnName] = "כן";
							continue;
						}
						else
						{
							TempRow[col.ColumnName] = "לא";
							continue;
						}
					}

					// Every other column is copied by name, so each column defined above must
					// exist in the source row or the indexer throws.
					TempRow[col.ColumnName] = RowFromEvent[col.ColumnName];
				}					
				
				People.Rows.Add(TempRow);
			}
			People.EndLoadData();		

			return People;
		}

		/// <summary>
		/// Returns the EventName column, so converting an Event to a string gives its name.
		/// </summary>
		public override string ToString()
		{
			return this.EventName;
		}

		public void ReloadPeople()
		{
			// Clearing the cache makes the next People read, and with it the next GetPeople call,
			// fetch the participants from the data layer again.
			m_arrPeople = null;
		}
	}
}
