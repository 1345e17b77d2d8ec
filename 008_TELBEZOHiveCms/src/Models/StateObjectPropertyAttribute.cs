using System;

namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Marks a property that belongs to an item's state (what a copy of the item carries over);
    /// a marker only, it has no behaviour of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class StateObjectPropertyAttribute : Attribute
    {
    }
}
