using TELBEZO.Hive.Cms.Shared.Factories;
using TELBEZO.Hive.Cms.Shared.Interfaces;
using TELBEZO.Hive.Cms.UI.Shared.Events;

namespace TELBEZO.Hive.Cms
{
    /// <summary>
    /// Manages the selection of multiple items in list view
    /// </summary>
    internal static class SelectedItemsSynchronizer
    {
		/// <summary>
		/// The exceptionHandler and when arguments let the caller decide how failures during
		/// syncing are reported.
		/// </summary>
		internal static void Sync(object args, IExceptionHandler exceptionHandler, string when)
		{
		}
	}
}
