namespace TELBEZO.Hive.Cms.Shared.Revit.Models
{
    public class RevitCategory
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public RevitCategory()
        {
        }

        public RevitCategory(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
