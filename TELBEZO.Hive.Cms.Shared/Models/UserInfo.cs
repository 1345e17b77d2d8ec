using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>The id and e-mail address of a user.</summary>
    public class UserInfo
    {
        public Guid Id { get; set; }
        public string Email { get; set; }

        public string DisplayName { get; set; }

        /// <summary>Where the user's picture is (a file path or an address); empty when the user has none.</summary>
        public string ProfileImagePath { get; set; }
    }
}
