/*
 * Holds one tag's identity, name, scope, discipline and category. It can be built empty and then
 * filled through its properties, or filled at once by the constructor.
 */
using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A tag the current user can use.</summary>
    public class MyTag
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Scope { get; set; }
        public string Discipline { get; set; }
        public string Category { get; set; }

        public MyTag()
        {
        }

        public MyTag(Guid id, string name, string scope, string discipline, string category)
        {
            Id = id;
            Name = name;
            Scope = scope;
            Discipline = discipline;
            Category = category;
        }

        /// <summary>
        /// Shows the tag by its name wherever it is turned into text.
        /// </summary>
        public override string ToString() => Name;
    }
}
