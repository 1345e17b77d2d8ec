/*
 * Opens library content in a connected Revit or AutoCAD-family design application. The public
 * OpenAsync chooses a Revit or AutoCAD path from the document type and asks the design application
 * manager for a compatible application. It then branches on the content type: projects and
 * templates go to the application's command line, while families, blocks, palettes, Dynamo
 * scripts, styles and command macros are resolved to a local file and sent to the application as
 * request messages. Loaders that need a per-version file pick one with GetMatchingContentFile and
 * call the content file provider again when that file is absent on disk. Most failures are logged
 * and shown to the user as a NotificationMessage instead of being rethrown. Successful block,
 * family and AutoCAD Dynamo loads publish a loaded event tagged with the search page id, and the
 * last opened content is written to the user settings once the chosen branch finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Hive.Cms.Filepaths;
using TELBEZO.Hive.Cms.UI.Shared.Events;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Functions;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Models;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Responses;
using TELBEZO.Hive.Cms.UI.Shared.Messages;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Functions;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Queries;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.UI.Shared.Services;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Events;
using TELBEZO.Hive.Cms.ViewModels;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using static TELBEZO.Hive.Cms.ApplicationState;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.UI.Shared.Messages.AutoCAD;
using TELBEZO.Hive.Cms.UI.Shared.Messages.Generic;
using TELBEZO.Hive.Cms.UI.Shared.Revit.CommandHandlers;
using TELBEZO.Hive.Cms.UI.Shared.Responses;
using TELBEZO.Revit.FileReader;
using TELBEZO.Hive.Cms.FileReader;
using TELBEZO.Revit.DashboardData;
using TELBEZO.Hive.Cms.UI.Shared.Acad.Extensions;
using TELBEZO.Hive.Cms.DesignApplication;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Implements IContentOpener. Its only public members are OpenAsync and
    /// GetContentActualPathAsync; every other method is a private helper reached from those or kept
    /// alongside them.
    /// </summary>
    internal class ContentOpener : IContentOpener
    {
        /// <summary>
        /// Shared application state. It supplies the user settings, the selected Revit document and
        /// the HTTP clients used to fetch content details and CIM records.
        /// </summary>
        readonly IApplicationState _app;
        /// <summary>
        /// Resolves content and individual content files to local paths. The loaders call it a
        /// second time when the version-matched file is not on disk.
        /// </summary>
        readonly IContentFileProvider _contentFileProvider;
        /// <summary>
        /// Returns the design application that can handle a given DocumentType, or null when none
        /// is available.
        /// </summary>
        readonly IDesignApplicationManager _designApplicationManager;
        readonly RevitFileReadingFunctions _revitFileReader;
        readonly DashboardDS _dashboardDS;

        public ContentOpener(IApplicationState app, IContentFileProvider contentFileProvider,
            IDesignApplicationManager designApplicationManager, RevitFileReadingFunctions revitFileReader
            , DashboardDS dashboardDS)
        {
            _app = app;
            _contentFileProvider = contentFileProvider;
            _designApplicationManager = designApplicationManager;
            _revitFileReader = revitFileReader;
            _dashboardDS = dashboardDS;
        }

        /// <summary>
        /// selectedType is passed only to the Revit branch. reload and startInstancePlacement are
        /// forwarded to whichever loader runs, and searchPageId is used only to tag the loaded
        /// events.
        /// </summary>
        public async Task OpenAsync(Shared.Models.Content content, bool reload
            , bool startInstancePlacement, Guid searchPageId, IntIdName selectedType = null)
        {
            // Document types that match no case open nothing. MostRecentlyOpened is still set to
            // this content afterwards, and the same is true when no compatible design application
            // is found.
            switch (content.DocumentType)
            {
                case DocumentType.AcadD:
                case DocumentType.AcadC:
                    await OpenAcadAsync(content, reload, startInstancePlacement, searchPageId);
                    break;

                case DocumentType.AcadDRvt:
                    await OpenAcadRevitAsync(content, reload, startInstancePlacement, searchPageId);
                    break;

                case DocumentType.RevitP:
                case DocumentType.RevitF:
                    await OpenRevitAsync(content, reload, startInstancePlacement, searchPageId, selectedType);
                    break;
            }

            //Update the most recently opened content for the user
            _app.UserSettings.MostRecentlyOpened = content;
        }

        #region AcadRevit/Revit
        /// <summary>
        /// Handles the mixed AutoCAD/Revit document type by deciding on content type alone.
        /// </summary>
        private async Task OpenAcadRevitAsync(Shared.Models.Content content, bool reload, bool startInstancePlacement, Guid searchPageId)
        {
            // Projects of this document type go through the AutoCAD path, which looks up a
            // compatible application for the same DocumentType.
            if (content.ContentType == ContentType.Project)
            {
                await OpenAcadAsync(content, reload, startInstancePlacement, searchPageId);
            }
            else
            {
                // Every other content type goes to the Revit path without a selected type, so
                // selectedType falls back to its null default.
                await OpenRevitAsync(content, reload, startInstancePlacement, searchPageId);
            }
        }

        /// <summary>
        /// Shared Revit entry point. It resolves the application, clears the reference-file flag,
        /// dispatches on content type and announces the open.
        /// </summary>
        private async Task OpenRevitAsync(Shared.Models.Content content, bool reload, bool startInstancePlacement
            , Guid searchPageId, IntIdName selectedType = null)
        {
            // This is a direct cast, so a non-null application of another type throws
            // InvalidCastException rather than becoming null.
            var revitDesignApplication = (RevitDesignApplication)_designApplicationManager.FindCompatibleDesignApplication(content.DocumentType);

            // When no compatible Revit application exists, the method returns before the
            // reference-file flag is touched and before ContentOpenedMessage is published.
            if (revitDesignApplication == null)
            {
                return;
            }

            // The flag is cleared for every content type, before any file is resolved or loaded.
            _app.SelectedRevitDocumentData.SelectedRevitDocument.IsActiveReferenceFile = false;

            // Project and Family have dedicated loaders. Every other content type, including View,
            // falls through to the template/command-line path.
            switch (content.ContentType)
            {
                case ContentType.Project:
                    await OpenRevitProjectAsync(content, revitDesignApplication);
                    break;

                case ContentType.Family:
                    // LoadRevitFamilyAsync returns null on incompatibility, a failed download or
                    // any exception, having already notified or logged.
                    var docData = await LoadRevitFamilyAsync(content, reload, revitDesignApplication
                        , startInstancePlacement, selectedType);
                    // The loaded event is raised only when Revit actually returned document data.
                    // A Content with no Id reports Guid.Empty.
                    if (docData != null)
                    {
                        ReportContentLoaded(content.Id.GetValueOrDefault(), docData, searchPageId);
                    }
                    break;

                default:
                    // Content types other than Project and Family, for example View, are opened
                    // through the command line rather than loaded as a family.
                    await OpenRevitTemplateFileAsync(content, revitDesignApplication);
                    break;
            }
            // This is published after all three branches, including when the family load returned
            // null or an inner error was caught and reported.
            MessageDistributor.Publish(new ContentOpenedMessage(content));
        }

        /// <summary>
        /// Opens a Revit project by handing its resolved local path to the application's
        /// command-line processing.
        /// </summary>
        private async Task OpenRevitProjectAsync(Shared.Models.Content content, RevitDesignApplication revitDesignApplication)
        {
            try
            {
                var contentFilepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);

                // The path is passed unchanged here. Any exception from resolution or from this
                // call is logged and shown as a generic notification.
                revitDesignApplication.ProcessFileByCommandLine(contentFilepath);
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Error in OpenRevitProjectAsync");
                MessageDistributor.Publish(new NotificationMessage("Content", "Open", "Error opening the content",
                    "Unable to open the content for design at this time", DialogResult.OK));
            }
        }

        /// <summary>
        /// Opens a template-like file through the command line. View content gets a prefix in front
        /// of the path.
        /// </summary>
        private async Task OpenRevitTemplateFileAsync(Shared.Models.Content content, RevitDesignApplication revitDesignApplication)
        {
            try
            {
                var contentFilepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);

                // For View content, /v is attached with no separator: a resolved path C:\lib\a.rvt
                // becomes /vC:\lib\a.rvt. Other types pass the plain path.
                revitDesignApplication.ProcessFileByCommandLine(content.ContentType == ContentType.View ? $"/v{contentFilepath}" : contentFilepath);
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Error in OpenRevitTemplateFileAsync");
                MessageDistributor.Publish(new NotificationMessage("Content", "Open", "Error opening the file",
                    ex.Message + @" on " + content.ReportingFullName, DialogResult.OK));
            }
        }

        /// <summary>
        /// Loads a family into the running Revit session and returns the resulting document data,
        /// or null after notifying or logging the failure.
        /// </summary>
        private async Task<ActiveRevitDocumentData> LoadRevitFamilyAsync(Shared.Models.Content content, bool reloadFamily
            , RevitDesignApplication revitDesignApplication, bool startFamilyInstancePlacement, IntIdName selectedType = null)
        {
            ActiveRevitDocumentData result = null;
            try
            {
                // The file is chosen against the Revit product version: first an exact match, then
                // within two versions either side.
                var contentFile = GetMatchingContentFile(content, revitDesignApplication.HiveApplication.ProductVersion);

                // No file within ±2 versions means the content cannot be used with this Revit. The
                // message names the installed version's display name.
                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + @" is not compatible with installed version(s) of Revit for design use.",
                        DisplayDataFunctions.GetHiveProductVersionDisplayName(revitDesignApplication.HiveApplication.ProductVersion) + " is not compatible", DialogResult.OK));
                    return null;
                }

                // The file picked by version can be missing locally. In that case the provider
                // fetches that file (setting its path), and the load stops only if the fetched path
                // does not exist. The load itself always uses the version-matched path.
                if (File.Exists(contentFile.AbsolutePath) == false)
                {
                    //Download the appropriate content file
                    var contentActualPath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                    if (File.Exists(contentActualPath) == false)
                    {
                        MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + "Unable to download the chosen file for design.", "", DialogResult.OK));
                        return null;
                    }
                }

                // reloadFamily, startFamilyInstancePlacement and selectedType travel to Revit
                // unchanged inside the request.
                var loadMessage = new LoadRevitFamilyRequest(contentFile.AbsolutePath, reloadFamily, startFamilyInstancePlacement, selectedType);
                // The call waits for Revit's reply with no cancellation, so this await lasts until
                // the design application responds.
                result = await revitDesignApplication.SendAndWaitForResponseAsync<LoadRevitFamilyRequest, ActiveRevitDocumentData>(loadMessage, CancellationToken.None, false);

                // A null reply is logged but not shown to the user. The caller then skips the
                // loaded event.
                if (result == null)
                {
                    LogTools.LogError("Error Opening Content" + content.ReportingFullName + content.Id.ToString());
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Error opening content: " + content.ReportingFullName + content.Id.ToString());
            }
            // result stays null whenever the try block exits early or throws.
            return result;
        }
        #endregion

        #region AutoCAD
        /// <summary>
        /// AutoCAD entry point. It resolves the application and dispatches on content type; unlike
        /// the Revit path it publishes no ContentOpenedMessage.
        /// </summary>
        private async Task OpenAcadAsync(Shared.Models.Content content, bool reload, bool startInstancePlacement, Guid searchPageId)
        {
            // This is a direct cast like the Revit path, and a null application ends the method
            // with nothing loaded.
            var acadDesignApplication = (AcadDesignApplication)_designApplicationManager.FindCompatibleDesignApplication(content.DocumentType);

            if (acadDesignApplication == null)
            {
                return;
            }

            //handle AutoCAD differently since it uses the AddObjects method or custom ribbon tabs
            switch (content.ContentType)
            {
                // The style loader's result is not inspected, and no loaded event is raised for
                // styles.
                case ContentType.C3DStyle:
                    await LoadC3DStyleAsync(content, acadDesignApplication, startInstancePlacement);
                    break;
                case ContentType.AutocadCommandMacro:
                    await LoadAcadCommandMacroAsync(content, acadDesignApplication);
                    break;
                // Only Block and DynamoScript content raise a loaded event here, and only when
                // document data came back.
                case ContentType.Block:
                    var activeAcadDocumentData = await LoadAcadDrawingAsync(content, reload, acadDesignApplication, startInstancePlacement);
                    if (activeAcadDocumentData != null)
                    {
                        ReportContentLoaded(content.Id.GetValueOrDefault(), activeAcadDocumentData, searchPageId);
                    }
                    break;

                // The palette's document data is discarded, so palettes are never reported as
                // loaded.
                case ContentType.Palette:
                    var acadPaletteData = await LoadAcadPaletteAsync(content, acadDesignApplication);
                    break;

                case ContentType.CIMTemplate:
                    await LoadCIMTemplateAsync(content, acadDesignApplication);
                    break;

                case ContentType.AcadCore:
                    //Some/many users are getting incorrect paths from the results, which is causing this to fail.
                    //Just going to set from the internal path.
                    var internalPath = _contentFileProvider.GetContentInternalPath(content, 0);
                    await LoadAcadCoreAsync(content, acadDesignApplication, dstFilePath: internalPath);
                    break;

                // The AutoCAD overload of LoadDynamoScriptAsync is chosen because
                // acadDesignApplication is an AcadDesignApplication.
                case ContentType.DynamoScript:
                    var dynamoDocData = await LoadDynamoScriptAsync(content, acadDesignApplication);
                    if (dynamoDocData != null)
                    {
                        ReportContentLoaded(content.Id.GetValueOrDefault(), dynamoDocData, searchPageId);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs a stored AutoCAD command macro: it fetches the content details and passes their
        /// command text to LoadAcadCoreAsync.
        /// </summary>
        private async Task<Response> LoadAcadCommandMacroAsync(Shared.Models.Content content, AcadDesignApplication designApplication)
        {
            try
            {
                // A Content with no Id is looked up as Guid.Empty. A null details result returns
                // null, not an error Response.
                var contentDetails = await _app.HttpClients.DesignToData.Contents.Details(content.Id.GetValueOrDefault());
                if (contentDetails == null)
                {
                    return null;
                }
                // Every # is removed, not only leading ones: #LINE#0,0# becomes LINE0,0. A null
                // RunAutoCADCommands throws here and ends in the Error response.
                var commandString = contentDetails.RunAutoCADCommands.Replace("#", "");

                // If stripping leaves an empty string, LoadAcadCoreAsync returns without sending
                // anything, yet this method still reports Ok.
                await LoadAcadCoreAsync(content, designApplication, commandString);
                return new Response(ResponseType.Ok, "");
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Acad Command Macro");
                return new Response(ResponseType.Error, "Load Acad Command Macro");
            }
        }

        /// <summary>
        /// Runs a CIM template's comma-separated command list. Each _NEW entry is executed alone
        /// first, and the whole rewritten list is then sent in one request.
        /// </summary>
        private async Task LoadCIMTemplateAsync(Shared.Models.Content content, AcadDesignApplication designApplication)
        {
            var contentDetails = await _app.HttpClients.DesignToData.Contents.Details(content.Id.GetValueOrDefault());
            // Empty entries are dropped, so _NEW,,ZOOM yields two commands. There is no null check
            // on the details or on the command text before this call.
            var commands = contentDetails.RunAutoCADCommands.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            var newCommands = new String[commands.Length];
            // newCommands keeps the same positions as commands, so the batch preserves the
            // original order.
            for (var i = 0; i < commands.Length; i++)
            {
                switch (commands[i])
                {
                    // The match is exact and case-sensitive; only the literal _NEW is treated
                    // specially.
                    case "_NEW":
                        Response response;
                        // The request type depends on the CAD platform: BricsCAD gets the BricsCAD
                        // command request and anything else gets the AutoCAD one.
                        if (Interaction.CadPlatform == "BricsCAD")
                        {
                            response = await designApplication.SendAndWaitForResponseAsync<RunBricsCADCommandRequest, Response>(new RunBricsCADCommandRequest(commands[i]));
                        }
                        else
                        {
                            response = await designApplication.SendAndWaitForResponseAsync<RunAutoCADCommandRequest, Response>(new RunAutoCADCommandRequest(commands[i]));
                        }
                        if (response.ResponseType == ResponseType.Ok)
                        {
                            newCommands[i] = $"LOAD:<file:///{_contentFileProvider.GetLocalContentAbsolutePath(content, 0)}>";
                            continue;
                        }

                        // A failed _NEW shows the platform's message and returns, so the batch is
                        // never sent and later entries are not run.
                        MessageDistributor.Publish(new NotificationMessage("Content", "Open", "Error Opening Content", "Message: " + response.Message, System.Windows.Forms.DialogResult.OK));
                        return;
                    default:
                        // Every command other than _NEW is copied through unchanged.
                        newCommands[i] = commands[i];
                        break;
                }
            }
            // The batch goes to the same platform choice as the single _NEW requests, and its
            // response is not checked.
            if (Interaction.CadPlatform == "BricsCAD")
            {
                await designApplication.SendAndWaitForResponseAsync<RunBricsCADCommandRequest, Response>(new RunBricsCADCommandRequest(newCommands));
            }
            else
            {
                await designApplication.SendAndWaitForResponseAsync<RunAutoCADCommandRequest, Response>(new RunAutoCADCommandRequest(newCommands));
            }
        }

        /// <summary>
        /// Return the actual path. Currently only supports CIM repair
        /// </summary>
        public async Task<string> GetContentActualPathAsync(Shared.Models.Content content, int version)
        {
            // The CIM record is found by content id (Guid.Empty when Id is null) and the caller's
            // version.
            var cim = await _app.HttpClients.DesignToData.CreateCIM.GetCIMFromContentId(content.Id.GetValueOrDefault(), version);
            // An empty string, not null, signals that no CIM record exists for that id and
            // version.
            return cim != null ? cim.DstFilePath : "";
        }

        /// <summary>
        /// Loads an AutoCAD drawing or block from the version-matched content file and returns the
        /// active document data, or null on failure.
        /// </summary>
        private async Task<ActiveAcadDocumentData> LoadAcadDrawingAsync(Shared.Models.Content content, bool reloadBlock, AcadDesignApplication designApplication, bool startBlockPlacement)
        {
            ActiveAcadDocumentData result = null;
            try
            {
                //Get the selected 2016 Content File
                var acadAppVersion = designApplication.HiveApplication.ProductVersionInt <= 21
                    ? (int)AutoCAD2013And2015And2016FromInt.Autocad2016
                    : (int)AutoCAD2018And2019And2020.Autocad2018;
                // The lookup version is fixed by the product version: at most 21 gives the int
                // value of Autocad2016, and anything above gives Autocad2018.
                // GetMatchingContentFile then widens the search by up to ±2 around it.
                var contentFile = GetMatchingContentFile(content, acadAppVersion);

                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use.",
                        DisplayDataFunctions.GetHiveProductVersionDisplayName(designApplication.HiveApplication.ProductVersion) + " is not compatible", DialogResult.OK));
                    return null;
                }

                // When the chosen file is missing, the provider is asked for it. The load stops
                // only if the path it returns does not exist, and the drawing is then loaded from
                // contentFile.AbsolutePath.
                if (File.Exists(contentFile.AbsolutePath) == false)
                {
                        //Download the appropriate content file
                        var contentActualPath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                        if (File.Exists(contentActualPath) == false)
                        {
                            MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                                content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use.", "", DialogResult.OK));
                            return null;
                        }
                }

                // LoadDrawing is a synchronous call wrapped by FunctionWrapper.Handle. reloadBlock
                // and startBlockPlacement are passed through.
                result = FunctionWrapper.Handle(() => designApplication.LoadDrawing(contentFile.AbsolutePath, reloadBlock, startBlockPlacement));

                // A null result is only logged. OpenAcadAsync then skips the loaded event.
                if (result == null)
                {
                    LogTools.LogError("Error Opening Content" + content.ReportingFullName + content.Id);
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load AutoCAD Drawing");
            }
            return result;
        }

        /// <summary>
        /// Loads a palette file the same way as a drawing, but always without reload and without
        /// placement arguments.
        /// </summary>
        private async Task<ActiveAcadDocumentData> LoadAcadPaletteAsync(Shared.Models.Content content, AcadDesignApplication designApplication)
        {
            ActiveAcadDocumentData result = null;
            try
            {
                //the palette is a .Net type load
                var acadAppVersion = designApplication.HiveApplication.ProductVersionInt <= 21
                    ? (int) AutoCAD2013And2015And2016FromInt.Autocad2016
                    : (int) AutoCAD2018And2019And2020.Autocad2018;

                // The palette file is chosen with the same ±2 search around the product-version
                // mapping used for drawings.
                var contentFile = GetMatchingContentFile(content, acadAppVersion);
                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use."
                        , DisplayDataFunctions.GetHiveProductVersionDisplayName(designApplication.HiveApplication.ProductVersion) + " is not compatible", DialogResult.OK));
                    return null;
                }

                if (File.Exists(contentFile.AbsolutePath) == false)
                {
                        //Download the appropriate content file
                        var contentActualPath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                        if (File.Exists(contentActualPath) == false)
                        {
                            MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                                content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use.", "", DialogResult.OK));
                            return null;
                        }
                }

                // reload is fixed to false here, whatever the caller asked for in OpenAsync.
                result = FunctionWrapper.Handle(() => designApplication.LoadDrawing(contentFile.AbsolutePath, false));
                if (result == null)
                {
                    LogTools.LogError("Error Opening Content" + content.ReportingFullName + content.Id.ToString());
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load AutoCAD Drawing");
            }
            return result;
        }

        /// <summary>
        /// Sends a Lisp/command request to AutoCAD for the content's file. dstFilePath is an
        /// optional path hint that the provider resolves first.
        /// </summary>
        private async Task LoadAcadCoreAsync(Shared.Models.Content content, AcadDesignApplication designApplication, string commandString = null, string dstFilePath = null)
        {
            // With a null or empty command string, nothing is resolved or sent; that covers any
            // call that omits commandString.
            if (string.IsNullOrEmpty(commandString)) return;
            // Takes the first open AcadIntegration.MainWindow in the WPF application. If none is
            // open, WindowTitle is sent as null.
            var acadDoc = Application.Current.Windows.OfType<AcadIntegration.MainWindow>().FirstOrDefault();
            // The hint is replaced by whatever path the provider returns for this content.
            dstFilePath = await _contentFileProvider.GetContentAbsolutePathAsync(content, dstFilePath);

            // Backslashes become forward slashes, so C:\lib\x.lsp is sent as C:/lib/x.lsp. Command
            // logging is on only when both analytics collection and LogRunAutoCADCommands are
            // enabled.
            var loadLispMessage = new LoadAcadLispRequest
            {
                SrcFilePath = dstFilePath?.Replace("\\", "/"),
                WindowTitle = acadDoc?.AcadDocData.WindowTitle,
                CommandString = commandString,
                ForceDownload = false,
                LogRunAutoCADCommands =
                    (_app.UserSettings.EnableAnalyticsCollection && _app.UserSettings.LogRunAutoCADCommands)
            };
            // The short reply from AutoCAD is awaited but not used.
            await designApplication.SendAndWaitForResponseAsync<LoadAcadLispRequest, short>(loadLispMessage);
        }

        /// <summary>
        /// AutoCAD overload: loads a Dynamo script from the version-matched file and returns the
        /// active AutoCAD document data, or null.
        /// </summary>
        private async Task<ActiveAcadDocumentData> LoadDynamoScriptAsync(Shared.Models.Content content, AcadDesignApplication acadDesignApplication)
        {
            ActiveAcadDocumentData result = null;
            try
            {
                //Get the selected 2016 Content File
                var acadAppVersion = acadDesignApplication.HiveApplication.ProductVersionInt <= 21
                    ? (int)AutoCAD2013And2015And2016FromInt.Autocad2016
                    : (int)AutoCAD2018And2019And2020.Autocad2018;
                // This uses the same mapping as drawings: Autocad2016's value for product versions
                // up to 21, Autocad2018's above, then a ±2 search.
                var contentFile = GetMatchingContentFile(content, acadAppVersion);

                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use.",
                        DisplayDataFunctions.GetHiveProductVersionDisplayName(acadDesignApplication.HiveApplication.ProductVersion) + " is not compatible", DialogResult.OK));
                    return null;
                }

                if (File.Exists(contentFile.AbsolutePath) == false)
                {
                        //Download the appropriate content file
                        var contentActualPath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                        if (File.Exists(contentActualPath) == false)
                        {
                            MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                                content.ReportingFullName + @" is not compatible with installed version(s) of AutoCAD for design use.", "", DialogResult.OK));
                            return null;
                        }
                }

                // The script is loaded from contentFile.AbsolutePath even when the download step
                // ran; the fetched path only decides whether to stop.
                result = FunctionWrapper.Handle(() => acadDesignApplication.LoadDynamoScript(contentFile.AbsolutePath));

                if (result == null)
                {
                    LogTools.LogError("Error Opening Content" + content.ReportingFullName + content.Id);
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Dynamo Script");
            }

            return result;
        }

        /// <summary>
        /// Revit overload: the file is matched directly against the Revit product version, with no
        /// mapping step.
        /// </summary>
        private async Task<ActiveRevitDocumentData> LoadDynamoScriptAsync(Shared.Models.Content content, RevitDesignApplication revitDesignApplication)
        {
            ActiveRevitDocumentData result = null;
            try
            {
                //Get the selected 2016 Content File
                var contentFile = GetMatchingContentFile(content, revitDesignApplication.HiveApplication.ProductVersion);

                // The notification and the null return mirror the AutoCAD overload, but the
                // message text names Revit.
                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + @" is not compatible with installed version(s) of Revit for design use.",
                        DisplayDataFunctions.GetHiveProductVersionDisplayName(revitDesignApplication.HiveApplication.ProductVersion) + " is not compatible", DialogResult.OK));
                    return null;
                }

                if (File.Exists(contentFile.AbsolutePath) == false)
                {
                        //Download the appropriate content file
                        var contentActualPath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                        if (File.Exists(contentActualPath) == false)
                        {
                            MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                                content.ReportingFullName + @" is not compatible with installed version(s) of Revit for design use.", "", DialogResult.OK));
                            return null;
                        }
                }

                // A null result is logged only; this overload returns Revit document data instead
                // of AutoCAD data.
                result = FunctionWrapper.Handle(() => revitDesignApplication.LoadDynamoScript(contentFile.AbsolutePath));

                if (result == null)
                {
                    LogTools.LogError("Error Opening Content" + content.ReportingFullName + content.Id);
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Dynamo Script");
            }

            return result;
        }

        /// <summary>
        /// Loads a .NET assembly into AutoCAD from the content's resolved path and turns the
        /// boolean outcome into a Response with an empty message.
        /// </summary>
        private async Task<Response> LoadAcadAssemblyAsync(Shared.Models.Content content, AcadDesignApplication designApplication)
        {
            try
            {
                var filepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);
                // NetLoad runs synchronously on the design application, and a false return becomes
                // an Error response without an exception.
                var loaded = designApplication.NetLoad(filepath);
                return new Response(loaded ? ResponseType.Ok : ResponseType.Error, "");
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Acad Assembly");
                return new Response(ResponseType.Error, "Load Acad Assembly");
            }
        }

        /// <summary>
        /// Asks AutoCAD to load a sub-assembly and reports success or failure as a Response.
        /// </summary>
        private async Task<Response> LoadAcadSubAssemblyAsync(Shared.Models.Content content, AcadDesignApplication designApplication)
        {
            try
            {
                var filepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);
                // The request carries only the resolved file path, and the reply is a bool.
                var assemblyLoaded = await designApplication.SendAndWaitForResponseAsync<LoadAcadSubAssemblyRequest, bool>(new LoadAcadSubAssemblyRequest(filepath));
                // Only true counts as success. Both outcomes carry the same message text, so
                // callers must read ResponseType.
                if (assemblyLoaded == true)
                {
                    return new Response(ResponseType.Ok, "AutoCAD Command Running");
                }

                return new Response(ResponseType.Error, "AutoCAD Command Running");
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Acad Sub-Assembly");
                return new Response(ResponseType.Error, "Load Acad Sub-Assembly");
            }
        }

        /// <summary>
        /// Resolves the style file and asks AutoCAD to load it, optionally starting placement. Any
        /// exception becomes a logged null result.
        /// </summary>
        private async Task<LoadC3DStyleResult> LoadC3DStyleAsync(Shared.Models.Content content, AcadDesignApplication designApplication, bool startInstancePlacement)
        {
            // Note: This now downloads the file before sending the message to actually perform the operation
            try
            {
                // The path is resolved before the request is built, so the request always carries
                // a resolved local path.
                var filepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);
                return await designApplication.SendAndWaitForResponseAsync<LoadC3DStyleRequest, LoadC3DStyleResult>(new LoadC3DStyleRequest(filepath, startInstancePlacement));
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Acad C3D Style");
                return null;
            }
        }
        #endregion

        #region Generic
        /// <summary>
        /// Loads a Revit project element, then optionally shows a sheet/type selector whose
        /// callback sends a floor-plan placement request built from the user's choices.
        /// </summary>
        private async Task<ActiveRevitDocumentData> LoadRevitProjectElementAsync(Shared.Models.Content content, bool reloadElement, RevitDesignApplication revitDesignApplication, bool startInstancePlacement)
        {
            ActiveRevitDocumentData result = null;

            try
            {
                // This uses the same exact-then-±2 version search as the family loader.
                var contentFile = GetMatchingContentFile(content, revitDesignApplication.HiveApplication.ProductVersion);
                // Unlike the other loaders, this local path is replaced by the provider's result
                // when the file is missing, so the request uses the fetched path.
                var revitElementFilePath = contentFile?.AbsolutePath;

                if (contentFile == null)
                {
                    MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                        content.ReportingFullName + "Unable to download the chosen file for design.", "", DialogResult.OK));
                    return null;
                }

                // File.Exists returns false for a null path, but contentFile has already been
                // checked for null above.
                if (File.Exists(revitElementFilePath) == false)
                {
                        //Download the appropriate content file
                        revitElementFilePath = await _contentFileProvider.GetContentFilePathAsync(contentFile);
                        if (File.Exists(revitElementFilePath) == false)
                        {
                            MessageDistributor.Publish(new NotificationMessage("Error Opening Content", "Unable to Open Content",
                                content.ReportingFullName + "Unable to download the chosen file for design.", "", DialogResult.OK));
                            return null;
                        }
                }

                // reloadElement and startInstancePlacement are forwarded. The same path and reload
                // flag are reused later by the selector callback.
                var loadMessage = new LoadRevitProjectElementRequest(revitElementFilePath, reloadElement, startInstancePlacement);

                //Get the types in our selected Project Element
                var response = await revitDesignApplication.SendAndWaitForResponseAsync<LoadRevitProjectElementRequest, RevitLoadProjectElementResult>(loadMessage);

                // A null reply returns null before the loaded event, so nothing is reported.
                if (response == null)
                {
                    return null;
                }
                result = response.ActiveRevitDocumentData;

                var elementTypes = response.ElementTypes;
                // The element types returned by Revit decide the follow-up: a non-empty list opens
                // the type/sheet selector.
                if (elementTypes != null && elementTypes.Count > 0)
                {
                    // The selector is titled with the resource key name SelectFamilyType and
                    // receives the element types; the search page id is Guid.Empty.
                    var message = new ShowRevitSheetViewsSelectorMessage(content.Id.GetValueOrDefault(), Guid.Empty, nameof(TextResources.SelectFamilyType), false, elementTypes);

                    // The callback reads the selector's view model from message.Data when it runs.
                    // It does nothing unless at least one sheet is listed.
                    var callback = new Action(() =>
                    {
                        var viewModel = (RevitSheetViewsSelectorViewModel)message.Data;
                        if (viewModel.Sheets != null && viewModel.Sheets.Count > 0)
                        {
                            // Product versions up to 18 send sheet and type choices separately.
                            // Higher versions send only the checked sheet, using the shorter
                            // request.
                            if (revitDesignApplication.HiveApplication.ProductVersionInt <= 18)
                            {
                                var viewModelTypes = viewModel.ElementTypes;

                                var checkedSheets = viewModel.CheckedSheets;
                                // With a sheet and a type, both ids are sent. With only a sheet,
                                // the type id is Guid.Empty. With only a type, the sheet id is
                                // Guid.Empty. With neither, nothing is sent.
                                if (checkedSheets?.ElementData != null && viewModelTypes.SelectedElement != null)
                                {
                                    var loadSheetMessage = new PlaceRevitFloorPlanRequest(revitElementFilePath, reloadElement, checkedSheets.ElementData.UniqueId, revitDesignApplication.HiveApplication.ProductVersionInt, viewModelTypes.SelectedElement.ElementId, viewModel.ChangeTypeCheckboxIsChecked).ToJson();

                                    revitDesignApplication.SendMessageJson(loadSheetMessage);
                                }
                                else if (checkedSheets?.ElementData != null && viewModelTypes.SelectedElement == null)
                                {
                                    var loadSheetMessage = new PlaceRevitFloorPlanRequest(revitElementFilePath, reloadElement, checkedSheets.ElementData.UniqueId, revitDesignApplication.HiveApplication.ProductVersionInt, Guid.Empty, viewModel.ChangeTypeCheckboxIsChecked).ToJson();

                                    revitDesignApplication.SendMessageJson(loadSheetMessage);
                                }
                                else if (viewModelTypes.SelectedElement != null)
                                {
                                    var loadSheetMessage = new PlaceRevitFloorPlanRequest(revitElementFilePath, reloadElement, Guid.Empty, revitDesignApplication.HiveApplication.ProductVersionInt, viewModelTypes.SelectedElement.ElementId, viewModel.ChangeTypeCheckboxIsChecked).ToJson();

                                    revitDesignApplication.SendMessageJson(loadSheetMessage);
                                }
                            }
                            else
                            {
                                // Above 18, a checked sheet sends its unique id and the version;
                                // any selected type is ignored.
                                if (viewModel.CheckedSheets != null)
                                {
                                    var loadSheetMessage = new PlaceRevitFloorPlanRequest(revitElementFilePath, reloadElement, viewModel.CheckedSheets.ElementData.UniqueId, revitDesignApplication.HiveApplication.ProductVersionInt).ToJson();

                                    revitDesignApplication.SendMessageJson(loadSheetMessage);
                                }
                            }
                        }
                    });

                    // The callback is attached to the published message. Requests are sent by JSON
                    // without waiting for Revit's reply.
                    MessageDistributor.Publish(message, x => callback.Invoke());
                }
                else if (response.ActiveRevitDocumentData.ElementData.AnnotationType == AnnotationType.DraftingView)
                {
                    // Drafting-view elements with no element types still open a selector, under a
                    // different title, passing the response's type list as is.
                    TELBEZO.Hive.Cms.UI.Shared.Messages.MessageDistributor.Publish(new ShowRevitSheetViewsSelectorMessage(content.Id.GetValueOrDefault(), Guid.Empty, "Select Dimensioning and/or Text Style Types", false, response.ElementTypes));
                }
            }
            catch (Exception ex)
            {
                LogTools.LogError(ex, "Load Revit Project Element");
            }

            // result is set before the selector step, so an exception there is logged and the
            // element is still reported as loaded.
            if (result != null)
            {
                ReportContentLoaded(content.Id.GetValueOrDefault(), result, Guid.Empty);
            }
            return result;
        }

        /// <summary>
        /// Publishes a Revit loaded event that carries the content id, the returned document data
        /// and the originating search page.
        /// </summary>
        private void ReportContentLoaded(Guid contentId, ActiveRevitDocumentData activeRevitDocumentData, Guid searchPageId)
        {
            TELBEZO.Hive.Cms.UI.Shared.Messages.MessageDistributor.Publish<RevitContentLoadedEvent>(RevitContentLoadedEvent.Create(contentId, activeRevitDocumentData, searchPageId));
        }

        /// <summary>
        /// Publishes the AutoCAD equivalent for drawings, blocks and Dynamo scripts.
        /// </summary>
        private void ReportContentLoaded(Guid contentId, ActiveAcadDocumentData activeAcadDocumentData, Guid searchPageId)
        {
            TELBEZO.Hive.Cms.UI.Shared.Messages.MessageDistributor.Publish<AcadContentLoadedEvent>(AcadContentLoadedEvent.Create(contentId, activeAcadDocumentData, searchPageId));
        }


        /// <summary>
        /// Picks the best content file for a product version. Candidates are tried at offsets 0,
        /// −1, +1, −2, +2, and within each offset the highest Version wins.
        /// </summary>
        private ContentFile GetMatchingContentFile(Shared.Models.Content content, int revitVersion)
        {
            var contentFiles = content?.ContentFiles;
            // Example for 2020 with files at 2019 (Version 3) and 2021 (Version 5): there is no
            // exact match, so −1 is tried first and the 2019 file is returned. A null content,
            // null file list or no file within ±2 yields null.
            return contentFiles?.Where(cf2016 => cf2016.ProductVersion == revitVersion).OrderByDescending(f => f.Version)
                .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion - 1)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion + 1)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion - 2)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion + 2)).OrderByDescending(f => f.Version)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Maps the requested version onto a target before the same ±2 search: 2013, 2015 and 2016
        /// become 2018; 2017 to 2022 become 2027; any other value is searched as is.
        /// </summary>
        private ContentFile GetMatchingAcadContentFile(Shared.Models.Content content, int revitVersion)
        {
            // Example: 2016 maps to 2018, so files are tried at 2018, 2017, 2019, 2016 and 2020 in
            // that order.
            switch (revitVersion)
            {
                case 2013:
                case 2015:
                case 2016:
                    revitVersion = 2018;
                    break;
                case 2017:
                case 2018:
                case 2019:
                case 2020:
                case 2021:
                case 2022:
                    revitVersion = 2027;
                    break;
            }

            // The search that follows is identical to GetMatchingContentFile, including the
            // highest-Version pick within each offset.
            var contentFiles = content?.ContentFiles;
            return contentFiles?.Where(cf2016 => cf2016.ProductVersion == revitVersion).OrderByDescending(f => f.Version)
                .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion - 1)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion + 1)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion - 2)).OrderByDescending(f => f.Version)
                    .FirstOrDefault() ??
                contentFiles?.Where(cf2016 => cf2016.ProductVersion == (revitVersion + 2)).OrderByDescending(f => f.Version)
                    .FirstOrDefault();
        }

        /// <summary>
        /// Private overload: for Revit document types it resolves the file path and announces it as
        /// opened. Every other document type does nothing.
        /// </summary>
        private async Task OpenAsync(Shared.Models.Content content)
        {
            // Only RevitF and RevitP are handled; content of any other document type is not
            // resolved at all.
            switch (content.DocumentType)
            {
                case DocumentType.RevitF:
                case DocumentType.RevitP:
                    var filepath = await _contentFileProvider.GetContentAbsolutePathAsync(content);
                    OpenFile(filepath);
                    break;
            }
        }

        /// <summary>
        /// Publishes a FileOrFolderOpenedMessage for the path and does not open the file itself;
        /// subscribers of that message act on it.
        /// </summary>
        private void OpenFile(string filePath)
        {
            MessageDistributor.Publish(new FileOrFolderOpenedMessage(filePath));
        }
        #endregion
    }
}
