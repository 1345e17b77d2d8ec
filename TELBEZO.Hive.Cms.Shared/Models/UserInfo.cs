using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The id and e-mail address of a user.</summary>
    public class UserInfo
    {
        public Guid Id { get; set; }
        public string Email { get; set; }
    }
}
