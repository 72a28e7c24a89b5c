using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Content.PM;
using static Android.Graphics.Bitmap;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace JalneTia {
    /// <summary>
    /// Keeps at most one signature dialog open; starting a new capture closes any earlier one.
    /// </summary>
    public class SignatureCaptureHelper {
        private Context _context;
        private SignatureCaptureDialog _instance;

        public SignatureCaptureHelper(Context context) {
            _context = context;
        }

        public void CaptureSignature(string name, Action<string, byte[]> callback) {
            // Closes and releases any earlier dialog before a new one is made.
            Dispose();
            _instance = new SignatureCaptureDialog(_context);
            _instance.Show(name, callback);
        }
        
        public async Task<(bool, string, byte[])> CaptureSignatureAsync(String name) {
            Dispose();
            
            var tcs = new TaskCompletionSource<(bool, string, byte[])>();
            // Disposing a Task is allowed once it has finished; the await below finishes before
            // the using block ends.
            using (var task = tcs.Task) { 
                _instance = new SignatureCaptureDialog(_context);
                // TrySetResult keeps only the first outcome, so a save after a cancel, or the
                // other way round, is ignored.
                _instance.Cancelled += () => tcs.TrySetResult((false, null, null));
                _instance.Show(name, (s, bytes) => {
                    // The first value is true only on save, and the name and bytes are then the
                    // ones from the callback.
                    tcs.TrySetResult((true, s, bytes));
                });
                return await task;
            }
        }
        
        void Dispose() {
	        if (_instance != null) {
		        _instance.Dismiss();
		        _instance.Dispose();
	        }

	        _instance = null;
        }
    }

#if OLDER_COPY // DrawingHelper and SizeT are built from GraphicsHelper.cs; this file adds SignatureCaptureHelper
    public static class DrawingHelper {
        public static SizeF Rotate(this SizeF size) {
            return new SizeF(size.Height, size.Width);
        }

        public static Size Rotate(this Size size) {
            return new Size(size.Height, size.Width);
        }

        public static bool IsWidthGreaterThanHeight(this SizeF size) {
            return size.Width > size.Height;
        }

        public static bool IsWidthGreaterThanHeight(this Size size) {
            return size.Width > size.Height;
        }


        public static RectangleF Rotate(this RectangleF rect) {
            // Only width and height are swapped and the origin stays the same: (2,3,10,4) becomes
            // (2,3,4,10).
            return new RectangleF(rect.X, rect.Y, rect.Height, rect.Width);
        }

        public static RectangleF ToRectangleF(this SizeF sizeF) {
            return new RectangleF(0f, 0f, sizeF.Width, sizeF.Height);
        }

        public static RectangleF ToRectangleF(this Size size) {
            return new RectangleF(0f, 0f, size.Width, size.Height);
        }

        public static Rectangle ToRectangle(this Size size) {
            return new Rectangle(0, 0, size.Width, size.Height);
        }

        public static Point ToPoint(this PointF point) {
            // Rounds with Math.Round, whose default mode is banker's rounding, so 2.5 becomes 2
            // and 3.5 becomes 4.
            return new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
        }

        public static double DistanceTo(this PointF point1, PointF point2) {
            double xDistance = point2.X - point1.X;
            double yDistance = point2.Y - point1.Y;
            // Straight-line distance: from (0,0) to (3,4) it is 5.
            return Math.Sqrt(xDistance*xDistance + yDistance*yDistance);
        } 

        public static RectangleF UnionWith(this RectangleF rect1, RectangleF rect2) {
           
           // The smallest rectangle that holds both: (0,0,2,2) joined with (1,1,3,3) gives left 0,
           // top 0, right 4, bottom 4.
           return RectangleF.FromLTRB(Math.Min(rect1.Left, rect2.Left), Math.Min(rect1.Top, rect2.Top), Math.Max(rect1.Right, rect2.Right), Math.Max(rect1.Bottom, rect2.Bottom));
        }

        public static SizeF StringSize(string text, float textSize) {
            // A null text is measured as empty, which gives a zero size.
            text = text ?? string.Empty;
            var textBounds = new global::Android.Graphics.Rect();
            // Bounds come from the tight ink box of the text, not its advance width, so spaces at
            // either end are not counted.
            GraphicsHelper.CreateTextPaint(Color.White, (int)textSize, true).GetTextBounds(text, 0, text.Length, textBounds);
            return new SizeF(textBounds.Width(), textBounds.Height());
        }

        public static Rectangle ToRectangle(this RectangleF rect) {
            // Each field is rounded on its own, so the right edge can differ by one pixel from the
            // rounded X plus Width.
            return new Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
        }

        public static RectF ToRectF(this RectangleF rectangleF) {
            return new RectF(rectangleF.Left, rectangleF.Top, rectangleF.Right, rectangleF.Bottom);
        }
    }

    struct SizeT {
        public int Width;
        public int Height;

        public SizeT(int width, int height) {
            Width = width;
            Height = height;
        }
    }
#endif
}
