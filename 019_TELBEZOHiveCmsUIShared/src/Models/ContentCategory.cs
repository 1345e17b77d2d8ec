using System.Collections.Generic;
using TELBEZO.Hive.Cms.Shared.Models;

namespace TELBEZO.Hive.Cms.UI.Shared.Models
{
	/// <summary>
	/// The category a piece of content is filed under on the server, the type chosen within it, and
	/// the values the user chose for the category's filters.
	/// </summary>
	public class ContentCategory
	{
		public string Name { get; set; }

		/// <summary>
		/// The type chosen within the category, by id and name; null when none was chosen.
		/// </summary>
		public IntIdName SelectedType { get; set; }

		/// <summary>
		/// The category's filters with the values the user chose; null when the category has none.
		/// </summary>
		public List<ContentCategoryFilter> UserSelectFilters { get; set; }
	}

	/// <summary>
	/// A filter of a content category and the value the user chose for it.
	/// </summary>
	public class ContentCategoryFilter
	{
		public string Name { get; set; }

		/// <summary>
		/// The content type the filter applies to; null when it applies to all.
		/// </summary>
		public ContentType? AppliesToContentType { get; set; }

		/// <summary>
		/// Whether the filter's value is a type parameter of the content; null when not said.
		/// </summary>
		public bool? IsTypeParameter { get; set; }

		/// <summary>
		/// The value chosen, by id and name; null when none was chosen.
		/// </summary>
		public IntIdName SelectedValue { get; set; }
	}
}
