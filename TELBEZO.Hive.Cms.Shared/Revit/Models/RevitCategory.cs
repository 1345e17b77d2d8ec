namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    public class RevitCategory
    {
    }
}
