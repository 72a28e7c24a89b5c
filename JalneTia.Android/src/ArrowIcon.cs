/*
 * Draws a filled triangle in one fixed colour, centred in the drawable's bounds, with its tip on
 * the left or right edge depending on the direction given. The constructor only stores the
 * context, colour and direction, and Draw works out all the geometry again from the current Bounds
 * on every call.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class ArrowIcon : Drawable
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
            // The view rectangle is inset by 1 pixel on every side, so its width and height are
            // each 2 pixels less than the bounds.
            var viewRect = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);
            
            var indent = _context.DipsToPixels(8);

            // The triangle's width is the bounds width minus the 8-dip indent, and its height is
            // always 1.6 times that width, so a short, wide bounds gets a triangle taller than
            // itself.
            var width = Bounds.Width() - indent;
            var height = width * 1.6f;

            var x = (viewRect.Width() / 2) - (width / 2);
            var y = (viewRect.Height() / 2) - (height / 2);
            var midPoint = y + (height / 2);

            var iconRect = new RectF(x, y, x + width, y + height);

            // For Right, two corners sit on the right edge and the tip pt2 sits on the left edge
            // at mid-height; any other direction mirrors this.
            var pt1 = _direction == ArrowIconDirection.Right ? new PointF(iconRect.Right, iconRect.Top) : new PointF(iconRect.Left, iconRect.Top);
            var pt2 = _direction == ArrowIconDirection.Right ? new PointF(iconRect.Left, midPoint) : new PointF(iconRect.Right, midPoint);
            var pt3 = _direction == ArrowIconDirection.Right ? new PointF(iconRect.Right, iconRect.Bottom) : new PointF(iconRect.Left, iconRect.Bottom);

            var path = new Path();
            
            path.MoveTo(pt1.X, pt1.Y);
            path.LineTo(pt2.X, pt2.Y);
            path.LineTo(pt3.X, pt3.Y);
            path.LineTo(pt1.X, pt1.Y);

            var paint = new Paint {AntiAlias = true};
            
            paint.SetStyle(Paint.Style.Fill);
            paint.Color = _color;
            
            canvas.DrawPath(path, paint);
        }

        public override int Opacity => 1;

        /// <summary>
        /// Alpha and colour filters are ignored; the paint always uses the colour given to the
        /// constructor.
        /// </summary>
        public override void SetAlpha(int alpha)
        {
        }

        public override void SetColorFilter(ColorFilter cf)
        {
        }
    }
}
