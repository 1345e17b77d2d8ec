namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Starts tracking which design application window has focus.
    /// </summary>
    public interface IDesignApplicationWindowFocusTracker
    {
        void Start();

        /// <summary>
        /// Stops tracking (at sign-out).
        /// </summary>
        void StopTrackingAnyWindow();
    }
}
