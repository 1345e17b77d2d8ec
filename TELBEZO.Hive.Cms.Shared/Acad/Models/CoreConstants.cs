namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    /// <summary>
    /// Constants of the AutoCAD add-in's work in a drawing.
    /// </summary>
    public static class CoreConstants
    {
        /// <summary>
        /// The extension of a drawing file, in lower case.
        /// </summary>
        public const string DWG_FILE_EXTENSION = ".dwg";

        /// <summary>
        /// What is sent to the command line to end a command: two cancels (Ctrl+C, as ESC sends it), so
        /// that a command and a nested one both end.
        /// </summary>
        public const string COMMAND_EXIT = "\x03\x03";
    }
}
