using System;
using System.Collections;

namespace EvnoFen
{
	/// <summary>
	/// A list of person ID numbers; its text is the comma-separated IDs.
	/// </summary>
	public class PeopleList : IEnumerable
	{
		private ArrayList m_arrIds = new ArrayList();

		public PeopleList()
		{
		}

		/// <summary>
		/// Reads comma-separated IDs; text that is not a number throws FormatException.
		/// </summary>
		public PeopleList(string Ids)
		{
			foreach (string id in Ids.Split(','))
			{
				if (id.Trim().Length > 0)
					Add(int.Parse(id.Trim()));
			}
		}

		public int Count
		{
			get { return m_arrIds.Count; }
		}

		public void Add(int Id)
		{
			m_arrIds.Add(Id);
		}

		public void Remove(int Id)
		{
			m_arrIds.Remove(Id);
		}

		public bool Contains(int Id)
		{
			return m_arrIds.Contains(Id);
		}

		public void Clear()
		{
			m_arrIds.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_arrIds.GetEnumerator();
		}

		public override string ToString()
		{
			return string.Join(",", Array.ConvertAll(m_arrIds.ToArray(), Convert.ToString));
		}
	}
}
