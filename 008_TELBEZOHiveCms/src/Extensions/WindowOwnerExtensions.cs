using System.Windows;
using TELBEZO.Hive.Cms.Abstractions;

namespace TELBEZO.Hive.Cms.Extensions
{
    /// <summary>
    /// Places a dialog over the window that opens it.
    /// </summary>
    public static class WindowOwnerExtensions
    {
        /// <summary>
        /// Makes the owner's window (when there is one) the dialog's owner.
        /// </summary>
        public static void InitOwnerWindow(this Window window, IWindow ownerWindow)
        {
            if (ownerWindow?.Self != null)
            {
                window.Owner = ownerWindow.Self;
            }
        }
    }
}
