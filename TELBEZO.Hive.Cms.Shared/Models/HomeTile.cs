namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A tile on the home screen; tiles are shown by Order.</summary>
    public class HomeTile
    {
        public int Order { get; set; }

        /// <summary>The tile's id on the server (PUT HomeTile/{id}).</summary>
        public System.Guid Id { get; set; }

        /// <summary>What the tile lists; picks its route on the home screen.</summary>
        public HomeTileType HomeTileType { get; set; }

        /// <summary>The icon of the tile, also the header image of its sub-view.</summary>
        public string IconName { get; set; }
    }
}
