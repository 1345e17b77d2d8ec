namespace TELBEZO.Hive.Cms.UI.Shared.Responses
{
    /// <summary>
    /// Texts of the responses that the design application add-ins give. In the namespace of
    /// <c>Response</c> (019), which is where the add-in's callers look for it.
    /// </summary>
    public static class UIStrings
    {
        /// <summary>
        /// The message of a response that reports success.
        /// </summary>
        public const string SUCCESS = "Success";
    }
}
