/*
 * Keeps the Revit categories as an observable list. RefreshAsync replaces all items with the
 * client's list in one Reset notification. A failure is logged and swallowed, so the previous
 * items stay. AddIfNotExist adds a category built in memory for an id not yet in the list, without
 * calling the client.
 */
using TELBEZO.Accounts.Shared.Sessions;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Revit.DashboardData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    public class RevitCategoryCache : CacheBase<RevitCategory>, IRevitCategoryCache
    {
        #region Fields
        private readonly IRevitCategoryClient _revitCategoryClient;
        #endregion Fields

        #region Constructor
        public RevitCategoryCache(IRevitCategoryClient revitCategoryClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _revitCategoryClient = revitCategoryClient;
        }
        #endregion Constructor

        #region IRevitCategoryCache Methods
        public override async Task RefreshAsync()
        {
            try
            {
                // A null reply leaves the current items unchanged, because RefreshRange returns
                // early on a null range.
                IEnumerable<RevitCategory> revitCategories = await _revitCategoryClient.GetRevitCategories();
                RefreshRange(revitCategories);
            }
            catch (Exception e)
            {
                ExceptionHandler.Log(e);
            }
           
        }

        public void AddIfNotExist(int categoryId, DashboardDS dashboardDS)
        {
            // Duplicates are judged by category id only, so an existing entry with a different
            // name is kept as it is.
            if (this.Any(rc => rc.RevitCategoryId == categoryId))
            {
                return;
            }

            // The name comes from the dashboard lookup and is null when the dashboard has no
            // category with this id. Created and modified take the same local time and the current
            // session's email.
            RevitCategory revitCategory = new RevitCategory
            {
                RevitCategoryId = categoryId,
                Name = dashboardDS.Categories.GetCategory(categoryId)?.CategoryName,
                DefaultMappingCategoryString = dashboardDS.Categories.GetCategory(categoryId)?.CategoryName,
               
                CreatedAt = DateTime.Now,
                CreatedBy = $"{UserSession.Instance.Email}",
                ModifiedAt = DateTime.Now,
                ModifiedBy = $"{UserSession.Instance.Email}"
            };
            Add(revitCategory);
        }

        #endregion
    }
}
