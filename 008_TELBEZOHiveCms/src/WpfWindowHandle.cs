/*
 * Wraps a WPF window's native handle as a Windows Forms IWin32Window. A null window gives
 * IntPtr.Zero.
 */
using System;
using TELBEZO.Hive.Cms.Shared.Interfaces;
using System.Windows;
using System.Windows.Interop;

namespace TELBEZO.Hive.Cms
{
    public class WpfWindowHandle : System.Windows.Forms.IWin32Window
    {
		private readonly IntPtr _handle;
		public IntPtr Handle => _handle;

		public WpfWindowHandle(System.Windows.Window wpfWindow)
		{
			_handle = wpfWindow == null ? IntPtr.Zero : new WindowInteropHelper(wpfWindow).Handle;
		}
	}
}
