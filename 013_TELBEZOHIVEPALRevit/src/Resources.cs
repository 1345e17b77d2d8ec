namespace TELBEZO.HIVE.PAL.Revit
{
    /// <summary>
    /// The texts the add-in writes to its log when it starts.
    /// </summary>
    internal static class Resources
    {
        internal static string TraceOnStartupRevit => "PAL add-in for Revit: starting";

        internal static string TELBEZORevitAddInRevitTwentyStarted => "PAL add-in for Revit: started";
    }

    /// <summary>
    /// The fixed texts of the Revit data service: the value of what cannot be read, its summary rows and its errors.
    /// </summary>
    internal static class MyImports
    {
        internal const string m_Unknown = "Unknown";
        internal const string m_Sheets = "Sheets";
        internal const string m_DuplicateLegends = "Duplicate Legends";
        internal const string m_Message601 = "The model summary could not be read.";
        internal const string m_Message602 = "The view types of the model could not be read.";
        internal const string m_Message610 = "The machine could not be read.";
    }
}
