/*
 * Declares the AutoCAD palette client: an upsert takes an UpsertAcadBlockRequest and returns a
 * Content, and a download by block id returns a DownloadAcadBlockResponse.
 */
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Hive.Cms.Shared.Acad.Requests;
using TELBEZO.Hive.Cms.Shared.Acad.Responses;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    public interface IAcadPaletteClient
    {
        Task<Content> UpsertAsync(UpsertAcadBlockRequest request, bool useSteam);
        Task<DownloadAcadBlockResponse> DownloadAsync(Guid acadBlockId);
    }
}
