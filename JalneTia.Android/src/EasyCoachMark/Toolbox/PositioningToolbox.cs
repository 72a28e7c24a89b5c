/*
 * Finds a view's top-left in an ancestor ViewGroup's coordinates, falling back to Left and Top
 * within its own parent if the conversion throws.
 */
namespace EasyCoachMark.Toolbox
{
	using Android.Views;
	using Android.Graphics;
	using System.Drawing;
	using PointF = System.Drawing.PointF;

	public class PositioningToolbox
	{
		public static PointF GetAbsolutePositions(View view, ViewGroup context)
		{
			try
			{
				Rect rect = new Rect();
				view.GetDrawingRect(rect);
				context.OffsetDescendantRectToMyCoords(view, rect);
				return new PointF(rect.Left, rect.Top);
			}
			catch
			{
				return new PointF(view.Left, view.Top);
			}
		}
	}
}
