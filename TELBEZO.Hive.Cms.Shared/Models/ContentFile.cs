using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>One file of a piece of content.</summary>
    public class ContentFile
    {
        /// <summary>The id of this file record of the content.</summary>
        public Guid ContentFileId { get; set; }
        /// <summary>The id of the stored file to download.</summary>
        public Guid FileId { get; set; }
        public string FileName { get; set; }
        /// <summary>The kind of file, e.g. its extension; pairs a returned file with an uploaded one.</summary>
        public string Type { get; set; }
        public string RevitExtensions { get; set; }
        public string RevitTags { get; set; }
        public ContentType ContentType { get; set; }
        /// <summary>The design application version the file is saved in, e.g. 2022.</summary>
        public int ProductVersion { get; set; }
        /// <summary>The revision of the file.</summary>
        public int Version { get; set; }
        public int? FileVersion { get; set; }
        public DisplayUnit? DisplayUnit { get; set; }
        /// <summary>True when the file is a Revit family (downloaded with its type catalog).</summary>
        public bool Rfa { get; set; }
        /// <summary>Where the file lies on this computer once downloaded.</summary>
        public string AbsolutePath { get; set; }

        public override string ToString() => FileName;
    }
}
