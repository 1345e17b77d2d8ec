using Unity;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// The program's one container (UnityConfig's): App.OnStartup reads it first, and windows that are made without
    /// their view model (the home screen's Manage windows) take it from here.
    /// </summary>
    public static class UnitySingleton
    {
        public static IUnityContainer Instance { get; } = UnityConfig.Initialize();
    }
}
