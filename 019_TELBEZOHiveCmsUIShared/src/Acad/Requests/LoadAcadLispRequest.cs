using System;

namespace TELBEZO.Hive.Cms.UI.Shared.Acad.Requests
{
    /// <summary>
    /// Script load request whose FunctionName is kept only when the script file defines that
    /// function; otherwise it stays empty.
    /// </summary>
    public class LoadAcadLispRequest : LoadAcadCoreRequest
    {
        #region public properties

        public string FunctionName { get; set; }

        #endregion

        /// <summary>
        /// The file as the add-in should read it (forward slashes); the same as FilePath.
        /// </summary>
        public string SrcFilePath
        {
            get => FilePath;
            set => FilePath = value;
        }

        /// <summary>
        /// The title of the AutoCAD window the routine is meant for (null: the active one).
        /// </summary>
        public string WindowTitle { get; set; }

        /// <summary>
        /// Whether the file is fetched again even if a copy is there.
        /// </summary>
        public bool ForceDownload { get; set; }

        /// <summary>
        /// Whether the commands run are written to the analytics log.
        /// </summary>
        public bool LogRunAutoCADCommands { get; set; }

        #region constructors
        public LoadAcadLispRequest()
        {
            FunctionName = string.Empty;
        }

        public LoadAcadLispRequest(string filePath, string funtionName, string commandString)
            : base(filePath, commandString)
        {
            // The base constructor has already set FilePath, which DoesFunctionExist reads.
            FunctionName = string.Empty;

            if (DoesFunctionExist(funtionName))
            {
                FunctionName = funtionName;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Looks for the text "(defun name (" in the file, ignoring case. Any read failure, such as
        /// a missing file or null path, counts as not found.
        /// </summary>
        private bool DoesFunctionExist(string functionName)
        {
            int position = -1;

            try
            {
                // Carriage returns are dropped before the search, so Windows and Unix line endings
                // are treated alike.
                var fileText = System.IO.File.ReadAllText(this.FilePath).Replace("\r", "");
                var testString = "(defun " + functionName + " (";
                position = fileText.IndexOf(testString, 0, StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            { }

            return position != -1;
        }
        #endregion
    }
}
