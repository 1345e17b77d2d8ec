/*
 * Saves user settings to the CMS by posting them to "api/v3/user/SaveSettings" and handing the
 * reply to ProcessResponse from ClientBase.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
	public class UserClient : ClientBase, IUserClient
	{
		/// <summary>
		/// A client of the CMS server that httpClient addresses, on the routes under "api/v3/user".
		/// </summary>
		public UserClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
			: base(httpClient, authenticationTools, "api/v3/user")
		{
		}

		public async Task SaveSettingsAsync(UserSettings userSettings)
		{
			// The settings are serialized on their own first, so the body carries them as a JSON
			// string nested inside the request's JSON.
			var request = new SaveSettingsRequest { UserSettingsJson = JsonConvert.SerializeObject(userSettings) };
			var httpResponse = await this.HttpClient.PostAsync(this.ApiClientUrl + "/SaveSettings", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
			await this.ProcessResponse(httpResponse);
		}
	}
}
