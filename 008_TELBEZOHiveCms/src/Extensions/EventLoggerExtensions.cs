/*
 * Null-safe checks for whether an EventLogger has recorded entries; a null logger counts as having
 * none.
 */
namespace TELBEZO.Hive.Cms.Extensions
{
    using TELBEZO.Util.LoggingTools;

    internal static class EventLoggerExtensions
    {
        internal static bool AnyEvents(this EventLogger eventLogger)
        {
            if (eventLogger != null)
            {
                // Info entries count here, so a logger holding only info messages is true here but
                // false for AnyErrorsOrWarnings.
                return eventLogger.Errors.Count > 0
                               || eventLogger.Warnings.Count > 0
                               || eventLogger.Info.Count > 0;

            }
        return false;
        }

        internal static bool AnyErrorsOrWarnings(this EventLogger eventLogger)
        {
            if (eventLogger != null)
            {
                return eventLogger.Errors.Count > 0 || eventLogger.Warnings.Count > 0;
            }
            return false;
        }
    }
}
