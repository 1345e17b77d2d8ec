// The results list and the row a drag of the search results starts from (SearchContentView).
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    public class SourceItem
    {
        public ListBox ListBox { get; set; }

        public ListBoxItem ListBoxItem { get; set; }
    }
}
