// The TELBEZO Accounts calls that HIVE CMS's group and user pickers make: search the company's user groups and page
// through its users. AccountsClient (Accounts.cs) implements it against the accounts web API.
using System.Threading.Tasks;
using TELBEZO.Accounts.Shared.Models;
using TELBEZO.Client.Shared.Collections;

namespace TELBEZO.Accounts.Api.Client
{
    public interface IAccountsClient
    {
        /// <summary>
        /// The page (from 1) of the company's groups whose name holds the query (all groups for a blank query).
        /// </summary>
        Task<PagedList<Group>> SearchGroupsAsync(string query, int pageSize, int page);

        /// <summary>
        /// The page of the company's users whose e-mail or name holds the criteria's query (all for a blank query).
        /// </summary>
        Task<PagedList<User>> GetUsers(SearchAndFilterCriteria criteria);
    }
}
