using System;
using System.Windows;
using System.Windows.Interop;

namespace TELBEZO.Util.WPF
{
    /// <summary>
    /// A WPF window as the owner of a Windows Forms dialog.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        public WindowWrapper(Window window)
        {
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; }
    }
}
