namespace TELBEZO.Revit.Configuration.Parameter
{
    /// <summary>
    /// A Revit family parameter as the parameter mapping file (RevitParameterMapping.json in the cache) lists it;
    /// the welcome screen's library creation keeps those marked imported.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }

        public bool IsImported { get; set; }
    }
}
