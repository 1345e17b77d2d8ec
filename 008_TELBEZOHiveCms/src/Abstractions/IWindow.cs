using System.Windows;

namespace TELBEZO.Hive.Cms.Abstractions
{
    /// <summary>
    /// Wraps a WPF window so that callers can close it or reach the window itself.
    /// </summary>
    public interface IWindow
    {
        Window Self { get; }
        void Close();
    }

    public static class WindowDisplayExtensions
    {
        /// <summary>
        /// Shows the window without waiting for it.
        /// </summary>
        public static void Show(this IWindow window) => window.Self.Show();

        /// <summary>
        /// Draws the window now, before the caller goes on with work that keeps the window's thread busy (the splash).
        /// </summary>
        public static void Update(this IWindow window) => window.Self.Dispatcher.Invoke(() => { }, System.Windows.Threading.DispatcherPriority.Render);
    }
}
