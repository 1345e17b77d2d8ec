/*
 * A Freezable that holds one arbitrary value in a bindable Data property, so a XAML resource can
 * carry a binding source for elements outside the visual tree to reference.
 */
using System.Windows;

namespace TELBEZO.Hive.Cms
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        /// <summary>
        /// Freezable requires this factory for cloning, and returning a new BindingProxy keeps
        /// clones the same type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public object Data
        {
            get { return (object)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Data.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
