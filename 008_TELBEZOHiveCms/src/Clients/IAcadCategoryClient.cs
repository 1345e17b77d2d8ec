/*
 * Fetches the list of Acad categories from the server asynchronously.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    public interface IAcadCategoryClient
    {
        Task<IEnumerable<AcadCategory>> GetAsync();
    }
}
