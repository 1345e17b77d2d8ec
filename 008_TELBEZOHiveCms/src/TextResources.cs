namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Texts that messages name by key (nameof), in the form the resource designer writes them.
    /// </summary>
    internal static class TextResources
    {
        /// <summary>
        /// Title of the selector of the element types of a Revit project element.
        /// </summary>
        internal static string SelectFamilyType => "Select Family Type";
    }
}
