using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Tracks running design applications and which one is selected; add and remove keep the
    /// collection and its view in step.
    /// Two lists are kept: DesignApplications, the registered programs shown to the user
    /// (UI.Shared.Models.DesignApplication, found by the scanner), and AvailableDesignApplications,
    /// the proxies (DesignApplication and its Revit/AutoCAD kinds) through which the programs'
    /// web APIs are called. Both are matched by process id.
    /// </summary>
    public interface IDesignApplicationManager
    {
        UI.Shared.Models.DesignApplication SelectedDesignApplication { get; set; }
        bool AnyDesignApplicationAvailable { get; }
        ObservableRangeCollection<UI.Shared.Models.DesignApplication> DesignApplications { get; }
        ICollectionView DesignApplicationsView { get; }
        void Add(UI.Shared.Models.DesignApplication designApplication);
        void Remove(UI.Shared.Models.DesignApplication designApplication);

        bool IsSelectedDesignApplicationAcad { get; }
        bool IsSelectedDesignApplicationRevit { get; }


        bool AnyAcadDesignApplicationAvailable { get; }
        /// <summary>
        /// Raised with a string argument when the selection changes.
        /// </summary>
        event System.EventHandler<string> OnSelectionChanged;

        /// <summary>
        /// Held by a scan while it checks whether programs were already registered.
        /// </summary>
        object SyncLock { get; }

        /// <summary>
        /// Registers a program found by the scanner, on the UI thread, and returns its entry.
        /// </summary>
        Task<UI.Shared.Models.DesignApplication> AddAsync(UI.Shared.Models.DesignApplicationData designApplicationData);

        /// <summary>
        /// A snapshot of the proxies of the running programs.
        /// </summary>
        IEnumerable<DesignApplication> AvailableDesignApplications { get; }

        /// <summary>
        /// Adds a proxy; a second one for the same process id is ignored.
        /// </summary>
        void Add(DesignApplication designApplication);

        /// <summary>
        /// Removes and disposes a proxy, and drops the registered entry of its process.
        /// </summary>
        void Remove(DesignApplication designApplication);

        /// <summary>
        /// The proxy of the selected program; with none selected (or its proxy gone) the first
        /// available one; null when no program is available.
        /// </summary>
        DesignApplication GetCurrentDesignApplication();

        /// <summary>
        /// The type of GetCurrentDesignApplication(), null when there is none.
        /// </summary>
        UI.Shared.Models.DesignApplicationType? GetCurrentApplicationType();

        /// <summary>
        /// A proxy that can open content of this document type: Revit for RevitF/RevitP, AutoCAD
        /// for AcadD/AcadC, either for AcadDRvt; the current one first. Null when none runs.
        /// </summary>
        DesignApplication FindCompatibleDesignApplication(Shared.Models.DocumentType documentType);

        /// <summary>
        /// Removes (and disposes) every available proxy, as Remove does (at sign-out).
        /// </summary>
        void CloseAll();
    }
}
