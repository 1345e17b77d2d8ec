using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Shared.Dto
{
    /// <summary>The error body the CMS server returns with a failed request.</summary>
    public class ApiErrorDto
    {
        public string Message { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }
}
