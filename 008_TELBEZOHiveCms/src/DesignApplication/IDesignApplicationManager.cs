using System.ComponentModel;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Tracks running design applications and which one is selected; add and remove keep the
    /// collection and its view in step.
    /// </summary>
    public interface IDesignApplicationManager
    {
        DesignApplication SelectedDesignApplication { get; set; }
        bool AnyDesignApplicationAvailable { get; }
        ObservableRangeCollection<DesignApplication> DesignApplications { get; }
        ICollectionView DesignApplicationsView { get; }
        void Add(DesignApplication designApplication);
        void Remove(DesignApplication designApplication);

        bool IsSelectedDesignApplicationAcad { get; }
        bool IsSelectedDesignApplicationRevit { get; }


        bool AnyAcadDesignApplicationAvailable { get; }
        /// <summary>
        /// Raised with a string argument when the selection changes.
        /// </summary>
        event System.EventHandler<string> OnSelectionChanged;
    }
}
