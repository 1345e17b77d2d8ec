/*
 * Upserts and downloads AutoCAD palettes on the CMS server's /api/acadpalette routes, reusing the
 * block request and response types. Upsert sends either plain JSON through the base PostAsync or,
 * with useStream, a multipart body of the file stream and the serialized request, and accepts only
 * status 201. Errors from upsert are logged through their inner exception and rethrown.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Acad.Responses;
using TELBEZO.Hive.Cms.Shared.Dto;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Util.LoggingTools;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.ClientBase" />
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IAcadPaletteClient" />
    public class AcadPaletteClient : ClientBase, IAcadPaletteClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/acadpalette".
        /// </summary>
        public AcadPaletteClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/acadpalette")
        {
        }

        /// <param name="request">The request.</param>
        /// <param name="useStream">if set to <c>true</c> [use stream].</param>
        /// <returns>
        /// A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.
        /// </returns>
        public async Task<Content> UpsertAsync(UpsertAcadBlockRequest request, bool useStream)
        {
            try
            {
                if (useStream)
                {
                    using (var stream = await request.File.OpenReadStream())
                    using (var content = new MultipartFormDataContent())
                    {
                        // Forced to false before the request is serialized into the "json" part,
                        // so a streamed upsert never asks to publish; the caller's object keeps
                        // this change.
                        request.IsPublish = false;
                        // Rewinding sends the file from its start; seeking needs a seekable
                        // stream.
                        stream.Seek(0, SeekOrigin.Begin);
                        content.Add(new StreamContent(stream), "file");
                        // The server receives two named parts, "file" for the bytes and "json" for
                        // the serialized request.
                        content.Add(new StringContent(this._serializer.Serialize(request)), "json");

                        var response = await this._httpClient.PostAsync("/api/acadpalette/upsert", content);
                        var responseBody = await response.Content.ReadAsStringAsync();
                        var statusCode = response.StatusCode;

                        // Any status but 201 throws, carrying the server's body as the message.
                        if ((int)statusCode != 201)
                            throw new Exception(responseBody);

                        return this._serializer.Deserialize<Content>(responseBody);
                    }
                }
                else
                {
                    return await this.PostAsync<Content>("/api/acadpalette/upsert", request);
                }
            }
            catch (Exception e)
            {
                Try.IgnoreError(() => Log.Error(e.InnerException));
                throw;
            }
        }

        /// <param name="acadBlockId">The acad block identifier.</param>
        /// <returns>
        /// A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.
        /// </returns>
        public async Task<DownloadAcadBlockResponse> DownloadAsync(Guid acadBlockId)
        {
            // This call is not wrapped in a try/catch, so failures reach the caller without being
            // logged here.
            return await this.PostAsync<DownloadAcadBlockResponse>($"/api/acadpalette/download/{acadBlockId}/");
        }
    }
}
