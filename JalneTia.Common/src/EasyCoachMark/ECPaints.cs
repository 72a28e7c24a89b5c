/*
 * Groups the SkiaSharp paints a coach mark uses for its separator, cross, fill, body text, title
 * and background. CreateDefault returns a new set each call, with new SKPaint objects. Stroke
 * widths and text sizes are multiplied by the given scale, so callers pass the same factor the
 * canvas uses. Changing one returned set does not affect another.
 */
using SkiaSharp;

namespace EasyCoachMark
{
    public class ECPaints
    {
        public SKPaint SeparatorPaint { get; set; }

        public SKPaint CrossPaint { get; set; }

        public SKPaint FillPaint { get; set; }

        public SKPaint TextPaint { get; set; }

        public SKPaint TitlePaint { get; set; }

        public SKPaint BackgroundPaint { get; set; }

        public static ECPaints CreateDefault(float scale)
        {
            var paints = new ECPaints();
            // A thin stroke for the vertical separator line, 1 unit wide times scale.
            paints.SeparatorPaint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColor.Parse("#37A274"),
                StrokeWidth = 1f * scale
            };

            // Stroke width 2.5 times scale, used for the two diagonals of the close cross.
            paints.CrossPaint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColor.Parse("#FFFFFF"),
                StrokeWidth = 2.5f * scale,
            };

            paints.FillPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = SKColor.Parse("#46BE8A")

            };

            // Titles are 17 times scale and body text 14 times scale, both white with
            // antialiasing.
            paints.TitlePaint = new SKPaint()
            {
                IsAntialias = true,
                Color = SKColors.White,
                TextSize = 17f * scale,
                Typeface = SKTypeface.FromFamilyName("Roboto", SKTypefaceStyle.Normal)
            };

            paints.TextPaint = new SKPaint()
            {
                IsAntialias = true,
                Color = SKColors.White,
                TextSize = 14f * scale,
                Typeface = SKTypeface.FromFamilyName("Roboto", SKTypefaceStyle.Normal)
            };

            // Fully transparent. Tooltips draw this across the whole frame before the other
            // shapes.
            paints.BackgroundPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.Transparent
            };

            return paints;
        }
    }
}
