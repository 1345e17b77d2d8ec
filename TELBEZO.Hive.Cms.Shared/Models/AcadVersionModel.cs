namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// The AutoCAD properties of a content file version (ContentFileDetails.VersionProperties): the design
    /// application version it is saved in and the components (blocks, file types) the file holds.
    /// </summary>
    public class AcadVersionModel
    {
        /// <summary>The design application version the file is saved in, e.g. 2022 (the name the server gives it).</summary>
        public int RevitApiVersion { get; set; }

        public System.Collections.Generic.List<ContentFileComponent> ContentFileComponents { get; set; }
    }
}
