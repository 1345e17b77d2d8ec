/*
 * Names the welcome screen's pages, from the start page to adding content.
 */
namespace TELBEZO.Hive.Cms.Models
{
    public enum WelcomeScreen
    {
        Start,
        CreateLibrary,
        ConfigureSettings,
        AddContent
    }
}
