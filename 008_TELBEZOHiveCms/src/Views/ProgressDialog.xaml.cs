/*
 * Shows a progress window bound to a ProgressViewModel, which is set as the data context before
 * the XAML loads, and attaches it to the given owner window.
 */
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;
using TELBEZO.Hive.Cms.Extensions;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
	public partial class ProgressDialog : Window, IWindow
	{
		public ProgressDialog(ProgressViewModel viewModel, IWindow ownerWindow)
		{
			DataContext = viewModel;
			InitializeComponent();
			this.InitOwnerWindow(ownerWindow);
		}

		public Window Self => this;

		void IWindow.Close()
		{
			Close();
		}
	}
}
