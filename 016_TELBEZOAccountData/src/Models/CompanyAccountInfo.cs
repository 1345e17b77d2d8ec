/*
 * Holds a company account's Id, GUID and name, and ties equality and hashing to the Id alone. Two
 * instances with the same Id therefore match in sets and dictionaries even when their names or
 * GUIDs differ.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Models
{
    public class CompanyAccountInfo
    {
        public int Id { get; set; }

        public Guid GUID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// This constructor is only for serialization
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public CompanyAccountInfo()
        {
        }

        public CompanyAccountInfo(int id, string name = null)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(Object obj)
        {
            // The exact type check means a subclass instance never equals a base instance with the
            // same Id, which keeps Equals symmetric.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }
            return (Id == ((CompanyAccountInfo)obj).Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
