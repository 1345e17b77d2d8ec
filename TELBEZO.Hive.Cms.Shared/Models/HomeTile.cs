namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A tile on the home screen; tiles are shown by Order.</summary>
    public class HomeTile
    {
        public int Order { get; set; }
    }
}
