/*
 * User control whose code-behind only builds the controls declared in its XAML, with no further
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for FilterContentView.xaml
    /// </summary>
    public partial class FilterContentView : UserControl
    {
        public FilterContentView()
        {
            InitializeComponent();
        }
    }
}
