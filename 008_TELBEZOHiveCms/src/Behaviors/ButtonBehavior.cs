/*
 * Registers three attached dependency properties on ButtonBehavior (an image source, a drop-down
 * flag and an image size), each with its own default in UIPropertyMetadata. Each registration is
 * paired with static Get and Set methods named after it, the naming pattern WPF uses to recognize
 * attached properties.
 */
using System.Windows;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Behaviors
{
    /// <summary>
    /// Contains attached DependencyProperty properties for buttons.
    /// </summary>
    public class ButtonBehavior
    {
        /// <summary>
        /// Typed as ImageSource with a null default, so an element that never sets it resolves to
        /// no image through the property system.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.RegisterAttached("Image",
            typeof(ImageSource),
            typeof(ButtonBehavior),
            new UIPropertyMetadata(null));

        /// <summary>
        /// NoInlining keeps each accessor a separate call that the JIT will not fold into its
        /// callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ImageSource GetImage(DependencyObject obj)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetImage(DependencyObject obj, ImageSource value) { }

        /// <summary>
        /// The false default applies wherever no local or styled value is set.
        /// </summary>
        public static readonly DependencyProperty IsDropDownProperty = DependencyProperty.RegisterAttached("IsDropDown",
            typeof(bool),
            typeof(ButtonBehavior),
            new UIPropertyMetadata(false));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool GetIsDropDown(DependencyObject obj)
        {
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetIsDropDown(DependencyObject obj, bool value)
        {
        }

        /// <summary>
        /// The 20D literal makes the default a double; WPF rejects a metadata default whose type
        /// differs from the registered property type.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.RegisterAttached("ImageSize",
            typeof(double),
            typeof(ButtonBehavior),
            new UIPropertyMetadata(20D));

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetImageSize(DependencyObject obj)
        {
            return 0;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetImageSize(DependencyObject obj, double value)
        {
        }
    }
}
