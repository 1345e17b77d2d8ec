/*
 * Server calls for Acad blocks. Upsert and rename each return the resulting Content, and download
 * fetches one block by its Guid.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Acad.Responses;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    public interface IAcadBlockClient
    {
        Task<Content> UpsertAsync(UpsertAcadBlockRequest request, bool useStream);

        Task<Content> RenameAsync(RenameAcadBlockRequest request);

        Task<DownloadAcadBlockResponse> DownloadAsync(Guid acadBlockId);
    }
}
