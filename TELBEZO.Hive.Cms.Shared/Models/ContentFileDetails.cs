namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>
    /// One file version of a content as the details route returns it (ContentDetails.ContentFileDetails): the file
    /// (<see cref="ContentFile"/>: its revision, FileVersion) and, for AutoCAD content, the design-application version it is saved in and its components.
    /// </summary>
    public class ContentFileDetails : ContentFile
    {
        /// <summary>The AutoCAD properties of this version; null for other content.</summary>
        public AcadVersionModel VersionProperties { get; set; }

        /// <summary>The design application (Revit) version the file is saved in, as text (from <see cref="VersionProperties"/>); null when unknown.</summary>
        public string RevitVer => VersionProperties?.RevitApiVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
