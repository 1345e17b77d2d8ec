/*
 * Draws a sort-direction arrow on an adorned element. The static constructor parses an up-pointing
 * and a down-pointing triangle once, and OnRender picks one by Direction, draws it, then draws a
 * square as tall as the render height near the right edge.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace TELBEZO.Hive.Cms.Classes
{
	public partial class HeaderSortAdorner : Adorner
	{
		#region Properties
		public ListSortDirection Direction { get; private set; }
		#endregion

		#region Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Any value other than Ascending draws the down triangle.
			var geometry
				=
				this.Direction == ListSortDirection.Ascending
				?
				ascGeometry
				:
				descGeometry;

			drawingContext.DrawGeometry(
				penBrush,
				null,
				new PathGeometry(
					PathGeometry.CreateFromGeometry(geometry).Figures,
					FillRule.EvenOdd,
					null));

			var renderSize = base.RenderSize;

			var renderWidth = renderSize.Width;

			var height = renderSize.Height;

			// For example, with a width of 100 and a height of 20, the square sits at x 79, y 6
			// and is 20 by 20.
			drawingContext.DrawRectangle(
				brush,
				null,
				new Rect(
					renderWidth - height - 1,
					6,
					height,
					height));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static HeaderSortAdorner()
		{
			ascGeometry
				=
				Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");

			descGeometry
				=
				Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");
		}
		#endregion
	}
}
