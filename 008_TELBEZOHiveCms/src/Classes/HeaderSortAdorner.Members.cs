using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Classes
{
	/// <summary>
	/// The sort arrow drawn on a list column header: its shapes, brushes and constructor.
	/// </summary>
	public partial class HeaderSortAdorner
	{
		#region Fields
		private static readonly Geometry ascGeometry;

		private static readonly Geometry descGeometry;

		// The arrow is filled grey; the square beside it is transparent (it only takes the space).
		private static readonly Brush penBrush = Brushes.Gray;

		private static readonly Brush brush = Brushes.Transparent;
		#endregion

		#region Constructors
		/// <summary>
		/// An adorner on the column header showing the given sort direction.
		/// </summary>
		public HeaderSortAdorner(UIElement element, ListSortDirection direction)
			: base(element)
		{
			this.Direction = direction;
		}
		#endregion
	}
}
