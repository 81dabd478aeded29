using System;

namespace EvnoFen
{
	/// <summary>
	/// Whether a property becomes a column in the grids.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ShowInGrid : Attribute
	{
		private bool m_bShow;

		public ShowInGrid(bool Show)
		{
			m_bShow = Show;
		}

		public bool Show
		{
			get { return m_bShow; }
		}
	}

	/// <summary>
	/// The caption of a property's column.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class GridCaption : Attribute
	{
		private string m_strCaption;

		public GridCaption(string Caption)
		{
			m_strCaption = Caption;
		}

		public string Caption
		{
			get { return m_strCaption; }
		}
	}
}
