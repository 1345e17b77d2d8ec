using System;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.CommandActions
{
    /// <summary>
    /// One route of the home screen: what executing a home tile or home sub tile of the given type does
    /// (HomeViewRoutes, HomeViewModel.ExecuteHomeTile/ExecuteHomeSubTile).
    /// </summary>
    public class HomeTileCommandAction
    {
        public HomeTileCommandAction(HomeTileType homeTileType, Action<object> commandAction)
        {
            HomeTileType = homeTileType;
            CommandAction = commandAction;
        }

        public HomeTileType HomeTileType { get; }

        public Action<object> CommandAction { get; }
    }
}
