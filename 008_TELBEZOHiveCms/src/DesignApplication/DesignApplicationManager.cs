using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.UI.Shared.Models;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Tracks the available design applications and the current selection. The availability and
    /// selection flags start true and nothing here changes them, so until they are set they report
    /// true even with an empty list.
    /// </summary>
    public class DesignApplicationManager : NotifyPropertyChanged, IDesignApplicationManager
    {
        private ObservableRangeCollection<UI.Shared.Models.DesignApplication> _designApplications = new ObservableRangeCollection<UI.Shared.Models.DesignApplication>();

        private bool _anyDesignApplicationAvailable = true;
        private bool _isSelectedDesignApplicationAcad = true;
        private bool _isSelectedDesignApplicationRevit = true;
        private bool _anyAcadDesignApplicationAvailable = true;

        private UI.Shared.Models.DesignApplication _selectedDesignApplication = null;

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
                _selectedDesignApplication = value;
            }
        }

        public DesignApplicationManager()
        {
            _designApplications.CollectionChanged += DesignApplications_CollectionChanged;

            // The view wraps this collection instance, so assigning a new list to
            // DesignApplications later leaves the view, filter and grouping on the old one.
            _designApplicationsView = CollectionViewSource.GetDefaultView(DesignApplications);
            // Only supported applications show in the view; unsupported entries stay in the list
            // and can still be selected.
            _designApplicationsView.Filter = x => ((UI.Shared.Models.DesignApplication)x).Supported;
            // Groups by display name, so two entries with the same name appear under one heading.
            _designApplicationsView.GroupDescriptions.Add(new PropertyGroupDescription("DisplayName"));

            // At construction the list is normally still empty, so this and the fallback below
            // usually leave the selection null.
            SelectedDesignApplication = DesignApplications.FirstOrDefault(da => da.Id == UI.Shared.ConfigurationManager.UserProperties.DesignApplicationId);

            if (DesignApplications.Any() && SelectedDesignApplication == null)
            {
                //If selectedDA is not found but there is already a da's list, use the first one.
                SelectedDesignApplication = DesignApplications.FirstOrDefault();
            }
        }

        /// <summary>
        /// Null is ignored. The add runs on the UI thread so bound views see the change there;
        /// Invoke blocks the caller until it is done.
        /// </summary>
        public void Add(UI.Shared.Models.DesignApplication designApplication)
        {
            if (designApplication != null)
            {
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
    }
}
