/*
 * Converts and reshapes System.Drawing sizes, points and rectangles for Android drawing, and
 * measures text with an Android Paint. The Rotate overloads swap width and height for a quarter
 * turn. The int conversions round their float inputs.
 */
using Android.Graphics;
using System.Drawing;
using Rectangle = System.Drawing.Rectangle;
using Color = Android.Graphics.Color;
using Point = System.Drawing.Point;
using PointF = System.Drawing.PointF;

namespace JalneTia;

    public static class DrawingHelper
    {
        public static SizeF Rotate(this SizeF size)
        {
            return new SizeF(size.Height, size.Width);
        }

        public static Size Rotate(this Size size)
        {
            return new Size(size.Height, size.Width);
        }

        public static bool IsWidthGreaterThanHeight(this SizeF size)
        {
            return size.Width > size.Height;
        }

        public static bool IsWidthGreaterThanHeight(this Size size)
        {
            return size.Width > size.Height;
        }

        /// <summary>
        /// Origin is kept and only the size swaps: 10x4 at (2,3) becomes 4x10 at (2,3).
        /// </summary>
        public static RectangleF Rotate(this RectangleF rect)
        {
            return new RectangleF(rect.X, rect.Y, rect.Height, rect.Width);
        }

        public static RectangleF ToRectangleF(this SizeF sizeF) => new RectangleF(0, 0, sizeF.Width, sizeF.Height);

        public static RectangleF ToRectangleF(this Size size) => new RectangleF(0, 0, (float) size.Width, (float) size.Height);

        public static Rectangle ToRectangle(this Size size) => new Rectangle(0, 0, size.Width, size.Height);

        /// <summary>
        /// Math.Round rounds halves to even by default: 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public static Point ToPoint(this PointF point) => new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));

        /// <summary>
        /// Euclidean distance: from (0,0) to (3,4) gives 5.
        /// </summary>
        public static double DistanceTo(this PointF point1, PointF point2)
        {
            double x = point2.X - point1.X;
            double y = point2.Y - point1.Y;
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Smallest rectangle covering both. (0,0,10,10) and (5,5,20,20) as X,Y,W,H give edges
        /// 0,0,25,25.
        /// </summary>
        public static RectangleF UnionWith(this RectangleF rect1, RectangleF rect2)
        {
            return RectangleF.FromLTRB(
                Math.Min(rect1.Left, rect2.Left),
                Math.Min(rect1.Top, rect2.Top),
                Math.Max(rect1.Right, rect2.Right),
                Math.Max(rect1.Bottom, rect2.Bottom)
            );
        }

        /// <summary>
        /// Null measures as empty. The size is cast to int, so 12.7 measures as 12. The result is
        /// the tight glyph bounds from GetTextBounds.
        /// </summary>
        public static SizeF StringSize(string text, float textSize)
        {
            text = text ?? string.Empty;
            var bounds = new Rect();
            GraphicsHelper.CreateTextPaint(Color.White, (int) textSize, true).GetTextBounds(text, 0, text.Length, bounds);
            return new SizeF(bounds.Width(), bounds.Height());
        }

        public static Rectangle ToRectangle(this RectangleF rect) => new Rectangle(
            (int)Math.Round(rect.X),
            (int)Math.Round(rect.Y),
            (int)Math.Round(rect.Width),
            (int)Math.Round(rect.Height)
        );

        /// <summary>
        /// Turns origin-and-size into the left, top, right and bottom edges that RectF takes.
        /// </summary>
        public static RectF ToRectF(this RectangleF rectangleF) => new RectF(rectangleF.Left, rectangleF.Top, rectangleF.Right, rectangleF.Bottom);
}
