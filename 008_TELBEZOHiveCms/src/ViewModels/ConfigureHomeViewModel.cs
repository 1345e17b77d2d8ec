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

    /// <summary>
    /// The tiles of the home screen to reorder: they are listed from the home tile cache by their Order, moved up
    /// and down, and their new order is saved through the home tile client (PUT HomeTile/{id}).
    /// </summary>
    public ConfigureHomeViewModel(IHomeTileCache homeTileCache, IHomeTileClient homeTileClient)
    {
      _homeTileCache = homeTileCache;
      _homeTileClient = homeTileClient;
      _homeTiles = new ObservableRangeCollection<HomeTile>();
      HomeTilesView = System.Windows.Data.CollectionViewSource.GetDefaultView(_homeTiles);
      MoveUpHomeTileCommand = new RelayCommand(MoveUpHomeTile);
      MoveDownHomeTileCommand = new RelayCommand(MoveDownHomeTile);
      SaveConfigurationCommand = new RelayCommand(SaveConfiguration);
    }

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
      var validHomeTiles = _homeTileCache?.Where(ac => true);

      _homeTiles.Clear();
      if (validHomeTiles != null)
        _homeTiles.AddRange(validHomeTiles.OrderBy(ac => ac.Order));
    }

    private void MoveDownHomeTile()
    {
      var index = _homeTiles.IndexOf(SelectedHomeTile);
      if (index >= 0 && index < _homeTiles.Count - 1)
        _homeTiles.Move(index, index + 1);
    }

    private void MoveUpHomeTile()
    {
      var index = _homeTiles.IndexOf(SelectedHomeTile);
      if (index > 0)
        _homeTiles.Move(index, index - 1);
    }

    /// <summary>
    /// async void: callers cannot await this or catch its exceptions. Those go to the
    /// synchronization context.
    /// </summary>
    private async void SaveConfiguration()
    {
      try
      {
        var homeTiles = _homeTiles.Where(ac => true).ToList();
        // The tiles keep the order numbers they had, handed out again in their new places.
        var orders = homeTiles.Select(ac => ac.Order).OrderBy(order => order).ToList();

        for (var index = 0; index < homeTiles.Count; index++)
        {
          var homeTile = homeTiles[index];
          // FirstOrDefault gives null when the cache is absent or no longer holds the tile, so
          // validHomeTile may be null.
          var validHomeTile = _homeTileCache?.FirstOrDefault(ac => ac.Id == homeTile.Id);
          if (validHomeTile == null || validHomeTile.Order == orders[index])
            continue;

          await _homeTileClient.SaveAsync(homeTile.Id, new Shared.Requests.UpdateHomeTileRequest { Order = orders[index] });
          validHomeTile.Order = orders[index];
        }

        Close(false);
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        AddMessage(Shared.Localization.Notifications.Message_Error_Planned);
      }
    }
    #endregion Methods
  }
}
