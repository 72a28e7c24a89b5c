// Stands in for Android.Graphics Rect, RectF, Point, PointF, Matrix and Path (Mono.Android): plain geometry values.
using SkiaSharp;

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;

        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        public Rect(Rect r) { Set(r.Left, r.Top, r.Right, r.Bottom); }

        public bool IsEmpty => Left >= Right || Top >= Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        /// <summary>
        /// Android shifts right by one, so it rounds down, while integer division here rounds
        /// toward zero. With Left -3 and Right 0, Android gives -2 and this gives -1.
        /// </summary>
        public int CenterX() => (Left + Right) / 2;
        public int CenterY() => (Top + Bottom) / 2;
        public float ExactCenterX() => (Left + Right) * 0.5f;
        public float ExactCenterY() => (Top + Bottom) * 0.5f;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public void Set(Rect r) => Set(r.Left, r.Top, r.Right, r.Bottom);
        public void SetEmpty() => Set(0, 0, 0, 0);
        public bool Contains(int x, int y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public void Offset(int dx, int dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public void Inset(int dx, int dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
        public bool Intersect(Rect r)
        {
            if (Left >= r.Right || r.Left >= Right || Top >= r.Bottom || r.Top >= Bottom)
                return false;
            Set(System.Math.Max(Left, r.Left), System.Math.Max(Top, r.Top), System.Math.Min(Right, r.Right), System.Math.Min(Bottom, r.Bottom));
            return true;
        }
        /// <summary>
        /// Unlike Android, an empty r is not skipped, and an empty this is not replaced by r. A
        /// union of (10,10,20,20) with an empty (0,0,0,0) gives (0,0,20,20).
        /// </summary>
        public void Union(Rect r) => Set(System.Math.Min(Left, r.Left), System.Math.Min(Top, r.Top), System.Math.Max(Right, r.Right), System.Math.Max(Bottom, r.Bottom));
        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;

        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }
        public RectF(Rect r) { Set(r.Left, r.Top, r.Right, r.Bottom); }
        public RectF(RectF r) { Set(r.Left, r.Top, r.Right, r.Bottom); }

        public bool IsEmpty => Left >= Right || Top >= Bottom;
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) * 0.5f;
        public float CenterY() => (Top + Bottom) * 0.5f;
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public bool Contains(float x, float y) => x >= Left && x < Right && y >= Top && y < Bottom;
        public void Offset(float dx, float dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
        public void Inset(float dx, float dy) { Left += dx; Right -= dx; Top += dy; Bottom -= dy; }
        public void Round(Rect dst) => dst.Set((int)System.Math.Round(Left), (int)System.Math.Round(Top), (int)System.Math.Round(Right), (int)System.Math.Round(Bottom));
        internal SKRect ToSK() => new SKRect(Left, Top, Right, Bottom);
    }

    public class Point : Java.Lang.Object
    {
        public int X, Y;

        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public void Set(int x, int y) { X = x; Y = y; }
    }

    public class PointF : Java.Lang.Object
    {
        public float X, Y;

        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
        public void Set(float x, float y) { X = x; Y = y; }
        public float Length() => (float)System.Math.Sqrt(X * X + Y * Y);
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public Matrix() { }
        public Matrix(Matrix src) { Value = src?.Value ?? SKMatrix.Identity; }

        public bool IsIdentity => Value.IsIdentity;
        public void Reset() => Value = SKMatrix.Identity;
        public void SetRotate(float degrees) => Value = SKMatrix.CreateRotationDegrees(degrees);
        public void SetRotate(float degrees, float px, float py) => Value = SKMatrix.CreateRotationDegrees(degrees, px, py);
        public void SetScale(float sx, float sy) => Value = SKMatrix.CreateScale(sx, sy);
        public void SetTranslate(float dx, float dy) => Value = SKMatrix.CreateTranslation(dx, dy);
        public bool PostRotate(float degrees) { Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PostRotate(float degrees, float px, float py) { Value = Value.PostConcat(SKMatrix.CreateRotationDegrees(degrees, px, py)); return true; }
        public bool PostScale(float sx, float sy) { Value = Value.PostConcat(SKMatrix.CreateScale(sx, sy)); return true; }
        public bool PostTranslate(float dx, float dy) { Value = Value.PostConcat(SKMatrix.CreateTranslation(dx, dy)); return true; }
        public bool PreRotate(float degrees) { Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PreScale(float sx, float sy) { Value = Value.PreConcat(SKMatrix.CreateScale(sx, sy)); return true; }
        /// <summary>
        /// Always gives true, even when a rotation leaves the mapped rectangle no longer
        /// axis-aligned. Android gives false in that case, though it still stores the bounding box.
        /// </summary>
        public bool MapRect(RectF rect)
        {
            var r = Value.MapRect(rect.ToSK());
            rect.Set(r.Left, r.Top, r.Right, r.Bottom);
            return true;
        }

        public enum ScaleToFit { Center, End, Fill, Start }
    }

    public class Path : Java.Lang.Object
    {
        internal SKPath Value = new SKPath();

        public enum Direction { Ccw, Cw }

        public enum Op { Difference, Intersect, ReverseDifference, Union, Xor }

        public bool IsEmpty => Value.IsEmpty;
        public void Reset() => Value.Reset();
        public void MoveTo(float x, float y) => Value.MoveTo(x, y);
        public void LineTo(float x, float y) => Value.LineTo(x, y);
        public void QuadTo(float x1, float y1, float x2, float y2) => Value.QuadTo(x1, y1, x2, y2);
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) => Value.CubicTo(x1, y1, x2, y2, x3, y3);
        public void Close() => Value.Close();
        public void AddRect(RectF rect, Direction dir) => Value.AddRect(rect.ToSK(), Dir(dir));
        public void AddRect(float left, float top, float right, float bottom, Direction dir) => Value.AddRect(new SKRect(left, top, right, bottom), Dir(dir));
        public void AddCircle(float x, float y, float radius, Direction dir) => Value.AddCircle(x, y, radius, Dir(dir));
        public void AddOval(RectF oval, Direction dir) => Value.AddOval(oval.ToSK(), Dir(dir));
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) => Value.AddRoundRect(rect.ToSK(), rx, ry, Dir(dir));
        public void AddRoundRect(RectF rect, float[] radii, Direction dir)
        {
            var rr = new SKRoundRect();
            rr.SetRectRadii(rect.ToSK(), new[] { new SKPoint(radii[0], radii[1]), new SKPoint(radii[2], radii[3]), new SKPoint(radii[4], radii[5]), new SKPoint(radii[6], radii[7]) });
            Value.AddRoundRect(rr, Dir(dir));
        }
        public void ArcTo(RectF oval, float startAngle, float sweepAngle) => Value.ArcTo(oval.ToSK(), startAngle, sweepAngle, false);

        static SKPathDirection Dir(Direction d) => d == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise;
    }
}
