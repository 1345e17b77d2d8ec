/*
 * Loads tags from the tag client in one request and holds them as MyTag items. The request's Sort
 * string names the set OrganizationId, or organizationType;0 when none is set. OrganizationId is
 * read when RefreshAsync runs, so set it first.
 */
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    public class OrganizationTagCache : CacheBase<MyTag>, ITagCache
    {
        private readonly ITagClient _tagClient;

        public OrganizationTagCache(ITagClient tagClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _tagClient = tagClient;
        }

        public Guid? OrganizationId { get; set; }
        public override async Task RefreshAsync()
        {
            // Page 1 with PageSize Int32.MaxValue asks for all tags in a single page.
            var tags = await _tagClient.ReadAllTagsAsync(new CMS.Shared.Api.PageParamsModel()
            {
                Page = 1,
                PageSize = Int32.MaxValue,
                Sort = OrganizationId.HasValue ? $"organizationId;{OrganizationId.Value}" : "organizationType;0"
            });

            // A null reply keeps the current tags rather than emptying the cache.
            if (tags == null)
                return;

            Clear();
            foreach (var tag in tags.Select(t => new MyTag(t.Id, t.Name, t.Scope, t.Discipline, t.Category)))
                Add(tag);
        }

        /// <summary>
        /// No field is renumbered here; the tag only changes place.
        /// </summary>
        void IObservableRangeCollection<MyTag>.Move(int oldIndex, int newIndex)
        {
            Move(oldIndex, newIndex);
        }
    }
}
