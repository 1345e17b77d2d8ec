using System.Linq;
using TELBEZO.Hive.Cms.Models;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Tells whether the signed-in user holds a permission (ViewModelBase.GetPermissionsChecker): a name the
    /// user's permissions grant, or the admin permission, which a CMS admin holds. Without a user, none.
    /// </summary>
    public class PermissionsChecker
    {
        private readonly ActiveUser _user;

        public PermissionsChecker(ActiveUser user)
        {
            _user = user;
        }

        public bool CheckPermission(string permission)
        {
            if (_user == null)
                return false;
            if (permission == TELBEZO.Authentication.Data.Constants.AdminPermission && _user.IsCmsAdmin)
                return true;
            return _user.Permissions?.Granted?.Contains(permission) == true;
        }
    }
}
