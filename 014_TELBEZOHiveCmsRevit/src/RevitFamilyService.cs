/*
 * Holds a Revit Family supplied at construction, throwing ArgumentNullException when it is null.
 */
namespace TELBEZO.Hive.Cms.Revit
{
    using System;
    using Autodesk.Revit.DB;

    public class RevitFamilyService
    {
        private readonly Family family;

        public RevitFamilyService(Family family)
        {
            this.family = family ?? throw new ArgumentNullException(nameof(family));
        }
    }
}
