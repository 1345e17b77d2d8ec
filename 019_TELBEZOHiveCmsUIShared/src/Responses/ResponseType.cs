namespace TELBEZO.Hive.Cms.UI.Shared.Responses
{
    public enum ResponseType
    {
        /// <summary>
        /// Failure is zero, so a default or uninitialised value reads as failure.
        /// </summary>
        Failure = 0,
        Success = 1
    }
}
