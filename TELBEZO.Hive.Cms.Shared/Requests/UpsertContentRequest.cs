using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Requests
{
    /// <summary>Creates or updates a piece of content with its files.</summary>
    public class UpsertContentRequest
    {
        /// <summary>The content to update; null to create new content.</summary>
        public Guid? ContentId { get; set; }
        /// <summary>Seconds spent preparing the main file, filled in just before sending.</summary>
        public double DurationSeconds { get; set; }

        /// <summary>The main file; sent as a stream part, not as JSON.</summary>
        [JsonIgnore]
        public UploadFile File { get; set; }

        /// <summary>The preview image, if any; sent as a stream part, not as JSON.</summary>
        [JsonIgnore]
        public UploadFile Thumbnail { get; set; }

        public List<UpsertContentFileRequest> ContentFiles { get; set; } = new List<UpsertContentFileRequest>();

        /// <summary>The organization the content belongs to.</summary>
        public Guid OrganizationId { get; set; }

        /// <summary>The libraries and tags the content is put in and tagged with.</summary>
        public List<Guid> LibraryIds { get; set; } = new List<Guid>();

        public List<Guid> TagIds { get; set; } = new List<Guid>();

        /// <summary>The note of this revision.</summary>
        public string RevisionNote { get; set; }

        /// <summary>The content's name.</summary>
        public string Name { get; set; }

        /// <summary>The metadata read from the file (shell properties).</summary>
        public List<ContentProperty> Properties { get; set; } = new List<ContentProperty>();

        /// <summary>Whether an update of existing content starts a new revision.</summary>
        public bool IncrementRevision { get; set; }

        /// <summary>Whether the server records an activity for the upload.</summary>
        public bool GenerateActivity { get; set; }

        /// <summary>Whether the Revit family types are uploaded with the family.</summary>
        public bool UploadRevitType { get; set; }

        /// <summary>The preview generator's settings, as the design application gives them.</summary>
        public string PreviewGeneratorSettings { get; set; }

        /// <summary>Whether content with the same name is updated instead of added anew.</summary>
        public bool UpdateExistingContent { get; set; }
    }
}
