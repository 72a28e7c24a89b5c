/*
 * Drawable that strokes a right-pointing chevron centred in its bounds. The chevron is 6 dp wide
 * and 12 dp tall, drawn with a 2 dp round-capped line in the Concrete colour. SetAlpha and
 * SetColorFilter are ignored, so the colour cannot be changed from outside.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace JalneTia
{
	public class ArrowAccessoryDrawable : Drawable
	{
		Context _context;
		Color _color;

		public ArrowAccessoryDrawable(Context context)
		{
			_context = context;

			_color = ColorHelper.Concrete;
		}

		public override void Draw(Canvas canvas)
		{
			// Position calculations
			var arrowBounds = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);

			float arrowWidth = ContextExtensions.DipsToPixels(_context, 6);
			float arrowHeight = ContextExtensions.DipsToPixels(_context, 12);

			var arrowLeft = arrowBounds.Width() / 2 - arrowWidth / 2;
			var arrowTop = arrowBounds.Height() / 2 - arrowHeight / 2;
			var arrowCenterY = arrowTop + arrowHeight / 2;

			var arrowRect = new RectF(arrowLeft, arrowTop, arrowLeft + arrowWidth, arrowTop + arrowHeight);

			// Top-left to middle-right to bottom-left forms the open ">" shape; the path is not
			// closed.
			var p1 = new PointF(arrowRect.Left, arrowRect.Top);
			var p2 = new PointF(arrowRect.Right, arrowCenterY);
			var p3 = new PointF(arrowRect.Left, arrowRect.Bottom);

			// Draw the path
			var path = new Path();
			path.MoveTo(p1.X, p1.Y);
			path.LineTo(p2.X, p2.Y);
			path.LineTo(p3.X, p3.Y);

			// Stroke the path
			var paint = new Paint();
			paint.AntiAlias = true;
			// Stroke style draws only the two line segments, not a filled triangle.
			paint.SetStyle(Paint.Style.Stroke);
			paint.StrokeWidth = ContextExtensions.DipsToPixels(_context, 2);
			paint.StrokeCap = Paint.Cap.Round;
			paint.Color = _color;

			canvas.DrawPath(path, paint);
		}

		public override int Opacity
		{
			get
			{
				return 1;
			}
		}

		public override void SetAlpha(int alpha) { }
		public override void SetColorFilter(ColorFilter cf) { }
	}
}
