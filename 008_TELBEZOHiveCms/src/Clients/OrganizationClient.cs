using System.Net.Http;
using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Authentication;

namespace TELBEZO.Hive.Cms.Clients
{
	/// <summary>
	/// Organizations Client.
	/// </summary>
	public class OrganizationClient : ClientBase, IOrganizationClient
	{
		/// <summary>
		/// A client of the CMS server that httpClient addresses, on the routes under "api/v3/organization".
		/// </summary>
		public OrganizationClient(HiveCmsHttpClient httpClient, IAuthenticationTools authenticationTools)
			: base(httpClient, authenticationTools, "api/v3/organization")
		{
		}

		#region Implementation

		/// <summary>
		/// Retrieves the organization settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <returns></returns>
		public async Task<OrganizationSettings> GetSettingsAsync(System.Guid organizationId)
		{
			return await SendAndProcessResponse<OrganizationSettings>(HttpMethod.Get, $"{ApiClientUrl}/{organizationId:D}/settings");
		}

		/// <summary>
		/// Gets the content processor settings.
		/// </summary>
		/// <param name="organizationId">The identifier.</param>
		/// <returns></returns>
		public async Task<ContentProcessorSettings> GetContentProcessorSettingsAsync(System.Guid organizationId)
		{
			return await SendAndProcessResponse<ContentProcessorSettings>(HttpMethod.Get, $"{ApiClientUrl}/{organizationId:D}/contentprocessor/settings");
		}

		/// <summary>
		/// Saves the organization settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="organizationSettings">The organization settings.</param>
		/// <returns></returns>
		public async Task SaveSettingsAsync(System.Guid organizationId, OrganizationSettings organizationSettings)
		{
			await PutAsync($"{ApiClientUrl}/{organizationId:D}/settings", organizationSettings);
		}

		/// <summary>
		/// Saves the content processor settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="settings">The settings.</param>
		/// <returns></returns>
		public async Task SaveContentProcessorSettingsAsync(System.Guid organizationId, ContentProcessorSettings settings)
		{
			await PutAsync($"{ApiClientUrl}/{organizationId:D}/contentprocessor/settings", settings);
		}

		/// <summary>
		/// Saves the revit family preview generator settings asynchronous.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="settings">The settings.</param>
		/// <returns></returns>
		public async Task SaveRevitFamilyPreviewGeneratorSettingsAsync(System.Guid organizationId, string settings)
		{
			// The settings text goes as a JSON string.
			await PutAsync($"{ApiClientUrl}/{organizationId:D}/revitfamilypreviewgenerator/settings", settings);
		}

		#endregion
	}
}
