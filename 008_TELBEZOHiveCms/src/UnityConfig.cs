namespace TELBEZO.Hive.Cms
{
	using Accounts.Api.Client;
	using Authentication;
	using Cache;
	using Clients;
	using DesignApplication;
	using Model.Constants;
	using Properties;
	using System;
	using TELBEZO.Revit.DashboardData;
	using TELBEZO.Revit.FileReader;
	using Unity;
	using Unity.Lifetime;
	using ViewModels;

	internal static class UnityConfig
	{
		/// <summary>
		/// Held as object. Container returns null until Initialize has run.
		/// </summary>
		private static object _container = null;

		internal static IUnityContainer Container
		{
			get
			{
				return _container as Unity.IUnityContainer;
			}
		}
		internal static IUnityContainer Initialize()
		{
			// Later calls return the container already built and register nothing again.
			if (_container != null)
			{
				if (_container is IUnityContainer)
					return _container as IUnityContainer;
				else
					throw new InvalidOperationException($"Unity container ({_container}) can't be cast as a {nameof(IUnityContainer)}");
			}
			else
			{
				// These instances are singletons shared by every resolve. They must exist before
				// RegisterTypes, which resolves IEventHub and ISessionState.
				var unityContainer =
			new UnityContainer()
				.RegisterInstance<IEventHub>(new EventHub())
				// The program's log, its dialogs and its error handling (the other product's session, search and
				// navigation tools had stood here).
				.RegisterInstance<ILogger>(new Logger())
				.RegisterSingleton<IDialogPresenter, DialogPresenter>()
				.RegisterSingleton<IExceptionHandler, ExceptionHandler>();

				// Must run before the chain below, which resolves IAccountService for analytics
				// and support.
				RegisterTypes(unityContainer);

				// _container is set only after every step succeeds. If one throws, it stays null
				// and the next Initialize builds a new container.
				_container = unityContainer
					.RegisterDashboardDs()
					.RegisterViewModels()
					.RegisterAnalytics(unityContainer.Resolve<IAccountService>())
					.RegisterSupport();

				return _container as IUnityContainer;
			}
		}

		private static void RegisterTypes(IUnityContainer unityContainer)
		{
			// The sign-in (a local user's) is the account service too, whose Logout runs at exit; the clients of
			// the CMS server share one HTTP client on the address of the settings.
			var authenticationTools = new AuthenticationTools(AuthenticationConstants.AuthenticationServer, Authentication.Enumerations.AuthenticationEnvironment.Production);
			unityContainer
				.RegisterInstance<IAuthenticationTools>(authenticationTools)
				.RegisterInstance<IAccountService>(authenticationTools)
				.RegisterInstance<IAccountsClient>(new AccountsClient(authenticationTools, Accounts.Shared.Models.AccountsEnvironment.Accounts))
				.RegisterInstance(new HiveCmsHttpClient(Settings.Default.HIVE_CMS_SERVER_ADDRESS))
				.RegisterSingleton<IAppClient, AppClient>()
				.RegisterSingleton<IHomeTileClient, HomeTileClient>()
				.RegisterSingleton<IContentClient, ContentClient>()
				.RegisterSingleton<ILibraryClient, LibraryClient>()
				.RegisterSingleton<IOrganizationClient, OrganizationClient>()
				.RegisterSingleton<ISavedSearchClient, SavedSearchClient>()
				.RegisterSingleton<IFeedbackClient, FeedbackClient>()
				.RegisterSingleton<ISessionClient, SessionClient>()
				.RegisterSingleton<ITagClient, TagClient>()
				.RegisterSingleton<IUserClient, UserClient>()
				.RegisterSingleton<IRevitFamilyClient, RevitFamilyClient>()
				.RegisterSingleton<IRevitProjectElementClient, RevitProjectElementClient>()
				.RegisterSingleton<IRevitProjectClient, RevitProjectClient>()
				.RegisterSingleton<IAcadContentClient, AcadContentClient>()
				.RegisterSingleton<IAcadBlockClient, AcadBlockClient>()
				.RegisterSingleton<IAcadPaletteClient, AcadPaletteClient>()
				.RegisterSingleton<IRevitCategoryClient, RevitCategoryClient>()
				.RegisterSingleton<IRevitFamilyHostClient, RevitFamilyHostClient>()
				.RegisterSingleton<IFileExtensionClient, FileExtensionClient>()
				.RegisterSingleton<IAcadCategoryClient, AcadCategoryService>()
				.RegisterSingleton<IHiveCmsClient, HiveCmsClient>()
				// The caches of the CMS server's lists, and the state of the session.
				.RegisterSingleton<IHomeTileCache, HomeTileCache>()
				.RegisterSingleton<ILibraryCache, LibraryCache>()
				.RegisterSingleton<ITagCache, MyTagCache>()
				.RegisterSingleton<IRevitCategoryCache, RevitCategoryCache>()
				.RegisterSingleton<ISavedSearchCache, SavedSearchCache>()
				.RegisterSingleton<IContentCache, ContentCache>()
				.RegisterSingleton<IAcadCategoryCache, AcadCategoryCache>()
				.RegisterSingleton<IRevitFamilyHostCache, RevitFamilyHostCache>()
				.RegisterSingleton<IFileExtensionCache, FileExtensionCache>()
				.RegisterSingleton<ICacheManager, CacheManager>()
				.RegisterSingleton<IApplicationState, ApplicationState>()
				// The running Revit and AutoCAD, and what opens, uploads and updates.
				.RegisterSingleton<IDesignApplicationManager, DesignApplicationManager>()
				.RegisterSingleton<IDesignApplicationMonitor, DesignApplicationMonitor>()
				.RegisterSingleton<IDesignApplicationWindowFocusTracker, DesignApplicationWindowFocusTracker>()
				.RegisterSingleton<IDesignApplicationScanner, DesignApplicationScanner>()
				.RegisterSingleton<IContentFileProvider, ContentFileProvider>()
				.RegisterSingleton<IContentOpener, ContentOpener>()
				.RegisterSingleton<IUpsertContentBuilder, UpsertContentBuilder>()
				.RegisterSingleton<IContentUploader, ContentUploader>()
				.RegisterSingleton<IAppUpdater, AppUpdater>();
		}

		/// <summary>
		/// The Revit families' data (the content opener's and uploader's) and the reader of Revit files.
		/// </summary>
		private static IUnityContainer RegisterDashboardDs(this IUnityContainer unityContainer)
		{
			// DASHBOARD
			unityContainer
				.RegisterInstance(new DashboardDS())
				.RegisterInstance(new RevitFileReadingFunctions(string.Empty));
			return unityContainer;
		}

		private static IUnityContainer RegisterViewModels(this IUnityContainer unityContainer)
		{
			// The screens are built when first resolved (the main window's view model and what it holds, one
			// each); the pickers are new for each screen that takes one, so a choice in one stays out of the other.
			unityContainer
				.RegisterType<ITagSelectorViewModel, TagSelectorViewModel>()
				.RegisterType<ILibrarySelectorViewModel, LibrarySelectorViewModel>()
				.RegisterType<IRevitCategorySelectorViewModel, RevitCategorySelectorViewModel>()
				.RegisterType<IRevitFamilyHostSelectorViewModel, RevitFamilyHostSelectorViewModel>()
				.RegisterType<IFileExtensionSelectorViewModel, FileExtensionSelectorViewModel>()
				.RegisterType<IAcadCategorySelectorViewModel, AcadCategorySelectorViewModel>()
				.RegisterSingleton<IContentProcessorSettingsViewModel, ContentProcessorSettingsViewModel>()
				.RegisterSingleton<IContentDetailReviewsViewModel, ContentDetailReviewsViewModel>()
				.RegisterSingleton<IContentDetailAttachmentsViewModel, ContentDetailAttachmentsViewModel>()
				.RegisterSingleton<ContentDetailsViewModel>()
				.RegisterSingleton<IFilterContentViewModel, FilterContentViewModel>()
				.RegisterSingleton<ISearchBarViewModel, SearchBarViewModel>()
				.RegisterSingleton<ISearchContentViewModel, SearchContentViewModel>()
				.RegisterSingleton<IAddContentViewModel, AddContentViewModel>()
				.RegisterSingleton<IHomeViewModel, HomeViewModel>()
				.RegisterSingleton<SavedSearchesViewModel>()
				// Main view model
				.RegisterSingleton<IMainViewModel, MainViewModel>();
			return unityContainer;
		}

		 /// <summary>
		 /// The exit handler captures this account service instance and logs it out with false when
		 /// the process ends.
		 /// </summary>
		 private static IUnityContainer RegisterAnalytics(
			this IUnityContainer unityContainer,
			IAccountService authenticationTools
			)
		{
			// Make sure we signout the session upon exiting
			AppDomain.CurrentDomain.ProcessExit += ( sender , e ) =>
				{
					authenticationTools.Logout( false );
				};

			return unityContainer;
		 }
	 
		 /// <summary>
		 /// The support centre's client, over the sign-in and the design applications it reports (built when first
		 /// resolved, as the design-application manager it takes is a WPF collection's owner).
		 /// </summary>
		 private static IUnityContainer RegisterSupport(this IUnityContainer unityContainer)
		 {
			return unityContainer.RegisterSingleton<ISupportClient, SupportClient>();
		 }
	}
}
