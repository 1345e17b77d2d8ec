/*
 * Posts Revit project data to the CMS server, either as a multipart body with the request JSON and
 * one part per file, or as a single JSON body. It returns no result once the response passes the
 * status checks.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Client.Shared;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    public class RevitProjectClient : ClientBase, IRevitProjectClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/RevitProject".
        /// </summary>
        public RevitProjectClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/RevitProject")
        {
        }

        #region Method(s)

        public async Task UpsertAsync(UpsertRevitProjectRequest request, bool useStream)
        {
            HttpContent requestContent = null;

            if (useStream)
            {
                var multipartContent = new MultipartFormDataContent();
                var jsonRequest = request.AsJson();
                var byteArray = System.Text.UTF8Encoding.UTF8.GetBytes(jsonRequest);
                var textContent = new StreamContent(new MemoryStream(byteArray));

                // The JSON part is named "upsertRevitProjectRequest", and the file loop that
                // follows needs request.Files to be non-null.
                multipartContent.Add(textContent, "upsertRevitProjectRequest");

                foreach (var file in request.Files)
                {
                    UploadFileManager(multipartContent, new string[] { file.FullFileName }, null);
                }

                requestContent = multipartContent;
            }
            else
            {
                // Without streaming, ObjectContent with JsonMediaTypeFormatter serializes the
                // whole request as the body, and this code adds nothing for the files.
                requestContent = new ObjectContent<UpsertRevitProjectRequest>(request, new System.Net.Http.Formatting.JsonMediaTypeFormatter());
            }

            var response = await HttpClient.PostAsync("api/RevitProject/", requestContent);
            response.EnsureSuccessStatusCode();
            // The response body is not read, so the task carries no data from the server.
            await HandleErrorResponse(response);
        }

        #endregion
    }
}
