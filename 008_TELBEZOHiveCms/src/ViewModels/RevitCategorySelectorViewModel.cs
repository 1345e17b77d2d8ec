using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Api.Client;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Models;
using TELBEZO.Hive.Cms.Models;
using Shared;
using WpfShared;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class RevitCategorySelectorViewModel : ItemSelectorViewModelBase<CheckableDataItem<RevitCategory>, RevitCategory>, IRevitCategorySelectorViewModel
    {
        public void Configure()
        {
            Title = "Select Revit Categories";
        }

        protected override void CreateItem()
        {
            CreateItems(new List<CheckableDataItem<RevitCategory>>());
        }

        protected override void PopulateItems()
        {
            SetIsLoading(true);
            var vm = DIConfig.Resolve<IDialogService>().ShowInfinitePopupMessage<ProgressViewModel>("Fetching Revit category templates...".ToDependencyValue(1));

            ApiClient api = null;
            int? total = null;

            var tsk = new Task(() =>
            {
                api = DIConfig.Resolve<ApiClient>(ApiRegionType.ApiFileRev.ToXmlEnumString());
                api.SetAccessToken(DIConfig.Resolve<IApp>().Session.AccessToken);

                // Calculate the number of pages
                var pubRevitCategories = api.GetRevitCategories(published: true);
                var pvtRevitCategories = api.GetRevitCategories(published: false);

                // The estimate is two steps per published and private page plus one, so pages 1
                // and 4 give 2 * (1 + 4 + 1) = 12.
                total = 2 * (pubRevitCategories.PageInfo.Page + pvtRevitCategories.PageInfo.Page + 1);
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
                        PopulatePages((p, t2) =>
                        {
                            // The percentage divides a running step count by that estimate and
                            // falls back to 1 only while the total is still null.
                            vm.ProgressText = $"Fetching page {p + 1} of {t2} ({(progCnt++ * 100 / total ?? 1)} %)";
                            progressiveOutput?.Invoke($"Fetching page {p + 1} of {t2}...", false);
                            return new PageEventArgs(
                                p,
                                t2,
                                api
                                    .GetRevitCategories(pageOffset: p)
                                    .ForEach(f =>
                                    {
                                        if (f != null)
                                        {
                                            var obj = JObjectExt.Create(f.GetJsonProperty(Constants.LIBRARY_ROLE_ATTRIBUTE));
                                            // The category name comes from a JSON attribute on the
                                            // record, and records with an empty name or the
                                            // content-type name are skipped.
                                            var rcn = obj[Constants.CATEGORY_NAME_ATTRIBUTE].ToString();

                                            if (!string.IsNullOrEmpty(rcn) && string.Compare(Constants.CATEGORY_CONTENT_TYPE, rcn) != 0)
                                            {
                                                // The category item built here only gets its
                                                // visibility set, and it is never added to any list.
                                                var cat = new CheckableDataItem<RevitCategory>(f, rcn);
                                                LinqUtil.ForEach(AvailableItems, ch => cat.IsVisible = AvailableItems.CheckFirstIndexMatches(i2 => string.Compare(cat.Name, i2.Name) == 0));
                                                lock (Locker)
                                                    PendingNewItems = AvailableItems;
                                            }
                                        }

                                        return f;
                                    })
                            );
                        });

                        // As on the fault path, the popup closes two seconds after showing its
                        // final title.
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
