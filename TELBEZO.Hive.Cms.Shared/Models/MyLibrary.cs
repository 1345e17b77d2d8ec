using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A library the current user has a role in.</summary>
    public class MyLibrary
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public LibraryRole Role { get; set; }

        /// <summary>The organization the library belongs to.</summary>
        public IdName Organization { get; set; }

        public override string ToString() => Name;
    }
}
