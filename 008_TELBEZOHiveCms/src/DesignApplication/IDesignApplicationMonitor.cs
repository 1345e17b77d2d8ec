namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Begins watching for design applications; call once at startup.
    /// </summary>
    public interface IDesignApplicationMonitor
    {
        void Start();

        /// <summary>
        /// Stops watching (at sign-out).
        /// </summary>
        void StopPollingForAnyApplication();
    }
}
