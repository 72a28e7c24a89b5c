using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Touch-drawn signature pad: Down starts a stroke, Move extends it with smoothed curves, and
    /// ToImage takes a snapshot of the result.
    /// </summary>
    public class SignatureCaptureView : ViewBase
    {
        // Last touch point
        private PointF _previousPoint;

        // Path
        private Path _path = new Path();

        // Style constants
        static Color _backgroundColor = Color.White;
        static Color _lineColor = Color.Black;
        static int _lineWidth = 3;

        public SignatureCaptureView(Context context) : base (context)
        {
            Initialize();
        }

        public SignatureCaptureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected SignatureCaptureView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SignatureCaptureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        // Initializes control
        private void Initialize()
        {
            SetBackgroundColor(_backgroundColor);
        }

        // Called when there is a touch event
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Down and Move are consumed here, so the parent does not take the gesture mid-stroke;
            // other actions go to the base handler.
            if (e.Action == MotionEventActions.Down || e.Action == MotionEventActions.Move)
            {
                AddTouchToPath(e);
                return true;
            }

            return base.OnTouchEvent(e);
        }

        // Adds the current touch to the path
        private void AddTouchToPath(MotionEvent e)
        {
            PointF currentPoint = new PointF(e.GetX(), e.GetY());

            // For Down action, move path to current point
            if (e.Action == MotionEventActions.Down)
            {
                // Down only moves the pen, so each new touch starts a separate stroke instead of
                // joining the previous one.
                _path.MoveTo(currentPoint.X, currentPoint.Y);
            }
            // For Move action, create a quad path and invalidate current drawing
            else
            {
                // Since we get ACTION_MOVE events a lot faster than UI can update,
                // we will use our midpoint algorithm to make movements more smooth
                var midPoint = GetMidPoint(_previousPoint, currentPoint);
                // The previous point is the control point and the midpoint the end, so consecutive
                // curves join smoothly. Example: previous (10,20) and current (30,40) end the
                // curve at (20,30).
                _path.QuadTo(_previousPoint.X, _previousPoint.Y, midPoint.X, midPoint.Y);
                Invalidate();
            }

            // Kept for the next Move; it only has meaning after a Down has started the stroke.
            _previousPoint = currentPoint;
        }

        // Returns the midpoint of the specified start and end points
        private PointF GetMidPoint(PointF start, PointF end)
        {
            float x = (start.X + end.X) / 2;
            float y = (start.Y + end.Y) / 2;
            return new PointF(x, y);
        }

        // Called when the view is being drawn
        public override void Draw(Canvas canvas)
        {
            // Draw native stuff (i.e. border if enabled, background)
            base.Draw(canvas);

            // Create default paint for path
            if (!_path.IsEmpty)
            {
                var pathPaint = new Paint();
                pathPaint.AntiAlias = true;
                pathPaint.SetStyle(Paint.Style.Stroke);
                // Line width is in dips and converted on each draw, so the stroke has the same
                // physical width on every screen density.
                pathPaint.StrokeWidth = Context.DipsToPixels(_lineWidth);
                pathPaint.StrokeJoin = Paint.Join.Round;
                pathPaint.StrokeCap = Paint.Cap.Round;
                pathPaint.Color = _lineColor;

                canvas.DrawPath(_path, pathPaint);
            }
        }

        // Resets the drawing
        public void Reset()
        {
            _path.Reset();
            Invalidate();
        }

        // Saves the captured image
        public Bitmap ToImage()
        {
            // Only save if there is any path
            if (_path.IsEmpty)
                return null;

            // The cache is enabled only for this snapshot, and the bitmap is made from it before
            // the cache is disabled. The caller owns the returned bitmap and must dispose it.
            DrawingCacheEnabled = true;
            var drawingCache = GetDrawingCache(true);
            var image = Bitmap.CreateBitmap(drawingCache);
            DrawingCacheEnabled = false;

            return image;
        }
    }
}
