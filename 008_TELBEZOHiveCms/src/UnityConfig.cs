namespace TELBEZO.Hive.Cms
{
	using Analytics;
	using Authentication;
	using Authentication.Data;
	using System;
	using Unity;
	using Unity.Injection;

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
				.RegisterInstance<IBackupManager>(new BackupManager())
				.RegisterInstance<ISearch>(new Search())
				.RegisterInstance<ISessionState>(new LoggingHelper())
				.RegisterInstance<IRevitTools>(new RevitTools())
				.RegisterInstance<IPathTools>(new PathTools())
				.RegisterInstance<IToolTips>(new ToolTips())
				.RegisterInstance<IPageResolver>(new PageResolver())
				.RegisterInstance<INavigationManager>(new NavigationManager())
				.RegisterInstance<IFormatTools>(new FormatTools())
				.RegisterInstance<ICollectionTools>(new CollectionTools())
				.RegisterInstance<IDispatcherTools>(new DispatcherTools());

				// Must run before the chain below, which resolves IAccountService for analytics
				// and support.
				RegisterTypes(unityContainer);

				// _container is set only after every step succeeds. If one throws, it stays null
				// and the next Initialize builds a new container.
				_container = unityContainer
					.RegisterDashboardDs()
					.RegisterViewModels()
					.RegisterAnalytics(unityContainer.Resolve<IAccountService>())
					.RegisterSupport(unityContainer.Resolve<IAccountService>(), unityContainer.Resolve<IDesignManager>());

				return _container as IUnityContainer;
			}
		}

		private static void RegisterTypes(IUnityContainer unityContainer)
		{
			// Resolves IEventHub and ISessionState registered earlier, so they need no factory.
			unityContainer
				.RegisterInstance<IAccountService>(new Accounts.AccountService(unityContainer.Resolve<IEventHub>()))
				.RegisterInstance<ITokenManager>(new TokenManager())
				.RegisterInstance<INetworkTools>(new NetworkTools())
				.RegisterInstance<IClientWrapper>(new ClientWrapper(unityContainer.Resolve<ISessionState>()))
				// Also not singletons
				.RegisterType<PropertyEditorViewModel>()
				.RegisterType<ImageEditorViewModel>();
		}

		/// <summary>
		/// The factory registration of IDashboardData replaces the plain mapping above. Factories
		/// have no lifetime manager, so each resolve creates a new data layer.
		/// </summary>
		private static IUnityContainer RegisterDashboardDs(this IUnityContainer unityContainer)
		{
			// DASHBOARD
			unityContainer
				.RegisterType<IDashboardData, DashboardDataLayer>()
				.RegisterType<IDashboardData>(
					new InjectionFactory(
						dependencyResolutionLambda =>
							new DashboardDataLayer<IDashboardData>(unityContainer.Resolve<ISessionState>())))
				.RegisterType<IRevitDashboardData>(
					"RevitDashboardData",
					new InjectionFactory(
						dependencyResolutionLambda =>
							new DashboardDataLayer<IRevitDashboardData>(unityContainer.Resolve<ISessionState>())))

				// search viewmodel
				.RegisterInstance(
					new SearchViewModel(
						unityContainer.Resolve<IEventHub>(),
						new DashboardRepository(unityContainer.Resolve<IDashboardData>()),
						unityContainer.Resolve<IPathTools>(),
						unityContainer.Resolve<IToolTips>(),
						unityContainer.Resolve<INavigationManager>(),
						unityContainer.Resolve<IPageResolver>(),
						unityContainer.Resolve<ICollectionTools>(),
						unityContainer.Resolve<IDispatcherTools>(),
						unityContainer.Resolve<ISessionState>(),
						null))

				// default skin manager
				.RegisterInstance(
					new SkinManager(unityContainer.Resolve<IEventHub>(), unityContainer.Resolve<IToolTips>()));
			return unityContainer;
		}

		private static IUnityContainer RegisterViewModels(this IUnityContainer unityContainer)
		{

			// View models are built eagerly here, so every dependency they resolve must already be
			// registered.
			unityContainer
				// existing user view model
				.RegisterInstance(
					new ExistingUserViewModel(
						unityContainer.Resolve<INetworkTools>(),
						unityContainer.Resolve<IEventHub>(),
						unityContainer.Resolve<IAccountService>(),
						unityContainer.Resolve<ISessionState>()))
				// login view model
				.RegisterInstance(
					new LoginViewModel(
						unityContainer.Resolve<INetworkTools>(),
						unityContainer.Resolve<IEventHub>(),
						unityContainer.Resolve<IAccountService>(),
						unityContainer.Resolve<ITokenManager>(),
						unityContainer.Resolve<ISessionState>(),
						null))
				
				// Main view model
				.RegisterInstance(
					new MainViewModel(
						unityContainer.Resolve<IEventHub>(),
						unityContainer.Resolve<IDashboardData>(),
						unityContainer.Resolve<IPathTools>(),
						unityContainer.Resolve<ISessionState>(),
						null))
				// home view model
				.RegisterInstance(
					new HomeViewModel(
						unityContainer.Resolve<IEventHub>(),
						unityContainer.Resolve<IDashboardData>(),
						unityContainer.Resolve<DashboardData.IRevitDashboardData>("RevitDashboardData"),
						unityContainer.Resolve<IPathTools>(),
						unityContainer.Resolve<IToolTips>(),
						unityContainer.Resolve<INavigationManager>(),
						unityContainer.Resolve<IPageResolver>(),
						unityContainer.Resolve<IRevitTools>(),
						unityContainer.Resolve<ICollectionTools>(),
						unityContainer.Resolve<ISessionState>(),
						null));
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

			unityContainer
				// analytic viewmodel
				.RegisterInstance(
					new AnalyticsViewModel(
						authenticationTools,
						new EventDataStore()
						));
			return unityContainer;
		 }
	 
		 /// <summary>
		 /// designManager is resolved by the caller before this registration runs.
		 /// </summary>
		 private static IUnityContainer RegisterSupport(
			 this IUnityContainer unityContainer,
			 IAccountService authenticationTools,
			 IDesignManager designManager
			 )
			 {
				unityContainer
				.RegisterInstance(
					new SupportViewModel(
						designManager,
						authenticationTools
						));
			return unityContainer;
		 }
	}
}
