using System;
using System.Windows;
using TELBEZO.Hive.Cms.Properties;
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
        }
    }
}
