// The drop area of the content attachments view: a plain content control that carries the item it stands for,
// so a drop handler knows on which item the drop was made.
using System.Windows;
using System.Windows.Controls;

namespace TELBEZO.Hive.Cms.Views
{
    public class DragAndDropItemControl : ContentControl
    {
        public static readonly DependencyProperty ItemProperty =
            DependencyProperty.Register(nameof(Item), typeof(object), typeof(DragAndDropItemControl));

        public object Item
        {
            get => GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }

        public DragAndDropItemControl()
        {
            AllowDrop = true;
        }
    }
}
