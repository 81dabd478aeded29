using System.Data.Sql;
using System.ComponentModel;
using EvnoFen.DataWS;

namespace EvnoFen
{
	/// <summary>
	/// This class is a wrapper to the Ken class.
	/// This class is used to demonstrate an object as a persistent object that should be presented in hebrew
	/// and support right to left writing while all the rest of the objects in this project are written in english.
	/// This class takes care of this by overriding the MemberAttributes that act as hints to the reflection system.
	/// 
	/// This methodology can be used in many places in the future such as:
	///		adding new attributes that are specific to us to this object
	///		adding new conversion functions that will be specific for us.
	/// </summary>
	/// 
	public class KenProperties
	{
		private Ken m_WrappedKen;	
		/// <summary>
		/// Wrapped must not be null, because every getter dereferences it.
		/// </summary>
		public KenProperties(Ken Wrapped)
		{
			m_WrappedKen = Wrapped;
		}
		
		/// <summary>
		/// A property grid shows these Hebrew names with the Description and Category attributes.
		/// Each setter does nothing, so a value typed into the grid is not stored, and the getter
		/// keeps returning the Ken value.
		/// </summary>
		[Description("שם הקן")]
		[Category("קן")]
		public string שם
		{
			set
			{				
			}
			get
			{
				return m_WrappedKen.KenName;
			}
		}
		
		[Description("שייך לאזור")]
		[Category("קן")]
		public string אזור
		{
			set
			{				
			}
			get
			{
				return m_WrappedKen.RegionName;
			}
		}
		
		[Description("מספר החניכים בקן")]
		[Category("נתונים")]
		public int מספר_חניכים_בקן
		{
			set
			{				
			}
			// Each count comes from a Ken property that calls PopulateProperties until isCalculate
			// is set.
			get
			{
				return m_WrappedKen.CurrentActiveCount;
			}
		}

		[Description("מספר החניכים הכולל בקן")]
		[Category("נתונים")]
		public int מספר_חניכים_כולל
		{
			set
			{				
			}
			get
			{
				return m_WrappedKen.TotalCandidateCount;
			}
		}

        [Category("נתונים")]
        [Description("מספר הבוגרים של הקן")]
        public int מספר_בוגרים_בקן
        {
            set
            {
            }
            get
            {
                return m_WrappedKen.BogrimCount;
            }
        }	
		
	}
}
