/*
 * Relays UI notifications: callers use a Raise method, which fires the matching event to its
 * subscribers and does nothing when none are attached.
 */
namespace TELBEZO.Hive.Cms
{
	using System;
	using Models;
	using Shared.Models;


	public class EventHub : IEventHub
	{
		public event EventHandler FocusOnSearchBar;

		public event EventHandler<HomeTile> HomeTileSelectionChanged;

		public event EventHandler<HomeSubTile> HomeSubTileSelectionChanged;

		public void RaiseFocusOnSearchBar()
		{
			// The sender is always null, so handlers cannot tell who asked for focus.
			FocusOnSearchBar?.Invoke(null, EventArgs.Empty);
		}

		public void RaiseHomeTileSelectionChangeEvent(object sender, HomeTile homeTile)
		{
			HomeTileSelectionChanged?.Invoke(sender, homeTile);
		}

		public void RaiseHomeSubTileSelectionChangeEvent(object sender, HomeSubTile homeSubTile)
		{
			HomeSubTileSelectionChanged?.Invoke(sender, homeSubTile);
		}
	}
}
