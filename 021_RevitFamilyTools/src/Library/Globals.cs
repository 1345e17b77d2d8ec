namespace TELBEZO.Revit
{
    public static class Globals
    {
        /// <summary>
        /// The family open in Revit; none when the tools run on their own.
        /// </summary>
        public static string RevitCurrentFamilyPathAndName { get; set; }
    }
}
