namespace EvnoFen
{
	public sealed class LogError
	{
		private const string c_EventSource = "EvnoFen";
		private const string c_LogName = "Application";

		
		public static void Write(string errorMessage)
		{
			// A logical problem may throw a SQL exception.
			// This try will prevent a nesting exception.
			try
			{
				// WriteEntry needs the source registered against the Application log first.
				if (System.Diagnostics.EventLog.SourceExists(c_EventSource))
				{
					using (System.Diagnostics.EventLog myLog = new System.Diagnostics.EventLog(c_LogName))
					{
						myLog.Source = c_EventSource;

						myLog.WriteEntry(errorMessage, System.Diagnostics.EventLogEntryType.Error);
					}
				}
				else
				{
					// Registering usually needs administrative rights; if it fails, the catch
					// below hides it.
					System.Diagnostics.EventLog.CreateEventSource(c_EventSource, c_LogName);
				}
			}
			catch
			{
			}


		}
	}
}
