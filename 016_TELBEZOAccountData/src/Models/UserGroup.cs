using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Models
{
    /// <summary>
    /// Validation limits are 100 characters for Name and 255 for Description.
    /// </summary>
    public class UserGroup
    {
        /// <summary>
        /// The unique id of the user group
        /// </summary>
        [Display(Name = "Id")]
        public int Id { get; set; } // THIS MUST BE "Id"

        /// <summary>
        /// The unique identifier for the user account record
        /// </summary>
        [Display(Name = "GUID")]
        public Guid GUID { get; set; }

        /// <summary>
        /// The user account / company unique ID record
        /// </summary>
        [Display(Name = "Company")]
        public int CompanyId { get; set; }

        /// <summary>
        /// The user account / company information
        /// </summary>
        public CompanyAccountInfo CompanyInfo { get; set; }

        /// <summary>
        /// The name of the user group
        /// </summary>
        [Required(ErrorMessage = "The name is required")]
        [StringLength(100, ErrorMessage = "The name must be less than 100 characters long")]
        [Display(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// The description of the user group
        /// </summary>
        [Display(Name = "Description")]
        [StringLength(255, ErrorMessage = "The description must be less than 255 characters long")]
        public string Description { get; set; }

        /// <summary>
        /// The date/time (in UTC format) when the row of data was added to the database
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "Added date")]
        public DateTime AddedDate { get; set; }

        /// <summary>
        /// The date/time (in UTC format) when the row of data was last updated
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "Updated date")]
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// The user id who added the user group
        /// </summary>
        [Required(ErrorMessage = "The user Id who added the user group is required")]
        public Guid AddedByUserId { get; set; }

        /// <summary>
        /// The user account email address for the person who added the record into the database
        /// </summary>
        [Display(Name = "Added by")]
        public string AddedByUserEmail { get; set; }

        /// <summary>
        /// The user id who updated the user group
        /// </summary>
        [Required(ErrorMessage = "The user Id who updated the user group is required")]
        public Guid UpdatedByUserId { get; set; }

        /// <summary>
        /// The user account email address for the person who updated the record into the database
        /// </summary>
        [Display(Name = "Updated by")]
        public string UpdatedByUserEmail { get; set; }

        /// <summary>
        /// These three directory identifiers have no validation or display labels and may stay
        /// null.
        /// </summary>
        public string ADSystemID { get; set; }
        public string ADDomainSystemID { get; set; }
        public string ADSamAccountName { get; set; }

        /// <summary>
        /// This is only for the serializer, DO NOT USE!!
        /// </summary>
        [Obsolete("This constructor is only for serialization")]
        public UserGroup()
        {
            // Make sure we have an empty GUID
            GUID = Guid.Empty;
            AddedDate = DateTime.UtcNow;
            UpdatedDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Creates a a new user group
        /// </summary>
        /// <param name="name">The name of the user group</param>
        /// <param name="companyId">The company identifier for the user group</param>
        /// <param name="creatorUserId">The unique GUID identifier for the user account who is adding the group to the database</param>
        public UserGroup(string name, int companyId, Guid creatorUserId)
        {
            // Make sure we have an empty GUID
            GUID = Guid.Empty;
            // Both timestamps read the clock separately, so they can differ by a tick. Code that
            // treats "added equals updated" as "never changed" cannot rely on this.
            AddedDate = DateTime.UtcNow;
            UpdatedDate = DateTime.UtcNow;

            // Make sure the name is not empty
            if (string.IsNullOrWhiteSpace(name))
            {
                // The single string passed here becomes the exception's parameter name, not its
                // message. A null, empty or whitespace-only name all land here.
                throw new ArgumentNullException(@"The name cannot be empty when creating the user group");
            }

            // Update the name and sanitize it
            Name = name.Trim();
            // CompanyId and the creator id are stored without checks, so zero or Guid.Empty pass
            // through unchanged.
            CompanyId = companyId;
            AddedByUserId = creatorUserId;
            // A new group starts with the creator recorded as its last updater, which satisfies
            // the Required rule on UpdatedByUserId.
            UpdatedByUserId = creatorUserId;
        }

        /// <summary>
        /// Converts the user group into a string representation
        /// </summary>
        /// <returns>a string representation of the user group</returns>
        public override string ToString()
        {
            // This returns null when a serializer-built instance has no Name yet.
            return Name;
        }

        /// <summary>
        /// Used to compare two user group objects to see if they are equal or not
        /// </summary>
        /// <param name="obj">The group that should be compared with the current instance</param>
        /// <returns>True if the two items are identical, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Comparing exact runtime types keeps equality symmetric, so a subclass instance is
            // never equal to a base instance that has the same Id.
            if (obj == null || obj.GetType() != GetType())
            {
                return false;
            }

            // Equality rests on Id alone, so two unsaved groups that both still have Id 0 compare
            // equal even when their names differ. Placing such groups in a set or dictionary
            // collapses them into one entry.
            return Id == ((UserGroup)obj).Id;
        }

        /// <summary>
        /// Returns a hash code for the object that can be used for comparison
        /// </summary>
        public override int GetHashCode()
        {
            // The hash must come from the same field as Equals. If Id changes while the group sits
            // in a hashed collection, lookups will no longer find it.
            return Id.GetHashCode();
        }
    }
}
