namespace TELBEZO.Hive.Cms.Shared.Enums
{
    /// <summary>The look of a message dialog.</summary>
    public enum DialogStyleEnum
    {
        Information,
        Warning,
        Error,
        Question
    }
}
