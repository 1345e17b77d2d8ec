/*
 * Edits the settings for inserting an AutoCAD block and saves them. It loads a block's saved
 * BlockInsertData, fills the choice lists for the settings editor and copies the user's selections
 * back into that data when saving through CmsAcadHelpers. LoadPropertyValuesAsync is the entry
 * point: it reads layer properties from the running AutoCAD's drawing when it can, then calls
 * PopulateAcadControls (which runs SetAcadSettingsDefaults), and the Modify methods build the
 * lists from AcadLayerProps before the saved layer values are selected. Selecting a layer through
 * AcadSelectedLayer or AcadNewLayer copies that layer's colour, linetype, lineweight, plot style
 * and lock flags into the selected values, so AcadLayerProps is the common source. Several pairs
 * of properties share one backing field, so writing one changes what the other reads. SaveSettings
 * writes everything back and, on success, clears the vary flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared;
using TELBEZO.Hive.Cms.Shared.Acad.Enums;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.SharedProps.Acad;
using System.Threading.Tasks;
using System.Windows.Media;
using TELBEZO.Hive.Cms.Shared.Acad.Methods.Cms;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class AcadContentProcessorViewModel : ViewModelBase, IAcadContentProcessorViewModel
    {
        #region Private Fields
        private readonly IOrganizationClient _organizationClient;
        /// <summary>
        /// LoadPropertyValuesAsync asks this for the current design application; if the manager is
        /// null or the application is not an AcadDesignApplication, no drawing layers are read.
        /// </summary>
        private readonly DesignApplication.IDesignApplicationManager _designApplicationManager;
        private ISelectAcadColorViewModel _selectAcadColorViewModel;

        #region Commands
        private readonly ICommand _saveSettingsCommand;
        #endregion Commands
        private int _acadTabindex;
        private bool _acadIsOverride;
        private bool _acadUpdateInstructions;
        private BlockInsertData _acadBlockSettings;
        private ObservableCollection<InsertMeasurement> _acadMeasurements;
        private InsertMeasurement _acadSelectedMeasurement;
        private ObservableCollection<InsertInsUnit> _acadUnits;
        private InsertInsUnit _acadSelectedUnit;
        private ObservableCollection<CmsAcadLayerProps> _acadLayerProps;
        private ObservableCollection<string> _acadLayers;
        private ObservableCollection<string> _acadNewLayers;
        /// <summary>
        /// Backing field for both AcadSelectedLayer and AcadNewLayer, so writing either changes
        /// what the other returns. The AcadNewLayer setter writes it directly, so the
        /// AcadSelectedLayer filter for null, empty and "Create New Layer..." does not apply there.
        /// </summary>
        private string _acadSelectedLayer;
        private ObservableCollection<string> _acadLinetypes;
        /// <summary>
        /// Shared by AcadSelectedLinetype and AcadNewLinetype, so the two read back the same
        /// selection, with AcadNewLinetype using the list's casing when the list holds a match.
        /// </summary>
        private string _acadSelectedLinetype;
        private ObservableCollection<string> _acadLineWeights;
        /// <summary>
        /// Source texts that ConvertLineWeights reshapes into AcadLineWeights; the conversion never
        /// writes back here, so it can be rerun for another measure.
        /// </summary>
        private ObservableCollection<string> _acadRawLineWeights;
        private string _acadSelectedLineWeight;
        private ObservableCollection<string> _acadPlotStyles;
        private string _acadSelectedPlotStyle;
        private ObservableCollection<string> _acadColors;
        /// <summary>
        /// Shared by AcadSelectedColor and AcadNewColor; only the AcadNewColor setter also adds the
        /// value to AcadColors.
        /// </summary>
        private string _acadSelectedColor;
        private string _acadSettingName;
        /// <summary>
        /// The setting name as SetAcadSettingsDefaults loaded it; AcadSettingName compares against
        /// it to decide whether the settings count as unsaved.
        /// </summary>
        private string _acadInitialSettingName;
        private ObservableCollection<AcadColorPair> _acadColorPairs;
        private AcadColorPair _acadSelectedColorPair;
        private ObservableCollection<string> _acadTransparencies;
        private string _acadSelectedTransparency;
        private ObservableCollection<InsertExplode> _acadExplodeOptions;
        private InsertExplode _acadSelectedExplodeOption;
        private ObservableCollection<InsertPromptForRotation> _acadPromptForRotations;
        private InsertPromptForRotation _acadSelectedPromptForRotation;
        private ObservableCollection<InsertPromptForScale> _acadPromptForScales;
        private InsertPromptForScale _acadSelectedPromptForScale;
        private ObservableCollection<double> _acadRotations;
        private double _acadSelectedRotation;
        private double _acadSelectedLinetypeScale;
        private ObservableCollection<InsertAuxScale> _acadAuxScales;
        private InsertAuxScale _acadSelectedAuxScale;
        private double _acadSelectedScaleFactor;
        private double _acadSelectedScaleFactorY;
        private double _acadSelectedScaleFactorZ;
        private bool _acadMatchXScaleFactor;
        private string _acadSelectedBlockName;
        /// <summary>
        /// The four vary flags mirror a layer's lock flags. The layer setters copy them in from
        /// CmsAcadLayerProps, SaveAcadSettingsValues writes them back, and a successful save resets
        /// all four to false. They have no public property and raise no change notification.
        /// </summary>
        private bool _isVaryColorAcad;
        private bool _isVaryLayerAcad;
        private bool _isVaryLinetypeAcad;
        private bool _isVaryLineeweightAcad;
        private bool _isNewLayer;
        private readonly ICommand _showAcadColorDialogCommand;
        /// <summary>
        /// Backing field for ShouldAcadSettingNameDisabled; it is recomputed only when
        /// AcadMatchXScaleFactor changes.
        /// </summary>
        private bool _shouldAcadSettingNameDisabled;
        #endregion Private Fields

        /// <summary>
        /// The organisation client goes on to the colour picker; the design-application manager finds the AutoCAD
        /// whose add-in reads the block's drawing.
        /// </summary>
        public AcadContentProcessorViewModel(IOrganizationClient organizationClient,
            DesignApplication.IDesignApplicationManager designApplicationManager)
        {
            _organizationClient = organizationClient;
            _designApplicationManager = designApplicationManager;
            // The command fields are built once here. The public SaveSettingsCommand and
            // ShowAcadColorDialogCommand properties create a new RelayCommand over the same
            // methods on each read.
            _saveSettingsCommand = new RelayCommand(SaveSettings);
            _showAcadColorDialogCommand = new RelayCommand(ShowAcadColorDialog);
            // Each list starts empty and non-null, so the Modify methods can Clear and Add and the
            // layer setters can query the lists before any load. AcadColorPairs is the exception:
            // it is created on the first read of AcadColorValues.
            _acadMeasurements = new ObservableCollection<InsertMeasurement>();
            _acadUnits = new ObservableCollection<InsertInsUnit>();
            _acadLayerProps = new ObservableCollection<CmsAcadLayerProps>();
            _acadLayers = new ObservableCollection<string>();
            _acadNewLayers = new ObservableCollection<string>();
            _acadLinetypes = new ObservableCollection<string>();
            _acadLineWeights = new ObservableCollection<string>();
            _acadRawLineWeights = new ObservableCollection<string>();
            _acadPlotStyles = new ObservableCollection<string>();
            _acadColors = new ObservableCollection<string>();
            _acadTransparencies = new ObservableCollection<string>();
            _acadExplodeOptions = new ObservableCollection<InsertExplode>();
            _acadPromptForRotations = new ObservableCollection<InsertPromptForRotation>();
            _acadPromptForScales = new ObservableCollection<InsertPromptForScale>();
            _acadRotations = new ObservableCollection<double>();
            _acadAuxScales = new ObservableCollection<InsertAuxScale>();
        }

        #region Overrides

        /// <summary>
        /// Adds nothing to the base refresh; the lists and selections are filled by
        /// LoadPropertyValuesAsync.
        /// </summary>
        public override async Task RefreshViewModelAsync()
        {
            await base.RefreshViewModelAsync();
        }
        #endregion Overrides

        #region Commands

        #region SaveSettingsCommand

        public ICommand SaveSettingsCommand => new RelayCommand(SaveSettings);

        /// <summary>
        /// Order matters: the on-screen selections are copied into AcadBlockSettings first, so the
        /// helper saves the current values. Being async void, it returns to the command at the
        /// first await and its outcome is not observed by the caller. On a false result nothing is
        /// shown and the vary flags keep their values.
        /// </summary>
        private async void SaveSettings()
        {
          SaveAcadSettingsValues();
          bool result = await CmsAcadHelpers.SaveAcadSettingsAsync(AcadBlockSettings);
          if (result) {
              CmsAcadHelpers.ShowAutoCloseMessageBox("Note", "Content Processor updated successfully");
              // After a successful save the four vary flags are false again; the next layer
              // selection reloads them from that layer's lock flags.
              _isVaryLayerAcad = false;
              _isVaryLineeweightAcad = false;
              _isVaryLinetypeAcad = false;
              _isVaryColorAcad = false;
          }
        }
        #endregion SaveSettingsCommand

        #endregion Commands
        #region Private Methods

        /// <summary>
        /// Runs SetAcadSettingsDefaults first, which makes sure AcadBlockSettings is non-null. It
        /// then fills AcadLayerProps only when it is empty: from CmsAcadHelpers.GetCmsLayerProps
        /// when that load succeeds, else with one fallback layer. Layers already present, for
        /// example read from the drawing, are kept and the helper is not called.
        /// </summary>
        private void PopulateAcadControls()
        {
            SetAcadSettingsDefaults();

            if (AcadLayerProps.Count == 0)
            {
                var loadResult = CmsAcadHelpers.GetCmsLayerProps();
                // If the helper succeeds but returns an empty list, AcadLayerProps stays empty and
                // no fallback layer is added.
                if (loadResult.IsSuccess)
                {
                    foreach (var p in loadResult.Value)
                        AcadLayerProps.Add(p);
                }
                else
                {
                    // The fallback layer "0" is active and unlocked. Its linetype is the
                    // "Continuous" entry of AcadLinetypes as the list stands at this moment, or
                    // null when no entry matches.
                    AcadLayerProps.Add(new CmsAcadLayerProps
                    {
                        Name = "0",
                        ByLayerColor = "White",
                        ByLayerLinetype = AcadLinetypes.FirstOrDefault(a => a.RelaxedEquals("Continuous")),
                        ByLayerLineWeight = DefaultAcadFallbacks.ByLayerLineWeight,
                        IsActive = true,
                        IsByLayerLockedLineweight = false,
                        IsByLayerLockedLinetype = false,
                        IsByLayerLockedColor = false
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds the auxiliary scales as two fixed entries. SetAcadSettingsDefaults matches the
        /// saved AuxScale against Multiplier, so a saved 12 selects the inches entry, 1 selects the
        /// foot entry, and any other value falls back to the first.
        /// </summary>
        private void ModifyAuxScales(bool includeVaries)
        {
            AcadAuxScales.Clear();

            AcadAuxScales.Add(new InsertAuxScale
            {
                Idx = 0,
                Measurement = CmsAcadConstants.AcadInches,
                Multiplier = 12
            });

            AcadAuxScales.Add(new InsertAuxScale
            {
                Idx = 1,
                Measurement = CmsAcadConstants.AcadFoot,
                Multiplier = 1
            });
        }

        /// <summary>
        /// Raises AcadUpdateInstructions and rebuilds the unit list. The list was cleared just
        /// before, so the Varies check never finds an entry and the Varies unit is added exactly
        /// when includeVaries is true.
        /// </summary>
        private void ModifyUnits(bool includeVaries)
        {
            AcadUpdateInstructions = true;
            AcadUoMs.Clear();
            if (includeVaries && AcadUoMs.All(a =>
                 !a.Description.RelaxedEquals(CmsAcadConstants.AcadVaries)))
                AcadUoMs.Add(new InsertInsUnit
                {
                    Description = CmsAcadConstants.AcadVaries,
                    Index = 9,
                    ShowMultiplierTextBox = false,
                    EnableMeasurementDescription = false
                });

            // Inches has Index 1, so a saved InsUnits of 1 selects it in SetAcadSettingsDefaults.
            AcadUoMs.Add(new InsertInsUnit
            {
                Description = CmsAcadConstants.AcadInches,
                Index = 1,
                ShowMultiplierTextBox = false,
                EnableMeasurementDescription = false
            });
            // Custom shares Index 9 with the Varies entry, and FirstOrDefault takes the first
            // match. So a saved InsUnits of 9 selects Varies when it is listed and Custom
            // otherwise, as in the false call from SetAcadSettingsDefaults.
            AcadUoMs.Add(new InsertInsUnit
            {
                Description = CmsAcadConstants.AcadCustom,
                Index = 9,
                ShowCustomMultiplierTextBox = true
            });
        }

        /// <summary>
        /// With includeVaries false the list is Yes, No, "Use CAD Block", in that order.
        /// SetAcadSettingsDefaults selects by position: index 0 for a saved PromptForRotation of 1,
        /// index 1 otherwise. A Varies entry placed first would shift that choice by one.
        /// </summary>
        private void ModifyPromptForRotations(bool includeVaries)
        {
            AcadPromptForRotations.Clear();
            if (includeVaries && AcadPromptForRotations.All(a =>
                 !a.Description.RelaxedEquals(CmsAcadConstants.AcadVaries)))
                AcadPromptForRotations.Add(new InsertPromptForRotation
                {
                    Description = CmsAcadConstants.AcadVaries
                });

            AcadPromptForRotations.Add(new InsertPromptForRotation
            {
                Description = CmsAcadConstants.AcadYes
            });

            AcadPromptForRotations.Add(new InsertPromptForRotation
            {
                Description = CmsAcadConstants.AcadNo
            });

            AcadPromptForRotations.Add(new InsertPromptForRotation
            {
                Description = "Use CAD Block"
            });
        }

        /// <summary>
        /// Three entries in a fixed order; SetAcadSettingsDefaults picks the one whose ScaleIdx
        /// equals the saved PromptForScale, else the first, Yes.
        /// </summary>
        private void ModifyPromptForScales(bool includeVaries)
        {
            AcadPromptForScales.Clear();

            AcadPromptForScales.Add(new InsertPromptForScale
            {
                Description = CmsAcadConstants.AcadYes
            });

            AcadPromptForScales.Add(new InsertPromptForScale
            {
                Description = CmsAcadConstants.AcadNo
            });

            AcadPromptForScales.Add(new InsertPromptForScale
            {
                Description = "Use CAD Block"
            });
        }

        /// <summary>
        /// Insert is Idx 0 and keeps attributes visible; Explode is Idx 1. A saved option outside 0
        /// and 1 leaves AcadSelectedExplodeOption null, which SaveAcadSettingsValues allows for
        /// with a null-conditional read.
        /// </summary>
        private void ModifyExplodeOptions(bool includeVaries)
        {
            AcadExplodeOptions.Clear();

            AcadExplodeOptions.Add(new InsertExplode
            {
                Idx = 0,
                Description = CmsAcadConstants.AcadInsert,
                IsAttributesVisible = true
            });
            AcadExplodeOptions.Add(new InsertExplode
            {
                Idx = 1,
                Description = CmsAcadConstants.AcadExplode
            });
        }

        /// <summary>
        /// Rebuilds the layer names from AcadLayerProps, in that order. AcadNewLayers gets a copy
        /// of those names only while it is empty; once filled it is kept, so its entries survive
        /// later rebuilds.
        /// </summary>
        private void ModifyLayers(bool includeVaries)
        {
            AcadLayers.Clear();

            foreach (var l in AcadLayerProps.Select(p => p.Name))
            {
                AcadLayers.Add(l);
            }

            AcadNewLayers = AcadNewLayers.Count > 0
                ? AcadNewLayers
                : new ObservableCollection<string>(AcadLayers);

            OnPropertyChanged(nameof(AcadLayers));
            OnPropertyChanged(nameof(AcadNewLayers));
        }

        /// <summary>
        /// One entry per layer, in layer order, with duplicates kept: two layers on Continuous list
        /// Continuous twice.
        /// </summary>
        private void ModifyLinetypes(bool includeVaries)
        {
            AcadLinetypes.Clear();

            foreach (var l in AcadLayerProps.Select(p => p.ByLayerLinetype))
            {
                AcadLinetypes.Add(l);
            }

            OnPropertyChanged(nameof(AcadLinetypes));
        }

        /// <summary>
        /// Varies, when requested, comes first; then each layer's plot style as stored, with
        /// duplicates kept.
        /// </summary>
        private void ModifyPlotStyles(bool includeVaries)
        {
            AcadPlotStyles.Clear();
            if (includeVaries && AcadPlotStyles.All(a =>
                 !a.RelaxedEquals(CmsAcadConstants.AcadVaries)))
                AcadPlotStyles.Add(CmsAcadConstants.AcadVaries);

            foreach (var p in AcadLayerProps.Select(p => p.ByLayerPlotStyle))
            {
                AcadPlotStyles.Add(p);
            }
        }

        /// <summary>
        /// Each layer's lineweight goes through SetLineWeightName as text, so a weight of 25 is
        /// listed as "0.25mm" and 5 as "0.05mm"; duplicates are kept.
        /// </summary>
        private void ModifyLineWeights(bool includeVaries)
        {
            AcadLineWeights.Clear();

            foreach (var w in AcadLayerProps.Select(p => SetLineWeightName(p.ByLayerLineWeight.ToString())))
            {
                AcadLineWeights.Add(w);
            }
        }

        /// <summary>
        /// Fixed transparency choices: None, then 10 through 90 in steps of ten, then ByLayer and
        /// ByBlock. Varies goes first only when includeVaries is true, since the list was just
        /// cleared.
        /// </summary>
        private void ModifyTransparencies(bool includeVaries)
        {
            AcadTransparencies.Clear();
            if (includeVaries && AcadTransparencies.All(a =>
                 !a.RelaxedEquals(CmsAcadConstants.AcadVaries)))
                AcadTransparencies.Add(CmsAcadConstants.AcadVaries);

            AcadTransparencies.Add("None");
            AcadTransparencies.Add("10");
            AcadTransparencies.Add("20");
            AcadTransparencies.Add("30");
            AcadTransparencies.Add("40");
            AcadTransparencies.Add("50");
            AcadTransparencies.Add("60");
            AcadTransparencies.Add("70");
            AcadTransparencies.Add("80");
            AcadTransparencies.Add("90");
            AcadTransparencies.Add("ByLayer");
            AcadTransparencies.Add("ByBlock");
        }

        /// <summary>
        /// Selects the saved layer's values, and the order matters. IsNewLayer is set from NewLayer
        /// first, but the AcadSelectedLayer setter that follows sets it again: false when the name
        /// is in AcadLayerProps, true otherwise. The last three lines then overwrite the colour,
        /// linetype and lineweight that setter copied from the layer with the values saved in bid.
        /// </summary>
        public void SetAcadBlockInsertValues(BlockInsertData bid)
        {
            IsNewLayer = !string.IsNullOrWhiteSpace(bid.NewLayer);
            AcadSelectedLayer = bid.LayerProps.Name;
            // Goes through the AcadNewLayer setter. When NewLayer equals the layer just selected,
            // or is null, the setter returns at once; otherwise NewLayer replaces the selection
            // and that layer's values, or the new-layer defaults, are applied.
            AcadNewLayer = bid.NewLayer;
            AcadSelectedLinetype = bid.LayerProps.ByLayerLinetype;
            AcadSelectedColor = bid.LayerProps.ByLayerColor;
            AcadSelectedLineWeight = bid.LayerProps.ByLayerLineWeight.ToString();
        }

        /// <summary>
        /// Maps the two "Yes - By ..." phrases, trimmed and compared with RelaxedEquals, to ByLayer
        /// and ByBlock; any other value, null included, comes back unchanged.
        /// </summary>
        private string SetColorName(string value)
        {
            var color = (value?.Trim().RelaxedEquals("Yes - By Layer") == true)
              ? "ByLayer"
              : (value?.Trim().RelaxedEquals("Yes - By Block") == true)
                ? "ByBlock"
                : value;

            return color;
        }

        /// <summary>
        /// Builds a millimetre label from lineweight text. One character gets "0.0" in front ("5"
        /// gives "0.05mm"); anything longer gets "0." ("25" gives "0.25mm", "100" gives "0.100mm").
        /// Null is not one character long, so it gives "0.mm".
        /// </summary>
        private string SetLineWeightName(string value)
        {
            var lw = value?.Length == 1
                ? $@"0.0{value}mm"
                : $@"0.{value}mm";

            return lw;
        }

        /// <summary>
        /// Copies the selections into AcadBlockSettings just before a save. The selected
        /// measurement, unit, prompt-for-scale and aux scale are read without null checks, so
        /// SetAcadSettingsDefaults must have run to give each a value; only the explode option may
        /// be null.
        /// </summary>
        private void SaveAcadSettingsValues()
        {
            // Both branches name the same layer, because AcadNewLayer reads _acadSelectedLayer
            // back, in the casing of AcadNewLayers when that list holds it.
            AcadBlockSettings.NewLayer = IsNewLayer
                ? AcadSelectedLayer
                : AcadNewLayer;

            AcadBlockSettings.LayerProps.Name = IsNewLayer
                ? AcadSelectedLayer
                : AcadNewLayer;

            AcadBlockSettings.LayerProps.ByLayerLinetype = AcadSelectedLinetype;
            AcadBlockSettings.LayerProps.ByLayerColor = AcadSelectedColor;
            // ToSafeInt turns the selected lineweight text into the stored integer.
            AcadBlockSettings.LayerProps.ByLayerLineWeight = AcadSelectedLineWeight.ToSafeInt();
            // The vary flags become the layer's stored lock flags.
            AcadBlockSettings.LayerProps.IsByLayerLockedLinetype = _isVaryLinetypeAcad;
            AcadBlockSettings.LayerProps.IsByLayerLockedLineweight = _isVaryLineeweightAcad;
            AcadBlockSettings.LayerProps.IsByLayerLockedColor = _isVaryColorAcad;
            AcadBlockSettings.LayerProps.IsByBlockLockedLayer = _isVaryLayerAcad;
            AcadBlockSettings.LayerProps.ByLayerPlotStyle = AcadSelectedPlotStyle;

            // Each choice is stored by its index or multiplier, the same key
            // SetAcadSettingsDefaults uses to select it again on the next load.
            AcadBlockSettings.Measurement = AcadSelectedMeasurement.Idx;
            AcadBlockSettings.InsUnits = AcadSelectedUoM.Index;
            AcadBlockSettings.ExplodeOption = AcadSelectedExplodeOption?.Idx;
            AcadBlockSettings.Rotation = AcadSelectedRotation;
            AcadBlockSettings.PromptForScale = AcadSelectedPromptForScale.ScaleIdx;
            AcadBlockSettings.AuxScale = AcadSelectedAuxScale.Multiplier;

            AcadBlockSettings.ScaleFactor = AcadSelectedScaleFactor;

            // These values live under SpecialOptions, where SetAcadSettingsDefaults reads them
            // back.
            AcadBlockSettings.SpecialOptions.MatchXScaleFactor = AcadMatchXScaleFactor;
            AcadBlockSettings.SpecialOptions.ScaleFactorY = AcadSelectedScaleFactorY;
            AcadBlockSettings.SpecialOptions.ScaleFactorZ = AcadSelectedScaleFactorZ;
        }

        /// <summary>
        /// For measure 2, each raw weight is read as a number, divided by 1000, rounded to three
        /// places and stripped of its first character, so "25" becomes 0.025 and then ".025". For
        /// any other measure the raw texts are copied unchanged. Assigning AcadLineWeights also
        /// selects its first entry.
        /// </summary>
        private void ConvertLineWeights(int measure)
        {
            AcadLineWeights = new ObservableCollection<string>(
                AcadRawLineWeights.Select(w => (measure == 2)
                  ? Math.Round(w.ToSafeDouble() / 1000, 3).ToString().Substring(1)
                  : w));
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// These three flags are plain auto-properties and raise no change notification;
        /// ReplaceOverriddenSettings is passed on to the colour picker.
        /// </summary>
        public bool IsSelectedDesignApplicationAcad { get; set; } = true;

        public bool IsUpdatingAcadSettings { get; set; } = false;

        public bool ReplaceOverriddenSettings { get; set; } = true;

        /// <summary>
        /// Setters of this shape return on an unchanged value, so bindings are notified only on a
        /// real change.
        /// </summary>
        public bool IsAcadOverride
        {
            get => _acadIsOverride;
            set
            {
                if (_acadIsOverride == value)
                    return;
                _acadIsOverride = value;
                OnPropertyChanged(nameof(IsAcadOverride));
            }
        }

        public int AcadTabIndex
        {
            get => _acadTabindex;
            set
            {
                if (_acadTabindex == value)
                    return;
                _acadTabindex = value;
                OnPropertyChanged(nameof(AcadTabIndex));
            }
        }

        public InsertMeasurement AcadSelectedMeasurement
        {
            get => _acadSelectedMeasurement;
            set
            {
                if (_acadSelectedMeasurement == value)
                    return;
                _acadSelectedMeasurement = value;
                OnPropertyChanged(nameof(AcadSelectedMeasurement));
            }
        }

        /// <summary>
        /// Plain auto-property with no notification; AcadSettingName sets it to false when the name
        /// is edited away from the loaded one.
        /// </summary>
        public bool AcadSettingsSaved { get; set; }

        public BlockInsertData AcadBlockSettings
        {
            get => _acadBlockSettings;
            set
            {
                if (_acadBlockSettings == value)
                    return;
                _acadBlockSettings = value;
                OnPropertyChanged(nameof(AcadBlockSettings));
            }
        }

        /// <summary>
        /// Collection setters of this shape notify on every assignment, even of the same instance.
        /// </summary>
        public ObservableCollection<InsertMeasurement> AcadMeasurements
        {
            get => _acadMeasurements;
            set
            {
                _acadMeasurements = value;
                OnPropertyChanged(nameof(AcadMeasurements));
            }
        }

        public InsertInsUnit AcadSelectedUoM
        {
            get => _acadSelectedUnit;
            set
            {
                if (_acadSelectedUnit == value)
                    return;
                _acadSelectedUnit = value;
                OnPropertyChanged(nameof(AcadSelectedUoM));
            }
        }

        public ObservableCollection<InsertInsUnit> AcadUoMs
        {
            get => _acadUnits;
            set
            {
                _acadUnits = value;
                OnPropertyChanged(nameof(AcadUoMs));
            }
        }

        /// <summary>
        /// Null, empty and the "Create New Layer..." entry are ignored and leave the selection as
        /// it was. A known layer, matched by RelaxedEquals, clears IsNewLayer and loads that
        /// layer's colour, linetype, lineweight, plot style and lock flags. An unknown name only
        /// sets IsNewLayer and keeps the previous values.
        /// </summary>
        public string AcadSelectedLayer
        {
            get => _acadSelectedLayer;
            set
            {
                if (value == null || value == "Create New Layer..." || value == string.Empty)
                    return;
                _acadSelectedLayer = value;

                var selectedLayerProps = AcadLayerProps
                  ?.FirstOrDefault(x => x.Name.RelaxedEquals(_acadSelectedLayer));

                if (selectedLayerProps != null) {
                    IsNewLayer = false;

                    AcadSelectedColor = selectedLayerProps.ByLayerColor;
                    AcadSelectedLinetype = selectedLayerProps.ByLayerLinetype;
                    // The lineweight is taken as the layer's raw value text, for example "25".
                    AcadSelectedLineWeight = selectedLayerProps.ByLayerLineWeight.ToString();
                    AcadSelectedPlotStyle = selectedLayerProps.ByLayerPlotStyle;
                    _isVaryColorAcad = selectedLayerProps.IsByLayerLockedColor;
                    _isVaryLinetypeAcad = selectedLayerProps.IsByLayerLockedLinetype;
                    _isVaryLayerAcad = selectedLayerProps.IsByBlockLockedLayer;
                    _isVaryLineeweightAcad = selectedLayerProps.IsByLayerLockedLineweight;
                }
                else {
                    IsNewLayer = true;
                }
                OnPropertyChanged(nameof(AcadSelectedLayer));
            }
        }

        public bool IsNewLayer {
            get => _isNewLayer;
            set {
                if (_isNewLayer == value) return;
                _isNewLayer = value;
                OnPropertyChanged(nameof(IsNewLayer));
            }
        }

        /// <summary>
        /// Returns the AcadNewLayers entry that matches the selected layer, so that entry's casing
        /// wins; otherwise returns the selected layer itself.
        /// </summary>
        public string AcadNewLayer
        {
            get => _acadNewLayers != null && _acadNewLayers.Any(f => f.RelaxedEquals(_acadSelectedLayer))
                ? _acadNewLayers.FirstOrDefault(f => f.RelaxedEquals(_acadSelectedLayer))
                : _acadSelectedLayer;
            set
            {
                // Returns on null or on the current selection; empty text and "Create New
                // Layer..." are not filtered here.
                if (_acadSelectedLayer == value || value == null)
                    return;
                // The value is stored as typed and then replaced by the matching AcadNewLayers
                // entry, so "walls" becomes "Walls" when that entry exists.
                _acadSelectedLayer = value;
                if (_acadNewLayers != null && _acadNewLayers.Any(f => f.RelaxedEquals(value)))
                    _acadSelectedLayer = _acadNewLayers
                      ?.FirstOrDefault(f => f.RelaxedEquals(value));

                ObservableCollection<string> al = AcadLayers;
                List<string> le = al != null ? al.ToList() : null;
                // When AcadLayers is null or empty, the layer values and IsNewLayer are left
                // alone.
                if (le != null && le.Count > 0)
                {
                    // A name already in AcadLayers loads its properties, as AcadSelectedLayer
                    // does, when AcadLayerProps holds it. A name not in the list marks a new layer
                    // and applies the DefaultAcadFallbacks colour, linetype and lineweight for new
                    // layers.
                    if (le.Any(a => a.RelaxedEquals(_acadSelectedLayer))) {
                        var selectedLayerProps = AcadLayerProps
                          ?.FirstOrDefault(x => x.Name.RelaxedEquals(_acadSelectedLayer));

                        if (selectedLayerProps != null) {
                            IsNewLayer = false;

                            AcadSelectedColor = selectedLayerProps.ByLayerColor;
                            AcadSelectedLinetype = selectedLayerProps.ByLayerLinetype;
                            AcadSelectedLineWeight = selectedLayerProps.ByLayerLineWeight.ToString();
                            AcadSelectedPlotStyle = selectedLayerProps.ByLayerPlotStyle;
                            _isVaryColorAcad = selectedLayerProps.IsByLayerLockedColor;
                            _isVaryLinetypeAcad = selectedLayerProps.IsByLayerLockedLinetype;
                            _isVaryLayerAcad = selectedLayerProps.IsByBlockLockedLayer;
                            _isVaryLineeweightAcad = selectedLayerProps.IsByLayerLockedLineweight;
                        }
                    }
                    else {
                        IsNewLayer = true;

                        AcadSelectedColor = DefaultAcadFallbacks.NewLayerColor;
                        AcadSelectedLinetype = DefaultAcadFallbacks.NewLayerLinetype; ;
                        AcadSelectedLineWeight = DefaultAcadFallbacks.NewLayerLineWeight;
                    }
                }

                // Rebuilds AcadLayers with every AcadTypeNewLayer entry removed and one appended,
                // so whenever the list existed that entry ends it: ["0", new-layer entry, "Walls"]
                // becomes ["0", "Walls", new-layer entry]. The typed name itself is not added to
                // the list.
                AcadLayers = (le != null)
                  ? new ObservableCollection<string>(le.Where(a => a != CmsAcadConstants.AcadTypeNewLayer))
                  {
                    CmsAcadConstants.AcadTypeNewLayer
                  }
                  : new ObservableCollection<string>();

                // Only AcadNewLayer is notified; AcadSelectedLayer shares the field but gets no
                // notification here.
                OnPropertyChanged(nameof(AcadNewLayer));
            }
        }

        public ObservableCollection<CmsAcadLayerProps> AcadLayerProps {
            get => _acadLayerProps;
            set {
                if (_acadLayerProps == value) return;
                _acadLayerProps = value;
                OnPropertyChanged(nameof(AcadLayerProps));
            }
        }

        public ObservableCollection<string> AcadLayers
        {
            get => _acadLayers;
            set
            {
                _acadLayers = value;
                OnPropertyChanged(nameof(AcadLayers));
            }
        }

        public ObservableCollection<string> AcadNewLayers
        {
            get => _acadNewLayers;
            set
            {
                _acadNewLayers = value;
                OnPropertyChanged(nameof(AcadNewLayers));
            }
        }

        public string AcadSelectedLinetype
        {
            get => _acadSelectedLinetype;
            set
            {
                if (_acadSelectedLinetype == value || value == null)
                    return;
                _acadSelectedLinetype = value;
                OnPropertyChanged(nameof(AcadSelectedLinetype));
            }
        }

        /// <summary>
        /// Returns the AcadLinetypes entry that matches the selection, in the list's casing, else
        /// the selection itself.
        /// </summary>
        public string AcadNewLinetype
        {
            get =>
                _acadLinetypes.Any(f => f.RelaxedEquals(_acadSelectedLinetype))
                    ? _acadLinetypes.FirstOrDefault(f => f.RelaxedEquals(_acadSelectedLinetype))
                    : _acadSelectedLinetype;
            set
            {
                // Ignores null and the current value; otherwise stores the matching AcadLinetypes
                // entry in its casing, or the typed text.
                if (_acadSelectedLinetype == value || value == null)
                    return;
                _acadSelectedLinetype = value;
                if (_acadLinetypes.Any(f => f.RelaxedEquals(value)))
                    _acadSelectedLinetype = _acadLinetypes
                      ?.FirstOrDefault(f => f.RelaxedEquals(value));
                ObservableCollection<string> al = AcadLinetypes;
                List<string> le = al != null ? al.ToList() : null;
                // A linetype missing from a non-empty list is appended and the list replaced by a
                // new collection; with an empty list the name is not added.
                if (le != null && le.Count > 0)
                    if (le.Count(a => a.RelaxedEquals(value)) == 0)
                        le.Add(_acadSelectedLinetype);
                AcadLinetypes = le != null ? new ObservableCollection<string>(le) : new ObservableCollection<string>();
                OnPropertyChanged(nameof(AcadNewLinetype));
            }
        }

        public ObservableCollection<string> AcadLinetypes
        {
            get => _acadLinetypes;
            set
            {
                _acadLinetypes = value;
                OnPropertyChanged(nameof(AcadLinetypes));
            }
        }

        /// <summary>
        /// Every write notifies. A non-empty name that differs from the one loaded by
        /// SetAcadSettingsDefaults sets AcadSettingsSaved to false; changing back to the loaded
        /// name does not set it to true.
        /// </summary>
        public string AcadSettingName
        {
            get => _acadSettingName;
            set
            {
                _acadSettingName = value;
                if (!string.IsNullOrEmpty(_acadSettingName) &&
                    _acadInitialSettingName != _acadSettingName)
                    AcadSettingsSaved = false;
                OnPropertyChanged(nameof(AcadSettingName));
            }
        }

        /// <summary>
        /// Does not add the colour to AcadColors; only AcadNewColor does.
        /// </summary>
        public string AcadSelectedColor
        {
            get => _acadSelectedColor;
            set
            {
                if (_acadSelectedColor == value || value == null)
                    return;
                _acadSelectedColor = value;
                OnPropertyChanged(nameof(AcadSelectedColor));
            }
        }

        public AcadColorPair AcadSelectedColorPair
        {
            get => _acadSelectedColorPair;
            set
            {
                if (_acadSelectedColorPair == value)
                    return;
                _acadSelectedColorPair = value;
                OnPropertyChanged(nameof(AcadSelectedColorPair));
            }
        }

        public bool AcadUpdateInstructions
        {
            get => _acadUpdateInstructions;
            set
            {
                _acadUpdateInstructions = value;
                OnPropertyChanged(nameof(AcadUpdateInstructions));
            }
        }

        public ICommand ShowAcadColorDialogCommand => new RelayCommand(ShowAcadColorDialog);

        /// <summary>
        /// Opens the colour picker modally, starting at the colour index of Color. Only an OK
        /// result (true) changes the colour. The duplicate-name vary case gives the default ByBlock
        /// colour; otherwise the chosen colour's name is used, which is null when the picker has no
        /// selected colour.
        /// </summary>
        private void ShowAcadColorDialog()
        {
            int colorIndex = Color.ToArgb().GetColorIndex();
            var _selectAcadColorViewModel = new SelectAcadColorViewModel(_organizationClient) {
                CurrentColorIndex = colorIndex,
                ReplaceOverriddenSettings = ReplaceOverriddenSettings
            };
            var pickColorDialog = new Views.SelectAcadColor { DataContext = _selectAcadColorViewModel };
            var pickColorDialogResult = pickColorDialog.ShowDialog();
            if (pickColorDialogResult == true)
            {
                AcadNewColor = _selectAcadColorViewModel.IsVaryColorDuplicateNameAcad
                    ? CmsAcadConstants.AcadDefaultColorByBlock
                    : _selectAcadColorViewModel.SelectedAcadColor?.Name;

                AcadNewColor = _selectAcadColorViewModel.IsVaryColorDuplicateNameAcad
                    ? CmsAcadConstants.AcadDefaultColorByBlock
                    : _selectAcadColorViewModel.SelectedAcadColor?.Name;
                // AcadNewColor has already written the shared field, so this setter returns
                // without notifying; the explicit notification below makes bindings on
                // AcadSelectedColor refresh.
                AcadSelectedColor = AcadNewColor;
                OnPropertyChanged(nameof(AcadSelectedColor));
            }
        }

        /// <summary>
        /// Shares the backing field of AcadSelectedColor. A changed value is added to a non-empty
        /// AcadColors when missing, and AcadColors is replaced by a new collection either way. A
        /// null value is still stored but skips this property's notification.
        /// </summary>
        public string AcadNewColor
        {
            get => _acadSelectedColor;
            set
            {
                if (_acadSelectedColor == value)
                    return;
                _acadSelectedColor = value;
                ObservableCollection<string> ac = AcadColors;
                List<string> le = ac != null ? ac.ToList() : null;
                if (le != null && le.Count > 0)
                    if (!le.Contains(_acadSelectedColor))
                        le.Add(_acadSelectedColor);
                AcadColors = le != null ? new ObservableCollection<string>(le) : new ObservableCollection<string>();
                if (value == null)
                    return;
                OnPropertyChanged(nameof(AcadNewColor));
            }
        }

        public ObservableCollection<string> AcadColors
        {
            get => _acadColors;
            set
            {
                _acadColors = value;
                OnPropertyChanged(nameof(AcadColors));
            }
        }

        public ObservableCollection<AcadColorPair> AcadColorPairs
        {
            get => _acadColorPairs;
            set
            {
                _acadColorPairs = value;
                OnPropertyChanged(nameof(AcadColorPairs));
            }
        }

        public string AcadSelectedLineWeight
        {
            get => _acadSelectedLineWeight;
            set
            {
                if (_acadSelectedLineWeight == value || value == null)
                    return;
                _acadSelectedLineWeight = value;
                OnPropertyChanged(nameof(AcadSelectedLineWeight));
            }
        }

        public ObservableCollection<string> AcadRawLineWeights
        {
            get => _acadRawLineWeights;
            set
            {
                _acadRawLineWeights = value;
                OnPropertyChanged(nameof(AcadRawLineWeights));
            }
        }

        /// <summary>
        /// Assigning a non-empty list also selects its first entry by writing the backing field
        /// directly, so AcadSelectedLineWeight raises no notification for that change.
        /// </summary>
        public ObservableCollection<string> AcadLineWeights
        {
            get => _acadLineWeights;
            set
            {
                if (value?.Any() == true)
                    _acadSelectedLineWeight = value.First();
                _acadLineWeights = value;
                OnPropertyChanged(nameof(AcadLineWeights));
            }
        }

        public ObservableCollection<string> AcadPlotStyles
        {
            get => _acadPlotStyles;
            set
            {
                _acadPlotStyles = value;
                OnPropertyChanged(nameof(AcadPlotStyles));
            }
        }

        public ObservableCollection<InsertAuxScale> AcadAuxScales
        {
            get => _acadAuxScales;
            set
            {
                _acadAuxScales = value;
                OnPropertyChanged(nameof(AcadAuxScales));
            }
        }

        public string AcadSelectedTransparency
        {
            get => _acadSelectedTransparency;
            set
            {
                if (_acadSelectedTransparency == value || value == null)
                    return;
                _acadSelectedTransparency = value;
                OnPropertyChanged(nameof(AcadSelectedTransparency));
            }
        }

        public ObservableCollection<string> AcadTransparencies
        {
            get => _acadTransparencies;
            set
            {
                _acadTransparencies = value;
                OnPropertyChanged(nameof(AcadTransparencies));
            }
        }

        public string AcadSelectedPlotStyle
        {
            get => _acadSelectedPlotStyle;
            set
            {
                if (_acadSelectedPlotStyle == value || value == null)
                    return;
                _acadSelectedPlotStyle = value;
                OnPropertyChanged(nameof(AcadSelectedPlotStyle));
            }
        }

        public InsertAuxScale AcadSelectedAuxScale
        {
            get => _acadSelectedAuxScale;
            set
            {
                if (_acadSelectedAuxScale == value)
                    return;
                _acadSelectedAuxScale = value;
                OnPropertyChanged(nameof(AcadSelectedAuxScale));
            }
        }

        public InsertExplode AcadSelectedExplodeOption
        {
            get => _acadSelectedExplodeOption;
            set
            {
                if (_acadSelectedExplodeOption == value)
                    return;
                _acadSelectedExplodeOption = value;
                OnPropertyChanged(nameof(AcadSelectedExplodeOption));
            }
        }

        public ObservableCollection<InsertExplode> AcadExplodeOptions
        {
            get => _acadExplodeOptions;
            set
            {
                _acadExplodeOptions = value;
                OnPropertyChanged(nameof(AcadExplodeOptions));
            }
        }

        public InsertPromptForRotation AcadSelectedPromptForRotation
        {
            get => _acadSelectedPromptForRotation;
            set
            {
                if (_acadSelectedPromptForRotation == value)
                    return;
                _acadSelectedPromptForRotation = value;
                OnPropertyChanged(nameof(AcadSelectedPromptForRotation));
            }
        }

        public InsertPromptForScale AcadSelectedPromptForScale
        {
            get => _acadSelectedPromptForScale;
            set
            {
                if (_acadSelectedPromptForScale == value)
                    return;
                _acadSelectedPromptForScale = value;
                OnPropertyChanged(nameof(AcadSelectedPromptForScale));
            }
        }

        public ObservableCollection<InsertPromptForRotation> AcadPromptForRotations
        {
            get => _acadPromptForRotations;
            set
            {
                if (_acadPromptForRotations == value)
                    return;
                _acadPromptForRotations = value;
                OnPropertyChanged(nameof(AcadPromptForRotations));
            }
        }

        public ObservableCollection<InsertPromptForScale> AcadPromptForScales
        {
            get => _acadPromptForScales;
            set
            {
                if (_acadPromptForScales == value)
                    return;
                _acadPromptForScales = value;
                OnPropertyChanged(nameof(AcadPromptForScales));
            }
        }

        public string AcadSelectedBlockName
        {
            get => _acadSelectedBlockName;
            set
            {
                if (_acadSelectedBlockName == value)
                    return;
                _acadSelectedBlockName = value;
                OnPropertyChanged(nameof(AcadSelectedBlockName));
            }
        }

        public double AcadSelectedRotation
        {
            get => _acadSelectedRotation;
            set
            {
                // Changes smaller than 0.00001 are ignored: 90 followed by 90.000001 keeps 90 and
                // raises nothing. The scale and linetype-scale setters below use the same
                // tolerance.
                if (Math.Abs(_acadSelectedRotation - value) < 0.00001)
                    return;
                _acadSelectedRotation = value;
                OnPropertyChanged(nameof(AcadSelectedRotation));
            }
        }

        public ObservableCollection<double> AcadRotations
        {
            get => _acadRotations;
            set
            {
                if (_acadRotations == value)
                    return;
                _acadRotations = value;
                OnPropertyChanged(nameof(AcadRotations));
            }
        }

        public double AcadSelectedScaleFactor
        {
            get => _acadSelectedScaleFactor;
            set
            {
                if (Math.Abs(_acadSelectedScaleFactor - value) < 0.00001)
                    return;
                _acadSelectedScaleFactor = value;
                OnPropertyChanged(nameof(AcadSelectedScaleFactor));
            }
        }

        public double AcadSelectedScaleFactorY
        {
            get => _acadSelectedScaleFactorY;
            set
            {
                if (Math.Abs(_acadSelectedScaleFactorY - value) < 0.00001)
                    return;
                _acadSelectedScaleFactorY = value;
                OnPropertyChanged(nameof(AcadSelectedScaleFactorY));
            }
        }

        public bool AcadMatchXScaleFactor
        {
            get => _acadMatchXScaleFactor;
            set
            {
                if (_acadMatchXScaleFactor == value)
                    return;
                _acadMatchXScaleFactor = value;
                // Recomputed only when this flag changes. It is true when the trimmed setting name
                // matches "Overridden Block" by RelaxedEquals, and false otherwise or when the
                // name is null.
                ShouldAcadSettingNameDisabled = AcadSettingName?.Trim().RelaxedEquals("Overridden Block") == true;
                OnPropertyChanged(nameof(AcadMatchXScaleFactor));
            }
        }

        public double AcadSelectedScaleFactorZ
        {
            get => _acadSelectedScaleFactorZ;
            set
            {
                if (Math.Abs(_acadSelectedScaleFactorZ - value) < 0.00001)
                    return;
                _acadSelectedScaleFactorZ = value;
                OnPropertyChanged(nameof(AcadSelectedScaleFactorZ));
            }
        }

        public double AcadSelectedLinetypeScale
        {
            get => _acadSelectedLinetypeScale;
            set
            {
                if (Math.Abs(_acadSelectedLinetypeScale - value) < 0.00001)
                    return;
                _acadSelectedLinetypeScale = value;
                OnPropertyChanged(nameof(AcadSelectedLinetypeScale));
            }
        }

        public bool ShouldAcadSettingNameDisabled
        {
            get => _shouldAcadSettingNameDisabled;
            set
            {
                if (value == _shouldAcadSettingNameDisabled)
                    return;
                _shouldAcadSettingNameDisabled = value;
                OnPropertyChanged(nameof(ShouldAcadSettingNameDisabled));
            }
        }

        #endregion Public Properties
        /// <summary>
        /// Maps an insert-units code to an Idx of AcadMeasurements. Codes above 28 give 0 (Varies),
        /// 22 through 28 give 2 (Metric), and anything lower, including zero and negatives, gives 1
        /// (Imperial). For example, 25 gives 2 and 4 gives 1.
        /// </summary>
        public int GetMeasurement(int insUnit)
        {
            if (insUnit > 28)
                return 0;
            if (insUnit >= 22 && insUnit <= 28)
                return 2;

            return 1;
        }

        #region Loading

        private System.Drawing.Color _color;

        /// <summary>
        /// The colour that the colour picker opens at (its nearest colour index), as the colour box chose it.
        /// </summary>
        public System.Drawing.Color Color
        {
            get => _color;
            // Every assignment notifies, even of an equal colour.
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        /// <summary>
        /// The colour box's entries: each colour of the palette (made on first read) by its index (the key) and its
        /// red, green and blue, one character a byte (the value, which the view hands back to ReadBits).
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AcadColorValues => (AcadColorPairs ?? (AcadColorPairs = new ObservableCollection<AcadColorPair>(new AcadColorListHelper().Colors)))
            .Select(p => new KeyValuePair<string, string>(p.AcadColor.Name, new string(new[] { (char)p.Color.R, (char)p.Color.G, (char)p.Color.B })));

        /// <summary>
        /// Takes the colour the colour box chose, as its red, green and blue bytes (with alpha first when there are
        /// four); other lengths are ignored.
        /// </summary>
        public void ReadBits(byte[] bits)
        {
            // A three-byte colour gets full opacity. Null leaves Color as it was, and each
            // accepted call notifies even when the colour is the same.
            if (bits?.Length == 3)
                Color = System.Drawing.Color.FromArgb(bits[0], bits[1], bits[2]);
            else if (bits?.Length == 4)
                Color = System.Drawing.Color.FromArgb(bits[0], bits[1], bits[2], bits[3]);
        }

        /// <summary>
        /// Lists the fixed choices (measurements, units, auxiliary scales, explode options, prompts, transparencies,
        /// rotations, the colour palette) and selects in them, and in the scales and names, what the block's settings
        /// hold (new settings when there are none).
        /// </summary>
        private void SetAcadSettingsDefaults()
        {
            // AcadBlockSettings is created here when missing, which lets the save path and
            // LoadPropertyValuesAsync use it afterwards without null checks.
            if (AcadBlockSettings == null)
                AcadBlockSettings = new BlockInsertData();
            var settings = AcadBlockSettings;

            AcadMeasurements = new ObservableCollection<InsertMeasurement>
            {
                new InsertMeasurement { Idx = 0, Description = CmsAcadConstants.AcadVaries },
                new InsertMeasurement { Idx = 1, Description = "Imperial" },
                new InsertMeasurement { Idx = 2, Description = "Metric" }
            };
            // A non-zero saved Measurement wins; zero falls back to GetMeasurement on InsertUnits,
            // so Measurement 0 with InsertUnits 24 selects Metric. A value with no entry, such as
            // 5, falls back to Imperial.
            var measurement = settings.Measurement != 0 ? settings.Measurement : GetMeasurement(settings.InsertUnits);
            AcadSelectedMeasurement = AcadMeasurements.FirstOrDefault(m => m.Idx == measurement) ?? AcadMeasurements[1];

            // Each list is rebuilt just before its selection, because the selection is searched in
            // the new list. ModifyUnits also sets AcadUpdateInstructions to true.
            ModifyUnits(false);
            AcadSelectedUoM = AcadUoMs.FirstOrDefault(u => u.Index == settings.InsUnits) ?? AcadUoMs.First();
            ModifyAuxScales(false);
            AcadSelectedAuxScale = AcadAuxScales.FirstOrDefault(a => Math.Abs(a.Multiplier - settings.AuxScale) < 0.00001) ?? AcadAuxScales.First();
            ModifyExplodeOptions(false);
            // ExplodeOption is used when set, otherwise ExplodeOnInsert; if neither matches, the
            // selection is null.
            AcadSelectedExplodeOption = AcadExplodeOptions.FirstOrDefault(e => e.Idx == (settings.ExplodeOption ?? settings.ExplodeOnInsert));
            ModifyPromptForRotations(false);
            AcadSelectedPromptForRotation = AcadPromptForRotations[settings.PromptForRotation == 1 ? 0 : 1];
            ModifyPromptForScales(false);
            AcadSelectedPromptForScale = AcadPromptForScales.FirstOrDefault(p => p.ScaleIdx == settings.PromptForScale) ?? AcadPromptForScales.First();
            ModifyTransparencies(false);
            // The transparency is taken as text without checking that it is in AcadTransparencies;
            // a null saved value becomes ByLayer.
            AcadSelectedTransparency = settings.Transparency ?? "ByLayer";
            AcadRotations = new ObservableCollection<double> { 0, 90, 180, 270 };

            AcadSelectedBlockName = settings.BlockName;
            // The initial name is stored before AcadSettingName is set, so that setter sees an
            // unchanged name and leaves AcadSettingsSaved alone.
            _acadInitialSettingName = settings.Name;
            AcadSettingName = settings.Name;
            AcadSelectedRotation = settings.Rotation;
            AcadSelectedScaleFactor = settings.ScaleFactor;
            AcadSelectedScaleFactorY = settings.SpecialOptions.ScaleFactorY;
            AcadSelectedScaleFactorZ = settings.SpecialOptions.ScaleFactorZ;
            // Set after the name so that, when the flag changes, ShouldAcadSettingNameDisabled is
            // computed from the loaded name.
            AcadMatchXScaleFactor = settings.SpecialOptions.MatchXScaleFactor;
            // The linetype scale starts at 1 on every load; the saved settings are not consulted
            // for it.
            AcadSelectedLinetypeScale = 1;
        }

        /// <summary>
        /// Loads the choices of the settings: the layers of the block's drawing (SourceFile) through the AutoCAD add-in
        /// when an AutoCAD is running, else the layers of the saved settings, else layer "0"; their linetypes,
        /// lineweights, plot styles and colours; then selects the block's saved layer values, or the drawing's active
        /// layer.
        /// </summary>
        public async Task LoadPropertyValuesAsync()
        {
            // IsBusy is cleared in finally, so it drops even when an exception other than the
            // handled one escapes.
            IsBusy = true;
            try
            {
                // Only an AcadDesignApplication can read layers; any other current application, or
                // none, gives null, and the drawing is skipped.
                var acad = _designApplicationManager?.GetCurrentDesignApplication() as DesignApplication.AcadDesignApplication;
                var drawing = AcadBlockSettings?.SourceFile;
                // Drawing layers are read only while no layers are loaded, an AutoCAD is current
                // and a source file is set; otherwise PopulateAcadControls decides where layers
                // come from.
                if (AcadLayerProps.Count == 0 && acad != null && !string.IsNullOrWhiteSpace(drawing))
                {
                    try
                    {
                        // A null result counts as no layers; each layer goes through
                        // WithByLayerValues before it is added.
                        foreach (var layer in await acad.GetDocumentLayerPropsAsync(drawing) ?? new List<CmsAcadLayerProps>())
                            AcadLayerProps.Add(layer.WithByLayerValues());
                    }
                    catch (System.Net.Http.HttpRequestException e)
                    {
                        // Only HTTP request failures are logged and swallowed, leaving the helper
                        // or the fallback layer to fill the list; other exceptions propagate to
                        // the caller.
                        Logger?.LogException(e, $"The layers of {drawing} could not be read");
                    }
                }

                // Must run before the Modify calls: it sets the defaults and fills AcadLayerProps,
                // from which those calls build the lists.
                PopulateAcadControls();
                ModifyLayers(false);
                ModifyLinetypes(false);
                ModifyLineWeights(false);
                ModifyPlotStyles(false);
                // Colours start with ByLayer and the default ByBlock colour, followed by the
                // layers' colours. Blanks are dropped and duplicates are removed without regard to
                // case, keeping the first, so "Red" and "red" give one "Red".
                AcadColors = new ObservableCollection<string>(new[] { "ByLayer", CmsAcadConstants.AcadDefaultColorByBlock }
                    .Concat(AcadLayerProps.Select(p => p.ByLayerColor))
                    .Where(c => !string.IsNullOrWhiteSpace(c))
                    .Distinct(StringComparer.OrdinalIgnoreCase));

                // AcadBlockSettings is non-null here because SetAcadSettingsDefaults created it. A
                // saved layer name restores the saved values; otherwise the active layer, or
                // failing that the first layer, is selected. With no layers the name is null,
                // which the setter ignores.
                if (!string.IsNullOrWhiteSpace(AcadBlockSettings.LayerProps?.Name))
                    SetAcadBlockInsertValues(AcadBlockSettings);
                else
                    AcadSelectedLayer = (AcadLayerProps.FirstOrDefault(p => p.IsActive) ?? AcadLayerProps.FirstOrDefault())?.Name;
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion Loading
    }
}
