namespace TELBEZO.Util.LoggingTools
{
    public enum SeverityLevel
    {
        Error,
        Warning
    }
}
