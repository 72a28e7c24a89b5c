using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace JalneTia
{
    /// <summary>
    /// Draws a check mark of fixed size, 12 by 10 dips, centred in its bounds; alpha and colour
    /// filters have no effect on it.
    /// </summary>
    public class TickAccessoryDrawable : Drawable
    {
        // Fields
        private Context _context;
        private Color _color;

        // Initializes an instance
        public TickAccessoryDrawable(Context context)
        {
            _context = context;
            _color = ColorHelper.TickAccessory;
        }

        // Initializes an instance
        public TickAccessoryDrawable(Context context, Color color)
        {
            _context = context;
            _color = color;
        }

        // Draws the drawable
        public override void Draw(Canvas canvas)
        {
            // Inset by one pixel on each side.
            RectF bounds = new RectF(1, 1, Bounds.Width() - 1, Bounds.Height() - 1);
            float width = _context.DipsToPixels(12);
            float height = _context.DipsToPixels(10);
            float padding1 = _context.DipsToPixels(4); // This is the width of the short arc of the "V"
            float padding2 = _context.DipsToPixels(4); // This is the length of the short arc of the "V"

            // Create points
            float centerX = bounds.Width() / 2.0f - width / 2.0f;
            float centerY = bounds.Height() / 2.0f - height / 2.0f;

            // centerX and centerY are the top-left of the tick box. Example: 48x48 px bounds at
            // density 2 give a 46 px inset box, a 24x20 px tick and a corner at (11,13), so the
            // points are (35,13), (19,33) and (11,25).
            var rect = new RectF(centerX, centerY, centerX + width, centerY + height);
            var topRight = new PointF(rect.Right, rect.Top);
            var middle = new PointF(rect.Left + padding1, rect.Bottom);
            var left = new PointF(rect.Left, rect.Bottom - padding2);

            // Create a path with the specified points
            var path = new Path();
            // Runs from the top-right down to the bottom point, then up to the left to form the
            // short arm.
            path.MoveTo(topRight.X, topRight.Y);
            path.LineTo(middle.X, middle.Y);
            path.LineTo(left.X, left.Y);

            // Create the paint to be used to draw the path
            var pathPaint = new Paint();
            pathPaint.AntiAlias = true;
            pathPaint.SetStyle(Paint.Style.Stroke);
            pathPaint.StrokeWidth = _context.DipsToPixels(3);
            pathPaint.StrokeCap = Paint.Cap.Round;
            pathPaint.Color = _color;

            // Render the path
            canvas.DrawPath(path, pathPaint);
        }

        // Gets the opacity of the drawable
        public override int Opacity
        {
            get
            {
                return (int)Format.Rgba8888;
            }
        }

        // Sets the alpha value
        public override void SetAlpha(int alpha)
        {
        }

        // Sets the color filter that modulates the drawable's pixel values
        public override void SetColorFilter(ColorFilter cf)
        {
        }
    }
}
