namespace TELBEZO.Hive.Cms.Shared.Acad.Models
{
    public class CommandMacroInsertData
    {
    }
}
