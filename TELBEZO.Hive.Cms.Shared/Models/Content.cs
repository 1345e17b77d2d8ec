using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A piece of content in the CMS: its identity, kind and files.</summary>
    public class Content
    {
        public Guid? Id { get; set; }

        /// <summary>The same id as <see cref="Id"/>, by the name the v3 content API uses.</summary>
        public Guid ContentId
        {
            get { return Id ?? Guid.Empty; }
            set { Id = value; }
        }

        public string Name { get; set; }
        /// <summary>The full name reported to analytics and shown in messages.</summary>
        public string ReportingFullName { get; set; }
        public ContentType ContentType { get; set; }
        public DocumentType DocumentType { get; set; }
        public Guid? CreatedById { get; set; }
        public Guid? UpdatedById { get; set; }
        public List<ContentFile> ContentFiles { get; set; } = new List<ContentFile>();

        /// <summary>Local files to upload with the content; not sent as JSON.</summary>
        [JsonIgnore]
        public IEnumerable<StreamFileDescriptor> Files { get; set; } = new List<StreamFileDescriptor>();

        public Content()
        {
        }

        /// <summary>A shallow copy of another content: the lists are copied, their items are shared.</summary>
        public Content(Content other)
            : this()
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            Id = other.Id;
            Name = other.Name;
            ReportingFullName = other.ReportingFullName;
            ContentType = other.ContentType;
            DocumentType = other.DocumentType;
            CreatedById = other.CreatedById;
            UpdatedById = other.UpdatedById;
            ContentFiles = other.ContentFiles?.ToList();
            Files = other.Files?.ToList();
        }

        public override string ToString() => Name;
    }
}
