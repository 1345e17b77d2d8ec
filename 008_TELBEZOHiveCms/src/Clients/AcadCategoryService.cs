using System.Collections.Generic;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <summary>
    /// Class AcadCategoryService.
    /// </summary>
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.ClientBase" />
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IAcadCategoryClient" />
    public class AcadCategoryService : ClientBase, IAcadCategoryClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/acadcategory".
        /// </summary>
        public AcadCategoryService(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/acadcategory")
        {
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <returns>A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.</returns>
        public async Task<IEnumerable<AcadCategory>> GetAsync()
        {
            // Returns every CAD category in one call; the route takes no filter.
            return await this.GetAsync<IEnumerable<AcadCategory>>($"/api/acadcategory/");
        }
    }
}
