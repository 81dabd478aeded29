using System.Data;

namespace EvnoFen
{
	public partial class DBObject
	{
		/// <summary>
		/// Loads the object's row by its key through the data layer; a key with no row leaves
		/// the object without one.
		/// </summary>
		protected virtual void Load(int primaryKey)
		{
			DataLayer dataLayer = DataLayerSingleton.Instance();
			DataRow[] rows = new DataRow[0];
			if (this is People)
				rows = dataLayer.FindPeople(primaryKey.ToString(), "").DataSet.Tables["People"].Select();
			else if (this is Event)
				rows = dataLayer.GetOneEvent(primaryKey).DataSet.Tables["Event"].Select();
			else if (this is Ken)
				rows = dataLayer.DsKens.KensByUser.Select("KenID = " + primaryKey);
			if (rows.Length > 0)
				LoadDataRow(rows[0]);
		}
	}
}
