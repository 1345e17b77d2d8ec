/*
 * Holds the organization the session runs under: a fixed Id and Name plus two settings objects
 * that can be replaced after construction, and it converts implicitly to an IdName.
 */
using TELBEZO.Hive.Cms.Shared.Models;
using System;

namespace TELBEZO.Hive.Cms.Models
{
  public class ActiveOrganization
  {
    private readonly Guid _id;
    public Guid Id
    {
      get { return _id; }
    }

    private readonly string _name;
    public string Name
    {
      get { return _name; }
    }

    /// <summary>
    /// Settings stays writable, unlike Id and Name, so anyone holding this instance sees a replaced
    /// value.
    /// </summary>
    private OrganizationSettings _settings;
    public OrganizationSettings Settings
    {
      get
      {
        return _settings;
      }
      set
      {
        _settings = value;
      }
    }

    private ContentProcessorSettings _contentProcessorSettings;
    public ContentProcessorSettings ContentProcessorSettings
    {
      get
      {
        return _contentProcessorSettings;
      }
      set
      {
        _contentProcessorSettings = value;
      }
    }

    public ActiveOrganization( Guid id, string name, OrganizationSettings settings, ContentProcessorSettings contentProcessorSettings )
    {
      _id = id;
      _name = name;
      _settings = settings;
      _contentProcessorSettings = contentProcessorSettings;
    }

    /// <summary>
    /// Allows an ActiveOrganization wherever an IdName is expected; only Id and Name carry over, so
    /// both settings objects are left behind.
    /// </summary>
    public static implicit operator IdName( ActiveOrganization activeOrganization )
    {
      return new IdName( activeOrganization.Id, activeOrganization.Name );
    }
  }
}
