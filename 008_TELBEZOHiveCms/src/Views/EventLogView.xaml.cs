using System.Windows.Controls;

using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.Views
{
    /// <summary>
    ///     Interaction logic for EventLogView.xaml
    /// </summary>
    public partial class EventLogView
    {
        /// <summary>
        /// This view has no code-behind logic.
        /// </summary>
        public EventLogView()
        {
            InitializeComponent();
        }
    }
}
