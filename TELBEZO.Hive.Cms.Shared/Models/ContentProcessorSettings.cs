using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>Settings of the server's content processor for an organization.</summary>
    public class ContentProcessorSettings
    {
        /// <summary>The organization the settings belong to.</summary>
        public Guid OrganizationId { get; set; }

        /// <summary>The Revit parameters that the processor reads from a family, held as one string.</summary>
        public string RevitParametersToInclude { get; set; }
    }
}
