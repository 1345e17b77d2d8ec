using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;

#if ETABS
using TELBEZO.Hive.Cms.ETABSUI;
using TELBEZO.Hive.Cms.ETABSUI.Controls;
#elif SAP2000
using TELBEZO.Hive.Cms.SAP2000UI;
using TELBEZO.Hive.Cms.SAP2000UI.Controls;
#elif PROTA
using TELBEZO.Hive.Cms.PRO_TAUI;
using TELBEZO.Hive.Cms.PRO_TAUI.Controls;
#elif REVIT
using TELBEZO.Hive.Cms.Controls;
#elif DRAWINGS
using TELBEZO.Hive.Cms.DrawingsUI;
using TELBEZO.Hive.Cms.DrawingsUI.Controls;
#endif

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml.
    /// </summary>
    public partial class SplashWindow : IWindow
    {
        /// <inheritdoc />
        public Window Self => this;

        /// <summary>
        /// Creates a new <see cref="SplashWindow"/> instance.
        /// </summary>
        /// <param name="app">The application state.</param>
        public SplashWindow(IApplicationState app)
        {
            this.InitializeComponent();

            try
            {
                // Set the environment type.
                this.EnvironmentTextBlock.Text = app.Environment;

                // Set Application version.
                this.AppVersionTextBlock.Text = $"v{app.Version}";

                // Set the window position in the center of the screen.
                this.Top = (SystemParameters.PrimaryScreenHeight - this.MaxHeight) / 2;
                this.Left = (SystemParameters.PrimaryScreenWidth - this.MaxWidth) / 2;
            }
            catch (InvalidOperationException ex)
            {
                if (ex.HResult != -2146233079 && ex.HResult != -2147467261)
                {
                    throw new InvalidOperationException("Could Not Determine Environment Type.", ex);
                }

                try
                {
                    Debug.WriteLine(ex);
                }
                catch
                {
                    // ignore
                }
            }
        }

        /// <inheritdoc />
        void IWindow.Close()
        {
            this.Close();
        }
    }
}
