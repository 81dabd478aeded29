/*
 * Wraps one row that describes a person's registration in an event and exposes its typed,
 * read-only values through the DBObject accessors. Properties marked with ShowInGrid and
 * GridCaption decide which values may appear as grid columns. AvailableColumns reads these
 * attributes by reflection once and caches the resulting DataColumn set in a static table shared
 * by every instance. Callers merge that set into their own column selection with
 * AddAvailableColumns and add the columns to a table. They then call AddColumns on each record to
 * write its values into the row keyed by PeopleId, and ValueByPropName fetches each value by name.
 */
using System;
using System.Data;
using System.Reflection;
using System.Collections;
using EvnoFen;

namespace EvnoFen
{
	/// <summary>
	/// Summary description for PeopleInEvent.
	/// </summary>
	public class PeopleInEvent : DBObject
	{
        #region Properties

        /// <summary>
        /// Reuses the DBObject primary key as this registration's id.
        /// </summary>
        public int PeopleInEventId
        {
            get { return this.PrimaryKey;}
        }
        public int PeopleId
        {
            get { return GetIntData("PeopleId");}
        }
        public int EventId
        {
            get { return GetIntData("EventId");}
        }
        public int StatusId
        {
            get { return GetIntData("StatusId");}
        }

        /// <summary>
        /// ShowInGrid(true) puts Payment among the available grid columns under its GridCaption
        /// text. Of the properties declared here, only Payment, Comments and StatusText are marked
        /// true.
        /// </summary>
        [GridCaption("תשלום")]
        [ShowInGrid(true)]
        public decimal Payment
        {
            get { return this.GetDecimalData("Payment");}
        }
        [ShowInGrid(false)]
        [GridCaption("תאריך עדכון")]
        public DateTime StatusUpdateDate
        {
            get { return this.GetDateData("StatusUpdateDate");}
        }
        [GridCaption("הערות")]
        [ShowInGrid(true)]
        public string Comments
        {
            get { return this.GetStringData("Comments");}
        }
        [GridCaption("בעיה בהרשמה")]
        [ShowInGrid(false)]
        public bool IsStillProblem
        {
            get { return this.GetBoolData("IsStillProblem");}
        }
        [GridCaption("סכום הנחה")]
        [ShowInGrid(false)]
        public decimal Discount
        {
            get { return this.GetDecimalData("Discount");}
        }
        [ShowInGrid(true)]
        [GridCaption("מצב הרשמה")]
        public string StatusText
        {
            get { return this.GetStringData("StatusText");}
        }
        [ShowInGrid(false)]
        [GridCaption("ביטול הרשמה")]
        public bool IsCancelStatus
        {
            get { return this.GetBoolData("IsCancelStatus");}
        }

        [ShowInGrid(false)]
        [GridCaption("אחוז תשלום ביטול")]
        public int CancelFinePercent
        {
            get { return this.GetIntData("CancelFinePercent");}
        }
        [ShowInGrid(false)]
        [GridCaption("תאריך ביטול")]
        public DateTime CanceledDate
        {
            get { return this.GetDateData("CanceledDate");}
        }

		#endregion

		public PeopleInEvent(int primaryKey, DataRow RawDataRow) : base(primaryKey, RawDataRow)
		{
		}

        #region Available Columns

        /// <summary>
        /// Built on the first AvailableColumns call and never rebuilt, so it is reused for the life
        /// of the type.
        /// </summary>
        private static Hashtable m_arrAvailableColumns;

        public static Hashtable AvailableColumns()
        {
            if (m_arrAvailableColumns == null)
            {
                m_arrAvailableColumns = new Hashtable();
                Type t = typeof(PeopleInEvent);
                // GetProperties returns the public properties, including inherited ones; any
                // without a ShowInGrid(true) attribute are skipped.
                PropertyInfo[] MyProps = t.GetProperties();
                foreach (PropertyInfo prop in MyProps)
                {
                    bool show = false;
                    string caption = null;
                    GridCaption gc;
                    ShowInGrid sg;
                    // Passing false leaves out attributes inherited from base declarations of the
                    // property.
                    Attribute[] attributes = (Attribute[])prop.GetCustomAttributes(false);

                    foreach (Attribute att in attributes)
                    {
                        try
                        {
                            // Types are compared exactly, so an attribute class derived from
                            // ShowInGrid or GridCaption would not be recognised.
                            if (att.GetType() == typeof(ShowInGrid))
                            {
                                show = ((ShowInGrid)att).Show;
                            }
                            else
                            {
                                 if (att.GetType() == typeof(GridCaption))
                                {
                                    caption = ((GridCaption)att).Caption;
                                }
                            }
                        }
                        catch
                        {
                            //attribute is not found...
                        }
                    }

                    if (show)
                    {
                       DataColumn rColumn = new DataColumn(prop.Name);
                       rColumn.Caption = caption;
                       // Boolean properties keep the default string DataType and get a "bool"
                       // marker, because AddColumns writes them as yes/no text. Other properties
                       // take the property's own type, for example decimal for Payment.
                       if (prop.PropertyType == typeof(bool))
                       {
                            rColumn.ExtendedProperties.Add("bool", true);
                       }
                       else
                       {
                           rColumn.DataType = prop.PropertyType;
                       }
                       // Keyed by property name, which is also the column name that AddColumns and
                       // ValueByPropName look up.
                       m_arrAvailableColumns.Add(prop.Name,rColumn);
                    }
                }
            }
            return m_arrAvailableColumns;
        }

        /// <summary>
        /// Existing keys in Columns win and only missing names are added. The added values are the
        /// cached, shared DataColumn instances.
        /// </summary>
        public static void AddAvailableColumns(ref Hashtable Columns)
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

        public void AddColumns(Hashtable Columns, ref System.Data.DataTable Source)
        {

            Hashtable available = PeopleInEvent.AvailableColumns();
            // Source must have a primary key that matches PeopleId. Find throws
            // MissingPrimaryKeyException when there is none and returns null when no row matches,
            // and in that case the later assignment throws NullReferenceException.
            DataRow sourceRow = Source.Rows.Find(this.PeopleId);
            foreach (DataColumn column in available.Values)
            {
                // A column is written only if it is both available and chosen in Columns. It must
                // already exist in Source, otherwise the assignment throws ArgumentException.
                if (Columns.ContainsKey(column.ColumnName))
                {
                    object datavalue = ValueByPropName(column.ColumnName);
                    if (column.ExtendedProperties.ContainsKey("bool"))
                    {
                        // Booleans become yes/no text, matching the string type given to bool
                        // columns in AvailableColumns; a null value here would fail the unboxing
                        // cast.
                        if ((bool)datavalue)
                        {
                            datavalue = "כן";
                        }
                        else
                        {
                            datavalue = "לא";
                        }
                    }
                    sourceRow[column.ColumnName] = EmptyData.EmptyValue(datavalue);
                }
            }			
        }

        /// <summary>
        /// Maps a column name back to the property value, boxed as object, and returns null for an
        /// unknown name. Every property marked ShowInGrid(true) needs a case here, or AddColumns
        /// writes null for it.
        /// </summary>
        private object ValueByPropName(string PropName)
        {
            object returnValue = null;
            switch (PropName)
            {
                case "Payment":
                    returnValue = this.Payment;
                    break;
                case "StatusUpdateDate":
                    returnValue = this.StatusUpdateDate;
                    break;
                case "Comments":
                    returnValue = this.Comments;
                    break;
                case "IsStillProblem":
                    returnValue = this.IsStillProblem;
                    break;
                case "Discount":
                    returnValue = this.Discount;
                    break;
                case "StatusText":
                    returnValue = this.StatusText;
                    break;
                case "IsCancelStatus":
                    returnValue = this.IsCancelStatus;
                    break;
                case "CancelFinePercent":
                    returnValue = this.CancelFinePercent;
                    break;
                case "CanceledDate":
                    returnValue = this.CanceledDate;
                    break;
                default:
                    break;
            }
            return returnValue;
        }
        #endregion
	}
}
