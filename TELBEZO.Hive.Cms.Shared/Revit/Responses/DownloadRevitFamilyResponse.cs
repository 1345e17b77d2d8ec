using System;
using System.IO;
using Newtonsoft.Json;
using TELBEZO.Hive.Cms.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.Shared.Revit.Responses
{
    /// <summary>
    /// A downloaded Revit family: the family and its file (as an open stream or as bytes), and, when it was
    /// written out with its type catalog, the folder it went to and the path of its metadata file.
    /// </summary>
    public class DownloadRevitFamilyResponse
    {
        public RevitFamily RevitFamily { get; set; }

        public Guid FileId { get; set; }

        public byte[] RevitFamilyBlobFileBytes { get; set; }

        /// <summary>
        /// The open body of the download; the reader disposes it.
        /// </summary>
        [JsonIgnore]
        public Stream FileStream { get; set; }

        public string Filename { get; set; }

        public bool Success { get; set; }

        /// <summary>
        /// The temporary folder the family and its catalog were written to, to delete when done.
        /// </summary>
        public string TempDirectoryPath { get; set; }

        public string MetadataFilePath { get; set; }
    }
}
