namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Settings of an organization.</summary>
    public class OrganizationSettings
    {
        public bool GeneratePreviewImageWithTELBEZOGenerator { get; set; }

        /// <summary>The tags of the content shown in the details that the organization knows (set by the details, not sent).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public System.Collections.Generic.List<string> ValidatedTags { get; set; }
    }
}
