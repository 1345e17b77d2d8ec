/*
 * Sends AutoCAD block requests to the CMS server to upsert, rename and download blocks. Upsert
 * either posts the request as JSON through the base class's PostAsync or, when streaming, builds a
 * multipart form of the file bytes plus the serialized request and posts it directly through the
 * shared HTTP client. Upsert and rename log a caught exception's inner exception and rethrow it,
 * while download has no such handler.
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
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IAcadBlockClient" />
    public class AcadBlockClient : ClientBase, IAcadBlockClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/acadblock".
        /// </summary>
        public AcadBlockClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/acadblock")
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
                // With useStream false the file is not opened here, and the whole request goes
                // through the base PostAsync as JSON.
                if (useStream)
                {
                    using (var stream = await request.File.OpenReadStream())
                    using (var content = new MultipartFormDataContent())
                    {
                        // Set before serializing so the "json" part always carries IsPublish
                        // false; this also changes the caller's request object.
                        request.IsPublish = false;
                        // Rewinds so the upload starts at the first byte even if the stream was
                        // already read; a stream that cannot seek throws here.
                        stream.Seek(0, SeekOrigin.Begin);
                        content.Add(new StreamContent(stream), "file");
                        content.Add(new StringContent(this._serializer.Serialize(request)), "json");

                        var response = await this._httpClient.PostAsync("/api/acadblock/upsert", content);
                        var responseBody = await response.Content.ReadAsStringAsync();
                        var statusCode = response.StatusCode;

                        // Only status 201 counts as success; any other code, 200 included, throws
                        // with the response body as the message, which the catch below logs and
                        // rethrows.
                        if ((int)statusCode != 201)
                            throw new Exception(responseBody);

                        return this._serializer.Deserialize<Content>(responseBody);
                    }
                }
                else
                {
                    return await this.PostAsync<Content>("/api/acadblock/upsert", request);
                }
            }
            catch (Exception e)
            {
                // A failure while logging is swallowed, so the original exception is still
                // rethrown unchanged by the next line.
                Try.IgnoreError(() => Log.Error(e.InnerException));
                throw;
            }
        }

        /// <param name="request">The request.</param>
        /// <returns>
        /// A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.
        /// </returns>
        public async Task<Content> RenameAsync(RenameAcadBlockRequest request)
        {
            try
            {
                return await this.PostAsync<Content>("/api/acadblock/rename", request);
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
            // Posts with no body, because the block id is carried in the route.
            return await this.PostAsync<DownloadAcadBlockResponse>($"/api/acadblock/download/{acadBlockId}/");
        }
    }
}
