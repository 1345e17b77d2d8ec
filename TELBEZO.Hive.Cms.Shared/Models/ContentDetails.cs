namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A piece of content with its properties, tags and components, as the details route returns it.</summary>
    public class ContentDetails
    {
        /// <summary>
        /// The AutoCAD commands the content runs (command macros and CIM templates): comma separated,
        /// as stored with the content; may contain '#' characters that are not part of a command.
        /// </summary>
        public string RunAutoCADCommands { get; set; }

        public System.Guid Id { get; set; }

        /// <summary>The same as <see cref="Id"/> (the attachments' callers name it so).</summary>
        public System.Guid ContentId { get => Id; set => Id = value; }
        public string Name { get; set; }

        /// <summary>The library of the organization that holds the content.</summary>
        public System.Guid OrganizationLibraryId { get; set; }

        public int NumberOfReviews { get; set; }

        /// <summary>The average rating rounded to whole stars; <see cref="RatingExact"/> keeps it unrounded.</summary>
        public int Rating { get; set; }
        public double RatingExact { get; set; }

        /// <summary>The content's file versions with their design-application properties and components.</summary>
        public System.Collections.Generic.List<ContentFileDetails> ContentFileDetails { get; set; } = new System.Collections.Generic.List<ContentFileDetails>();

        /// <summary>The names of the tags the content carries.</summary>
        public System.Collections.Generic.List<string> Tags { get; set; }

        /// <summary>The same list as <see cref="ContentFileDetails"/>: the files of the content, one per version (the details view model's callers name it so).</summary>
        public System.Collections.Generic.List<ContentFileDetails> ContentFiles { get => ContentFileDetails; set => ContentFileDetails = value; }
    }
}
