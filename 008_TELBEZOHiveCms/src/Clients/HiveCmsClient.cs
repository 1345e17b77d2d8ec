using TELBEZO.Hive.Cms.Clients;

namespace TELBEZO.Hive.Cms.Clients
{
	/// <summary>
	/// Hive CMS Client.
	/// </summary>
	public class HiveCmsClient : IHiveCmsClient
	{
		/// <summary>
		/// Gets the app client.
		/// </summary>
		/// <value>
		/// The app client.
		/// </value>
		public IAppClient App { get; }

		/// <summary>
		/// Gets the home tile client.
		/// </summary>
		/// <value>
		/// The home tile client.
		/// </value>
		public IHomeTileClient HomeTiles { get; }

		/// <summary>
		/// Gets the content client.
		/// </summary>
		/// <value>
		/// The content client.
		/// </value>
		public IContentClient Contents { get; }

		/// <summary>
		/// Gets the feedback client.
		/// </summary>
		/// <value>
		/// The feedback client.
		/// </value>
		public IFeedbackClient Feedbacks { get; }

		/// <summary>
		/// Gets the library client.
		/// </summary>
		/// <value>
		/// The library client.
		/// </value>
		public ILibraryClient Libraries { get; }

		/// <summary>
		/// Gets the organization client.
		/// </summary>
		/// <value>
		/// The organization client.
		/// </value>
		public IOrganizationClient Organizations { get; }

		/// <summary>
		/// Gets the saved search client.
		/// </summary>
		/// <value>
		/// The saved search client.
		/// </value>
		public ISavedSearchClient SavedSearches { get; }

		/// <summary>
		/// Gets the session client.
		/// </summary>
		/// <value>
		/// The session client.
		/// </value>
		public ISessionClient Sessions { get; }

		/// <summary>
		/// Gets the tag client.
		/// </summary>
		/// <value>
		/// The tag client.
		/// </value>
		public ITagClient Tags { get; }

		/// <summary>
		/// Gets the user client.
		/// </summary>
		/// <value>
		/// The user client.
		/// </value>
		public IUserClient Users { get; }

		/// <summary> 
		/// Gets the revit family client. 
		/// </summary> 
		/// <value> 
		/// The revit family client. 
		/// </value> 
		public IRevitFamilyClient RevitFamilies { get; } 

		/// <summary> 
		/// Gets the revit project element client. 
		/// </summary> 
		/// <value> 
		/// The revit project element client. 
		/// </value> 
		public IRevitProjectElementClient RevitProjectElements { get; } 

		/// <summary> 
		/// Gets the Revit project client. 
		/// </summary> 
		/// <value> 
		/// The Revit project client. 
		/// </value> 
		public IRevitProjectClient RevitProjects { get; }

		/// <summary>
		/// Gets the AutoCAD content client.
		/// </summary>
		/// <value>
		/// The AutoCAD content client.
		/// </value>
		public IAcadContentClient AcadContents { get; }

		/// <summary>
		/// Gets the AutoCAD block client.
		/// </summary>
		/// <value>
		/// The AutoCAD block client.
		/// </value>
		public IAcadBlockClient AcadBlocks { get; }

		/// <summary>
		/// Gets the AutoCAD palette client.
		/// </summary>
		/// <value>
		/// The AutoCAD palette client.
		/// </value>
		public IAcadPaletteClient AcadPalettes { get; }

		/// <summary>
		/// Gets the support client.
		/// </summary>
		/// <value>
		/// The support client.
		/// </value>
		public ISupportClient SupportClients { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="HiveCmsClient"/> class.
		/// </summary>
		/// <param name="appClient">The application client.</param>
		/// <param name="homeTileClient">The home tile client.</param>
		/// <param name="contentClient">The content client.</param>
		/// <param name="libraryClient">The library client.</param>
		/// <param name="organizationClient">The organization client.</param>
		/// <param name="savedSearchClient">The saved search client.</param>
		/// <param name="feedbackClient">The feedback client.</param>
		/// <param name="sessionClient">The session client.</param>
		/// <param name="tagClient">The tag client.</param>
		/// <param name="userClient">The user client.</param>
		/// <param name="revitFamilyClient">The revit family client.</param> 
		/// <param name="revitProjectElementClient">The revit project element client.</param> 
		/// <param name="revitProjectClient">The revit project client.</param>
		/// <param name="acadContentClient">The AutoCAD content client.</param>
		/// <param name="acadBlockClient">The AutoCAD block client.</param>
		/// <param name="acadPaletteClient">The AutoCAD palette client.</param>
		/// <param name="supportClient">The support client.</param>
		public HiveCmsClient(
			IAppClient appClient,
			IHomeTileClient homeTileClient,
			IContentClient contentClient,
			ILibraryClient libraryClient,
			IOrganizationClient organizationClient,
			ISavedSearchClient savedSearchClient,
			IFeedbackClient feedbackClient,
			ISessionClient sessionClient,
			ITagClient tagClient,
			IUserClient userClient,
			IRevitFamilyClient revitFamilyClient,
			IRevitProjectElementClient revitProjectElementClient,
			IRevitProjectClient revitProjectClient,
			IAcadContentClient acadContentClient,
			IAcadBlockClient acadBlockClient,
			IAcadPaletteClient acadPaletteClient,
			ISupportClient supportClient)
		{
			// Each property is get-only, so it can be set only here and stays bound to the same
			// instance for the life of this object. Nothing is checked for null, so a null
			// argument is stored as is and only fails when a caller first uses that property. This
			// class never creates, wraps or disposes the clients it is given; whoever built them
			// keeps ownership.
			App = appClient;
			HomeTiles = homeTileClient;
			Contents = contentClient;
			// The assignments do not follow the parameter order; feedbackClient is the seventh
			// parameter but is stored fourth. Because every argument is an interface, arguments
			// swapped at a call site of the same type still compile. Match each assignment to its
			// parameter by name, not by position.
			Feedbacks = feedbackClient;
			Libraries = libraryClient;
			Organizations = organizationClient;
			SavedSearches = savedSearchClient;
			Sessions = sessionClient;
			Tags = tagClient;
			Users = userClient;
			// The Revit and AutoCAD clients go through the same constructor as the general
			// clients. Adding or removing one changes this signature, so every caller or container
			// registration has to change with it.
			RevitFamilies = revitFamilyClient;
			RevitProjectElements = revitProjectElementClient;
			RevitProjects = revitProjectClient;
			AcadContents = acadContentClient;
			AcadBlocks = acadBlockClient;
			AcadPalettes = acadPaletteClient;
			// The property is named SupportClients (plural) but holds one ISupportClient. Renaming
			// it changes the public contract.
			SupportClients = supportClient;
		}

		/// <summary>
		/// The organization whose settings were last read, for GetContentProcessorSettingsAsync.
		/// </summary>
		private System.Guid? _organizationId;

		/// <summary>
		/// Reads the organization's settings and remembers the organization for
		/// GetContentProcessorSettingsAsync.
		/// </summary>
		public System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.OrganizationSettings> GetOrganizationSettingsAsync(System.Guid organizationId)
		{
			_organizationId = organizationId;
			return Organizations.GetSettingsAsync(organizationId);
		}

		/// <summary>
		/// The content processor settings of the organization last asked for; null before any.
		/// </summary>
		public async System.Threading.Tasks.Task<TELBEZO.Hive.Cms.Shared.Models.ContentProcessorSettings> GetContentProcessorSettingsAsync()
		{
			return _organizationId == null ? null : await Organizations.GetContentProcessorSettingsAsync(_organizationId.Value);
		}

		public System.Threading.Tasks.Task WriteAcadComponentPropertiesToCTCDBAsync<TFileType>(int categoryId, System.Collections.Generic.IEnumerable<TFileType> fileTypes)
			=> AcadContents.WriteComponentPropertiesAsync(categoryId, fileTypes);
	}
}
