namespace TELBEZO.Util.LoggingTools
{
    /// <summary>
    /// How serious a logged event is. An event log stores the member's name.
    /// </summary>
    public enum SeverityLevel
    {
        Error,
        Warning,
        Exception,
        Notice,
        Informational,
        Information,
        Verbose,
        Success,
        SuccessDetail,
        Startup
    }
}
