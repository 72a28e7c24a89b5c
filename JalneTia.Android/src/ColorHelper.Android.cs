/*
 * Exposes the shared StyleHelper palette as Android.Graphics.Color values and adds color math and
 * conversion helpers for Android drawing code. Every named property converts its StyleHelper value
 * with ToAndroid on each read, so nothing is cached. The blend helpers build on the float Lerp:
 * Darken and Lighten blend toward opaque black or white. GetBrightness and TextColorContrast
 * measure a color. FromHexString/ToHexString and FromColorAsInt/ToColorAsInt each form a
 * round-trip pair for storing a color as text or as an int.
 */
using Android.Graphics;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace JalneTia;

public static class ColorHelper
{
        /// <summary>
        /// Expression-bodied, so each read calls ToAndroid again. The names mirror StyleHelper
        /// entries, except ErrorTextColor and the last four color properties, which do not come
        /// from a same-named StyleHelper value.
        /// </summary>
        public static Color Blueprint => StyleHelper.Blueprint.ToAndroid();
        public static Color BlueprintDark => StyleHelper.BlueprintDark.ToAndroid();
        public static Color BlueprintLight => StyleHelper.BlueprintLight.ToAndroid();
        public static Color BlueprintTint => StyleHelper.BlueprintTint.ToAndroid();
        public static Color Laser => StyleHelper.Laser.ToAndroid();
        public static Color LaserDark => StyleHelper.LaserDark.ToAndroid();
        public static Color LaserLight => StyleHelper.LaserLight.ToAndroid();
        public static Color LaserTint => StyleHelper.LaserTint.ToAndroid();
        public static Color ScrewDriver => StyleHelper.ScrewDriver.ToAndroid();
        public static Color ScrewDriverDark => StyleHelper.ScrewDriverDark.ToAndroid();
        public static Color ScrewDriverLight => StyleHelper.ScrewDriverLight.ToAndroid();
        public static Color LunchBox => StyleHelper.LunchBox.ToAndroid();
        public static Color LunchBoxDark => StyleHelper.LunchBoxDark.ToAndroid();
        public static Color Lawn => StyleHelper.Lawn.ToAndroid();
        public static Color IcePack => StyleHelper.IcePack.ToAndroid();
        public static Color RubberGlove => StyleHelper.RubberGlove.ToAndroid();
        public static Color Soap => StyleHelper.Soap.ToAndroid();
        public static Color Jeans => StyleHelper.Jeans.ToAndroid();
        public static Color Spark => StyleHelper.Spark.ToAndroid();
        public static Color Zinc => StyleHelper.Zinc.ToAndroid();
        public static Color DuctTape => StyleHelper.DuctTape.ToAndroid();
        public static Color Paper => StyleHelper.Paper.ToAndroid();
        public static Color Aluminium => StyleHelper.Aluminium.ToAndroid();
        public static Color Concrete => StyleHelper.Concrete.ToAndroid();
        public static Color Slate => StyleHelper.Slate.ToAndroid();
        public static Color Coal => StyleHelper.Coal.ToAndroid();
        public static Color White => StyleHelper.White.ToAndroid();
        public static Color InfoBlue => StyleHelper.InfoBlue.ToAndroid();
        public static Color InfoBlueTint => StyleHelper.InfoBlueTint.ToAndroid();
        public static Color WarningYellow => StyleHelper.WarningYellow.ToAndroid();
        public static Color WarningYellowTint => StyleHelper.WarningYellowTint.ToAndroid();

        public static Color InfoCloseButton => StyleHelper.InfoCloseButton.ToAndroid();

        public static Color LightTextColor => StyleHelper.LightTextColor.ToAndroid();

        public static Color LightBottomLineColor => StyleHelper.LightBottomLineColor.ToAndroid();

        public static Color LightPlaceHolderTextColor => StyleHelper.LightPlaceHolderTextColor.ToAndroid();

        public static Color TextColor => StyleHelper.TextColor.ToAndroid();

        public static Color TextColorOnDark => StyleHelper.TextColorOnDark.ToAndroid();

        public static Color DetailTextColor => StyleHelper.DetailTextColor.ToAndroid();

        public static Color CountTextColor => StyleHelper.CountTextColor.ToAndroid();

        public static Color PlaceholderTextColor => StyleHelper.PlaceholderTextColor.ToAndroid();

        public static Color DisabledTextColor => StyleHelper.DisabledTextColor.ToAndroid();

        /// <summary>
        /// Reuses the Laser palette entry, so it always equals Laser.
        /// </summary>
        public static Color ErrorTextColor => StyleHelper.Laser.ToAndroid();

        public static Color ValidationFrameColor => StyleHelper.ValidationFrameColor.ToAndroid();

        public static Color ValidationTextColor => StyleHelper.ValidationTextColor.ToAndroid();

        public static Color EditTextDisabledTextColor => StyleHelper.EditTextDisabledTextColor.ToAndroid();

        public static Color EditTextDisabledLineColor => StyleHelper.EditTextDisabledLineColor.ToAndroid();

        public static Color PasswordProgressBarWeakColor => StyleHelper.PasswordProgressBarWeakColor.ToAndroid();

        public static Color PasswordProgressBarStrongColor => StyleHelper.PasswordProgressBarStrongColor.ToAndroid();

        public static Color PasswordProgressBackgroundColor => StyleHelper.PasswordProgressBackgroundColor.ToAndroid();

        public static Color NavigationBackgroundColor => StyleHelper.NavigationBackgroundColor.ToAndroid();

        public static Color TableViewBackgroundColor => StyleHelper.TableViewBackgroundColor.ToAndroid();

        public static Color Transparent => Color.Transparent;

        /// <summary>
        /// Parsed from a literal on every read. An eight-digit literal carries alpha in its first
        /// two digits.
        /// </summary>
        public static Color Highlight => FromHexString("#E5F5F9");

    public static Color PopoverWindowBackground => FromHexString("#20000000");

    public static Color TickAccessory => FromHexString("#007AFF");

    /// <summary>
    /// Start plus the fraction amount of the gap. For start 200, end 0 and amount 0.25, the gap is
    /// -200, scaled to -50, giving 150. Amount 0 returns start and 1 returns end.
    /// </summary>
    public static float Lerp(float start, float end, float amount)
        {
            var difference = end - start;
            var adjusted = difference * amount;
            return start + adjusted;
        }

        public static Color Lerp(Color color, Color to, float amount)
        {
            // Start colors
            var sr = color.R;
            var sg = color.G;
            var sb = color.B;
            var sa = color.A;

            // End colors
            var er = to.R;
            var eg = to.G;
            var eb = to.B;
            var ea = to.A;

            // Original default
            var a = (byte) 255;
            // The cast to byte drops the fraction, so 127.5 becomes 127. An amount between 0 and 1
            // keeps each channel inside 0 to 255.
            var r = (byte) Lerp(sr, er, amount);
            var g = (byte) Lerp(sg, eg, amount);
            var b = (byte) Lerp(sb, eb, amount);

            return Color.Argb(a, r, g, b);
        }

        /// <summary>
        /// Blends toward opaque black: amount 0.2 on a channel of 100 gives 80.
        /// </summary>
        public static Color Darken(this Color color, float amount) =>
            Lerp(color, Color.Argb(255, 0, 0, 0), amount);

        /// <summary>
        /// Blends toward opaque white: amount 0.5 on a channel of 100 gives 177.5, cut to 177.
        /// </summary>
        public static Color Lighten(this Color color, float amount) =>
            Lerp(color, Color.Argb(255, 255, 255, 255), amount);

        /// <summary>
        /// HSL lightness: the mean of the largest and smallest channel scaled to 0..1. Pure red
        /// (255,0,0) gives (1 + 0) / 2 = 0.5. Alpha is ignored.
        /// </summary>
        public static float GetBrightness(this Color color)
        {
            var r = color.R / 255f;
            var g = color.G / 255f;
            var b = color.B / 255f;

            var max = r;
            var min = r;

            if (g > max)
                max = g;
            if (b > max)
                max = b;
            if (g < min)
                min = g;
            if (b < min)
                min = b;

            return (max + min) / 2.0f;
        }

        /// <summary>
        /// Accepts RRGGBB with alpha 255, or AARRGGBB, with or without '#'. For "#80FF8000" the
        /// length is 8, so alpha comes from "80" and the color digits start at index 2. A string
        /// shorter than six digits makes Substring throw.
        /// </summary>
        public static Color FromHexString(string hexString)
        {
            hexString = hexString.Replace("#", "");
            //ARGB
            byte a = 255;
            byte r = 255;
            byte g = 255;
            byte b = 255;
            var index = 0;
            if (hexString.Length == 8)
            {
                a = byte.Parse(hexString.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                index = 2;
            }

            r = byte.Parse(hexString.Substring(index, 2), System.Globalization.NumberStyles.HexNumber);
            g = byte.Parse(hexString.Substring(index + 2, 2), System.Globalization.NumberStyles.HexNumber);
            b = byte.Parse(hexString.Substring(index + 4, 2), System.Globalization.NumberStyles.HexNumber);
            return Color.Argb(a, r, g, b);
        }

        /// <summary>
        /// Always writes alpha, so the eight-digit result parses back through FromHexString.
        /// </summary>
        public static string ToHexString(Color color)
        {
            return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
        }

        /// <summary>
        /// Null means no color and maps to Transparent. Otherwise the int's bytes, in
        /// BitConverter's machine byte order, are read as A, R, G, B. This undoes ToColorAsInt.
        /// </summary>
        public static Color FromColorAsInt(int? colorAsInt)
        {
            if (colorAsInt == null)
                return Color.Transparent;
            else
            {
                byte[] colors = BitConverter.GetBytes(colorAsInt.Value);
                return Color.Argb(colors[0], colors[1], colors[2], colors[3]);
            }
        }

        /// <summary>
        /// Same byte layout as FromColorAsInt, reordered for the SKColor constructor, which takes
        /// red, green, blue, then alpha.
        /// </summary>
        public static SkiaSharp.SKColor FromColorAsIntToSKColor(int? colorAsInt)
        {
            if (colorAsInt == null)
                return SkiaSharp.SKColors.Transparent;
            else
            {
                byte[] colors = BitConverter.GetBytes(colorAsInt.Value);
                return new SkiaSharp.SKColor(colors[1], colors[2], colors[3], colors[0]);
            }
        }

        /// <summary>
        /// Packs the channels as the byte sequence A, R, G, B and reads it as one int in machine
        /// byte order.
        /// </summary>
        public static int ToColorAsInt(this Color color)
        {
            var colors = new[] {
                (byte) color.A,
                (byte) color.R,
                (byte) color.G,
                (byte) color.B
            };
            return BitConverter.ToInt32(colors, 0);
        }

        /// <summary>
        /// Chooses black or white text from the background's luminance. Each channel is linearized,
        /// weighted 0.2126, 0.7152 and 0.0722, and the sum is compared with 0.179. White gives luma
        /// 1 and black text; black gives 0 and white text.
        /// </summary>
        public static Color TextColorContrast(Color backgroundColor)
        {

            var r = backgroundColor.R;
            var g = backgroundColor.G;
            var b = backgroundColor.B;
            var luma = 0.2126f * GetColorPartLuma(r) + 0.7152f * GetColorPartLuma(g) + 0.0722f * GetColorPartLuma(b);
            return luma > 0.179f ? Color.Black : Color.White;
        }

        /// <summary>
        /// Linearizes an sRGB channel. At or below 0.03928 it uses p / 12.92; above that it uses
        /// the 2.4 power curve. 255 maps to 1 and 0 to 0.
        /// </summary>
        private static float GetColorPartLuma(byte colorPart)
        {
            float p = (float)colorPart / 255f;
            if (p <= 0.03928f)
            {
                return p / 12.92f;
            }
            return (float)Math.Pow((p + 0.055f) / 1.055f, 2.4000000953674316);
        }
}
