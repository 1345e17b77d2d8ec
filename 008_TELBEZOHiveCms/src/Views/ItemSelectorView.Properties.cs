// The drop-down picker's own dependency properties: the paths of the value and of the
// text of its items, as AddContentView.xaml sets them (ItemsSource, SelectedItem and SelectionChanged are the
// ComboBox's own).
using System.Windows;

namespace TELBEZO.Hive.Cms.Views
{
    public partial class ItemSelectorView
    {
        public static readonly DependencyProperty SelectormappingValuePathProperty = DependencyProperty.Register(
            nameof(SelectormappingValuePath), typeof(string), typeof(ItemSelectorView),
            new PropertyMetadata(null, (d, e) => ((ItemSelectorView)d).SelectedValuePath = (string)e.NewValue));

        public static readonly DependencyProperty SelectormappingTextPathProperty = DependencyProperty.Register(
            nameof(SelectormappingTextPath), typeof(string), typeof(ItemSelectorView),
            new PropertyMetadata(null, (d, e) => ((ItemSelectorView)d).DisplayMemberPath = (string)e.NewValue));

        /// <summary>
        /// The path of an item's value (the selected value).
        /// </summary>
        public string SelectormappingValuePath
        {
            get => (string)GetValue(SelectormappingValuePathProperty);
            set => SetValue(SelectormappingValuePathProperty, value);
        }

        /// <summary>
        /// The path of an item's shown text.
        /// </summary>
        public string SelectormappingTextPath
        {
            get => (string)GetValue(SelectormappingTextPathProperty);
            set => SetValue(SelectormappingTextPathProperty, value);
        }
    }
}
