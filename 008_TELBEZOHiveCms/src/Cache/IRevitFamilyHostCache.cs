using TELBEZO.Hive.Cms.Shared.Revit.Models;

namespace TELBEZO.Hive.Cms.Cache
{
    /// <summary>
    /// The Revit family host types known to the server; moving an item keeps its Order in step
    /// with its position.
    /// </summary>
    public interface IRevitFamilyHostCache : ICache<RevitFamilyHost>
    {
    }
}
