/*
 * Walks up the WPF visual tree from an element to its nearest ancestor of type T, returning null
 * once the root is passed with no match.
 */
namespace TELBEZO.Hive.Cms.Extensions
{
    using System.Windows;
    using System.Windows.Media;

    internal static class WpfDependancyObjectExtensions
    {
        public static T FindParentOfType<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent( child );

            if (parent == null)
            {
                return null;
            }

            var parentOfType = parent as T;

            if (parentOfType != null)
            {
                return parentOfType;
            }

            // Each call climbs one level, so the recursion depth equals the distance to the match
            // or to the root.
            return parent.FindParentOfType<T>();
        }
    }
}
