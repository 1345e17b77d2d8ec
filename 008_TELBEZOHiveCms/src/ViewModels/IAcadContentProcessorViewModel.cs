using System.Collections.ObjectModel;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    /// <summary>
    /// Edits AutoCAD block insert settings used when processing content.
    /// </summary>
    public interface IAcadContentProcessorViewModel : IViewModelBase
    {
        bool IsUpdatingAcadSettings { get; set; }

        ICommand ShowAcadColorDialogCommand { get; }

        bool IsAcadOverride { get; set; }
        bool AcadSettingsSaved { get; set; }

        /// <summary>
        /// Current block insert settings bound to the editor.
        /// </summary>
        BlockInsertData AcadBlockSettings { get; set; }

        bool IsSelectedDesignApplicationAcad { get; set; }
        ObservableCollection<string> AcadLayers { get; set; }
        ObservableCollection<string> AcadLinetypes { get; set; }
        ObservableCollection<string> AcadRawLineWeights { get; set; }
        ObservableCollection<string> AcadPlotStyles { get; set; }

        /// <summary>
        /// Measurement unit used when inserting a block.
        /// </summary>
        InsertMeasurement AcadSelectedMeasurement { get; set; }

        /// <summary>
        /// Scale and rotation are read-only here and come from the selected settings.
        /// </summary>
        double AcadSelectedScaleFactor { get; }
        double AcadSelectedScaleFactorY { get; }
        double AcadSelectedScaleFactorZ { get; }
        double AcadSelectedRotation { get;  }
        bool ReplaceOverriddenSettings { get; }

        /// <summary>
        /// Loads stored block insert values into the editor.
        /// </summary>
        void SetAcadBlockInsertValues(BlockInsertData bid);

        ObservableCollection<CmsAcadLayerProps> AcadLayerProps { get; set; }
        /// <summary>
        /// Disables the setting name field when set.
        /// </summary>
        bool ShouldAcadSettingNameDisabled { get; set; }

        /// <summary>
        /// Loads the layers, linetypes, lineweights, plot styles and colours to choose from, and the block's values.
        /// </summary>
        System.Threading.Tasks.Task LoadPropertyValuesAsync();

        /// <summary>
        /// Takes the colour the colour box chose, as its red, green and blue bytes.
        /// </summary>
        void ReadBits(byte[] bits);
    }


}
