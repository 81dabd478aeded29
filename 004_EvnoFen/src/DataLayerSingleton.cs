/*
 * Hands out one shared DataLayer, which is created on the first Instance call and returned
 * unchanged on every later call.
 */
namespace EvnoFen
{
	public static class DataLayerSingleton
	{
		static  DataLayer m_singleton;

		[System.Diagnostics.DebuggerHidden]
		public static DataLayer Instance()
		{
			if(m_singleton == null)
				m_singleton = new DataLayer();
			return m_singleton;
		}
	}
}
