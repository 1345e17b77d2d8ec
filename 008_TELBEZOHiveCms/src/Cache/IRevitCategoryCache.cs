/*
 * A cache of Revit categories that can add a category by id from dashboard data.
 */
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Revit.DashboardData;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface IRevitCategoryCache : ICache<RevitCategory>
    {
        void AddIfNotExist(int categoryId, DashboardDS dashboardDS);
    }
}
