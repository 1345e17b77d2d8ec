/*
 * Wraps the CMS tag routes under "api/v3/tags". Each method builds a URL from ApiClientUrl, sends
 * it through SendAndProcessResponse from ClientBase, and returns the deserialized body. Listings
 * come back as paged lists, with page and pageSize passed through unchanged, while the user's own
 * tags come back as a plain sequence.
 */
using TELBEZO.Client.Shared;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
	public class TagClient : ClientBase, ITagClient
	{
		/// <summary>
		/// A client of the CMS server that httpClient addresses, on the routes under "api/v3".
		/// </summary>
		public TagClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
			: base(httpClient, authenticationTools, "api/v3")
		{
		}

		public async Task<IPagedList<Tag>> GetAsync(Guid? organizationId, int page, int pageSize)
		{
			// An empty parsed query collection URL-encodes its pairs when turned into a string, so
			// appending it after "?" gives text such as "organizationId=...&page=2&pageSize=50".
			var query = HttpUtility.ParseQueryString(String.Empty);
			// With no organization, the parameter is left out entirely rather than sent empty.
			if (organizationId != null)
				query["organizationId"] = organizationId.ToString();
			query["page"] = page.ToString();
			query["pageSize"] = pageSize.ToString();
			var requestUrl = this.ApiClientUrl + "/tags?" + query;
			var tags = await this.SendAndProcessResponse<PagedList<Tag>>(HttpMethod.Get, requestUrl);
			return tags;
		}

		public async Task<IEnumerable<MyTag>> GetMyTagsAsync()
		{
			var requestUrl = this.ApiClientUrl + "/tags/my";
			var myTags = await this.SendAndProcessResponse<IEnumerable<MyTag>>(HttpMethod.Get, requestUrl);
			return myTags;
		}

		/// <summary>
		/// Sends the same request as GetMyTagsAsync, under a second name.
		/// </summary>
		public Task<IEnumerable<MyTag>> ListTagsAsync() => GetMyTagsAsync();

		public async Task<IPagedList<Tag>> ReadAllTagsAsync(CMS.Shared.Api.PageParamsModel pageParams)
		{
			// The same tags route as GetAsync; the caller's sort (its organization filter) goes along as is.
			var query = HttpUtility.ParseQueryString(String.Empty);
			query["page"] = pageParams.Page.ToString();
			query["pageSize"] = pageParams.PageSize.ToString();
			query["sort"] = pageParams.Sort;
			return await this.SendAndProcessResponse<PagedList<Tag>>(HttpMethod.Get, this.ApiClientUrl + "/tags?" + query);
		}

		public async Task<Tag> CreateAsync(CreateTagRequest request)
		{
			var requestUrl = this.ApiClientUrl + "/tags";
			var tag = await this.SendAndProcessResponse<Tag>(HttpMethod.Post, requestUrl, request);
			return tag;
		}

		public async Task<Tag> UpdateAsync(Guid tagId, UpdateTagRequest request)
		{
			// The Guid is written in its default hyphenated form, e.g.
			// ".../tags/0f8fad5b-d9cb-469f-a165-70867728950e".
			var requestUrl = $"{this.ApiClientUrl}/tags/{tagId}";
			var tag = await this.SendAndProcessResponse<Tag>(HttpMethod.Put, requestUrl, request);
			return tag;
		}
	}
}
