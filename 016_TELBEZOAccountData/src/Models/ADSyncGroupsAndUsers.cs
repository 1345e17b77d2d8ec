/*
 * Carries user accounts, user groups and group memberships together in one object; the constructor
 * creates each list empty, so callers can add items without null checks.
 */
using System.Collections.Generic;

namespace TELBEZO.Account.Data.Models
{
    public class ADSyncGroupsAndUsers
    {
        public List<UserAccount> Users { get; set; }
        public List<UserGroup> UserGroups { get; set; }
        public List<UserGroupMember> UserGroupMembers { get; set; }

        public ADSyncGroupsAndUsers()
        {
            this.Users = new List<UserAccount>();
            this.UserGroups = new List<UserGroup>();
            this.UserGroupMembers = new List<UserGroupMember>();
        }
    }
}
