using System.Threading.Tasks;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.Clients
{
	/// <summary>
	/// Organizations Client.
	/// </summary>
	public class OrganizationClient : ClientBase, IOrganizationClient
	{
		#region Implementation

		/// <summary>
		/// Retrieves the organization settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <returns></returns>
		public async Task<OrganizationSettings> GetSettingsAsync(System.Guid organizationId)
		{
			// The returned task always completes with null; the organization identifier is not
			// read. Callers must handle a null settings object.
			return null;
		}

		/// <summary>
		/// Gets the content processor settings.
		/// </summary>
		/// <param name="organizationId">The identifier.</param>
		/// <returns></returns>
		public async Task<ContentProcessorSettings> GetContentProcessorSettingsAsync(System.Guid organizationId)
		{
			// As with GetSettingsAsync, this always yields null for any identifier, so callers
			// must guard against a null ContentProcessorSettings.
			return null;
		}

		/// <summary>
		/// Saves the organization settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="organizationSettings">The organization settings.</param>
		/// <returns></returns>
		public async Task SaveSettingsAsync(System.Guid organizationId, OrganizationSettings organizationSettings)
		{
		}

		/// <summary>
		/// Saves the content processor settings.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="settings">The settings.</param>
		/// <returns></returns>
		public async Task SaveContentProcessorSettingsAsync(System.Guid organizationId, ContentProcessorSettings settings)
		{
		}

		/// <summary>
		/// Saves the revit family preview generator settings asynchronous.
		/// </summary>
		/// <param name="organizationId">The organization identifier.</param>
		/// <param name="settings">The settings.</param>
		/// <returns></returns>
		public async Task SaveRevitFamilyPreviewGeneratorSettingsAsync(System.Guid organizationId, string settings)
		{
		}

		#endregion
	}
}
