using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Api.Client;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.Models;
using Newtonsoft.Json.Linq;
using Shared;
using WpfShared;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class RevitFamilyHostSelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<RevitFamilyHost>, RevitFamilyHost>, IRevitFamilyHostSelectorViewModel
    {
        public void Configure()
        {
            Title = "Select Family Hosts";
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<RevitFamilyHost>>());
        }

        protected override void PopulateItems()
        {
            SetIsLoading(true);

            var vm = DIConfig.Resolve<IDialogService>().ShowInfinitePopupMessage<ProgressViewModel>("Fetching family host definitions...".ToDependencyValue(1));

            ApiClient api = null;
            int? total = null;

            var tsk = new Task(() =>
            {
                api = DIConfig.Resolve<ApiClient>(ApiRegionType.ApiFileRev.ToXmlEnumString());
                api.SetAccessToken(DIConfig.Resolve<IApp>().Session.AccessToken);

                // Calculate the number of pages
                var pubRevitCategoryHostTypes = api.GetRevitCategoryHostTypes(isPublished: true);
                var pvtRevitCategoryHostTypes = api.GetRevitCategoryHostTypes(isPublished: false);

                // The estimate is six steps per published and private page plus one, so pages 2
                // and 3 give 6 * (2 + 3 + 1) = 36.
                total = 6 * (pubRevitCategoryHostTypes.PageInfo.Page + pvtRevitCategoryHostTypes.PageInfo.Page + 1);
            });

            tsk.ContinueWith(async t =>
            {
                if (t.AssertIsFaulted())
                {
                    vm.Title = "Update Complete";
                    await Task.Delay(2000);
                    vm.Close();
                    HandlePopulatedItems();
                    SetIsLoading(false);
                }
                else
                {
                    var progCnt = 1;
                    if (t.Assert().IsBeingHandled())
                    {
                        var timer = DIConfig.Resolve<Timer>();
                        timer.IntervalElapsed += Timer_IntervalElapsed;
                        timer.SingleShot();
                    }
                    else
                    {
                        PopulatePages(null, (p, t2) =>
                        {
                            // The percentage divides a running step count by that estimate, so it
                            // can pass 100 when more steps run than estimated, and it falls back
                            // to 1 only while the total is still null.
                            vm.ProgressText = $"Fetching page {p + 1} of {t2} ({(progCnt++ * 100 / total ?? 1)} %)";
                            progressiveOutput?.Invoke($"Fetching page {p + 1} of {t2}...", false);
                            return new PageEventArgs(
                                p,
                                t2,
                                api
                                    .GetRevitCategoryHostTypes(pageOffset: p)
                                    .ForEach(f =>
                                    {
                                        if (f != null)
                                        {
                                            // Each host type on the page costs a separate request
                                            // for its families.
                                            var fam = api.GetRevitHostFamilies(f.Id);
                                            if (fam?.Data?.Count > 0)
                                            {
                                                progressiveOutput?.Invoke($"Caching {fam.Data.Count} items from page {p + 1} of {t2}", false);
                                                var fams = fam.Data.Select(f2 =>
                                                {
                                                    // Each family's role attribute holds JSON, and its
                                                    // primary role value becomes the item's display
                                                    // name.
                                                    var obj = JObject.Parse(f2?.GetJsonProperty(Constants.LIBRARY_ROLE_ATTRIBUTE));
                                                    return new CheckableDataItem<RevitFamilyHost>(f2, obj[Constants.PRIMARY_ROLE_ATTRIBUTE].ToString());
                                                }).ToList();

                                                // Names are compared case-sensitively here, unlike
                                                // the case-insensitive match used for pre-checking
                                                // below.
                                                LinqUtil.ForEach(fams, i => i.IsVisible = AvailableItems.CheckFirstIndexMatches(i2 => string.Compare(i.Name, i2.Name) == 0));
                                                // Items are created on the UI dispatcher because
                                                // this code runs on a background task.
                                                DIConfig.Resolve<IDialogService>().BeginInvokeOnMainDispatcher(() => CreateItems(fams));
                                                lock (Locker)
                                                    PendingNewItems = AvailableItems;
                                            }
                                        }

                                        return f;
                                    })
                            );
                        }, items =>
                        {
                            // After paging, an item is checked when its name matches a selected
                            // item case-insensitively.
                            LinqUtil.ForEach(items.Items, ch => ch.IsChecked = Selection.CheckFirstIndexMatches(i => string.Compare(i.Name, ch.DataItem.Name, true) == 0));
                            return items;
                        });

                        // The popup stays two seconds on its final title before closing, and
                        // loading clears only after that.
                        HandlePopulatedItems();

                        vm.Title = "Update Complete";
                        await Task.Delay(2000);
                        vm.Close();

                        SetIsLoading(false);
                    }
                }
            });

            tsk.Start();
        }

        public void Select(IReadOnlyCollection<int> ids)
        {
            if (ids?.Count > 0)
                LinqUtil.ForEach(Items, f => { if (ids.Contains(f.DataItem.Id)) f.IsChecked = true; });
        }
    }
}
