namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>An entity reference by its integer id and display name.</summary>
    public class IntIdName
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public IntIdName()
        {
        }

        /// <summary>An entity known by its number only (e.g. a version), shown as that number.</summary>
        public IntIdName(int id)
            : this(id, id.ToString(System.Globalization.CultureInfo.InvariantCulture))
        {
        }

        public IntIdName(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => Name;
    }
}
