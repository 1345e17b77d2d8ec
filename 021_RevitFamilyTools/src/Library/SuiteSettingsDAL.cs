namespace TELBEZO.RET.SuiteSettingsDAL
{
    /// <summary>
    /// The settings of the suite of tools.
    /// </summary>
    public class SuiteSettingsDAL
    {
    }
}
