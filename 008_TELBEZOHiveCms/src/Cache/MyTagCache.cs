/*
 * Keeps a local list of tags in step with what the tag client returns, matching old and new tags
 * by Id. A refresh removes tags the server no longer returns, replaces existing ones in place and
 * appends new ones. The explicit Move reorders the underlying Collection and then calls
 * InvokeCollectionChanged.
 */
using TELBEZO.Client.Shared;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.DebugTools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
    public class MyTagCache : CacheBase<MyTag>, ITagCache
    {

        private readonly ITagClient _tagClient;

        public MyTagCache(ITagClient tagClient, IExceptionHandler exceptionHandler)
            : base(exceptionHandler)
        {
            _tagClient = tagClient;
        }

        /// <summary>
        /// Refreshes the list of tags.
        /// </summary>
        public override async Task RefreshAsync()
        {
            IEnumerable<MyTag> tags = await _tagClient.ListTagsAsync();

            // A null result empties the cache, while an empty list removes every cached tag
            // through the step below.
            if (tags == null)
            {
                Clear();
                return;
            }

            // Stale tags are copied to an array before RemoveRange, so the cache is not changed
            // while it is being enumerated.
            if (Count > 0)
            {

                // Remove items that no longer exist.
                var itemsToRemove = this.Where(oldItem => !tags.Any(newItem => newItem.Id == oldItem.Id)).ToArray();
                RemoveRange(itemsToRemove);
            }

            // Add or Update the tags.
            foreach (var item in tags)
            {
                // Example: cache [A1,B2] and incoming [B2',C3] leaves [B2] after removal, then B2'
                // replaces it at index 0 and C3 is appended, giving [B2',C3].
                var tagItem = this.FirstOrDefault(x => x.Id == item.Id);
                if (tagItem == null)
                {
                    // Add new tag.
                    Add(item);
                }
                else
                {
                    int index = IndexOf(tagItem);

                    // Update the tag.
                    this[index] = item;
                }
            }

        }


        #region ObservableRangeCollection 

        /// <summary>
        /// Moves an Item from one spot to another. 
        /// </summary>
        void IObservableRangeCollection<MyTag>.Move(int oldIndex, int newIndex)
        {

            if (oldIndex == newIndex)
            {
                return;
            }

            // newIndex counts positions after the removal, so moving 0 to 2 in [a,b,c] gives [b,c]
            // then [b,c,a].
            var item = Collection[oldIndex];
            Collection.RemoveAt(oldIndex);
            Collection.Insert(newIndex, item);

            InvokeCollectionChanged();
        }
        #endregion
    }
}
