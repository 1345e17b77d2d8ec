/*
 * Code-behind for a search box with a suggestion popup. When the data context changes, it picks up
 * the view model and subscribes to a hub event that moves focus into the text box. It then turns
 * key and mouse input into view model calls and opens or closes the popup. A private flag decides
 * whether losing focus may close the popup: picking or submitting a query sets it, while typing
 * and clearing reset it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for SearchBarView.xaml
    /// </summary>
    public partial class SearchBarView : UserControl
    {
        private SearchBarViewModel _viewModel;
        /// <summary>
        /// Stays false while the user is typing, so leaving the text box, for example by clicking
        /// into the popup, keeps the suggestions visible.
        /// </summary>
        private bool _canCloseSearchSuggestionPopup = false;

        #region constructors

        public SearchBarView()
        {
            this.InitializeComponent();

            DataContextChanged += SearchBarView_OnDataContextChanged;
        }

        private void EventMessenger_FocusOnSearchBar(object sender, EventArgs e)
        {
            SearchContentTextBox.Focus();
        }

        private void ClearSearchQueryButton_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.ClearSearchQuery();
            // Resetting the flag and refocusing lets the user type a new query with the
            // suggestions already shown.
            _canCloseSearchSuggestionPopup = false;
            SearchContentTextBox.Focus();
            SearchSuggestionPopup.IsOpen = true;
        }

        private async void SearchContentTextBox_OnKeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // The query is filled from the popup before the search runs, so the search
                    // uses that value rather than only the typed text.
                    _viewModel.PopulateSearchQueryFromSuggestionPopup();
                    await _viewModel.PerformSearch(false);
                    _canCloseSearchSuggestionPopup = true;
                    SearchSuggestionPopup.IsOpen = false;
                    break;
                case Key.Down:
                    // Down wraps around: with three items at index 2, the next index 3 is not
                    // below 3, so the selection goes to 0. With nothing selected (index -1), it
                    // moves to 0.
                    var selectedIndex = SearchSuggestionListBox.SelectedIndex + 1;
                    if (selectedIndex < SearchSuggestionListBox.Items.Count)
                        SearchSuggestionListBox.SelectedIndex = selectedIndex;
                    else
                        SearchSuggestionListBox.SelectedIndex = 0;

                    SearchSuggestionListBox.Focus();

                    // The cast yields null unless the items are ListBoxItem controls, and in that
                    // case focus stays on the list itself.
                    var listBoxItem = SearchSuggestionListBox.SelectedItem as ListBoxItem;
                    if (listBoxItem != null)
                        listBoxItem.Focus();
                    return;
                case Key.Up:
                    // Up stops at the first item instead of wrapping.
                    if (SearchSuggestionListBox.SelectedIndex > 0)
                        SearchSuggestionListBox.SelectedIndex--;
                    SearchSuggestionListBox.Focus();
                    return;
                case Key.Back:
                    // Backspace refreshes the suggestions only when the view model accepts the
                    // remaining query.
                    if (_viewModel.IsValidSearchQuery())
                    {
                        _canCloseSearchSuggestionPopup = false;
                        _viewModel.GetSearchSuggestions();
                        SearchSuggestionPopup.IsOpen = true;
                    }
                    break;
                default:
                    if (_viewModel.IsValidSearchQuery())
                    {
                        _canCloseSearchSuggestionPopup = false;

                        _viewModel.GetSearchSuggestions();
                        SearchSuggestionPopup.IsOpen = true;
                    }
                    break;
            }
        }

        private void SearchTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (_canCloseSearchSuggestionPopup)
            {
                SearchSuggestionPopup.IsOpen = false;
            }
            // Enter handling is attached to the list only when focus left while the pointer was
            // over the popup. Removing the handler before adding it keeps repeated focus losses
            // from attaching it twice.
            if (!SearchSuggestionPopup.IsMouseOver) return;

            SearchSuggestionListBox.PreviewKeyDown -= SuggestionListBoxItem_OnPreviewKeyDown;
            SearchSuggestionListBox.PreviewKeyDown += SuggestionListBoxItem_OnPreviewKeyDown;
        }

        private void SuggestionListBoxItem_OnMouseDownHandler(object sender, MouseButtonEventArgs e)
        {
            _viewModel.PopulateSearchQueryFromSuggestionPopup();
            SearchSuggestionPopup.IsOpen = false;
            // Setting the flag lets the next focus loss close the popup.
            _canCloseSearchSuggestionPopup = true;
        }

        private void SuggestionListBoxItem_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled, so other keys reach the list's own navigation.
            switch (e.Key)
            {
                case Key.Enter:
                    _viewModel.PopulateSearchQueryFromSuggestionPopup();
                    SearchSuggestionPopup.IsOpen = false;
                    _canCloseSearchSuggestionPopup = true;
                    break;
            }
        }

        private void SearchBarView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // A data context of another type leaves _viewModel null, and the input handlers then
            // have no view model to call.
            _viewModel = DataContext as SearchBarViewModel;
            // The application's event hub asks for the focus (once, however often the data context changes).
            var eventHub = _viewModel?.App?.EventHub;
            if (eventHub != null)
            {
                eventHub.FocusOnSearchBar -= EventMessenger_FocusOnSearchBar;
                eventHub.FocusOnSearchBar += EventMessenger_FocusOnSearchBar;
            }
        }

        #endregion
    }
}
