using TELBEZO.Hive.Cms.Clients;
using TELBEZO.Hive.Cms.Shared.Acad.Models;
using TELBEZO.Revit.DashboardData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TELBEZO.Hive.Cms.Cache
{
	public class AcadCategoryCache : CacheBase<AcadCategory>, IAcadCategoryCache
	{
		#region Private Fields

		private readonly IAcadCategoryClient _acadCategoryClient;

		#endregion Private Fields

		#region Constructor

		public AcadCategoryCache(IAcadCategoryClient acadCategoryClient, IExceptionHandler exceptionHandler)
			: base(exceptionHandler)
		{
			this._acadCategoryClient = acadCategoryClient;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// The cached categories, for lookups by name or id.
		/// </summary>
		public IEnumerable<AcadCategory> Categories => this;

		/// <summary>
		/// True once a reload from the service has succeeded.
		/// </summary>
		public bool HasRefreshed { get; private set; }

		#endregion Properties

		#region Public Methods

		public override async Task RefreshAsync()
		{
			// The fetch happens before Clear, so a failing call leaves the previous contents in
			// place.
			var acadCategories = await this._acadCategoryClient.GetAsync();
			// A null reply (the JSON literal null) keeps the previous contents too, as a failure does.
			if (acadCategories == null)
				return;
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
			if (this.Any(c => c.Id == categoryId))
			{
				return;
			}

			// As in the Revit category cache, the name comes from the dashboard data and is null
			// when it has no such category.
			this.Add(new AcadCategory
			{
				Id = categoryId,
				Name = dashboardDS.Categories.GetCategory(categoryId)?.CategoryName
			});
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
