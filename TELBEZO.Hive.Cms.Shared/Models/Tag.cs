/*
 * Holds the same five values as MyTag, but has no constructor taking them and no text form.
 */
using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A tag content can carry.</summary>
    public class Tag
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Scope { get; set; }
        public string Discipline { get; set; }
        public string Category { get; set; }
    }
}
