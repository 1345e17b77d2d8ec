using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;

namespace TELBEZO.Hive.Cms.Extensions
{
    /// <summary>
    /// Sizes a dialog against the window that owns it (ConfigureHome, ItemSelector, OpenRevitProject dialogs).
    /// </summary>
    public static class WindowExtensions
    {
        /// <summary>
        /// Makes the window the given share of its owner's size (of the screen's work area when there is no owner),
        /// owned by that window, and, if asked, centred on it.
        /// </summary>
        public static void ResizeSpecifiedWindow(Window window, IWindow ownerWindow, double widthRatio, double heightRatio, bool centerOnOwner)
        {
            var owner = ownerWindow?.Self;
            var width = owner != null ? owner.ActualWidth : SystemParameters.WorkArea.Width;
            var height = owner != null ? owner.ActualHeight : SystemParameters.WorkArea.Height;

            if (owner != null && !ReferenceEquals(owner, window))
                window.Owner = owner;

            window.Width = width * widthRatio;
            window.Height = height * heightRatio;
            window.WindowStartupLocation = centerOnOwner
                ? (window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen)
                : WindowStartupLocation.Manual;
        }
    }
}
