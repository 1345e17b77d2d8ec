/*
 * Opens a model file in the Revit UI and makes it active, in one of three modes picked by request
 * flags checked in order: as is, detached from central, or as a new local copy built from a
 * central file. The model path must be set and must exist before any mode is chosen, even for the
 * new-local mode, which opens a different file. If no mode flag is set, the method validates and
 * returns without opening anything.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TELBEZO.Hive.Cms.Shared.Exceptions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.Configuration;
using System;
using System.IO;

namespace TELBEZO.Hive.Cms.Revit
{
    internal class RevitProjectFileOpener
    {
        /// <summary>
        /// Used for every open call; _revitConfig is only used to create new local files.
        /// </summary>
        private readonly UIApplication _revit2021;
        private readonly RevitConfigurationFunctions _revitConfig;

        internal RevitProjectFileOpener(UIApplication revitDocument, RevitConfigurationFunctions revitConfig)
        {
            _revit2021 = revitDocument ?? throw new ArgumentNullException(nameof(revitDocument));
            _revitConfig = revitConfig ?? throw new ArgumentNullException(nameof(revitConfig));
        }

        public void OpenRevitProjectFile(OpenRevitProjectFileRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            if (string.IsNullOrWhiteSpace(request.ModelFilePath))
                throw new ArgumentNullException("ModelFilePath");

            if (!File.Exists(request.ModelFilePath))
                throw new FileNotFoundException("The model file was not found.", request.ModelFilePath);

            if (request.OpenFileAsIs)
            {
                _revit2021.OpenAndActivateDocument(request.ModelFilePath);
            }
            else if (request.DetachFromCentral)
            {
                OpenOptions openOptions = new OpenOptions();
                // If neither worksets flag is set, DetachFromCentralOption keeps its OpenOptions
                // default.
                if (request.DetachFromCentralPreserveWorksets)
                    openOptions.DetachFromCentralOption = DetachFromCentralOption.DetachAndPreserveWorksets;
                else if (request.DetachFromCentralDiscardWorksets)
                    openOptions.DetachFromCentralOption = DetachFromCentralOption.DetachAndDiscardWorksets;

                ModelPath modelPath = ModelPathUtils.ConvertUserVisiblePathToModelPath(request.ModelFilePath);
                _revit2021.OpenAndActivateDocument(modelPath, openOptions, true);
            }
            else if (request.CreateNewLocalFileFromCentral)
            {
                if (string.IsNullOrWhiteSpace(request.CentralModelFilePath))
                    throw new ArgumentNullException("centralFilePathConfigKey");

                if (!File.Exists(request.CentralModelFilePath))
                    throw new FileNotFoundException("The central file does not exist: " + request.CentralModelFilePath);

                string newProjectFilePath;
                // Success is judged by whether the returned path exists on disk; the second out
                // value is discarded.
                _revitConfig.CreateNewLocal(request.CentralModelFilePath, Common.PrepareRevitHandoff(), "None", false, null,
                                            out newProjectFilePath, out _);

                // An empty path and a missing file both end in HiveCmsException.
                if (!string.IsNullOrWhiteSpace(newProjectFilePath) && File.Exists(newProjectFilePath))
                {
                    _revit2021.OpenAndActivateDocument(newProjectFilePath);
                }
                else
                {
                    throw new HiveCmsException("New local project file was not created during file opening process");
                }
            }
        }
    }
}
