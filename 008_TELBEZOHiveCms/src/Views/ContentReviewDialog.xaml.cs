using System.Runtime.CompilerServices;
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.ViewModels;
using Infragistics.Windows.Themes;
using static TELBEZO.Hive.Cms.Constants;

#if ETABS
using TELBEZO.Hive.Cms.ETABSUI.Controls;
using TELBEZO.Hive.Cms.ETABSUI;
using TELBEZO.Hive.Cms.ViewModels.ETABS;
using TELBEZO.Accounts.Api.Client.Models;
#elif SAP2000
using TELBEZO.Hive.Cms.SAP2000UI.Controls;
using TELBEZO.Hive.Cms.SAP2000UI;
using TELBEZO.Hive.Cms.ViewModels.SAP2000;
using TELBEZO.Accounts.Api.Client.Models;
#elif PROTA
using TELBEZO.Hive.Cms.PRO_TAUI.Controls;
using TELBEZO.Hive.Cms.PRO_TAUI;
using TELBEZO.Hive.Cms.ViewModels.ProTA;
using TELBEZO.Accounts.Api.Client.Models;
#elif DRAWINGS
using TELBEZO.Hive.Cms.DrawingsUI.Controls;
using TELBEZO.Hive.Cms.DrawingsUI;
using TELBEZO.Hive.Cms.Helpers;
using TELBEZO.Hive.Cms.ViewModels.Drawings;
#elif REVIT
using TELBEZO.Hive.Cms.Controls;
#endif

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ContentReviewDialog.xaml
    /// </summary>
    public partial class ContentReviewDialog : IWindow
    {
        #region Public Members
        
        /// <summary>
        /// Creates a new instance of the <see cref="ContentReviewDialog"/> class.
        /// </summary>
        /// <param name="viewModel">The view model of the dialog.</param>
        /// <param name="ownerWindow">The optional owner window.</param>
        public ContentReviewDialog(IViewModelBase viewModel, IWindow ownerWindow = null)
        {
            this.InitializeComponent();

            var parent = this.Self;
            this.DataContext = viewModel;

            viewModel.Window = this;

            if (ownerWindow != null)
            {
                parent.Owner = ownerWindow.Self;
            }
        }

        /// <inheritdoc />
        public Window Self => this;

        #endregion Public Members

        /// <summary>
        /// Implements IWindow CLose routine.
        /// </summary>
        void IWindow.Close()
        {
            this.Close();
        }
    }
}
