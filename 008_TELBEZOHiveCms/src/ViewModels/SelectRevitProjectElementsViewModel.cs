/*
 * Lets the user pick elements of the active Revit project. InitializeViewModelAsync fills the item
 * collection, and its default view hides items whose text lacks the filter text. The check and
 * uncheck commands set the checked state of the rows selected in that view. The add command
 * gathers the checked elements, drops duplicates as judged by WorksetComparer, exposes them as
 * SelectedRevitProjectElements and closes the dialog. An empty selection is instead logged as a
 * warning and cancels the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TELBEZO.Client.Shared.Collections;
using TELBEZO.Hive.Cms.DesignApplication;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.UI.Shared.Commands;
using TELBEZO.Hive.Cms.UI.Shared.Revit;
using TELBEZO.Hive.Cms.UI.Shared.Revit.Models;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms.ViewModels
{
	public class SelectRevitProjectElementsViewModel : ViewModelBase, ISelectRevitProjectElementsViewModel
	{
		private readonly IDesignApplicationManager _designApplicationManager;
		private readonly ObservableRangeCollection<RevitProjectElementItem> _projectElementItems;
		private string _projectElementFilterText;

		public string ProjectElementFilterText
		{
			get { return this._projectElementFilterText; }
			set
			{
				this._projectElementFilterText = value;
				// Re-runs FilterProjectElementItem over every item so the view reflects the new
				// text at once.
				this.ProjectElementItemsView?.Refresh();
			}
		}
		public System.ComponentModel.ICollectionView ProjectElementItemsView { get; }
		public IReadOnlyCollection<RevitElementData> SelectedRevitProjectElements { get; private set; }
		public System.Windows.Input.ICommand AddProjectElementsCommand { get; }
		public System.Windows.Input.ICommand CheckSelectedItemsCommand { get; }
		public System.Windows.Input.ICommand UnCheckSelectedItemsCommand { get; }

		/// <summary>
		/// Lists the elements of the project open in the current Revit (InitializeViewModelAsync) to check and add.
		/// </summary>
		public SelectRevitProjectElementsViewModel(IDesignApplicationManager designApplicationManager)
		{
			this._designApplicationManager = designApplicationManager;
			this._projectElementItems = new ObservableRangeCollection<RevitProjectElementItem>();
			this.ProjectElementItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(this._projectElementItems);
			this.ProjectElementItemsView.Filter = this.FilterProjectElementItem;
			// Adding ends the dialog as accepted once a selection was made (SelectRevitProjectItems cancels it otherwise).
			this.AddProjectElementsCommand = new RelayCommand(() => { this.SelectRevitProjectItems(); if (!this.Canceled) this.Close(false); });
			this.CheckSelectedItemsCommand = new RelayCommand(() => this.ToggleCheckItem(true));
			this.UnCheckSelectedItemsCommand = new RelayCommand(() => this.ToggleCheckItem(false));
		}

		/// <summary>
		/// The elements of the active project, read from the current Revit's add-in (api/revit/projects/elements), each
		/// shown by its name; none when no Revit runs.
		/// </summary>
		public override async System.Threading.Tasks.Task InitializeViewModelAsync()
		{
			if (this._designApplicationManager.GetCurrentDesignApplication() is RevitDesignApplication revit)
			{
				var elements = await revit.GetProjectElementsAsync();
				// Each element is wrapped in an item whose Text is the element's name, which is
				// the text the filter matches against.
				this._projectElementItems.Reset(elements.Select(e => new RevitProjectElementItem(e) { Text = e.Name }));
			}
			await base.InitializeViewModelAsync();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectRevitProjectItems()
		{
			try
			{
				// Only items whose IsChecked equals true count. WorksetComparer decides which of
				// their elements are duplicates, so fewer elements than checked rows may result.
				List<RevitElementData> content = this._projectElementItems.Where(ei => ei.IsChecked == true).Select(ei => ei.Data).Distinct<RevitElementData>(new WorksetComparer()).ToList<RevitElementData>();
				if (!content.Any<RevitElementData>())
				{
					// The exception is caught just below, turning an empty selection into a logged
					// warning and a cancelled dialog, and leaving SelectedRevitProjectElements as
					// it was.
					throw new AggregateException("No project elements selected");
				}
				this.SelectedRevitProjectElements = content;
			}
			catch (AggregateException ex)
			{
				Log.Warn(ex);
				this.DialogCloseCancel();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool FilterProjectElementItem(object obj)
		{
			// A null or blank filter shows every item. Otherwise this is a case-insensitive
			// substring test, so "wall" matches "Basic Wall".
			return string.IsNullOrWhiteSpace(this._projectElementFilterText) || ((RevitProjectElementItem)obj).Text.IndexOf(this._projectElementFilterText, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ToggleCheckItem(bool check)
		{
			// With no current item in the view, the command does nothing.
			if (this.ProjectElementItemsView.CurrentItem == null)
				return;
			// Enumerating the view yields only the items the filter currently shows, so selected
			// rows hidden by the filter keep their checked state.
			foreach (RevitProjectElementItem item in this.ProjectElementItemsView.Cast<RevitProjectElementItem>().Where(ei => ei.IsSelected))
				item.IsChecked = check;
		}
	}
}
