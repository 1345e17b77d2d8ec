namespace TELBEZO.Hive.Cms.UI.SaveSearch
{
    /// <summary>
    /// The messages a running save shows in the save-search dialog; the dialog marks them once it has formatted them.
    /// </summary>
    public class ProgressMessages
    {
        public bool HasBeenFormatted { get; set; }
    }
}
