namespace TELBEZO.Hive.Cms.UI.Shared.Responses
{
    public enum ResponseType
    {
        /// <summary>
        /// Failure is zero, so a default or uninitialised value reads as failure.
        /// </summary>
        Failure = 0,
        Success = 1,

        /// <summary>
        /// Neither: a note on what was done (e.g. the data read from a tool).
        /// </summary>
        Information = 2,

        // The names the AutoCAD add-in gives the same results.
        Error = Failure,
        Ok = Success
    }
}
