namespace TELBEZO.Hive.Cms.DesignApplication
{
    /// <summary>
    /// Begins watching for design applications; call once at startup.
    /// </summary>
    public interface IDesignApplicationMonitor
    {
        void Start();
    }
}
