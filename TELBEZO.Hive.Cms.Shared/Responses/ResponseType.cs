namespace TELBEZO.Hive.Cms.Shared.Responses
{
    /// <summary>The outcome of a content upsert.</summary>
    public enum ResponseType
    {
        NoResponse,
        NewContent,
        UpdatedContent,
        NoAction,
        ValidationFailed,
        UnexpectedFailure
    }
}
