namespace TELBEZO.Hive.Cms.Shared.Enums
{
    /// <summary>The button a user closed a message dialog with.</summary>
    public enum DialogResultEnum
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }
}
