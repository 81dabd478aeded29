/*
 * Keeps an ordered list of Tab objects and raises an added or removed event, with the tab wrapped
 * in a ControlEventArgs, after each change made through its methods. Replacing an entry through
 * the indexer counts as a removal of the old tab followed by an addition of the new one.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace fenbeMex
{
	/// <summary>
	/// Summary description for TabCollection.
	/// </summary>
	public class TabCollection : CollectionBase
	{
		//-- member variables
		private TabControl m_tabControl;

		//-- events
		public event ControlEventHandler eTabAdded;
		public event ControlEventHandler eTabRemoved;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tabControl">Parent tab control</param>
		public TabCollection(TabControl tabControl)
		{
			m_tabControl = tabControl;
		}

		private void RaiseTabAddedEvent(Tab tab)
		{
			if (eTabAdded != null)
			{
				eTabAdded(this, new ControlEventArgs(tab));
			}
		}

		private void RaiseTabRemovedEvent(Tab tab)
		{
			if (eTabRemoved != null)
			{
				eTabRemoved(this, new ControlEventArgs(tab));
			}
		}

		public int Add(Tab tab)
		{
			// The event fires after the list changes, so handlers already see the tab in place.
			int result = List.Add(tab);
			RaiseTabAddedEvent(tab);
			return result;
		}

		public void Insert(int index, Tab tab)
		{
			List.Insert(index, tab);
			RaiseTabAddedEvent(tab);
		}

		public void Remove(Tab tab)
		{
			List.Remove(tab);
			RaiseTabRemovedEvent(tab);
		}

		public void RemoveAt(int index)
		{
			// Reading the tab before removal lets the event carry it.
			Tab tab = (Tab)List[index];
			List.RemoveAt(index);
			RaiseTabRemovedEvent(tab);
		}

		public int IndexOf(Tab tab)
		{
			return List.IndexOf(tab);
		}

		public bool Contains(Tab tab)
		{
			return List.Contains(tab);
		}

		// Indexer
		public Tab this[int index]
		{
			get
			{
				return (Tab)List[index];
			}
			set
			{
				Tab old = (Tab)List[index];
				List[index] = value;
				// Removed fires before added, so handlers see the old tab leave first.
				RaiseTabRemovedEvent(old);
				RaiseTabAddedEvent(value);
			}
		}
	}
}
