using System.Diagnostics;

namespace Velsanor.Utilities
{
    public class Utilities
    {
        public void WriteEventLogRecord(string source, string logName, string message, EventLogEntryType type)
        {
            // Creating an event source needs administrative rights; existing sources skip it.
            if (!EventLog.SourceExists(source))
            {
                EventLog.CreateEventSource(source, logName);
            }
            EventLog.WriteEntry(source, message, type);
        }
    }
}
