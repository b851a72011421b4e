/*
 * Writes one entry to the Windows event log under the given source, registering that source in the
 * Application log first if it is absent, and swallows any exception that occurs.
 */
using System;
using System.Diagnostics;

namespace SelreNex
{
    public class EventUtil
    {
        public static void WriteEventLog(EventLogEntryType _type, string _source, string _msg, int _id)
        {
            try
            {
                if (!EventLog.SourceExists(_source))
                {
                    EventLog.CreateEventSource(_source, "Application");
                }
                EventLog.WriteEntry(_source, _msg, _type, _id);

            }
            catch (System.Exception)
            {
            }
        }
    }
}
