using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
using Newtonsoft.Json;

namespace TELBEZO.Hive.Cms.Clients
{
	/// <summary>
	/// Wraps the session start and end calls to the web service.
	/// </summary>
	public class SessionClient : ClientBase, ISessionClient
	{
		public async Task<StartSessionResponse> StartAsync()
		{
			// The body is sent without a media type, so StringContent labels it text/plain.
			var httpResponse = await this.HttpClient.PostAsync(this.ApiClientUrl + "/StartSession",
																new StringContent(JsonConvert.SerializeObject(new StartSessionRequest())));
			var response = await this.ProcessResponse<StartSessionResponse>(httpResponse);
			return response;
		}

		public async Task EndAsync()
		{
			// The response is not read, so a failed end is not reported to the caller.
			await this.HttpClient.PostAsync(this.ApiClientUrl + "/EndSession",
											new StringContent(JsonConvert.SerializeObject(new EndSessionRequest())));
		}
	}
}
