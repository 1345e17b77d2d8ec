/*
 * One grantee in a library's permission list, either a user or an organization, with a
 * LibraryRole. Role is the only property that can change after construction, and it goes through
 * SetField with the name "Role". Type is derived once, in the full constructor, from whether the
 * id matches the organization id.
 */
namespace TELBEZO.Hive.Cms.Models
{
    using TELBEZO.Hive.Cms.Shared.Models;
    using TELBEZO.Hive.Cms.ViewModels;
    using System;

    public class LibraryPermissionItem : NotifyPropertyChanged, ISelectableItem
    {
        #region Fields
        private LibraryRole _role;
        #endregion

        #region Properties
        public bool IsSelected { get; set; }

        public Guid Id { get; }

        public Guid OrganizationId { get; }

        public string Name { get; }

        public string Email { get; }

        public string Organization { get; }

        public PermissionResourceType Type { get; }

        public LibraryRole Role { get { return _role; } set { SetField(ref _role, value, "Role"); } }
        #endregion

        #region Constructors
        /// <summary>
        /// Only Email and Role are set; Id and OrganizationId stay Guid.Empty, and Type keeps the
        /// enum's default value because this constructor never assigns it.
        /// </summary>
        public LibraryPermissionItem(string email,
                                     LibraryRole role)
        {
            Email = email;
            Role = role;
        }

        /// <summary>
        /// Passes a null email to the full constructor, so Type is still derived.
        /// </summary>
        public LibraryPermissionItem(Guid id,
                                     Guid organizationId,
                                     string name,
                                     string organization,
                                     LibraryRole role) :

            this(id, organizationId, name, null, organization, role)
        { }

        public LibraryPermissionItem(Guid id,
                                     Guid organizationId,
                                     string name,
                                     string email,
                                     string organization,
                                     LibraryRole role)
        {
            Id = id;
            OrganizationId = organizationId;
            Name = name;
            Email = email;
            Organization = organization;
            Role = role;
            // An id equal to its organization id marks the organization itself: id X with
            // organization X gives Organization, and id Y with organization X gives User.
            Type = id == organizationId ?
                   PermissionResourceType.Organization :
                   PermissionResourceType.User;
        }
        #endregion
    }
}
