// The owner set-up of the dialogs that are shown over another window (progress, Revit family types, save search, feedback).
using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;

namespace TELBEZO.Hive.Cms.Extensions
{
    public static class WindowOwnerExtensions
    {
        /// <summary>
        /// Makes the owner window (if any, and shown) the window's owner and centres the window on it;
        /// with no owner the window is centred on the screen.
        /// </summary>
        public static void InitOwnerWindow(this Window window, IWindow ownerWindow)
        {
            var owner = ownerWindow?.Self;
            if (owner != null && !ReferenceEquals(owner, window) && owner.IsLoaded)
                window.Owner = owner;

            window.WindowStartupLocation = window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
    }
}
