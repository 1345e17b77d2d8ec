/*
 * Describes one named role as a flat set of bool permission flags, each false by default, so a new
 * Role grants nothing until flags are set. The class enforces no link between flags, leaving
 * combinations such as EditUserRole with SelectQuarolinRoles to the code that reads them.
 */
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Models
{
    public class Role
    {
        /// <summary>
        /// Name is the only non-flag member, and with no Equals override two Role objects compare
        /// by reference, not by Name.
        /// </summary>
        public string Name { get; set; }

        public bool IsQuarolinRole { set; get; }

        public bool IsMultiTenant { set; get; }

        public bool AddNewCompany { set; get; }

        public bool EditCompany { set; get; }

        public bool DownloadCompanyConfig { set; get; }

        public bool EditSubscription { set; get; }

        public bool AddNewProject { set; get; }

        public bool EditProject { set; get; }

        public bool AddNewUser { set; get; }

        public bool EditUser { set; get; }

        public bool EditUserStatus { set; get; }

        public bool EditUserRole { set; get; }

        public bool EditMyUserRole { set; get; }

        /// <summary>
        /// Separate from EditUserRole, so a role can edit roles yet still be refused the
        /// IsQuarolinRole ones.
        /// </summary>
        public bool SelectQuarolinRoles { set; get; }

        public bool AddNewUserGroup { set; get; }

        public bool EditUserGroup { set; get; }

        public bool EditMembership { set; get; }

        public bool EditPermission { set; get; }

        public bool ViewDiagnostics { set; get; }
    }
}
