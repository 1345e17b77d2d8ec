using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.ClientBase" />
    /// <seealso cref="TELBEZO.Hive.Cms.Clients.IAcadContentClient" />
    public class AcadContentClient : ClientBase, IAcadContentClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/acadcontent".
        /// </summary>
        public AcadContentClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/acadcontent")
        {
        }

        /// <param name="request">The request.</param>
        /// <param name="useStream">if set to <c>true</c> [use stream].</param>
        /// <returns>
        /// A <see cref="T:System.Threading.Tasks.Task" /> representing the asynchronous operation.
        /// </returns>
        public async Task<Content> UpsertAsync(UpsertAcadContentRequest request, bool useStream)
        {
            // The useStream argument is ignored: content is always uploaded as a multipart stream,
            // with no try/catch, so failures propagate without being logged.
            using (var stream = await request.File.OpenReadStream())
            using (var content = new MultipartFormDataContent())
            {
                // Always uploaded as unpublished, set on the caller's request object.
                request.IsPublish = false;
                // Rewinds so the whole file goes up even if the stream was read before.
                stream.Seek(0, SeekOrigin.Begin);
                content.Add(new StreamContent(stream), "file");
                content.Add(new StringContent(this._serializer.Serialize(request)), "json");

                var response = await this._httpClient.PostAsync("/api/acadcontent/upsert", content);
                var responseBody = await response.Content.ReadAsStringAsync();
                var statusCode = response.StatusCode;

                // Only 201 Created is treated as success; any other status throws with the
                // response body.
                if ((int)statusCode != 201)
                    throw new Exception(responseBody);

                return this._serializer.Deserialize<Content>(responseBody);
            }
        }

        /// <summary>
        /// POSTs the component properties (file types) of an AutoCAD category as JSON to
        /// /api/acadcategory/{categoryId}/properties.
        /// </summary>
        public async Task WriteComponentPropertiesAsync<TFileType>(int categoryId, IEnumerable<TFileType> fileTypes)
        {
            await this.PostAsync($"/api/acadcategory/{categoryId}/properties", fileTypes);
        }
    }
}
