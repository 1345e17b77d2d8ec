/*
 * Drives a Revit add-in's web API over HTTP so that families, Dynamo scripts, project files,
 * templates and project elements can be opened, loaded or processed in a running Revit. Each
 * method builds an absolute URL with GetUrl and serializes its body as JSON. It sends the call
 * through MediaProxy.DockServerAccessToken.ApiHandler, which hands an HTTP client to the lambda.
 * It then checks the status before reading any content. The family, Dynamo script and
 * project-element loads end with a second call, GetActiveDocumentAsync, so the caller sees Revit's
 * active document after the load rather than the POST's own response.
 */
using TELBEZO.Accounts.Shared.Sessions;
using TELBEZO.Hive.Cms.Shared.Enums;
using TELBEZO.Hive.Cms.Shared.Extensions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.UI.Shared.Proxies;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Requests;
using TELBEZO.Revit.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Hive.Cms.UI.Shared.HiveFiles.Models;
using System.Threading.Tasks;
using System.Net.Http;
using System.Web.Http;
using TELBEZO.Hive.Cms.UI.Shared.Revit;

namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Revit media provider.
    /// </summary>
    public partial class RevitDesignApplication : DesignApplication
    {
        /// <summary>
        /// The Dynamo graph extension: such a file is loaded from where it is, not from the
        /// local copy of a family.
        /// </summary>
        private const string DynamoScriptExtension = ".dyn";

        /// <summary>
        /// A Revit of this version (the year, e.g. 2020) in the process with this id, whose add-in
        /// serves its web API at apiBaseUri (absolute, ending with a slash).
        /// </summary>
        public RevitDesignApplication(int version, int processId, string apiBaseUri, ILogger logger)
            : base(UI.Shared.Models.DesignApplicationType.Revit, version, processId, apiBaseUri, logger)
        {
        }

        /// <summary>
        /// A body for the add-in's [FromBody] parameters: the value as JSON.
        /// </summary>
        private static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8, "application/json");

        /// <summary>
        /// True only for a non-empty path whose extension matches ".dyn" ignoring case. For example
        /// "C:\graphs\Walls.DYN" gives true, "Door.rfa" gives false, and null or "" give false
        /// without GetExtension being called.
        /// </summary>
        private static bool isDynamoScript(string filePath)
        {
            return !string.IsNullOrEmpty(filePath)
                && string.Equals(System.IO.Path.GetExtension(filePath), DynamoScriptExtension, StringComparison.OrdinalIgnoreCase);
        }

        #region Model Methods

        /// <summary>
        /// Posts the family request to FamilyLoadRoute and, if Revit accepts it, returns the active
        /// document read by a separate GET. A non-success status throws before that second call is
        /// made.
        /// </summary>
        public async Task<ActiveRevitDocumentData> LoadFamilyAsync(LoadRevitFamilyRequest request)
        {
            // Wraps the request and its options so that GetLocalFilePath can supply the path the
            // add-in should load from.
            var loadData = new LoadRevitFamilyData()
            {
                Request = request,
                LoadOptions = request.Options,
            };

            var url = FamilyLoadRoute;
            var link = GetUrl(url);

            // The request as the add-in takes it (LoadRevitFamilyRequest), with the family's local path.
            var body = JObject.FromObject(request);
            // The chained assignment writes the same value to both FilePath and FamilyFilePath.
            // For "C:\scripts\Run.dyn" the request's own path is kept, while for "Door.rfa" both
            // become loadData.GetLocalFilePath().
            body["FamilyFilePath"] = body["FilePath"] = isDynamoScript(request.FilePath) ? request.FilePath : loadData.GetLocalFilePath();
            var formContent = Json(body);

            // Only the status is used; the response body is never read, and the using block
            // disposes the response.
            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to load the Revit family.");
            }

            // A second request, so the result reflects Revit's state after the load rather than
            // anything the POST returned.
            return await GetActiveDocumentAsync();
        }

        /// <summary>
        /// Asks the add-in for the display unit of the file at filePath.
        /// </summary>
        internal async Task<DisplayUnit> GetUnitsAsync(string filePath)
        {
            // The file path travels escaped in the query string.
            var link = GetUrl($"api/revit/documents/unit?filePath={Uri.EscapeDataString(filePath)}");

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                // Unlike most methods here, a failure surfaces as the HttpRequestException from
                // EnsureSuccessStatusCode, not as an Exception with a message of its own.
                response.EnsureSuccessStatusCode();

                return await response.Content.ReadAsAsync<DisplayUnit>();
            }
        }

        internal async Task<bool> CheckIfFamilyIsLoadedAsync(string familyName)
        {
            // The add-in answers whether the active document has a family of this name (the active
            // document's data does not list its families). A fresh query is made on every call.
            var link = GetUrl($"api/revit/families/loaded?familyName={Uri.EscapeDataString(familyName)}");
            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                // A non-success status throws here, before the body is read as a bool.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<bool>();
            }
        }

        /// <summary>
        /// Reads the add-in's description of the document currently active in Revit; the load
        /// methods call it as their last step.
        /// </summary>
        internal async Task<ActiveRevitDocumentData> GetActiveDocumentAsync()
        {
            var url = "api/revit/documents/active";
            var link = GetUrl(url);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to retrieve document info from Revit.");

                var result = await response.Content.ReadAsAsync<ActiveRevitDocumentData>();

                return result;
            }
        }

        /// <summary>
        /// Asks the add-in to process the family at filePath, passing whether the preview image
        /// should come from the preview generator and that generator's settings string.
        /// </summary>
        internal async Task<RevitFamilyData> ProcessRevitFamily(string filePath, bool generatePreviewImageWithTelbezoGenerator, string previewGeneratorSettings)
        {
            var processRevitFamilyRequest = new ProcessRevitFamilyRequest()
            {
                FilePath = filePath,
                GeneratePreviewImageWithTelbezoGenerator = generatePreviewImageWithTelbezoGenerator,
                PreviewGeneratorSettings = previewGeneratorSettings
            };

            // The response is not disposed here because its content is read after validation.
            var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync(
                                (accessTokenClient) => accessTokenClient.PostAsync(GetUrl(HiveUrl.RevitFamily), Json(processRevitFamilyRequest)));

            // ValidateResponseSuccess runs on the status before the content is deserialized into
            // RevitFamilyData.
            ValidateResponseSuccess(response);

            var result = await response.Content.ReadAsAsync<RevitFamilyData>();

            return result;
        }

        internal async Task OpenProjectAsync(OpenRevitProjectFileRequest request)
        {
            var url = "api/revit/projects/open";
            var link = GetUrl(url);

            var formContent = Json(request);

            // The body is the whole OpenRevitProjectFileRequest as JSON; a non-success status
            // throws, and nothing is returned on success.
            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to open the Revit file.");
            }
        }

        internal async Task<IEnumerable<RevitElementData>> GetProjectElementsAsync()
        {
            var url = "api/revit/projects/elements";
            var link = GetUrl(url);

            // The body is read as a list of element data only after a success status.
            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to retrieve document elements from Revit.");

                return await response.Content.ReadAsAsync<List<RevitElementData>>();
            }
        }

        /// <summary>
        /// Posts a project-element request and returns the processed element that the add-in sends
        /// back.
        /// </summary>
        internal async Task<RevitProjectElementData> ProcessProjectElementAsync(ProcessRevitProjectElementRequest request)
        {
            // This empty instance is replaced by the deserialized response before it is returned.
            var revitProjectElement = new RevitProjectElementData();
            var url = "api/revit/projects/elements/process";
            var image = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync(async (accessTokenClient) =>
            {

                var link = GetUrl(url);
                var imageData = request.ToData();
                // With NullValueHandling.Ignore, properties that are null are left out of the
                // JSON, so the add-in sees them as absent rather than as explicit nulls.
                var serializationSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                };

                // The request as the add-in takes it (ProcessRevitProjectElementRequest), view settings included.
                var data = new StringContent(Util.JsonConvertWrapper.SerializeObject(request, serializationSettings), System.Text.Encoding.UTF8, "application/json");

                var result = await accessTokenClient.PostAsync(link, data);
                return result;
            });

            // The status code is checked before the body is read, so a failed call does not
            // reach deserialization.
            ValidateResponseSuccess(image);

            var contentJson = await image.Content.ReadAsStringAsync();
            // The body is read as a string and parsed with JsonConvertWrapper, the same wrapper
            // that serialized the request, instead of ReadAsAsync.
            revitProjectElement = Util.JsonConvertWrapper.DeserializeObject<RevitProjectElementData>(contentJson);
            return revitProjectElement;
        }


        /// <summary>
        /// Runs a Dynamo script in Revit and returns the active document once the add-in accepts
        /// it.
        /// </summary>
        internal async Task<ActiveRevitDocumentData> LoadRevitDynamoScriptAsync(string dynamoScriptPath)
        {
            // Wraps the path with empty options "{}" so that GetLocalFilePath yields the path sent
            // to the add-in and used in the error text.
            var loadData = new LoadRevitProjectElementData()
            {
                LoadOptions = "{}",
                Request = new LoadRevitProjectElementRequest() { FilePath = dynamoScriptPath },
            };

            var url = DocumentLoadDynamoScriptRoute;
            var link = GetUrl(url);

            // The add-in takes the path of the script to run (a JSON string).
            var formContent = Json(loadData.GetLocalFilePath());

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                {
                    var reasonPhrase = response.ReasonPhrase;

                    // The exact, case-sensitive reason phrase "Unknown API error" is taken to mean
                    // Dynamo is not installed, and a resource message says so.
                    if (reasonPhrase == "Unknown API error")
                    {
                        throw new Exception(Resx.ErrorMessageResources.WarningMessage_DynamoIsNotInstalled);
                    }
                    else
                    {
                        // Any other failure formats the resource message with the script's local
                        // path, then appends the reason phrase after a blank line.
                        var failedFormat = Resx.ErrorMessageResources.Exception_FailedToLoadRevitDynamoScriptWithName_ArgN;
                        var failedFormatMessage = string.Format(failedFormat, loadData.GetLocalFilePath());
                        throw new Exception($"{failedFormatMessage}\n\n{reasonPhrase}");
                    }
                }
            }

            // Reached only on success, so the caller gets the document state after the script ran.
            return await GetActiveDocumentAsync();
        }

        /// <summary>
        /// Open a Revit file.
        /// </summary>
        /// <param name="contentFilePath">The file path to open.</param>
        internal async Task OpenFileAsync(string contentFilePath)
        {
            // This sends only the path (a JSON string), with no family or project-element flags.
            var url = DocumentOpenRoute;
            var link = GetUrl(url);

            var formContent = Json(contentFilePath);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to access the Revit API.\n\nIf the program is not open, please launch the program.");
            }
        }

        /// <summary>
        /// Open a local file using an External event with Revit
        /// </summary>
        /// <param name="contentFilePath">The file path to open.</param>
        internal async Task OpenFileWithExtEventAsync(string contentFilePath)
        {
            // Same body as OpenFileAsync, a bare JSON string of the path, but sent to the add-in's
            // external-event route instead of DocumentOpenRoute.
            var url = "api/revit/documents/openexternal";
            var link = GetUrl(url);

            var formContent = Json(contentFilePath);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to access the Revit API.\n\nIf the program is not open, please launch the program.");
            }
        }

        /// <summary>
        /// Loads a project element into Revit and reports what was loaded, together with any Dynamo
        /// graph the active document then names.
        /// </summary>
        internal async Task<RevitLoadProjectElementResult> LoadProjectElementAsync(LoadRevitProjectElementRequest request)
        {
            var url = ProjectElementLoadRoute;
            var link = GetUrl(url);

            var formContent = Json(request);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                {
                    var reasonPhrase = response.ReasonPhrase;

                    // As in LoadRevitDynamoScriptAsync, this reason phrase is shown as the
                    // Dynamo-not-installed warning; any other failure gets a fixed message.
                    if (reasonPhrase == "Unknown API error")
                    {
                        throw new Exception(Resx.ErrorMessageResources.WarningMessage_DynamoIsNotInstalled);
                    }
                    else
                    {
                        throw new Exception("Failed to load the Revit element.");
                    }
                }
            }

            var result = await GetActiveDocumentAsync();
            // True only when a document came back and its DynamoScriptName has a non-blank
            // character. A name of "  " gives false, which leaves both graph fields at null.
            var hasDynamoScript = (result != default && string.IsNullOrWhiteSpace(result.DynamoScriptName) == false);

            // The loaded element is built from the request's own path, used for both RevitFilePath
            // and FilePath, not from anything the add-in returned.
            var loadedElementResult = new RevitLoadProjectElementResult()
            {
                LoadedElement = new RevitProjectElementData() { RevitFilePath = request.FilePath, FilePath = request.FilePath },
                DynamoGraphName = hasDynamoScript ? result.DynamoScriptName : default,
                DynamoGraphPath = hasDynamoScript ? result.DynamoScriptPath : default,
            };

            return loadedElementResult;
        }

        /// <summary>
        /// Load a Revit project template file.
        /// </summary>
        internal async Task OpenTemplateAsync(string revitTemplateFilePath)
        {
            var url = "api/revit/templates/open";
            var link = GetUrl(url);

            var formContent = Json(revitTemplateFilePath);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to load the Revit file template.");
            }
        }

        /// <summary>
        /// Asks the add-in to close the views with these ids. The response goes to
        /// ValidateResponseSuccess as a callback instead of being returned.
        /// </summary>
        public async Task CloseViewsAsync(IEnumerable<int> openViewIds)
        {
            var viewIds = new RevitProjectViewIds() { ViewIds = openViewIds };
            var url = "api/revit/projects/close-views";
            var link = GetUrl(url);

            // Only the id sequence is serialized, so the body is a plain JSON array such as [101,
            // 202], not an object with a ViewIds property.
            var postData = Json(viewIds.ViewIds);
            await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallAsync(
                (accessTokenClient) => accessTokenClient.PostAsync(link, postData),
                (response) => ValidateResponseSuccess(response)
            );
        }

        /// <summary>
        /// get viewports with the image
        /// </summary>
        internal async Task<List<RevitElementData>> GetVportsAsync(LoadRevitProjectElementRequest request)
        {
            var url = "api/revit/projects/elements/vports";
            var link = GetUrl(url);

            // The request as the add-in takes it (LoadRevitProjectElementRequest).
            var postData = Json(request);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, postData)))
            {
                // A non-success status throws HttpRequestException here, before the list is read.
                response.EnsureSuccessStatusCode();

                var result = await response.Content.ReadAsAsync<List<RevitElementData>>();

                return result;
            }
        }

        #endregion
    }
}
