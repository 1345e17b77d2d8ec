using System.Windows;
using System.Windows.Controls;
using TELBEZO.Hive.Cms.ViewModels;
using TELBEZO.Hive.Cms.Views.Properties;
using TELBEZO.Util.LoggingTools;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    /// Interaction logic for ContentDetailReviewsView.xaml
    /// </summary>
    public partial class ContentDetailReviewsView : UserControl
    {
        /// <summary>
        /// The constructor
        /// </summary>
        public ContentDetailReviewsView()
        {
            // The view has no code-behind logic; everything it shows comes from XAML bindings to
            // its DataContext.
            InitializeComponent();
        }
    }
}
