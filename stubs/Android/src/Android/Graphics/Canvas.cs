// Stands in for Android.Graphics Canvas, Paint, Typeface, shaders and colour filters (Mono.Android): a canvas over a Bitmap draws through SkiaSharp; a view's canvas draws nowhere but keeps the texts drawn and where (for a screen reader).
using SkiaSharp;

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        readonly SKCanvas _sk;
        readonly Bitmap _bitmap;

        public Canvas() { }
        public Canvas(Bitmap bitmap) { _bitmap = bitmap; _sk = new SKCanvas(bitmap.Sk); }

        public int Width => _bitmap?.Width ?? 0;
        public int Height => _bitmap?.Height ?? 0;
        public int Density { get; set; } = 160;

        readonly Stack<(float X, float Y)> _saved = new Stack<(float, float)>();
        (float X, float Y) _origin;

        /// <summary>On a view's canvas: the texts drawn, each at its start on the baseline, in the view's coordinates.</summary>
        public List<(string Text, float X, float Y)> DrawnText { get; } = new List<(string, float, float)>();

        public int Save() { _saved.Push(_origin); return _sk?.Save() ?? _saved.Count; }
        /// <summary>
        /// An unmatched Restore is silently ignored here, while Android throws
        /// IllegalStateException on underflow.
        /// </summary>
        public void Restore() { if (_saved.Count > 0) _origin = _saved.Pop(); _sk?.Restore(); }
        public void Translate(float dx, float dy) { _origin = (_origin.X + dx, _origin.Y + dy); _sk?.Translate(dx, dy); }
        /// <summary>
        /// Scale and rotation reach only a bitmap's canvas; on a view's canvas the positions kept
        /// in DrawnText follow translation alone.
        /// </summary>
        public void Scale(float sx, float sy) => _sk?.Scale(sx, sy);
        public void Rotate(float degrees) => _sk?.RotateDegrees(degrees);
        public void Rotate(float degrees, float px, float py) => _sk?.RotateDegrees(degrees, px, py);
        /// <summary>
        /// Always returns true here, whereas Android returns false when the resulting clip is
        /// empty.
        /// </summary>
        public bool ClipRect(Rect rect) { _sk?.ClipRect(new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom)); return true; }
        public bool ClipRect(RectF rect) { _sk?.ClipRect(rect.ToSK()); return true; }
        public bool ClipRect(float left, float top, float right, float bottom) { _sk?.ClipRect(new SKRect(left, top, right, bottom)); return true; }
        public bool ClipPath(Path path) { _sk?.ClipPath(path.Value); return true; }
        /// <summary>
        /// Clear replaces the pixels, so a translucent colour overwrites them instead of blending
        /// over them as Android's default SrcOver does; the overload with a mode drops its mode.
        /// </summary>
        public void DrawColor(Color color) => _sk?.Clear((SKColor)(uint)color.ToArgb());
        public void DrawColor(Color color, PorterDuff.Mode mode) => DrawColor(color);
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) => _sk?.DrawLine(startX, startY, stopX, stopY, paint.Sk());
        public void DrawRect(RectF rect, Paint paint) => _sk?.DrawRect(rect.ToSK(), paint.Sk());
        public void DrawRect(Rect r, Paint paint) => _sk?.DrawRect(new SKRect(r.Left, r.Top, r.Right, r.Bottom), paint.Sk());
        public void DrawRect(float left, float top, float right, float bottom, Paint paint) => _sk?.DrawRect(new SKRect(left, top, right, bottom), paint.Sk());
        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => _sk?.DrawRoundRect(rect.ToSK(), rx, ry, paint.Sk());
        public void DrawRoundRect(float left, float top, float right, float bottom, float rx, float ry, Paint paint) => _sk?.DrawRoundRect(new SKRect(left, top, right, bottom), rx, ry, paint.Sk());
        public void DrawOval(RectF oval, Paint paint) => _sk?.DrawOval(oval.ToSK(), paint.Sk());
        public void DrawOval(float left, float top, float right, float bottom, Paint paint) => _sk?.DrawOval(new SKRect(left, top, right, bottom), paint.Sk());
        public void DrawCircle(float cx, float cy, float radius, Paint paint) => _sk?.DrawCircle(cx, cy, radius, paint.Sk());
        public void DrawPath(Path path, Paint paint) => _sk?.DrawPath(path.Value, paint.Sk());
        /// <summary>
        /// The paint's TextAlign, underline, strike-through and fake-bold settings never reach
        /// Skia, so text always starts at x, unlike Android.
        /// </summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            if (_sk == null)
                DrawnText.Add((text, _origin.X + x, _origin.Y + y));
            _sk?.DrawText(text, x, y, paint.Font(), paint.Sk());
        }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) => _sk?.DrawBitmap(bitmap.Sk, left, top, paint?.Sk());
        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
            => _sk?.DrawBitmap(bitmap.Sk, src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : new SKRect(src.Left, src.Top, src.Right, src.Bottom), new SKRect(dst.Left, dst.Top, dst.Right, dst.Bottom), paint?.Sk());
        public void DrawBitmap(Bitmap bitmap, Rect src, RectF dst, Paint paint)
            => _sk?.DrawBitmap(bitmap.Sk, src == null ? new SKRect(0, 0, bitmap.Width, bitmap.Height) : new SKRect(src.Left, src.Top, src.Right, src.Bottom), dst.ToSK(), paint?.Sk());
        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
            if (_sk == null)
                return;
            _sk.Save();
            var m = matrix.Value;
            _sk.Concat(ref m);
            _sk.DrawBitmap(bitmap.Sk, 0, 0, paint?.Sk());
            _sk.Restore();
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Paint() { }
        public Paint(PaintFlags flags) { Flags = flags; }
        /// <summary>
        /// Copies only these fields; unlike Android's copy constructor, the flags, typeface,
        /// shader, colour filter and the remaining text settings keep their defaults.
        /// </summary>
        public Paint(Paint paint)
        {
            Color = paint.Color; StrokeWidth = paint.StrokeWidth; TextSize = paint.TextSize; AntiAlias = paint.AntiAlias;
            _style = paint._style; StrokeCap = paint.StrokeCap; StrokeJoin = paint.StrokeJoin; TextAlign = paint.TextAlign;
        }

        Style _style = Style.Fill;
        Typeface _typeface;
        Shader _shader;
        ColorFilter _colorFilter;

        public Color Color { get; set; } = Color.Black;
        public int Alpha { get => Color.A; set { var c = Color; c.A = (byte)value; Color = c; } }
        public float StrokeWidth { get; set; }
        public float TextSize { get; set; } = 12;
        public bool AntiAlias { get; set; }
        public bool FilterBitmap { get; set; }
        public bool Dither { get; set; }
        public bool StrikeThruText { get; set; }
        public bool UnderlineText { get; set; }
        public bool FakeBoldText { get; set; }
        public PaintFlags Flags { get; set; }
        public Cap StrokeCap { get; set; } = Cap.Butt;
        public Join StrokeJoin { get; set; } = Join.Miter;
        public Align TextAlign { get; set; } = Align.Left;
        public Typeface Typeface => _typeface;
        public Shader Shader => _shader;
        public ColorFilter ColorFilter => _colorFilter;

        public void SetStyle(Style style) => _style = style;
        public Style GetStyle() => _style;
        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);
        public Typeface SetTypeface(Typeface typeface) => _typeface = typeface;
        public Shader SetShader(Shader shader) => _shader = shader;
        public ColorFilter SetColorFilter(ColorFilter filter) => _colorFilter = filter;
        /// <summary>
        /// The transfer mode is returned but not stored, and the shadow-layer methods do nothing,
        /// so neither affects drawing, unlike Android.
        /// </summary>
        public Xfermode SetXfermode(Xfermode xfermode) => xfermode;
        public void SetShadowLayer(float radius, float dx, float dy, Color shadowColor) { }
        public void ClearShadowLayer() { }

        public float MeasureText(string text) => text == null ? 0 : TextPaint().MeasureText(text);

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            var r = new SKRect();
            TextPaint().MeasureText(text.Substring(start, end - start), ref r);
            bounds.Set((int)System.Math.Floor(r.Left), (int)System.Math.Floor(r.Top), (int)System.Math.Ceiling(r.Right), (int)System.Math.Ceiling(r.Bottom));
        }

        public FontMetrics GetFontMetrics()
        {
            Font().GetFontMetrics(out var m);
            return new FontMetrics { Ascent = m.Ascent, Descent = m.Descent, Top = m.Top, Bottom = m.Bottom, Leading = m.Leading };
        }

        public float Ascent() => GetFontMetrics().Ascent;
        public float Descent() => GetFontMetrics().Descent;

        internal SKFont Font() => new SKFont(_typeface?.Sk ?? SKTypeface.Default, TextSize);

        private SKPaint TextPaint() => new SKPaint { Typeface = _typeface?.Sk ?? SKTypeface.Default, TextSize = TextSize };

        internal SKPaint Sk() => new SKPaint
        {
            Color = (SKColor)(uint)Color.ToArgb(),
            StrokeWidth = StrokeWidth,
            IsAntialias = AntiAlias || Flags.HasFlag(PaintFlags.AntiAlias),
            Style = _style == Style.Fill ? SKPaintStyle.Fill : _style == Style.Stroke ? SKPaintStyle.Stroke : SKPaintStyle.StrokeAndFill,
            StrokeCap = StrokeCap == Cap.Round ? SKStrokeCap.Round : StrokeCap == Cap.Square ? SKStrokeCap.Square : SKStrokeCap.Butt,
            StrokeJoin = StrokeJoin == Join.Round ? SKStrokeJoin.Round : StrokeJoin == Join.Bevel ? SKStrokeJoin.Bevel : SKStrokeJoin.Miter,
            Shader = _shader?.Sk(),
            ColorFilter = _colorFilter?.Sk(),
        };

        public enum Style { Fill, Stroke, FillAndStroke }
        public enum Cap { Butt, Round, Square }
        public enum Join { Bevel, Miter, Round }
        public enum Align { Center, Left, Right }

        public class FontMetrics : Java.Lang.Object
        {
            public float Ascent, Descent, Top, Bottom, Leading;
        }
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4, UnderlineText = 8, StrikeThruText = 16, FakeBoldText = 32, LinearText = 64, SubpixelText = 128, DevKernText = 256 }

    public enum Format { Unknown = 0, Translucent = -3, Transparent = -2, Opaque = -1, Rgba8888 = 1, Rgb565 = 4 }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        internal SKTypeface Sk;

        Typeface(SKTypeface sk, TypefaceStyle style) { Sk = sk; Style = style; }

        public TypefaceStyle Style { get; }
        public bool IsBold => Style.HasFlag(TypefaceStyle.Bold);
        public bool IsItalic => Style.HasFlag(TypefaceStyle.Italic);

        public static Typeface Default { get; } = new Typeface(SKTypeface.Default, TypefaceStyle.Normal);
        public static Typeface DefaultBold { get; } = Create((string)null, TypefaceStyle.Bold);
        public static Typeface SansSerif { get; } = Create("sans-serif", TypefaceStyle.Normal);
        public static Typeface Serif { get; } = Create("serif", TypefaceStyle.Normal);
        public static Typeface Monospace { get; } = Create("monospace", TypefaceStyle.Normal);

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            var weight = style.HasFlag(TypefaceStyle.Bold) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal;
            var slant = style.HasFlag(TypefaceStyle.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            return new Typeface(SKTypeface.FromFamilyName(familyName, weight, SKFontStyleWidth.Normal, slant) ?? SKTypeface.Default, style);
        }

        /// <summary>
        /// Reuses the family's Skia typeface, so the style only sets IsBold and IsItalic and does
        /// not change the glyphs as Android would.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface((family ?? Default).Sk, style);

        /// <summary>
        /// The path is read as a file path and the asset manager is ignored; a missing file gives
        /// Default, where Android throws a RuntimeException.
        /// </summary>
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
            => File.Exists(path) ? new Typeface(SKTypeface.FromFile(path), TypefaceStyle.Normal) : Default;
    }

    public class Xfermode : Java.Lang.Object { }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        public PorterDuff.Mode Mode { get; }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Add, Clear, Darken, Dst, DstAtop, DstIn, DstOut, DstOver, Lighten, Multiply, Overlay, Screen, Src, SrcAtop, SrcIn, SrcOut, SrcOver, Xor }
    }

    public class ColorFilter : Java.Lang.Object
    {
        internal virtual SKColorFilter Sk() => null;
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { Color = color; Mode = mode; }
        public Color Color { get; }
        public PorterDuff.Mode Mode { get; }
        /// <summary>
        /// Only SrcAtop and Clear keep their meaning here and in BlendModeColorFilter; every other
        /// mode is drawn as SrcIn.
        /// </summary>
        internal override SKColorFilter Sk() => SKColorFilter.CreateBlendMode((SKColor)(uint)Color.ToArgb(), Mode == PorterDuff.Mode.SrcAtop ? SKBlendMode.SrcATop : Mode == PorterDuff.Mode.Clear ? SKBlendMode.Clear : SKBlendMode.SrcIn);
    }

    public enum BlendMode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor, Plus, Modulate, Screen, Overlay, Darken, Lighten, Multiply }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(int color, BlendMode mode) { Color = new Color(color); Mode = mode; }
        public Color Color { get; }
        public BlendMode Mode { get; }
        internal override SKColorFilter Sk() => SKColorFilter.CreateBlendMode((SKColor)(uint)Color.ToArgb(), Mode == BlendMode.SrcAtop ? SKBlendMode.SrcATop : Mode == BlendMode.Clear ? SKBlendMode.Clear : SKBlendMode.SrcIn);
    }

    public class Shader : Java.Lang.Object
    {
        internal virtual SKShader Sk() => null;

        public enum TileMode { Clamp, Mirror, Repeat }
    }

    public class LinearGradient : Shader
    {
        readonly float _x0, _y0, _x1, _y1;
        readonly int[] _colors;
        readonly float[] _positions;
        readonly TileMode _tile;

        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            _x0 = x0; _y0 = y0; _x1 = x1; _y1 = y1; _colors = colors; _positions = positions; _tile = tile;
        }

        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile)
            : this(x0, y0, x1, y1, new int[] { color0, color1 }, null, tile) { }

        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile)
            : this(x0, y0, x1, y1, new[] { color0, color1 }, null, tile) { }

        internal override SKShader Sk() => SKShader.CreateLinearGradient(new SKPoint(_x0, _y0), new SKPoint(_x1, _y1),
            _colors.Select(c => (SKColor)(uint)c).ToArray(), _positions, _tile == TileMode.Clamp ? SKShaderTileMode.Clamp : _tile == TileMode.Mirror ? SKShaderTileMode.Mirror : SKShaderTileMode.Repeat);
    }
}
