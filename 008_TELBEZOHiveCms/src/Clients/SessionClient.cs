using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Requests;
using TELBEZO.Hive.Cms.Shared.Responses;
using Newtonsoft.Json;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
	/// <summary>
	/// Wraps the session start and end calls to the web service.
	/// </summary>
	public class SessionClient : ClientBase, ISessionClient
	{
		/// <summary>
		/// A client of the CMS server that httpClient addresses, on the routes under "api/v3/session".
		/// </summary>
		public SessionClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
			: base(httpClient, authenticationTools, "api/v3/session")
		{
		}

		public async Task<StartSessionResponse> StartAsync()
		{
			// The body is labelled application/json (StringContent alone would say text/plain, which a
			// JSON endpoint refuses).
			var httpResponse = await this.HttpClient.PostAsync(this.ApiClientUrl + "/StartSession",
																new StringContent(JsonConvert.SerializeObject(new StartSessionRequest()), System.Text.Encoding.UTF8, "application/json"));
			var response = await this.ProcessResponse<StartSessionResponse>(httpResponse);
			return response;
		}

		public async Task EndAsync()
		{
			// The response is not read, so a failed end is not reported to the caller.
			await this.HttpClient.PostAsync(this.ApiClientUrl + "/EndSession",
											new StringContent(JsonConvert.SerializeObject(new EndSessionRequest()), System.Text.Encoding.UTF8, "application/json"));
		}
	}
}
