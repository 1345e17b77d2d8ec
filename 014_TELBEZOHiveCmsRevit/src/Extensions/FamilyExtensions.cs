using System;
using System.Linq;
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace TELBEZO.Hive.Cms.Revit.Extensions
{
    internal static class FamilyExtensions
    {
        /// <summary>
        /// Returns the first symbol of the family in id order, or null when the family has no
        /// symbols.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FamilySymbol BuildInFamilySymbol(this Family family)
        {
            if (family == null) throw new ArgumentNullException(nameof(family));

            return family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id) as FamilySymbol).FirstOrDefault();
        }

        /// <summary>
        /// An in-place family, or one without types, has nothing that can be placed in another project.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CanBePlaced(this Family family)
        {
            if (family == null) throw new ArgumentNullException(nameof(family));

            return !family.IsInPlace && family.GetFamilySymbolIds().Any();
        }
    }
}
