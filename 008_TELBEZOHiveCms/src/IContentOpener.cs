/*
 * Opens a content item, with flags for reloading it and starting instance placement and a search
 * page id. It also resolves the local path of a given content version.
 */
using TELBEZO.Analytics.Events;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms
{
    public interface IContentOpener
    {
        #region -API Methods-
        Task OpenAsync(Content content, bool reload, bool startInstancePlacement, Guid searchPageId, IntIdName selectdType = null);

        Task<string> GetContentActualPathAsync(Content content, int version);
        #endregion
    }
}
