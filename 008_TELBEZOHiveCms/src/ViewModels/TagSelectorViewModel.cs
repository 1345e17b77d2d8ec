using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class TagSelectorViewModel
        : ItemSelectorViewModelBase<CheckableDataItem<MyTag>, MyTag>, ITagSelectorViewModel
    {
        /// <summary>
        /// Lists the tags of the tag cache.
        /// </summary>
        public TagSelectorViewModel(ITagCache tagCache) : base(tagCache)
        {
            PopulateItems();
        }

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(bool canCreateTag)
        {
            // With creating off, the picker only offers existing tags.
            CanCreateItem = canCreateTag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateItem()
        {
            // The new tag, named by the text typed in the filter box, gets a fresh id, so Select cannot find it
            // by a previously known id.
            var tag = new MyTag
            {
                Name = ItemFilterText,
                Id = Guid.NewGuid()
            };

            Items.Add(new CheckableDataItem<MyTag>(tag, tag.Name)
            {
                IsChecked = true
            });

            // Clearing the text after adding lets the user type the next new tag.
            ItemFilterText = string.Empty;
            UpdateDisplayText();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PopulateItems()
        {
            foreach (var tag in Cache)
            {
                if (tag != null)
                {
                    Items.Add(new CheckableDataItem<MyTag>(tag, tag.Name));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Select(IReadOnlyCollection<Guid> ids)
        {
            foreach (var lci in ids)
            {
                if (Items.Any((i) => lci == i.Data?.Id))
                {
                    // Only the first item with a matching tag id is checked; any later duplicates
                    // stay as they were.
                    Items.First((i) => lci == i.Data?.Id).IsChecked = true;
                }
                else
                {
                    // Ids that are neither listed nor found in the view's tags are skipped without
                    // notice.
                    if (Cache != null
                        &&
                        Cache.Any((t) => t.Id == lci))
                    {
                        var tag
                            =
                            Cache.First((t) => t.Id == lci);

                        Items.Add(new CheckableDataItem<MyTag>(tag, tag.Name)
                        {
                            IsChecked = true
                        });
                    }
                }
            }

            // Items is raised as a whole because checking an existing item does not change the
            // collection, so its CollectionChanged would not fire.
            this.RaisePropertyChanged(nameof(Items));
        }
        #endregion
    }
}
