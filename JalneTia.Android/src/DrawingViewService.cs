/*
 * Draws a set of lines into a PNG of the requested size. One bounding box over every point is
 * scaled uniformly to fit inside the padding and centred; each line is then stroked on a SkiaSharp
 * surface over the background colour, and the encoded bytes are returned as a stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommunityToolkit.Maui.Core;
using JalneTia.Common.Presentation.DrawingView;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using SkiaSharp;

namespace JalneTia
{
    /// <summary>
    /// Renders drawn lines into a PNG of the recommended size: the strokes are scaled (keeping
    /// their proportions) to fit inside the padding and centred on the background colour.
    /// </summary>
    public class DrawingViewService : IDrawingViewService
    {
        public Stream GetImageStream(IList<IDrawingLine> lines, Size recommendedImageSize, Color backgroundColor, Thickness? padding = null)
        {
            // Casting truncates fractional sizes, so 99.9 becomes 99 pixels.
            var width = (int)recommendedImageSize.Width;
            var height = (int)recommendedImageSize.Height;
            var inset = padding ?? new Thickness(0);
            // Points from all lines are flattened, so every line shares one bounding box and keeps
            // its position relative to the others.
            var points = lines.SelectMany(line => line.Points).ToList();

            using var surface = SKSurface.Create(new SKImageInfo(width, height));
            var canvas = surface.Canvas;
            // A null background gives a transparent image.
            canvas.Clear(ToSKColor(backgroundColor ?? Colors.Transparent));

            // With no points, the result is just the cleared background.
            if (points.Count > 0)
            {
                var minX = points.Min(p => p.X);
                var minY = points.Min(p => p.Y);
                // The floor of 1 stops a division by zero when every point lies on a single
                // vertical or horizontal line, or there is only one point.
                var drawingWidth = System.Math.Max(points.Max(p => p.X) - minX, 1);
                var drawingHeight = System.Math.Max(points.Max(p => p.Y) - minY, 1);
                var areaWidth = width - inset.HorizontalThickness;
                var areaHeight = height - inset.VerticalThickness;
                // The smaller ratio wins so both sides fit: an area of 200×100 and a drawing of
                // 50×50 give ratios 4 and 2, so the scale is 2 and the drawing becomes 100×100.
                var scale = (float)System.Math.Min(areaWidth / drawingWidth, areaHeight / drawingHeight);
                // This centres the leftover space: continuing the example with a zero inset,
                // offsetX = 0 + (200 − 100) / 2 = 50 and offsetY = 0. Stroke width is not scaled.
                var offsetX = (float)(inset.Left + (areaWidth - drawingWidth * scale) / 2);
                var offsetY = (float)(inset.Top + (areaHeight - drawingHeight * scale) / 2);

                // Lines with no points are skipped, since Points[0] below would throw.
                foreach (var line in lines.Where(line => line.Points.Count > 0))
                {
                    using var paint = new SKPaint
                    {
                        Color = ToSKColor(line.LineColor ?? Colors.Black),
                        StrokeWidth = line.LineWidth,
                        Style = SKPaintStyle.Stroke,
                        StrokeCap = SKStrokeCap.Round,
                        StrokeJoin = SKStrokeJoin.Round,
                        IsAntialias = true,
                    };
                    using var path = new SKPath();
                    var first = line.Points[0];
                    // Each point is moved to the box origin, scaled, then shifted by the centring
                    // offset.
                    path.MoveTo(offsetX + (first.X - minX) * scale, offsetY + (first.Y - minY) * scale);
                    foreach (var point in line.Points.Skip(1))
                        path.LineTo(offsetX + (point.X - minX) * scale, offsetY + (point.Y - minY) * scale);
                    canvas.DrawPath(path, paint);
                }
            }

            using var image = surface.Snapshot();
            using var data = image.Encode(SKEncodedImageFormat.Png, 100);
            // The bytes are copied into a new MemoryStream at position 0, so the stream outlives
            // the disposed image and data.
            return new MemoryStream(data.ToArray());
        }

        private static SKColor ToSKColor(Color color)
        {
            // Channels are read as bytes, from 0 to 255, as SKColor expects.
            color.ToRgba(out byte r, out byte g, out byte b, out byte a);
            return new SKColor(r, g, b, a);
        }
    }
}
