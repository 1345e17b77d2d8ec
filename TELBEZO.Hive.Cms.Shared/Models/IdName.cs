using System;

namespace TELBEZO.Hive.Cms.Shared.Models
{
    /// <summary>An entity reference by its Guid id and display name.</summary>
    public class IdName
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public IdName()
        {
        }

        public IdName(Guid id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => Name;
    }
}
