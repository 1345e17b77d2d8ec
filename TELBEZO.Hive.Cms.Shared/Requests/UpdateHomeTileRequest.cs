namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Changes a home tile.</summary>
    public class UpdateHomeTileRequest
    {
        /// <summary>The tile's place on the home screen.</summary>
        public int Order { get; set; }
    }
}
