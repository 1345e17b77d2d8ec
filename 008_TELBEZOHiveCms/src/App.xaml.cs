using System;
using System.Diagnostics;
using System.Windows;
using Microsoft.Owin.Hosting;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Properties;
using TELBEZO.Hive.Cms.UI.Shared;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Views;
using Unity;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        ///  HIVE CMS Versioning based on Semantic Versioning Approach
        /// Major version - CMS will no longer support functionality from this version. Data from this version will need to be migrated to the new format.
        /// Minor version - adding new features, backwards compatible.
        /// Patch - bug fixes only
        /// </summary>
        /// <example>15.2.332.0</example>
        public static Version Version = new Version(Settings.Default.HIVE_CMS_VERSION);
        
        /// <summary>
        /// starts the application
        /// </summary>
        /// <param name="e">stuff about starting up</param>
        protected override async void OnStartup(StartupEventArgs e)
        {
            // Reading the singleton here creates the container before the base startup and the
            // resource loading run.
            IUnityContainer unity = UnitySingleton.Instance;

            // The version field above is static, so a missing or malformed HIVE_CMS_VERSION
            // setting throws when the App type is initialised.
            base.OnStartup(e);

            // Load the default resources that can be found in the assembly
            this.LoadResources();

            // The start: the local API that the add-ins register with, at the port of this process as they work
            // it out; the splash, the update check and the sign-in (Bootloader); the design applications already
            // running; then the main window, which starts the session. The program ends with the main window
            // (the splash closes before it opens).
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            WebApiStartup.DesignApplicationManager = unity.Resolve<IDesignApplicationManager>();
            _localApi = WebApp.Start<WebApiStartup>(LocalApiAddress);
            await unity.Resolve<Bootloader>().RunAsync();
            await unity.Resolve<IDesignApplicationScanner>().ScanAsync();
            // The search bar that the screens read from the state (the name of a saved search is its query).
            unity.Resolve<IApplicationState>().SearchBarViewModel = unity.Resolve<ISearchBarViewModel>();
            MainWindow = new MainWindow(unity.Resolve<IMainViewModel>());
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }

        private IDisposable _localApi;

        /// <summary>
        /// Where the local API listens: the port that the add-ins work out from this process's id.
        /// </summary>
        public static string LocalApiAddress => $"http://localhost:{HiveCmsServiceHelper.ProcessToPortConverter(Process.GetCurrentProcess().Id)}/";

        protected override void OnExit(ExitEventArgs e)
        {
            _localApi?.Dispose();
            base.OnExit(e);
        }
    }
}
