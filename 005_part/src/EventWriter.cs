using System.Diagnostics;

internal partial class Module1
{
	/// <summary>
	/// Writes a message of the native helpers to the Application log under the client's source, as an
	/// Information entry like the client's own messages. The log being unavailable does not stop the client.
	/// </summary>
	internal static void EventWriter(string msg, int id)
	{
		try
		{
			EventLog.WriteEntry("ls_sonar_w", msg, EventLogEntryType.Information, id);
		}
		catch
		{
		}
	}
}
