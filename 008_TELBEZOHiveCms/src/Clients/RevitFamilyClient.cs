/*
 * Uploads Revit family data to the CMS server and streams family files back. UpsertAsync builds
 * either a multipart body or a single JSON body, posts it and reads an UpsertContentResponse. The
 * multipart body holds the request JSON plus one part per listed file. DownloadAsync fetches a
 * file by id and hands the caller the open response stream, with a name taken from the request
 * URI.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Responses;
using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using TELBEZO.Client.Shared;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    public class RevitFamilyClient : ClientBase, IRevitFamilyClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/RevitFamily".
        /// </summary>
        public RevitFamilyClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/RevitFamily")
        {
        }

        #region Method(s)

        public async Task<UpsertContentResponse> UpsertAsync(UpsertRevitFamilyRequest request, bool useStream)
        {
            HttpContent requestContent = null;

            if (useStream)
            {
                // On the stream path the request becomes JSON text, encoded as UTF-8 and added as
                // the part named "upsertRevitFamilyFileRequest". UploadFileManager is then called
                // once per entry of request.Files with that file's full name, so Files must not be
                // null here.
                var multipartContent = new MultipartFormDataContent();
                var jsonRequest = request.AsJson();
                var byteArray = System.Text.UTF8Encoding.UTF8.GetBytes(jsonRequest);
                var textContent = new StreamContent(new MemoryStream(byteArray));

                multipartContent.Add(textContent, "upsertRevitFamilyFileRequest");
                foreach (var file in request.Files)
                {
                    UploadFileManager(multipartContent, new string[] { file.FullFileName }, null);
                }

                requestContent = multipartContent;
            }
            else
            {
                requestContent = new ObjectContent<UpsertRevitFamilyRequest>(request, new System.Net.Http.Formatting.JsonMediaTypeFormatter());
            }

            var response = await HttpClient.PostAsync("api/RevitFamily/", requestContent);
            response.EnsureSuccessStatusCode();
            await HandleErrorResponse(response);

            var upsertContentResponse = await response.Content.ReadAsAsync<UpsertContentResponse>();
            return upsertContentResponse;
        }

        public async Task<DownloadRevitFamilyResponse> DownloadAsync(Guid familyFileId)
        {
            // This route sits under "api/FamilyDownload", not this client's own base path, and
            // ResponseHeadersRead lets the call return once the headers arrive.
            var responseMessage = await HttpClient.GetAsync($"api/FamilyDownload/" + familyFileId, HttpCompletionOption.ResponseHeadersRead);
            responseMessage.EnsureSuccessStatusCode();

            var requestUri = responseMessage.RequestMessage.RequestUri;
            var filenameParts = requestUri.Segments;
            // Takes the last URI segment: for "/api/FamilyDownload/X" the segments are "/",
            // "api/", "FamilyDownload/" and "X", giving "X".
            var filename = filenameParts[filenameParts.Length - 1];

            // The returned stream stays tied to this response, so disposing it is left to the
            // caller.
            var requestStream = await responseMessage.Content.ReadAsStreamAsync();
            var familyDownload = new DownloadRevitFamilyResponse()
            {
                FileStream = requestStream,
                Filename = filename
            };

            return familyDownload;
        }

        #endregion
    }
}
