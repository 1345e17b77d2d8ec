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

        private static bool isDynamoScript(string filePath)
        {
            return !string.IsNullOrEmpty(filePath)
                && string.Equals(System.IO.Path.GetExtension(filePath), DynamoScriptExtension, StringComparison.OrdinalIgnoreCase);
        }

        #region Model Methods

        public async Task<ActiveRevitDocumentData> LoadFamilyAsync(LoadRevitFamilyRequest request)
        {
            var loadData = new LoadRevitFamilyData()
            {
                Request = request,
                LoadOptions = request.Options,
            };

            var url = "/api/files/openfile";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", isDynamoScript(request.FilePath)? request.FilePath : loadData.GetLocalFilePath()),
                new KeyValuePair<string, string>("family", "true"),
                new KeyValuePair<string, string>("overwriteIfExists", "true")
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to load the Revit family.");
            }

            // A second round trip fetches the document state after the load, so the returned
            // families include the newly loaded one.
            return await GetActiveDocumentAsync();
        }

        internal async Task<DisplayUnit> GetUnitsAsync(string filePath)
        {
            // The file path is Base64Url-encoded so that slashes and colons in it can travel as
            // one URL segment. Unlike the other calls, this relative link is not passed through
            // GetUrl.
            var link = $"/api/file/{Base64Url.EncodeString(filePath)}/units";

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                response.EnsureSuccessStatusCode();

                var result = await response.Content.ReadAsAsync<RevitUnitsResult>();
                return result.DisplayUnit;
            }
        }

        internal async Task<bool> CheckIfFamilyIsLoadedAsync(string familyName)
        {
            var data = await GetActiveDocumentAsync();

            // The name match is exact and case-sensitive. A fresh document query is made on every
            // call.
            return data.Families.Any(f => f.Name == familyName);
        }

        internal async Task<ActiveRevitDocumentData> GetActiveDocumentAsync()
        {
            var url = $"/api/activedocument";
            var link = GetUrl(url);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to retrieve document info from Revit.");

                var result = await response.Content.ReadAsAsync<ActiveRevitDocumentData>();

                return result;
            }
        }

        internal async Task<RevitFamilyData> ProcessRevitFamily(string filePath, bool generatePreviewImageWithTelbezoGenerator, string previewGeneratorSettings)
        {
            var processRevitFamilyRequest = new ProcessRevitFamilyRequest()
            {
                FilePath = filePath,
                GeneratePreviewImageWithTelbezoGenerator = generatePreviewImageWithTelbezoGenerator,
                PreviewGeneratorSettings = previewGeneratorSettings
            };

            // The response is not disposed here because its content is read after validation. It
            // is posted to HiveUrl.RevitFamily rather than to a link from GetUrl.
            var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync(
                                (accessTokenClient) => accessTokenClient.PostAsync(HiveUrl.RevitFamily, processRevitFamilyRequest.ToFormUrlEncodedContent()));

            ValidateResponseSuccess(response);

            var result = await response.Content.ReadAsAsync<RevitFamilyData>();

            return result;
        }

        internal async Task OpenProjectAsync(OpenRevitProjectFileRequest request)
        {
            var url = $"/api/files/openproject";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", request.FilePath),
                new KeyValuePair<string, string>("displayName", request.DisplayName),
                new KeyValuePair<string, string>("isRFA", request.IsRFA.ToString()),
                new KeyValuePair<string, string>("detachFromCentral", request.DetachFromCentral.ToString()),
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to open the Revit file.");
            }
        }

        internal async Task<IEnumerable<RevitElementData>> GetProjectElementsAsync()
        {
            var url = $"/api/activedocument/elements";
            var link = GetUrl(url);

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.GetAsync(link)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to retrieve document elements from Revit.");

                var result = await response.Content.ReadAsAsync<RevitActiveDocumentElements>();

                return result.Elements;
            }
        }

        internal async Task<RevitProjectElementData> ProcessProjectElementAsync(ProcessRevitProjectElementRequest request)
        {
            var revitProjectElement = new RevitProjectElementData();
            var url = $"/api/activedocument/elements/{request.ElementId}/image";
            // The URL is built outside the delegate and the form content inside it. Each
            // invocation by the handler therefore posts new content rather than a content object
            // that was already sent.
            var image = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync(async (accessTokenClient) =>
            {

                var link = GetUrl(url);
                var imageData = request.ToData();
                // Null view-setting members are left out of the JSON, so the server sees only the
                // settings that were set. This differs from LoadProjectElementAsync, which
                // serializes nulls.
                var serializationSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                };

                var data = new FormUrlEncodedContent(new[]
                {
                    new KeyValuePair<string, string>("processSubelements", request.ProcessSubelements.ToString()),
                    new KeyValuePair<string, string>("renderViewWidth", request.RenderViewWidth.ToString()),
                    new KeyValuePair<string, string>("renderViewHeight", request.RenderViewHeight.ToString()),
                    new KeyValuePair<string, string>("renderStyle", request.RenderStyle.ToString()),
                    new KeyValuePair<string, string>("viewSettings", Util.JsonConvertWrapper.SerializeObject(imageData.ViewSettings, serializationSettings)),
                });

                var result = await accessTokenClient.PostAsync(link, data);
                return result;
            });

            // The status code is not checked here. A failed call still reaches deserialization,
            // which then gets whatever body the server returned.
            var contentJson = await image.Content.ReadAsStringAsync();
            revitProjectElement = Util.JsonConvertWrapper.DeserializeObject<RevitProjectElementData>(contentJson);
            return revitProjectElement;
        }


        internal async Task<ActiveRevitDocumentData> LoadRevitDynamoScriptAsync(string dynamoScriptPath)
        {
            var loadData = new LoadRevitProjectElementData()
            {
                LoadOptions = "{}",
                Request = new LoadRevitProjectElementRequest() { FilePath = dynamoScriptPath },
            };

            var url = "/api/files/openfile";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", dynamoScriptPath),
                new KeyValuePair<string, string>("projectElement", "true"),
                new KeyValuePair<string, string>("dynamoScriptPath", loadData.GetLocalFilePath()),
                new KeyValuePair<string, string>("overwriteIfExists", "true")
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                {
                    var reasonPhrase = response.ReasonPhrase;

                    // The server reports this exact reason phrase for a failure it did not
                    // classify. Here it is read as a sign that Dynamo is missing, so any other
                    // wording falls through to the generic message that carries the local path and
                    // the reason phrase.
                    if (reasonPhrase == "Unknown API error")
                    {
                        throw new Exception(Resx.ErrorMessageResources.WarningMessage_DynamoIsNotInstalled);
                    }
                    else
                    {
                        var failedFormat = Resx.ErrorMessageResources.Exception_FailedToLoadRevitDynamoScriptWithName_ArgN;
                        var failedFormatMessage = string.Format(failedFormat, loadData.GetLocalFilePath());
                        throw new Exception($"{failedFormatMessage}\n\n{reasonPhrase}");
                    }
                }
            }

            return await GetActiveDocumentAsync();
        }

        /// <summary>
        /// Open a Revit file.
        /// </summary>
        /// <param name="contentFilePath">The file path to open.</param>
        internal async Task OpenFileAsync(string contentFilePath)
        {
            // This calls openfile2, a separate endpoint from openfile, and sends only the path,
            // with no family or project-element flags.
            var url = "/api/files/openfile2";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", contentFilePath)
            });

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
            // This posts the same form as OpenFileAsync, but to the external-event endpoint.
            var url = "/api/files/openfile-withextevent";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", contentFilePath)
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to access the Revit API.\n\nIf the program is not open, please launch the program.");
            }
        }

        internal async Task<RevitLoadProjectElementResult> LoadProjectElementAsync(LoadRevitProjectElementRequest request)
        {
            var url = "/api/files/openfile";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", request.FilePath),
                new KeyValuePair<string, string>("projectElement", "true"),
                new KeyValuePair<string, string>("overwriteIfExists", "true"),
                new KeyValuePair<string, string>("renderViewWidth", request.RenderViewWidth.ToString()),
                new KeyValuePair<string, string>("renderViewHeight", request.RenderViewHeight.ToString()),
                new KeyValuePair<string, string>("renderStyle", request.RenderStyle.ToString()),
                new KeyValuePair<string, string>("viewSettings", JsonConvert.SerializeObject(request.ViewSettings)),
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                {
                    var reasonPhrase = response.ReasonPhrase;

                    // This uses the same reason-phrase match as the Dynamo script load. A project
                    // element whose load fails with this phrase is also reported as Dynamo not
                    // being installed.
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

            // The active document is read only after the open call succeeded, so its Dynamo script
            // fields reflect the element just loaded.
            var result = await GetActiveDocumentAsync();
            // Dynamo graph fields are filled only when the active document reports a non-blank
            // script name. Otherwise both name and path stay null, so callers can test either one
            // to know whether a graph came with the element.
            var hasDynamoScript = (result != default && string.IsNullOrWhiteSpace(result.DynamoScriptName) == false);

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
            var url = "/api/files/opentemplate";
            var link = GetUrl(url);

            FormUrlEncodedContent formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("filePath", revitTemplateFilePath),
            });

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, formContent)))
            {
                if (response.IsSuccessStatusCode == false)
                    throw new Exception("Failed to load the Revit file template.");
            }
        }

        public async Task CloseViewsAsync(IEnumerable<int> openViewIds)
        {
            var viewIds = new RevitProjectViewIds() { ViewIds = openViewIds };
            var url = "/api/activedocument/elements/views/close";
            var link = GetUrl(url);

            var postData = viewIds.ToFormUrlEncodedContent();
            // This uses InvokeApplicationCallAsync with a validation callback instead of the
            // internal variant, so no response is returned to this method.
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
            var url = $"/api/activedocument/elements/views/vports";
            var link = GetUrl(url);

            // Only values the request actually sets are added, and ViewSettings is merged last. On
            // a key clash, such as renderStyle, the value from ViewSettings wins. With no values
            // set, the string "{}" is sent.
            var renderSettings = new JObject();
            if (request.RenderViewWidth.HasValue)
                renderSettings.Add("renderViewWidth", request.RenderViewWidth.Value);
            if (request.RenderViewHeight.HasValue)
                renderSettings.Add("renderViewHeight", request.RenderViewHeight.Value);
            if (request.RenderStyle != null)
                renderSettings.Add("renderStyle", request.RenderStyle);
            if (request.ViewSettings != null)
                renderSettings.Merge(request.ViewSettings);

            var postDataFormValues = new[]
            {
                new KeyValuePair<string, string>("viewSettings", renderSettings.ToString()),
            };

            using (var response = await MediaProxy.DockServerAccessToken.ApiHandler.InvokeApplicationCallInternalAsync((accessTokenClient) => accessTokenClient.PostAsync(link, new FormUrlEncodedContent(postDataFormValues))))
            {
                response.EnsureSuccessStatusCode();

                var result = await response.Content.ReadAsAsync<List<RevitElementData>>();

                return result;
            }
        }

        #endregion
    }
}
