/*
 * Carries a library's Guid id and name as plain settable properties.
 */
using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>A library of content.</summary>
    public class Library
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
