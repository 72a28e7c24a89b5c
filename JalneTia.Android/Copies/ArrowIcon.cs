/*
 * Draws a filled, anti-aliased triangle in one color that points left or right and sits centred in
 * the drawable's bounds. The triangle's width is the bounds width minus DipsToPixels(8), and its
 * height is 1.6 times that width. The direction only decides which side holds the single tip
 * point.
 */
using Android.Content;
using Android.Graphics;

namespace JalneTia
{
	public class ArrowIcon : Android.Graphics.Drawables.Drawable
	{
		private readonly Context _context;
		private readonly Color _color;
		private readonly ArrowIconDirection _direction;

		public ArrowIcon(Context context, Color color, ArrowIconDirection direction)
		{
			_context = context;
			_color = color;
			_direction = direction;
		}

		public override void Draw(Canvas canvas)
		{
			// The drawing rectangle is inset by one pixel on every side and is used only to centre
			// the triangle. The triangle's width is taken from the full Bounds width. Example:
			// with bounds 40 wide and a size of 16, triangleSize is 24 and height is 38.4. With
			// rect width 38, xOffset is 19 - 12 = 7.
			var rect = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);
			float size = _context.DipsToPixels(8);

			var triangleSize = Bounds.Width() - size;
			var height = triangleSize * 1.6f;
			var xOffset = (rect.Width() / 2) - (triangleSize / 2);
			var yOffset = (rect.Height() / 2) - (height / 2);
			var halfHeight = yOffset + (height / 2);

			var triangleBound = new RectF(xOffset, yOffset, xOffset + triangleSize, yOffset + height);

			// For Right, the two base corners sit on the right edge and the tip sits at the left
			// middle. For any other direction the shape is mirrored.
			var topPoint = _direction == ArrowIconDirection.Right ? new PointF(triangleBound.Right, triangleBound.Top) : new PointF(triangleBound.Left, triangleBound.Top);
			var middlePoint = _direction == ArrowIconDirection.Right ? new PointF(triangleBound.Left, halfHeight) : new PointF(triangleBound.Right, halfHeight);
			var bottomPoint = _direction == ArrowIconDirection.Right ? new PointF(triangleBound.Right, triangleBound.Bottom) : new PointF(triangleBound.Left, triangleBound.Bottom);

			var path = new Path();
			path.MoveTo(topPoint.X, topPoint.Y);
			path.LineTo(middlePoint.X, middlePoint.Y);
			path.LineTo(bottomPoint.X, bottomPoint.Y);
			path.LineTo(topPoint.X, topPoint.Y);

			var paint = new Paint { AntiAlias = true };
			paint.SetStyle(Paint.Style.Fill);
			paint.Color = _color;

			canvas.DrawPath(path, paint);
		}

		public override int Opacity
		{
			get { return 1; }
		}

		public override void SetAlpha(int alpha)
		{
		}

		public override void SetColorFilter(ColorFilter cf)
		{
		}
	}
}
