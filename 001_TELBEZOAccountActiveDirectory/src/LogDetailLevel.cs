namespace TELBEZO.Account.ActiveDirectory
{
    /// <summary>
    /// Applied to representation of update to TELBEZO accounts. If the ADSynchronizer option SkippedUpdateLoggingDetail
    /// is set to Summaar, then only one occurrence for userIDs updated with the same status will be applied
    /// to the TELBEZO log for updated users
    /// </summary>
    public enum LogDetailLevel
    {
        /// <summary>
        /// Low is zero, the default for an unset value, so uninitialised settings get the less
        /// detailed logging.
        /// </summary>
        Low,
        Normal = Low,
        High
    };
}
