/*
 * Keeps two lists of design programs. One is an observable list of registered entries, which the
 * UI filters to supported entries and groups by display name. The other is a locked list of
 * running-program proxies, keyed by process id. All changes to the observable list go through the
 * dispatcher, and removing a proxy also drops the entries with its process id and then disposes
 * it. Lookups choose the proxy whose process matches the selected entry, and otherwise the first
 * available proxy.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    public class DesignApplicationManager : NotifyPropertyChanged, IDesignApplicationManager
    {
        /// <summary>
        /// This class changes the list only through Application.Current.Dispatcher, because the
        /// default view bound to it expects its changes on the UI thread.
        /// </summary>
        private ObservableRangeCollection<UI.Shared.Models.DesignApplication> _designApplications = new ObservableRangeCollection<UI.Shared.Models.DesignApplication>();

        private bool _anyDesignApplicationAvailable = true;
        private bool _isSelectedDesignApplicationAcad = true;
        private bool _isSelectedDesignApplicationRevit = true;
        private bool _anyAcadDesignApplicationAvailable = true;

        private UI.Shared.Models.DesignApplication _selectedDesignApplication = null;

        private readonly object _syncLock = new object();
        // The proxies of the running programs; every access holds _syncLock.
        private readonly List<DesignApplication> _availableDesignApplications = new List<DesignApplication>();

        /// <summary>
        /// Raised with the new selection's Id, or null when the selection is cleared, and only when
        /// Set returns true.
        /// </summary>
        public event EventHandler<string> OnSelectionChanged;

        public bool AnyDesignApplicationAvailable
        {
            get { return _anyDesignApplicationAvailable; }
            private set { _anyDesignApplicationAvailable = value; }
        }

        public bool IsSelectedDesignApplicationAcad
        {
            get { return _isSelectedDesignApplicationAcad; }
            private set { _isSelectedDesignApplicationAcad = value; }
        }

        public bool IsSelectedDesignApplicationRevit
        {
            get { return _isSelectedDesignApplicationRevit; }
            private set { _isSelectedDesignApplicationRevit = value; }
        }

        public bool AnyAcadDesignApplicationAvailable
        {
            get { return _anyAcadDesignApplicationAvailable; }
            private set { _anyAcadDesignApplicationAvailable = value; }
        }

        public ObservableRangeCollection<UI.Shared.Models.DesignApplication> DesignApplications
        {
            get { return _designApplications; }
            set { _designApplications = value; }
        }

        public ICollectionView DesignApplicationsView
        {
            get
            {
                return _designApplicationsView;
            }
        }


        private readonly ICollectionView _designApplicationsView;

        public UI.Shared.Models.DesignApplication SelectedDesignApplication
        {
            get
            {
                return _selectedDesignApplication;
            }
            set
            {
                if (Set(ref _selectedDesignApplication, value))
                    OnSelectionChanged?.Invoke(this, value?.Id);
            }
        }

        public DesignApplicationManager()
        {
            _designApplications.CollectionChanged += DesignApplications_CollectionChanged;

            // GetDefaultView returns the shared default view of this collection, so the filter and
            // grouping set here apply to every binding that uses that view.
            _designApplicationsView = CollectionViewSource.GetDefaultView(DesignApplications);
            // Entries whose Supported is false stay in the collection but are hidden from the
            // view. The cast assumes every item is a UI DesignApplication.
            _designApplicationsView.Filter = x => ((UI.Shared.Models.DesignApplication)x).Supported;
            _designApplicationsView.GroupDescriptions.Add(new PropertyGroupDescription("DisplayName"));

            SelectedDesignApplication = DesignApplications.FirstOrDefault(da => da.Id == UI.Shared.ConfigurationManager.UserProperties.DesignApplicationId);

            if (DesignApplications.Any() && SelectedDesignApplication == null)
            {
                //If selectedDA is not found but there is already a da's list, use the first one.
                SelectedDesignApplication = DesignApplications.FirstOrDefault();
            }
        }

        public void Add(UI.Shared.Models.DesignApplication designApplication)
        {
            if (designApplication != null)
            {
                // Invoke blocks the caller until the UI thread has added the item. A null argument
                // is ignored.
                Application.Current.Dispatcher.Invoke(() => DesignApplications.Add(designApplication));
            }
        }

        public void Remove(UI.Shared.Models.DesignApplication designApplication)
        {
            if (designApplication != null)
            {
                Application.Current.Dispatcher.Invoke(() => DesignApplications.Remove(designApplication));
            }
        }

        private void DesignApplications_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Exposes the same object that guards the proxy list, so outside code that locks on it
        /// excludes the list access in Add, Remove and AvailableDesignApplications.
        /// </summary>
        public object SyncLock
        {
            get { return _syncLock; }
        }

        /// <summary>
        /// The entry wraps the scanner's data; it is added on the UI thread, like Add, but
        /// without blocking the scan.
        /// </summary>
        public async Task<UI.Shared.Models.DesignApplication> AddAsync(DesignApplicationData designApplicationData)
        {
            // Unlike the synchronous Add, a null argument throws instead of being ignored.
            if (designApplicationData == null)
                throw new ArgumentNullException(nameof(designApplicationData));

            var designApplication = new UI.Shared.Models.DesignApplication { Data = designApplicationData };
            // InvokeAsync queues the add. Awaiting it resumes only after the UI thread has added
            // the entry, so the returned object is already in the collection.
            await Application.Current.Dispatcher.InvokeAsync(() => DesignApplications.Add(designApplication));
            return designApplication;
        }

        public IEnumerable<DesignApplication> AvailableDesignApplications
        {
            get
            {
                lock (_syncLock)
                {
                    // Returns a copy taken under the lock, so callers can iterate it, or call
                    // Remove while iterating as CloseAll does, without the list changing under
                    // them.
                    return _availableDesignApplications.ToList();
                }
            }
        }

        public void Add(DesignApplication designApplication)
        {
            if (designApplication == null)
                return;

            lock (_syncLock)
            {
                // A second proxy for a process id that is already listed is dropped without
                // notice, and the first registered proxy is kept.
                if (_availableDesignApplications.Any(da => da.ProcessId == designApplication.ProcessId))
                    return;

                _availableDesignApplications.Add(designApplication);
            }
        }

        /// <summary>
        /// The proxy is disposed, so later calls through it throw ObjectDisposedException.
        /// </summary>
        public void Remove(DesignApplication designApplication)
        {
            if (designApplication == null)
                return;

            bool removed;
            lock (_syncLock)
            {
                // By reference: DesignApplication.Equals ignores the process id, so List.Remove
                // could take another instance of the same program and title.
                removed = _availableDesignApplications.RemoveAll(da => ReferenceEquals(da, designApplication)) > 0;
            }
            if (!removed)
                return;

            // The registered entries of that process go too, so the list shown no longer offers
            // a program that has exited.
            var processId = designApplication.ProcessId;
            // The dispatcher call runs after the lock is released, so this method never holds the
            // lock while it waits on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // ToList takes the matching entries first, because removing from the collection
                // while enumerating the Where query would invalidate the enumerator.
                foreach (var entry in DesignApplications.Where(da => da.Data != null && da.Data.ProcessId == processId).ToList())
                {
                    DesignApplications.Remove(entry);
                }
            });

            // Disposal comes last, after the entries are gone, and only for a proxy this call
            // actually removed, so a repeated Remove does not dispose it twice.
            designApplication.Dispose();
        }

        /// <summary>
        /// Example: with proxies for processes 10 and 20 and a selected entry whose Data has
        /// ProcessId 20, the proxy for 20 is returned. With no selection, no Data or no proxy for
        /// that id, the first available proxy (10) is returned, and with no proxies at all the
        /// result is null.
        /// </summary>
        public DesignApplication GetCurrentDesignApplication()
        {
            var available = AvailableDesignApplications.ToList();
            var selectedProcessId = SelectedDesignApplication?.Data?.ProcessId;

            return available.FirstOrDefault(da => selectedProcessId.HasValue && da.ProcessId == selectedProcessId.Value)
                ?? available.FirstOrDefault();
        }

        /// <summary>
        /// Null when no proxy is available.
        /// </summary>
        public UI.Shared.Models.DesignApplicationType? GetCurrentApplicationType()
        {
            return GetCurrentDesignApplication()?.Type;
        }

        public DesignApplication FindCompatibleDesignApplication(Shared.Models.DocumentType documentType)
        {
            Func<DesignApplication, bool> isCompatible;
            // Document types not listed here return null without consulting any proxy. AcadDRvt
            // accepts either a RevitDesignApplication or an AcadDesignApplication.
            switch (documentType)
            {
                case Shared.Models.DocumentType.RevitF:
                case Shared.Models.DocumentType.RevitP:
                    isCompatible = da => da is RevitDesignApplication;
                    break;
                case Shared.Models.DocumentType.AcadD:
                case Shared.Models.DocumentType.AcadC:
                    isCompatible = da => da is AcadDesignApplication;
                    break;
                case Shared.Models.DocumentType.AcadDRvt:
                    isCompatible = da => da is RevitDesignApplication || da is AcadDesignApplication;
                    break;
                default:
                    return null;
            }

            // The current proxy is preferred when it is compatible. Otherwise the result is the
            // first compatible proxy in registration order, or null.
            var current = GetCurrentDesignApplication();
            if (current != null && isCompatible(current))
                return current;

            return AvailableDesignApplications.FirstOrDefault(isCompatible);
        }

        /// <summary>
        /// Removes (and disposes) every available proxy, as Remove does for one (at sign-out).
        /// </summary>
        public void CloseAll()
        {
            // The loop runs over a copy from AvailableDesignApplications, so Remove can change the
            // underlying list during the loop.
            foreach (var designApplication in AvailableDesignApplications)
            {
                Remove(designApplication);
            }
        }
    }
}
