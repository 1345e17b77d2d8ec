using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Models;
using Shared;
using WpfShared;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Offers two fixed version choices rather than a list fetched from a service.
    /// </summary>
    public class FileVersionSelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<IntIdName>, IntIdName>
    {
        protected override void CreateItem()
        {
            var items = new List<CheckableDataItem<IntIdName>>
            {
                new CheckableDataItem<IntIdName>() { Name = "Current" },
                new CheckableDataItem<IntIdName>() { Name = "Last Checked-In" }
            };

            CreateItems(items);
        }

        protected override void PopulateItems()
        {
            SetIsLoading(true);

            var tsk = new Task(() =>
            {
                var items = new List<CheckableDataItem<IntIdName>>()
                {
                    new CheckableDataItem<IntIdName>() { Name = "Current" },
                    new CheckableDataItem<IntIdName>() { Name = "Last Checked-In" }
                };

                // An item stays visible only if an available item has the same name, compared
                // case-insensitively.
                items.ForEach(i => i.IsVisible = AvailableItems.CheckFirstIndexMatches(i2 => string.Compare(i2.Name, i.Name, true) == 0));

                lock (Locker)
                    PendingNewItems = items;
            });

            // A faulted task and an unhandled outcome both end loading, while a handled outcome
            // retries later via a one-shot timer.
            tsk.ContinueWith(t =>
            {
                if (t.AssertIsFaulted())
                {
                    HandlePopulatedItems();
                    SetIsLoading(false);
                }
                else
                {
                    if (t.Assert().IsBeingHandled())
                    {
                        var timer = DIConfig.Current.Resolve<Timer>();
                        timer.IntervalElapsed += Timer_IntervalElapsed;
                        timer.SingleShot();
                    }
                    else
                    {
                        HandlePopulatedItems();
                        SetIsLoading(false);
                    }
                }
            });

            tsk.Start();
        }

        public void Select(IReadOnlyCollection<int> ids)
        {
            // A null or empty id list leaves every check state unchanged, and matching ids are
            // only ever checked, never cleared.
            if (ids?.Count > 0)
                LinqUtil.ForEach(Items, f => { if (ids.Contains(f.DataItem.Id)) f.IsChecked = true; });
        }
    }
}
