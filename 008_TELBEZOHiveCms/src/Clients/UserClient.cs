using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Requests;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Clients
{
	public class UserClient : ClientBase, IUserClient
	{
		public async Task SaveSettingsAsync(UserSettings userSettings)
		{
			// The settings are serialized on their own first, so they travel as a JSON string
			// inside the request's JSON body.
			var request = new SaveSettingsRequest { UserSettingsJson = JsonConvert.SerializeObject(userSettings) };
			var httpResponse = await this.HttpClient.PostAsync(this.ApiClientUrl + "/SaveSettings", new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"));
			await this.ProcessResponse(httpResponse);
		}
	}
}
