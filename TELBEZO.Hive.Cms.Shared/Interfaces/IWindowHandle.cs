using System;

namespace TELBEZO.Hive.Cms.Shared.Interfaces
{
    /// <summary>Something that has a native window handle, e.g. to own a dialog.</summary>
    public interface IWindowHandle
    {
        IntPtr Handle { get; }
    }
}
