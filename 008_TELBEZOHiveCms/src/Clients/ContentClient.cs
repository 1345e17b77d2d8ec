/*
 * Sends the CMS content operations over HTTP by building a route under api/v3/content, or taking a
 * HiveConstants URL, for each call. Most methods make one request through an inherited helper such
 * as GetAsync, PostAsJsonAsync, PutAsJsonAsync, DeleteAsync or PostAsStreamAsync, or call
 * HttpClient directly and check the status themselves. UpsertAsync takes several steps. It first
 * stores stream durations in the request, then takes one of two paths. In the streaming path it
 * posts the main file and then PUTs each matching content file and the thumbnail, using ids from
 * the first response. Otherwise it sends every stream in one multipart POST.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Client.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
using JsonSerializer = TELBEZO.Hive.Cms.Shared.Serialization.JsonSerializer;
using TELBEZO.Authentication;

#pragma warning disable 1591

namespace TELBEZO.Hive.Cms.Clients
{
    public class ContentClient : ClientBase, IContentClient
    {
        /// <summary>
        /// A client of the CMS server that httpClient addresses, on the routes under "api/v3/content".
        /// </summary>
        public ContentClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
            : base(httpClient, authenticationTools, "api/v3/content")
        {
        }

        public async Task<bool> ExistsAsync(Guid organizationId, string filePath = null, string fileName = null, int? revitCategoryId = null, DisplayUnit? displayUnit = null)
        {
            // The name is escaped only when it has non-whitespace characters, so null, empty or
            // blank names go through unchanged; "a b.rfa" becomes "a%20b.rfa", while filePath is
            // sent exactly as given.
            fileName = string.IsNullOrWhiteSpace(fileName) ? fileName : Uri.EscapeDataString(fileName);
            // The JSON keys come from the anonymous object's property names, which here are the
            // parameter names, so renaming a parameter changes the key the server receives.
            return await PostAsJsonAsync<bool>("api/v3/content/exists", new
            {
                organizationId,
                filePath,
                fileName,
                revitCategoryId,
                displayUnit
            });
        }

        public async Task<bool> NameExistsAsync(Guid organizationId, string filePath = null, string Name = null)
        {
            // Same escaping rule as ExistsAsync; the capitalised parameter name makes the
            // anonymous property, and so the sent key, "Name".
            Name = string.IsNullOrWhiteSpace(Name) ? Name : Uri.EscapeDataString(Name);
            return await PostAsJsonAsync<bool>("api/v3/content/nameExists", new
            {
                organizationId,
                filePath,
                Name
            });
        }

        /// <summary>
        /// This targets the review route without a review id, the same route GetMyReviewAsync reads
        /// with GET.
        /// </summary>
        public async Task DeleteReviewAsync(Guid contentId)
        {
            await DeleteAsync($"api/v3/content/{contentId:D}/review");
        }

        public async Task DeleteReviewAsync(Guid contentId, Guid reviewId)
        {
            await DeleteAsync($"api/v3/content/{contentId:D}/review/{reviewId:D}");
        }

        public async Task MarkAsFavoriteAsync(Guid contentId)
        {
            // The PUT carries a null body, and EnsureSuccessStatusCode turns any non-success
            // status into an HttpRequestException before the response is disposed.
            using (var response = await HttpClient.PutAsJsonAsync<object>($"api/v3/content/{contentId:D}/Favorite", null))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        public async Task RemoveFavoriteAsync(Guid contentId)
        {
            await DeleteAsync($"api/v3/content/{contentId:D}/Favorite");
        }

        public async Task<ContentAttachment> AddAttachmentAsync(Guid contentId, AddContentAttachmentRequest request)
        {
            // The duration is written into the request before the upload because the request
            // object travels with the stream and carries that value to the server.
            request.UploadDurationSeconds = request.Stream.GetDurationInSeconds();
            return await PostAsStreamAsync<ContentAttachment>($"api/v3/content/{contentId:D}/attachment", request.Stream, request);
        }

        public async Task<IPagedList<ContentAttachment>> GetAttachmentsAsync(Guid contentId, int page, int pageSize)
        {
            // The body is read as the concrete PagedList and returned through the IPagedList
            // interface; page and pageSize are passed on without any range check.
            return await GetAsync<PagedList<ContentAttachment>>($"api/v3/content/{contentId:D}/attachment?pageSize={pageSize}&page={page}");
        }

        public async Task ExportContentAsync(ContentExportRequest request)
        {
            // Format gets no arguments here, so the URL constant is used as it stands.
            using (var response = await HttpClient.PostAsJsonAsync(string.Format(HiveConstants.POST_CONTENT_EXPORT_URL), request))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        public async Task RemoveAttachmentAsync(Guid contentId, Guid attachmentId)
        {
            await DeleteAsync($"api/v3/content/{contentId:D}/attachment/{attachmentId:D}");
        }

        public async Task<byte[]> DownloadAttachmentAsync(Guid contentId, Guid attachmentId)
        {
            // contentId and attachmentId are format arguments 0 and 1 for the constant;
            // GetByteArrayAsync loads the whole body into memory and throws on a non-success
            // status.
            return await HttpClient.GetByteArrayAsync(string.Format(HiveConstants.GET_CONTENT_ATTACHMENT_URL, contentId, attachmentId));
        }

        public async Task DeleteAsync(Guid contentId)
        {
            // The interpolated argument is a string, so this resolves to the inherited
            // string-route DeleteAsync rather than recursing into this Guid overload.
            await DeleteAsync($"api/v3/content/{contentId:D}");
        }

        public async Task DeleteAsync(Guid contentId, string versions)
        {
            // versions is placed in the query unescaped, so any reserved characters in it reach
            // the URL unchanged.
            await DeleteAsync($"api/v3/content/{contentId:D}?versions={versions}");
        }

        public async Task<Content> UpsertAsync(UpsertContentRequest request, bool useStream)
        {
            // A null ContentId means create and anything else means update, but only this log text
            // depends on it; both paths post to the same route.
            Logger.Info("Sending request to CMS " + (request.ContentId != null ? "Update" : "Create"));
            // Durations are filled for the main file, every content file and every version before
            // branching, so both upload paths send them; a null File, ContentFiles or
            // ContentFileVersions throws here.
            request.DurationSeconds = request.File.GetDurationInSeconds();
            Logger.Info("File: " + request.File);
            foreach (var cf in request.ContentFiles)
            {
                cf.DurationSeconds = cf.File.GetDurationInSeconds();
                foreach (var v in cf.ContentFileVersions)
                {
                    v.DurationSeconds = v.File.GetDurationInSeconds();
                }
                Logger.Info("ContentFile: " + cf);
            }
            if (request.Thumbnail != null)
            {
                Logger.Info("Thumbnail: " + request.Thumbnail);
            }

            // With useStream the upload is split into one POST and several PUTs; without it
            // everything goes in a single multipart request below.
            if (useStream)
            {
                // The first POST returns the created or updated Content, whose ContentFiles carry
                // the server ids needed by the PUTs that follow.
                var content = await PostAsStreamAsync<Content>("api/v3/content", request.File.Stream, request, request.File.FileName);

                foreach (var file in request.ContentFiles)
                {
                    // A request file is paired with a server file when Type, RevitExtensions and
                    // RevitTags all compare equal with ==; for example, request files of types 1
                    // and 2 each find their counterpart and go to file/{thatId}, while a file with
                    // no match is skipped without error and two identical triples both map to the
                    // first hit.
                    var cf = content.ContentFiles.FirstOrDefault(x => x.Type == file.Type && x.RevitExtensions == file.RevitExtensions && x.RevitTags == file.RevitTags);
                    if (cf != null)
                    {
                        using (var httpContent = new StreamContent(file.File.Stream))
                        {
                            // FileNameStar carries the same name in the encoded form for non-ASCII
                            // characters, and the extra name parameter repeats the file name.
                            httpContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                            {
                                FileName = file.File.FileName,
                                FileNameStar = file.File.FileName,
                                Parameters = { new NameValueHeaderValue("name", file.File.FileName) }
                            };
                            httpContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                            // The result of this PUT is checked, so a failed file upload throws
                            // and stops the loop.
                            using (var response = await HttpClient.PutAsync($"api/v3/content/{content.ContentId}/file/{cf.ContentFileId}", httpContent))
                            {
                                response.EnsureSuccessStatusCode();
                            }
                        }
                    }
                }

                // The thumbnail goes only after all content file PUTs have succeeded, since an
                // earlier failure has already thrown.
                if (request.Thumbnail != null)
                {
                    using (var httpContent = new StreamContent(request.Thumbnail.Stream))
                    {
                        httpContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                        {
                            FileName = request.Thumbnail.FileName,
                            FileNameStar = request.Thumbnail.FileName,
                            Parameters = { new NameValueHeaderValue("name", request.Thumbnail.FileName) }
                        };
                        httpContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                        // The thumbnail PUT's status is ignored, and the
                        // content from the first POST is returned either way.
                        await HttpClient.PutAsync($"api/v3/content/{content.ContentId}/preview", httpContent);
                    }
                }

                return content;
            }


            // Disposing the multipart container also disposes the parts added to it, which is why
            // the content file and thumbnail parts below have no using of their own.
            using (var httpContent = new MultipartFormDataContent())
            {
                using (var fileContent = new StreamContent(request.File.Stream))
                {
                    fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = request.File.FileName,
                        FileNameStar = request.File.FileName,
                        Parameters = { new NameValueHeaderValue("name", request.File.FileName) }
                    };
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                    // Parts are added in a fixed order: main file first, then each content file,
                    // then the thumbnail.
                    httpContent.Add(fileContent);

                    // Each content file part is named by its TempGuid rather than its file name,
                    // unlike the main file and thumbnail parts.
                    foreach (var file in request.ContentFiles)
                    {
                        var content = new StreamContent(file.File.Stream);
                        content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                        {
                            FileName = file.File.FileName,
                            FileNameStar = file.File.FileName,
                            // Since we upload the Content File next we need to be able to relate them together.
                            // We use the ContentDisposition.Name to pass the temp guid along
                            Name = file.TempGuid,
                            Parameters = { new NameValueHeaderValue("name", file.TempGuid) }
                        };
                        content.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                        httpContent.Add(content);
                    }

                    if (request.Thumbnail != null)
                    {
                        var content = new StreamContent(request.Thumbnail.Stream);
                        content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
                        {
                            FileName = request.Thumbnail.FileName,
                            FileNameStar = request.Thumbnail.FileName,
                            Parameters = { new NameValueHeaderValue("name", request.Thumbnail.FileName) }
                        };
                        content.Headers.ContentType = new MediaTypeHeaderValue("multipart/form-data");
                        httpContent.Add(content);
                    }

                    // The whole multipart body goes in one POST, so a failure uploads nothing
                    // further and throws before any Content is read.
                    using (var response = await HttpClient.PostAsync("api/v3/content", httpContent))
                    {
                        response.EnsureSuccessStatusCode();
                        // ReadAsAsync deserializes the body while the response is still open; the
                        // result is returned after the using block disposes it.
                        var obj = await response.Content.ReadAsAsync<Content>();
                        return obj;
                    }
                }
            }
        }

        public async Task<ContentDetails> GetDetailsAsync(Guid contentId, bool excludeProperties = false, bool excludeContentFileComponents = false)
        {
            // The booleans are written with their default ToString, so excludeProperties=true
            // appears as "excludeProperties=True".
            return await GetAsync<ContentDetails>($"api/v3/content/{contentId:D}/details?excludeProperties={excludeProperties}&excludeContentFileComponents={excludeContentFileComponents}");
        }

        public async Task<List<IdName>> GetTagsAsync(Guid contentId)
        {
            return await GetAsync<List<IdName>>($"api/v3/content/{contentId:D}/tags");
        }

        public async Task<List<string>> GetTagNamesAsync(Guid contentId)
        {
            return await GetAsync<List<string>>($"api/v3/content/{contentId:D}/tags/names");
        }

        public async Task<SearchContentResponse> SearchAsync(SearchContentRequest request)
        {
            return await PostAsJsonAsync<SearchContentResponse>($"api/v3/content/search", request);
        }

        public async Task<SuggestContentResponse> SuggestAsync(SearchContentRequest request)
        {
            return await PostAsJsonAsync<SuggestContentResponse>($"api/v3/content/search/suggest", request);
        }

        public async Task LoadedAsync(Guid contentId, ContentLoadedRequest request)
        {
            using (var response = await HttpClient.PostAsJsonAsync($"api/v3/content/{contentId:D}/LoadedAt", request))
            {
                response.EnsureSuccessStatusCode();
            }
        }

        public async Task<double> GetAverageRatingAsync(Guid contentId)
        {
            // Reads the summary route and returns it as a double.
            return await GetAsync<double>($"api/v3/content/{contentId:D}/review/summary");
        }

        public async Task<ContentReview> GetMyReviewAsync(Guid contentId)
        {
            // Same route that DeleteReviewAsync(contentId) removes.
            return await GetAsync<ContentReview>($"api/v3/content/{contentId:D}/review");
        }

        public async Task<IPagedList<ContentReview>> GetReviewsAsync(Guid contentId, int page, int pageSize)
        {
            return await GetAsync<PagedList<ContentReview>>($"api/v3/content/{contentId:D}/review?pageSize={pageSize}&page={page}");
        }

        public async Task<ContentReview> SubmitReviewAsync(Guid contentId, UpsertContentReviewRequest request)
        {
            // Sent as a PUT, so the same call serves both creating and changing a review.
            return await PutAsJsonAsync<ContentReview>($"api/v3/content/{contentId:D}/Review", request);
        }

        public async Task<byte[]> DownloadFileAsync(Guid contentFileId)
        {
            // The contentFileId is format argument 0 of the constant, and the whole file is read
            // into memory.
            return await HttpClient.GetByteArrayAsync(string.Format(HiveConstants.GET_CONTENT_FILE_URL, contentFileId));
        }

        public async Task<Content> AddLibrariesAsync(Guid contentId, IEnumerable<Guid> libraryIds)
        {
            // ToArray enumerates libraryIds once and throws on null; an empty sequence sends an
            // empty Libraries array.
            return await PostAsJsonAsync<Content>($"api/v3/content/{contentId:D}/libraries", new { Libraries = libraryIds.ToArray() });
        }

        public async Task<Content> RemoveLibrariesAsync(Guid contentId, IEnumerable<Guid> libraryIds)
        {
            // Removal is a POST to a delete sub-route, with the same body shape as
            // AddLibrariesAsync.
            return await PostAsJsonAsync<Content>($"api/v3/content/{contentId:D}/libraries/delete", new { Libraries = libraryIds.ToArray() });
        }

        public async Task<Content> AddTagsAsync(Guid contentId, IEnumerable<Guid> tagIds)
        {
            // Tags are sent as an array under the Tags key, enumerated once.
            return await PostAsJsonAsync<Content>($"api/v3/content/{contentId:D}/tags", new { Tags = tagIds.ToArray() });
        }

        public async Task<Content> RemoveTagsAsync(Guid contentId, IEnumerable<Guid> tagIds)
        {
            // Mirrors AddTagsAsync, posting the same body shape to the delete sub-route.
            return await PostAsJsonAsync<Content>($"api/v3/content/{contentId:D}/tags/delete", new { Tags = tagIds.ToArray() });
        }

        public async Task<string> AssignPreviewImageAsync(Guid contentId, AssignPreviewImageRequest request)
        {
            // Posts the request to the converter preview route and returns the string the helper
            // reads back.
            return await PostAsync<string>($"api/v3/content/{contentId:D}/converter/preview", request);
        }

        public async Task RevertToOriginalPreviewImageAsync(Guid contentId)
        {
            // Deletes the preview route that UpsertAsync PUTs a thumbnail to.
            await DeleteAsync($"api/v3/content/{contentId:D}/preview");
        }

        public async Task<Content> GetContentByFilePathAsync(string path)
        {
            // EscapeDataString escapes separators too, so "a b/c" becomes "a%20b%2Fc"; a null path
            // throws before any request.
            return await GetAsync<Content>("api/v3/content?path=" + Uri.EscapeDataString(path));
        }

        public async Task<List<ContentLoadedAt>> GetContentLoadedAtByFilePathAsync(string path, bool useCentralModelPath)
        {
            // The flag is concatenated with its default ToString, giving "True" or "False".
            return await GetAsync<List<ContentLoadedAt>>("api/v3/content/loadedat?path=" + Uri.EscapeDataString(path) + "&useCentralModelPath=" + useCentralModelPath);
        }

        public async Task<IPagedList<IdName>> GetContentFileComponentNamesAsync(Guid contentId, int version, string name = null, int page = 1, int pageSize = 50)
        {
            // A null name becomes an empty "name=" value, and this route spells the size key
            // "pagesize" in lower case, with defaults of page 1 and 50 per page.
            return await GetAsync<PagedList<IdName>>($"api/v3/content/{contentId:D}/file/{version}/components/names?name=" + Uri.EscapeDataString(name ?? "") + $"&page={page}&pagesize={pageSize}");
        }

        public async Task<IPagedList<ContentFileComponentProperty>> GetContentFileComponentPropertiesAsync(Guid componentId, int page = 1, int pageSize = 1000)
        {
            // Defaults to 1000 properties per page, and the Guid uses its default D format.
            return await GetAsync<PagedList<ContentFileComponentProperty>>($"api/v3/content/components/{componentId}/properties?page={page}&pagesize={pageSize}");
        }

        private async Task<Content> RemoveFilesByVersionAsync(Guid contentId, IEnumerable<int> contentFileVersions)
        {
            // The version numbers are enumerated once into an array under ContentFileVersions, and
            // the updated Content is returned.
            return await PostAsJsonAsync<Content>($"api/v3/content/{contentId}/file/delete", new { ContentFileVersions = contentFileVersions.ToArray() });
        }
    }
}
