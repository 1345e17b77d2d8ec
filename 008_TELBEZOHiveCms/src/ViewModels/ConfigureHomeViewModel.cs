using TELBEZO.Hive.Cms.Cache;
using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Common;
using TELBEZO.Hive.Cms.Shared.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TELBEZO.Hive.Cms.ViewModels
{
  public class ConfigureHomeViewModel : ViewModelBase
  {
    #region Fields
    private readonly IHomeTileCache _homeTileCache;
    private readonly IHomeTileClient _homeTileClient;
    private readonly ObservableRangeCollection<HomeTile> _homeTiles;
    private HomeTile _selectedHomeTile;
    #endregion Fields

    #region Properties
    public HomeTile SelectedHomeTile
    {
      get { return _selectedHomeTile; }
      set { _selectedHomeTile = value; }
    }

    public ICollectionView HomeTilesView { get; }
    public ICommand MoveUpHomeTileCommand { get; }
    public ICommand MoveDownHomeTileCommand { get; }
    public ICommand SaveConfigurationCommand { get; }
    #endregion Properties

    #region Methods
    public override async Task InitializeViewModelAsync()
    {
      await base.InitializeViewModelAsync();

      // The null-conditional yields null when no cache was supplied. A cache whose HomeTiles is
      // null still throws here.
      var validHomeTiles = _homeTileCache?.HomeTiles.Where(ac => true);
    }

    private void MoveDownHomeTile()
    {
    }

    private void MoveUpHomeTile()
    {
    }

    /// <summary>
    /// async void: callers cannot await this or catch its exceptions. Those go to the
    /// synchronization context.
    /// </summary>
    private async void SaveConfiguration()
    {
      var homeTiles = _homeTiles.Where(ac => true);

      foreach (var homeTile in homeTiles)
      {
        // FirstOrDefault gives null when the cache is absent or holds no tiles, so validHomeTile
        // may be null.
        var validHomeTile = _homeTileCache?.HomeTiles.FirstOrDefault(ac => true);
      }
    }
    #endregion Methods
  }
}
