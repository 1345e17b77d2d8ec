/*
 * Declares the Revit family client: an upsert sends an UpsertRevitFamilyRequest and returns an
 * UpsertContentResponse, and a download by family file id returns a DownloadRevitFamilyResponse.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Revit.Requests;
using TELBEZO.Hive.Cms.Shared.Revit.Responses;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
using System;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
    public interface IRevitFamilyClient
    {
        Task<UpsertContentResponse> UpsertAsync(UpsertRevitFamilyRequest request, bool useSteam);
        Task<DownloadRevitFamilyResponse> DownloadAsync(Guid familyFileId);
    }
}
