using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Revit.DashboardData;
using System.Collections.Generic;

namespace TELBEZO.Hive.Cms.Cache
{
    public interface IAcadCategoryCache : ICache<AcadCategory>
    {
        /// <summary>
        /// The cached categories; the uploader looks a category up here by name.
        /// </summary>
        IEnumerable<AcadCategory> Categories { get; }

        /// <summary>
        /// Adds the category from dashboard data unless its id is already cached.
        /// </summary>
        void AddIfNotExist(int categoryId, DashboardDS dashboardDS);
    }
}
