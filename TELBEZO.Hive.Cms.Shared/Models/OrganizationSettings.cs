namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Settings of an organization.</summary>
    public class OrganizationSettings
    {
        public bool GeneratePreviewImageWithTELBEZOGenerator { get; set; }
    }
}
