/*
 * Extension helpers for drawing on an Android canvas: laying out text in a rectangle, setting
 * gradient shaders, handing out cached paints, scaling and tinting bitmaps, and converting
 * density-independent units to pixels. The three paint caches are static lists shared by every
 * caller; they are searched linearly and only ever appended to. A cached paint goes to more than
 * one caller, so each Create method clears its shadow and shader before returning it.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using SkiaSharp;

namespace JalneTia;

using SizeF = System.Drawing.SizeF;

public static class GraphicsHelper
{
    private static List<Paint> _fillPaintCache = new List<Paint>();
    private static List<Paint> _strokePaintCache = new List<Paint>();
    private static List<TextPaint> _textPaintCache = new List<TextPaint>();
    
    /// <summary>
    /// Wraps the text to the rectangle's width with a StaticLayout, and with truncate set cuts it
    /// to one line ending in an ellipsis. The layout draws from the origin, so the canvas is saved,
    /// clipped and moved to the rectangle's top-left first, then restored so the clip and offset
    /// don't affect later drawing. Null or empty text draws nothing.
    /// </summary>
    public static void DrawText(this Canvas canvas, string text, RectF rectF, Android.Text.Layout.Alignment alignment, TextPaint paint, bool truncate = false)
    {
        if (string.IsNullOrEmpty(text)) return;

        var width = (int)rectF.Width();
        var builder = StaticLayout.Builder.Obtain(text, 0, text.Length, paint, width)
            .SetIncludePad(false)
            .SetAlignment(alignment)
            .SetLineSpacing(0.0f, 1.0f);

        if (truncate)
        {
            builder.SetEllipsize(TextUtils.TruncateAt.End)
                .SetEllipsizedWidth(width)
                .SetMaxLines(1);
        }

        var staticLayout = builder.Build();
        canvas.Save();

        canvas.ClipRect(rectF);
        canvas.Translate(rectF.Left, rectF.Top);
        staticLayout.Draw(canvas);

        canvas.Restore();
    }


    /// <summary>
    /// Clamp tile mode repeats the end colours beyond the gradient's span from 0 to height.
    /// </summary>
    public static void SetVerticalLinearGradientShader(this Paint paint, float height, Color startColor, Color endColor)
    {
        paint.SetShader(new LinearGradient(0, 0, 0, height, startColor, endColor, Shader.TileMode.Clamp));
    }


    public static void SetHorizontalLinearGradientShader(this Paint paint, float width, Color startColor, Color endColor)
    {
        paint.SetShader(new LinearGradient(0, 0, width, 0, startColor, endColor, Shader.TileMode.Clamp));
    }


    public static Paint CreateFillPaint(Color color)
    {
        var fillPaint = _fillPaintCache.FirstOrDefault(p => p.Color == color);

        if (fillPaint == null)
        {
            fillPaint = new Paint(PaintFlags.AntiAlias) { AntiAlias = true };
            fillPaint.SetStyle(Paint.Style.Fill);
            fillPaint.Color = color;
            _fillPaintCache.Add(fillPaint);
        }

        // An earlier caller may have set a shader or shadow on this shared paint, so both are
        // reset on every call.
        fillPaint.ClearShadowLayer();
        fillPaint.SetShader(null);

        return fillPaint;
    }
        

    public static Paint CreateStrokePaint(Color color, int strokeWidth)
    {
        // Stroke paints are matched on colour and width together, so one colour at widths 1 and 2
        // gives two cached paints.
        var strokePaint = _strokePaintCache.FirstOrDefault(p => p.Color == color && p.StrokeWidth == strokeWidth);

        if (strokePaint == null)
        {
            strokePaint = new Paint(PaintFlags.AntiAlias) { AntiAlias = true };
            strokePaint.SetStyle(Paint.Style.Stroke);
            strokePaint.Color = color;
            strokePaint.StrokeWidth = strokeWidth;
            _strokePaintCache.Add(strokePaint);
        }

        strokePaint.ClearShadowLayer();
        strokePaint.SetShader(null);

        return strokePaint;
    }


    /// <summary>
    /// Cache key is colour, text size and alignment, so a cached paint always matches the
    /// requested centerText.
    /// </summary>
    public static TextPaint CreateTextPaint(Color color, int textSize, bool centerText = false)
    {
        var textPaint = _textPaintCache.FirstOrDefault(p => p.Color == color && p.TextSize == textSize
            && Equals(p.TextAlign, centerText ? Paint.Align.Center : Paint.Align.Left));

        if (textPaint == null)
        {
            textPaint = new TextPaint(PaintFlags.AntiAlias);
            textPaint.SetStyle(Paint.Style.Fill);
            textPaint.Color = color;
            textPaint.TextSize = textSize;

            if (centerText)
            {
                textPaint.TextAlign = Paint.Align.Center;
            }

            _textPaintCache.Add(textPaint);
        }

        textPaint.ClearShadowLayer();
        textPaint.SetShader(null);

        return textPaint;
    }


    /// <summary>
    /// The new size is truncated to whole pixels, and bilinear filtering is on.
    /// </summary>
    public static Bitmap ScaleBitmap(this Bitmap bitmap, SizeF newSize)
    {
        return Bitmap.CreateScaledBitmap(bitmap, (int)newSize.Width, (int)newSize.Height, true);
    }


    public static int ConvertDipsToPixel(this float number)
    {
        // Adding 0.5 before the cast rounds positive values to the nearest pixel: 3 dips at
        // density 1.5 give 4.5 + 0.5 = 5.0, so 5.
        return (int)((number * Android.Content.Res.Resources.System.DisplayMetrics.Density) + 0.5);
    }

        
    public static int ConvertDipsToPixel(this int number)
    {
        return ConvertDipsToPixel((float)number);
    }
        

    public static float ConvertDipsToPixel(this int pixel, Android.Content.Context context)
    {
        // The result is not rounded. If the context has no resources or display metrics, the
        // nullable product is null and 0 is returned.
        return pixel * context.Resources?.DisplayMetrics?.Density ?? 0F;
    }

    public static Bitmap TintImage(this Bitmap bitmap, Color color)
    {
        var paint = new Paint();
        // SrcIn paints the tint colour wherever the source image has coverage and keeps each
        // pixel's alpha, so the result is a single-colour silhouette on a new ARGB bitmap.
        paint.SetColorFilter(new PorterDuffColorFilter(color, PorterDuff.Mode.SrcIn));
            
        var mutableBitmap = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
        var canvas = new Canvas(mutableBitmap);
            
        canvas.DrawBitmap(bitmap, 0F, 0F, paint);

        return mutableBitmap;
    }
}
