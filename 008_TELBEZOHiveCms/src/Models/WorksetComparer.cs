using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.Models
{
    /// <summary>
    /// Takes two project elements (worksets, views, …) for the same one when they have the same element id and name,
    /// so an element listed twice is loaded once.
    /// </summary>
    public class WorksetComparer : IEqualityComparer<RevitElementData>
    {
        public bool Equals(RevitElementData x, RevitElementData y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.ElementId == y.ElementId && string.Equals(x.Name, y.Name, StringComparison.Ordinal);
        }

        public int GetHashCode(RevitElementData obj)
        {
            return obj == null ? 0 : obj.ElementId ^ (obj.Name ?? string.Empty).GetHashCode();
        }
    }
}
