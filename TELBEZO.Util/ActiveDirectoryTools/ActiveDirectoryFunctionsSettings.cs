using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Util.ActiveDirectoryTools
{
    /// <summary>
    /// How an ActiveDirectoryFunctions works: the domain whose forest it searches when a call names no forest, and
    /// the log of the lookups that fail.
    /// </summary>
    public class ActiveDirectoryFunctionsSettings
    {
        /// <summary>
        /// The DNS or NetBIOS name of a domain; empty: the forest of the current user's domain.
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Where failed lookups are logged; null: nowhere.
        /// </summary>
        public EventLoggingDSFunctions Logger { get; set; }
    }
}
