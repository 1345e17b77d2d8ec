using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Revit.DashboardData;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface IAcadCategoryCache : ICache<AcadCategory>
    {
        /// <summary>
        /// Adds the category from dashboard data unless its id is already cached.
        /// </summary>
        void AddIfNotExist(int categoryId, DashboardDS dashboardDS);
    }
}
