/*
 * Draws a rounded-rectangle outline in the frame's border colour over the standard Android frame
 * rendering, using the element's corner radius converted to pixels.
 */
using Android.Content;
using Android.Graphics;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;
using Microsoft.Maui.Platform;

namespace JalneTia;

public class BorderedFrameRenderer : FrameRenderer
{
    public BorderedFrameRenderer(Context context) : base(context)
    {
    }

    #region Overrides

    public override void Draw(Canvas canvas)
    {
        base.Draw(canvas);

        // No outline is drawn without an element, or when the border colour is missing or fully
        // transparent (alpha 0).
        if (Element == null || Element.BorderColor == null || Element.BorderColor.Alpha <= 0)
            return;

        using Paint borderPaint = new Paint() { AntiAlias = true };
        using Path path = new Path();
        Path.Direction direction = Path.Direction.Cw;
        Paint.Style style = Paint.Style.Stroke;
        using RectF roundRect = new RectF(0,
                                          0,
                                          canvas.Width,
                                          canvas.Height);
        // CornerRadius is in device-independent units and ToPixels scales it by display density,
        // so 8 at density 2.5 gives 20 px.
        float cornerRadius = Android.App.Application.Context.ToPixels(Element.CornerRadius);
        path.AddRoundRect(roundRect,
                          cornerRadius,
                          cornerRadius,
                          direction);
        borderPaint.SetStyle(style);
        borderPaint.Color = Element.BorderColor.ToAndroid();
        // The stroke is a fixed 4 px centred on a path that runs along the canvas edge, so roughly
        // half of it falls outside the canvas.
        borderPaint.StrokeWidth = 4f;
        canvas.DrawPath(path,
                        borderPaint);
    }

    #endregion
}
