namespace TELBEZO.PAL.Shared.Requests
{
    /// <summary>
    /// A log record as the PAL service sends it back, wrapping the record itself.
    /// </summary>
    public class LogObject<T>
    {
        public T Data { get; set; }
    }

    /// <summary>
    /// The service's answer to a posted usage event (the add-in reads no field of it).
    /// </summary>
    public class EventLogResponse
    {
    }

    /// <summary>
    /// Conversions of the service's log records.
    /// </summary>
    public static class LogObjectExtensions
    {
        /// <summary>
        /// The response for a returned event record; null for no record.
        /// </summary>
        public static EventLogResponse ToEventLogResponse(this LogObject<LogEventObj> logObject)
        {
            return logObject == null ? null : new EventLogResponse();
        }
    }
}
