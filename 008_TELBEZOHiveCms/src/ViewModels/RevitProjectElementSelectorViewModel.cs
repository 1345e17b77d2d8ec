/*
 * Lists Revit project elements for the user to pick, and turns a picked sheet into a load command
 * for the window. The constructor copies the given elements into an observable list and builds the
 * select command. That command calls SelectProjectElement, which builds a RevitLoadSheetCommand
 * from the selected sheet's element id and file path and stores it on the window. It then checks
 * whether the window holds command data before closing.
 */
using System;
using System.Collections.Generic;
using TELBEZO.Hive.Cms.UI.Shared.Revit;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using System.Windows;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels {
    public class RevitProjectElementSelectorViewModel : ViewModelBase {
        private RevitElementData _selectedProjectElement;
        private ObservableRangeCollection<RevitElementData> _projectElements;
        private readonly ICommand _selectProjectElementCommand;
        /// <summary>
        /// Receives the command that loads the picked element (the window, or whoever shows the selector).
        /// </summary>
        private readonly IRevitLoadSheetWindow _window;

        public RevitProjectElementSelectorViewModel(IEnumerable<RevitElementData> projectElements, IRevitLoadSheetWindow window)
        {
            // A new observable list is filled from the caller's sequence, so the bound list is
            // this collection, not the sequence passed in.
            _projectElements = new ObservableRangeCollection<RevitElementData>();
            _projectElements.AddRange(projectElements);
            _window = window;
            // Picking ends the dialog as accepted once a load command was handed over.
            _selectProjectElementCommand = new RelayCommand(() => { SelectProjectElement(); if (_window.RevitLoadSheetCommandData != null) Close(false); });
        }

        public RevitElementData SelectedProjectElement {
            get {
                return _selectedProjectElement;
            }
            set {
                _selectedProjectElement = value;

                SendPropertyChanged(nameof(SelectedProjectElement));
            }
        }

        public ObservableRangeCollection<RevitElementData> ProjectElements {
            get {
                return _projectElements;
            }
            set {
                _projectElements = value;

                SendPropertyChanged(nameof(ProjectElements));
            }
        }

        public ICommand SelectProjectElementCommand {
            get {
                return _selectProjectElementCommand;
            }
        }

        private void SelectProjectElement() {
            // With nothing picked, a message is shown and the window's command data is left as it
            // was, so the command's closing check sees whatever value was stored before.
            if (null == _selectedProjectElement) {
                MessageBox.Show("Please select a sheet to import.");

                return;
            }

            // Only sheets are handled; any other type throws ApplicationException out of the
            // command's lambda before its closing check runs.
            switch (_selectedProjectElement.RevitElementType) {
                case RevitElementType.Sheet:
                    var loadSheetCommand = new RevitLoadSheetCommand();

                    loadSheetCommand.ElementId = _selectedProjectElement.ElementId;
                    // The document path comes from the element's own file data, so the command
                    // names the file that holds the sheet.
                    loadSheetCommand.DocumentFilePath = _selectedProjectElement.FileData.Path;

                    _window.RevitLoadSheetCommandData = loadSheetCommand;

                    break;
                default:
                    throw new ApplicationException("No command associated with element type.");
            }
        }
    }
}
