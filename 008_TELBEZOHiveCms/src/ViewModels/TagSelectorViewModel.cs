using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class TagSelectorViewModel
        : ItemSelectorViewModelBase<CheckableDataItem<MyTag>, MyTag>, ITagSelectorViewModel
    {
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Configure(bool canCreateTag)
        {
            IsSelectable = false;

            MultipleSelectionEnabled = true;
            ClearActionEnabled = false;

            if (canCreateTag)
            {
                // With no create action set, the picker only offers existing tags.
                CreateItemAction = CreateItem;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void CreateItem()
        {
            // The new tag gets a fresh id, so Select cannot find it by a previously known id.
            var tag = new MyTag
            {
                Title = Title.Value,
                TagId = Guid.NewGuid()
            };

            Items.Add(new CheckableDataItem<MyTag>(tag)
            {
                IsChecked = true
            });

            // Clearing the title after adding lets the user type the next new tag.
            Title.Value = string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void PopulateItems()
        {
            void AddTags(TagCountModel tagCountModel)
            {
                var tags = tagCountModel.TagDetails;

                if (tags != null)
                {
                    foreach (var tag in tags)
                    {
                        if (tag != null)
                        {
                            Items.Add(new CheckableDataItem<MyTag>(tag));
                        }
                    }
                }
            }

            // Popular tags come first, then recently used ones; a tag in both lists is added
            // twice. A null PageSize is passed as 0.
            AddTags(new PopularTagCountModel(0, PageSize ?? 0, this.Shell()));
            AddTags(new RecentlyUsedTagCountModel(0, PageSize ?? 0, this.Shell()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Select(IReadOnlyCollection<Guid> ids)
        {
            ids.ForEach((lci) =>
            {
                if (Items.Any((i) => lci == i.Data?.TagId))
                {
                    // Only the first item with a matching tag id is checked; any later duplicates
                    // stay as they were.
                    Items.First((i) => lci == i.Data?.TagId).IsChecked = true;
                }
                else
                {
                    // Ids that are neither listed nor found in the view's tags are skipped without
                    // notice.
                    if (View.Tags != null
                        &&
                        View.Tags.Any((t) => t.TagId == lci))
                    {
                        var tag
                            =
                            View.Tags.First((t) => t.TagId == lci);

                        Items.Add(new CheckableDataItem<MyTag>(tag)
                        {
                            IsChecked = true
                        });
                    }
                }
            });

            // Items is raised as a whole because checking an existing item does not change the
            // collection, so its CollectionChanged would not fire.
            this.RaisePropertyChanged(nameof(Items));
        }
        #endregion
    }
}
