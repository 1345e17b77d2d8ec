using System;

namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// Writes events into an event log DataSet.
    /// </summary>
    public partial class EventLoggingDSFunctions
    {
        public EventLoggingDS EventLoggingDS { get; } = new EventLoggingDS();

        public void AddEvent(SeverityLevel severity, string description, string details)
        {
            EventLoggingDS.Event.Rows.Add(DateTime.Now, severity.ToString(), description, details);
        }
    }
}
