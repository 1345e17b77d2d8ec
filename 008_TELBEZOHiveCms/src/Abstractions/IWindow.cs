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
}
