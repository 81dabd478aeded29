/*
 * Exposes a layer database row through read-only properties. Its id comes from the primary key,
 * and its name and graduate year are read through the base class getters. ToString returns the
 * name.
 */
using System;
using System.Data;

namespace EvnoFen
{
	/// <summary>
	/// Summary description for Layer.
	/// </summary>
	public class Layer : DBObject
	{
		public Layer(int primaryKey, DataRow RawDataRow) : base(primaryKey, RawDataRow)
		{
		}


		#region Properties

		public int LayerID
		{
			get { return PrimaryKey; }
		}

		public string LayerName
		{
			get { return GetStringData("LayerName"); }
		}

		public DateTime GraduateYear
		{
			get { return GetDateData("GraduateYear"); }
		}
		#endregion //End of properties

		public override string ToString()
		{
			return	this.LayerName;
		}

	}
}
