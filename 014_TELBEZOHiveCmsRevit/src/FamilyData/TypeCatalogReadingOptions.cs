namespace TELBEZO.Revit.TypeCatalogData
{
    /// <summary>
    /// How a type catalog is read into a TypeCatalogDS.
    /// </summary>
    public class TypeCatalogReadingOptions
    {
        /// <summary>
        /// Keep only the catalog's parameters that the family has, under the family's spelling of their names.
        /// </summary>
        public bool ValidateAgainstFamilyFile { get; set; }

        /// <summary>
        /// Give a repeated type name a number ("Name 2", "Name 3", ...) instead of repeating it.
        /// </summary>
        public bool AutoIncrementDuplicateTypeNames { get; set; }

        /// <summary>
        /// Leave out a type whose name repeats an earlier one, when names are not numbered.
        /// </summary>
        public bool SkipDuplicateTypeNamesThatAreNotAutoincremented { get; set; }
    }
}
