/*
 * Carries UI events between view models. Each of the three events has a matching Raise method, for
 * a search-bar focus request and for home tile and sub-tile selection changes.
 */
using TELBEZO.Hive.Cms.Models;
using System;

namespace TELBEZO.Hive.Cms
{
    public interface IEventHub
    {
        event EventHandler FocusOnSearchBar;
        void RaiseFocusOnSearchBar();

        event EventHandler<Shared.Models.HomeTile> HomeTileSelectionChanged;
        event EventHandler<HomeSubTile> HomeSubTileSelectionChanged;

        void RaiseHomeTileSelectionChangeEvent(object sender, Shared.Models.HomeTile homeTile);
        void RaiseHomeSubTileSelectionChangeEvent(object sender, HomeSubTile homeSubTile);
    }
}
