/*
 * Describes the signed-in user: identity, role flags, organization, settings and permissions, all
 * fixed at construction except the two role flags and TempFolder. It converts implicitly to a
 * UserInfo and prints as its display name.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.Security.Claims;

namespace TELBEZO.Hive.Cms.Models
{
  public class ActiveUser
  {
    private readonly Guid _id;
    public Guid Id
    {
      get { return _id; }
    }

    private readonly string _email;
    public string Email
    {
      get { return _email; }
    }

    private bool _isCmsAdmin;
    public bool IsCmsAdmin
    {
      get
      {
        // Either flag grants both roles: with isCmsAdmin false and isLibraryManager true,
        // IsCmsAdmin still reads true, and setting it false changes only its own field.
        return _isCmsAdmin || _isLibraryManager;
      }
      set
      {
        _isCmsAdmin = value;
      }
    }

    private bool _isLibraryManager;
    public bool IsLibraryManager
    {
      get
      {
        // This uses the same OR as IsCmsAdmin, so the two getters always return the same value.
        return _isCmsAdmin || _isLibraryManager;
      }
      set
      {
        _isLibraryManager = value;
      }
    }

    private readonly string _displayName;
    public string DisplayName
    {
      get { return _displayName; }
    }

    private readonly ActiveOrganization _organization;
    public ActiveOrganization Organization
    {
      get { return _organization; }
    }

    private readonly UserSettings _settings;
    public UserSettings Settings
    {
      get { return _settings; }
    }

    private readonly UserPermissions _permissions;
    public UserPermissions Permissions
    {
      get { return _permissions; }
    }

    public ActiveUser(
      Guid id,
      string email,
      string displayName,
      bool isCmsAdmin,
      bool isLibraryManager,
      ActiveOrganization organization,
      UserSettings settings,
      UserPermissions permissions )
    {
      _id = id;
      _email = email;
      _displayName = displayName;
      _isCmsAdmin = isCmsAdmin;
      _isLibraryManager = isLibraryManager;
      _organization = organization;
      _settings = settings;
      _permissions = permissions;
    }

    /// <summary>
    /// The user's folder for temporary files such as downloaded installers.
    /// </summary>
    public string TempFolder { get; set; } = System.IO.Path.GetTempPath();

    /// <summary>
    /// Only Id and Email carry over to the UserInfo; name, organization, settings and permissions
    /// do not.
    /// </summary>
    public static implicit operator UserInfo( ActiveUser activeUser )
    {
      return new UserInfo()
      {
        Id = activeUser.Id,
        Email = activeUser.Email
      };
    }

    /// <summary>
    /// Shows the user by display name, which is null if null was passed to the constructor.
    /// </summary>
    public override string ToString()
    {
      return _displayName;
    }
  }
}
