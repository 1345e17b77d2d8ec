// The visual-tree helpers of the search results view (SearchContentView): the first visual
// child of a type (the list's scroll viewer) and the horizontal scroll of a wide list by the mouse wheel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Views
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first element of the given type below the element (depth first), or null.
        /// </summary>
        public static T GetVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var found = child as T ?? child.GetVisualChild<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// With Shift held, the mouse wheel scrolls the list sideways instead of up and down.
        /// </summary>
        public static void MouseWheelHorizontal(this DependencyObject list, MouseWheelEventArgs e)
        {
            var scrollViewer = list.GetVisualChild<ScrollViewer>();
            if (scrollViewer == null || (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
                return;
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
