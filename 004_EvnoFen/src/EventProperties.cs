/*
 * Wraps an Event so that selected values appear as properties carrying ComponentModel description
 * and category attributes. Each getter reads the live event. The empty setters discard any
 * assigned value, so the event stays unchanged.
 */
using System;

namespace EvnoFen
{
	/// <summary>
	/// Summary description for EventProperties.
	/// </summary>
	public class EventProperties
	{
		private Event m_WrappedEvent;

		public EventProperties(Event Wrapped)
		{
			m_WrappedEvent = Wrapped;
		}

		#region Properties
		[System.ComponentModel.Description("תאריך התחלת האירוע")]
		[System.ComponentModel.Category("נתוני אירוע")]
		public DateTime תאריך_התחלה
		{
			get{ return m_WrappedEvent.StartDate;}
			set{}			
		}

		[System.ComponentModel.Category("נתוני אירוע")]
		[System.ComponentModel.Description("תאריך סיום האירוע")]

		public DateTime תאריך_סיום
		{
			get{ return m_WrappedEvent.EndDate;}
			set{}			
		}
		#endregion // End of properties


	}
}
