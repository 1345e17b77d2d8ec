using System;
using System.Collections.Generic;
using System.Linq;
using TELBEZO.Hive.Cms.CommandActions;
using TELBEZO.Hive.Cms.Models;
using TELBEZO.Hive.Cms.Shared.Models;
using TELBEZO.Hive.Cms.ViewModels;

namespace TELBEZO.Hive.Cms.ViewRoutes
{
    /// <summary>
    /// The routes of the home screen, one per home tile type: a home tile opens its sub-view (the libraries,
    /// categories, saved searches or tags of the caches); a home sub tile is handed to the search screen through
    /// the event hub's HomeSubTileSelectionChanged (which SearchContentViewModel handles).
    /// </summary>
    public class HomeViewRoutes
    {
        private readonly HomeViewModel _homeViewModel;

        public HomeViewRoutes(HomeViewModel homeViewModel)
        {
            _homeViewModel = homeViewModel;
        }

        public IEnumerable<HomeTileCommandAction> ReturnCommands()
        {
            return Enum.GetValues(typeof(HomeTileType)).Cast<HomeTileType>()
                .Select(type => new HomeTileCommandAction(type, Execute))
                .ToList();
        }

        private void Execute(object tile)
        {
            if (tile is HomeTile homeTile)
            {
                _homeViewModel.PopulateSubView(homeTile);
            }
            else if (tile is HomeSubTile homeSubTile)
            {
                _homeViewModel.App?.EventHub?.RaiseHomeSubTileSelectionChangeEvent(_homeViewModel, homeSubTile);
            }
        }
    }
}
