/*
 * Renders avatar images with SkiaSharp and returns them as encoded image bytes. Generated avatars
 * are a filled circle with centred white text sized by DrawText. Connection avatars shrink that
 * circle and cut a transparent badge into the lower-right corner that holds a recoloured embedded
 * icon. CreateSelection and CreateBorder instead decode an existing image and stroke rings onto it
 * at fixed coordinates.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JalneTia
{
    public class AvatarHelper
    {
        /// <summary>
        /// Converts the fixed list of eleven StyleHelper colours, in order, to integer colours
        /// through SkiaSharp colours; each call builds a new list.
        /// </summary>
        public static List<ColorEntity> GetAllSelectableAvatarColor()
        {
            var defineColorForStaffMember = new List<Microsoft.Maui.Graphics.Color>
            {
                StyleHelper.LunchBox,
                StyleHelper.IcePack,
                StyleHelper.ScrewDriver,
                StyleHelper.Spark,
                StyleHelper.Jeans,
                StyleHelper.Blueprint,
                StyleHelper.Laser,
                StyleHelper.Soap,
                StyleHelper.Lawn,
                StyleHelper.RubberGlove,
                StyleHelper.Teal
            };

            var result = new List<ColorEntity>();
            foreach (var item in defineColorForStaffMember)
            {
                result.Add(new ColorEntity { ColorAsInt = StyleHelper.FromSKColorToColorInt(item.ToSKColor()) });
            }

            return result;
        }

        /// <summary>
        /// Centre (50, 50) and radii 47 and 40 are fixed, so the rings line up only on a 100 by 100
        /// image. With a 6 px stroke the black ring covers radius 44 to 50 and the white one 37 to
        /// 43.
        /// </summary>
        public static byte[] CreateSelection(byte[] buffer)
        {
            var bitmap = SKBitmap.Decode(buffer);
            var canvas = new SKCanvas(bitmap);
            var paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Black,
                StrokeWidth = 6
            };
            //A black line
            canvas.DrawCircle(50, 50, 47, paint);
            paint.Color = SKColors.White;

            //A white line
            canvas.DrawCircle(50, 50, 40, paint);

            canvas.Save();
            return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// With the default width 4 the ring spans radius 46 to 50 around (50, 50), reaching the
        /// edge of a 100 px image; wider strokes are clipped there.
        /// </summary>
        public static byte[] CreateBorder(byte[] buffer, int width = 4)
        {
            var bitmap = SKBitmap.Decode(buffer);
            var canvas = new SKCanvas(bitmap);
            var paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = SKColors.LightGray,
                StrokeWidth = width
            };
            // Draw avatar border for default avatar
            canvas.DrawCircle(50, 50, 48, paint);
            canvas.Save();
            return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// The fresh bitmap is cleared to transparent, so the corners outside the full-size oval
        /// stay transparent.
        /// </summary>
        public static byte[] CreateAvatar(string text, int width, int height, SKColor background)
        {
            var bitmap = new SKBitmap(width, height, false);
            var canvas = new SKCanvas(bitmap);
            canvas.Clear();
            DrawInnerOval(bitmap, canvas, background);
            DrawText(width, height, canvas, text);
            canvas.Save();
            return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// Fraction of the output width and height taken by the main circle in connection avatars.
        /// </summary>
        private const float MainCircleSizePercentage = 0.89f;

        public static byte[] CreateAvatarForConnection(string text, int width, int height, SKColor background, StaffMemberType type)
        {
            var resultBitmap = new SKBitmap(width, height, false);
            var canvas = new SKCanvas(resultBitmap);
            canvas.Clear();

            // Pending connections always use Zinc, overriding the passed background; the badge
            // icon below is tinted with the same colour.
            if (type == StaffMemberType.PendingConnection)
            {
                background = StyleHelper.Zinc.ToSKColor();
            }

            // Example: a 200 by 200 image gets a 178 by 178 circle anchored top-left, and the text
            // is centred in that box rather than in the whole image.
            int mainBitmapWidth = (int)(width * MainCircleSizePercentage);
            int mainBitmapHeight = (int)(height * MainCircleSizePercentage);
            var mainRectangle = new SKRect(0, 0, mainBitmapWidth, mainBitmapHeight);
            canvas.DrawOval(mainRectangle, new SKPaint { Color = background });
            DrawText(mainBitmapWidth, mainBitmapHeight, canvas, text);

            if (type != StaffMemberType.StaffMember)
            {
                // For 200 px the badge spans 112 to 200 on both axes, and the icon is inset 20 for
                // Connection (132 to 180) or 22 otherwise (134 to 178). Both axes start from
                // width.
                float badgeSize = width * 0.56F;
                var badgeRectangle = new SKRect(badgeSize, badgeSize, resultBitmap.Width, resultBitmap.Height);
                var badgeIconMargin = type == StaffMemberType.Connection ? 20 : 22;
                SKRect badgeIconRectangle = new SKRect(badgeSize + badgeIconMargin, badgeSize + badgeIconMargin, resultBitmap.Width - badgeIconMargin, resultBitmap.Height - badgeIconMargin);
                canvas.DrawOval(badgeRectangle, new SKPaint { Color = SKColors.Transparent, BlendMode = SKBlendMode.Clear }); // Draw an "invisible circle" - this gives a nice border effect around the main avatar

                // Recolor connection logo to fit in the badge
                var resourceId = type == StaffMemberType.Connection ? "Connection" : "PendingConnection";
                var path = $"JalneTia.Common.Resources.Images.Connections.{resourceId}.png";
                var assembly = Assembly.GetExecutingAssembly();
                using var stream = assembly.GetManifestResourceStream(path);
                var brandLogoBitmap = SKBitmap.Decode(stream);
                // SrcIn keeps the logo's alpha shape and fills it with the avatar's background
                // colour.
                canvas.DrawBitmap(brandLogoBitmap, badgeIconRectangle, new SKPaint { ColorFilter = SKColorFilter.CreateBlendMode(background, SKBlendMode.SrcIn) });
            }

            canvas.Save();
            return SKImage.FromBitmap(resultBitmap).Encode().ToArray();
        }

        private static void DrawInnerOval(SKBitmap bitmap, SKCanvas canvas, SKColor background)
        {
            var rectangle = new SKRect(0, 0, bitmap.Width, bitmap.Height);
            canvas.DrawOval(rectangle, new SKPaint { Color = background });
        }

        /// <summary>
        /// Each pass rescales TextSize so the text width becomes scale times width, then measures
        /// the glyph bounds; scale drops by 0.1 while the height exceeds 45% of height. Example:
        /// width 100 and text measuring 16 at size 12 gives size 45 and width 60.
        /// </summary>
        private static void DrawText(float width, float height, SKCanvas canvas, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var paint = new SKPaint
            {
                Color = SKColors.White,
                Typeface = SKTypeface.FromFamilyName("Roboto"),
                TextAlign = SKTextAlign.Center
            };

            SKRect rectangle;
            rectangle = new SKRect();

            var scale = .6f;
            var maxHeight = height * 0.45f;
            do
            {
                var measure = paint.MeasureText(text);
                paint.TextSize = (scale * width * paint.TextSize) / measure;
                paint.MeasureText(text, ref rectangle);
                scale -= .1f;
            } while (rectangle.Height > maxHeight && scale >= 0);

            var halfOfParentWidth = width / 2;
            var halfOfParentHeight = height / 2;
            // Bounds are relative to the baseline, so subtracting MidY from the vertical centre
            // puts the glyphs' middle at the centre.
            var y = halfOfParentHeight - rectangle.MidY;
            rectangle.Offset(halfOfParentWidth, y);
            rectangle.Inflate(10, 10);

            canvas.DrawText(text, new SKPoint(halfOfParentWidth, y), paint);
        }

        /// <summary>
        /// Pending connections show the first character of the full name and others show initials;
        /// a null entity gives null.
        /// </summary>
        public static string GetAvatarText(StaffMemberEntity? staffMemberEntity)
        {
            if (staffMemberEntity?.Type == StaffMemberType.PendingConnection)
            {
                return staffMemberEntity.FullName.ExtractFirstCharacter();
            }

            return staffMemberEntity?.FullName?.ExtractInitials();
        }
    }
}
