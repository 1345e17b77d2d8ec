/*
 * A cache of IntIdName items with no source of its own, holding whatever is placed into it through
 * CacheBase members.
 */
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.Clients; 
using System.Net.Http;

namespace TELBEZO.Hive.Cms.Cache
{
    public class IntIdNameCache : CacheBase<IntIdName>
    {
        public IntIdNameCache(IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
        }

        /// <summary>
        /// Finishes at once without touching the items.
        /// </summary>
        public override async Task RefreshAsync()
        {
        }
    }
}
