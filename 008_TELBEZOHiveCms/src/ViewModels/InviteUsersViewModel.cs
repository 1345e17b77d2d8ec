using System.Collections.Generic;
using System.Windows.Input;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Services;
using TELBEZO.Hive.Cms.Shared.Extensions;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.Shared.Net;
using ESAPI.Web.ViewModels.Base;

namespace TELBEZO.Hive.Cms.ViewModels
{
    public class InviteUsersViewModel : ViewModelBase
    {
        /// <summary>
        /// Held as one string rather than a list; any splitting into separate addresses happens
        /// outside this class.
        /// </summary>
        private string _emails;
        private LibraryRole _selectedRole;

        /// <summary>
        /// List of email addresses to invite new users to a project/library via the REST api UserController
        /// </summary>
        public string Emails
        {
            get => _emails;
            set => RaiseAndSetIfChanged(ref _emails, value);
        }

        /// <summary>
        /// Current library role we are assigning out to the email addresses (invited users)
        /// </summary>
        public LibraryRole SelectedRole
        {
            get => _selectedRole;
            set => RaiseAndSetIfChanged(ref _selectedRole, value);
        }

        /// <summary>
        /// LibraryRoles for selecting the SelectedRole
        /// ex. Maintainer, Contributor
        /// </summary>
        public List<LibraryRole> Roles { get; }

        /// <summary>
        /// Invite users to a library/project
        /// Administrator: Invites users with permission to update the library/project users
        /// LibraryMaintainer: Invites users to upload and remove models. They may not inivte other users.
        /// Contributor: Invites users to upload models, but to NOT remove models.
        /// </summary>
        public ICommand InviteUsersCommand { get; }

        /// <summary>
        /// Roles starts empty and nothing in this class fills it, so the role drop-down shows no
        /// choices until something adds to the list.
        /// </summary>
        public InviteUsersViewModel()
        {
            Roles = new List<LibraryRole>();
            InviteUsersCommand =
                new RelayCommand(InviteUsers, CanInviteUsers);
        }

        /// <summary>
        /// Populates the role select dropdown with the possible roles
        /// Maintainer can set atts
        /// Contributor can upload models but not remove them
        /// </summary>
        private void PopulateLibraryRoles()
        {
        }

        /// <summary>
        /// Always returns true, so the invite command stays enabled whatever Emails or SelectedRole
        /// hold, including null or empty.
        /// </summary>
        private bool CanInviteUsers()
        {
            return true;
        }

        /// <summary>
        /// Body is empty, so running InviteUsersCommand changes no state and sends nothing.
        /// </summary>
        private void InviteUsers()
        {
        }
    }
}
