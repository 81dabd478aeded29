using System.Collections;
using System.Data;

namespace EvnoFen
{
	/// <summary>
	/// Summary description for Region.
	/// </summary>
	public class Region : DBObject
	{		
		#region Properties
		
		public int RegionID
		{
			get { return PrimaryKey;}
		}

		public string RegionName
		{
			get{ return GetStringData("RegionName");}
		}

		public ArrayList Kens
		{
			get{ return m_Kens;}
		}
		private ArrayList m_Kens = new ArrayList();

		#endregion // End of properties

		public Region(int primaryKey, DataRow RawDataRow) : base(primaryKey, RawDataRow)
		{
		}

		/// <summary>
		/// Kens are only appended here. The Kens property returns this same list, so callers can
		/// change it too.
		/// </summary>
		public void AddKen(Ken newKen)
		{
			// The observer hands back the same Ken on every reload, so it is listed once.
			if (!m_Kens.Contains(newKen))
				m_Kens.Add(newKen);
		}

		

	}
}
