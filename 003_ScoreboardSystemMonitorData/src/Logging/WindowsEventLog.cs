using System.Diagnostics;

namespace Scoreboard.SystemMonitor.Data.Logging
{
    public static class WindowsEventLog
    {
        private static string name = "Scoreboard.SystemMonitor";
        /// <summary>
        /// Gets or sets the application/service name for log.
        /// </summary>
        public static string Name
        {
            get { return name; }
            set { name = value; }
        }

        private static string company = "Example Company";

        // Methods
        // Call a Register method on application start
        /// <summary>
        /// Registers the Event Log if it has not been previously registered.
        /// </summary>
        public static void Register()
        {
            // SourceExists needs administrative rights on first registration, because it searches
            // every log, including the Security log, so Register should run from an elevated
            // installer or service account.
            if (!EventLog.SourceExists(Name))
            {
                // The source is bound to the log named by company; a source that already exists keeps
                // whatever log it was first registered with, so changing either value later has no
                // effect without deleting the source.
                EventLog.CreateEventSource(Name, company);
            }
        }

        /// <summary>
        /// Writes an entry to the custom Windows event log.
        /// </summary>
        /// <param name="message">Message string</param>
        /// <param name="type">Entry type from enumeration</param>
        public static void WriteEvent(string message, EventLogEntryType type)
        {
            // Writes under the current Name. If Name is changed after Register, the new source is
            // created on first write in the Application log instead of the custom log.
            EventLog.WriteEntry(Name, message, type);
        }
    }
}
