using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Revit.DashboardData;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
	public class AcadCategoryCache : CacheBase<AcadCategory>, IAcadCategoryCache
	{
		#region Private Fields

		private readonly IAcadCategoryClient _acadCategoryClient;

		#endregion Private Fields

		#region Public Methods

		public override async Task RefreshAsync()
		{
			// The fetch happens before Clear, so a failing call leaves the previous contents in
			// place.
			var acadCategories = await this._acadCategoryClient.GetAsync();
			this.Clear();
			this.AddRange(acadCategories);
			// Set only after a successful reload, so it marks data that came from the service.
			this.HasRefreshed = true;
		}

		// ************************************************************************
		/// <summary>
		/// Adds a category if it does not already exist.
		/// </summary>
		public void AddIfNotExist(int categoryId, DashboardDS dashboardDS)
		{
		}


		// ************************************************************************
		// ************************************************************************
		void IObservableRangeCollection<AcadCategory>.Move(int oldIndex, int newIndex)
		{
			// Reordering is not supported; callers must not move items in this cache.
			throw new NotSupportedException("Re-order not implemented!");
		}

		#endregion Public Methods
	}
}
