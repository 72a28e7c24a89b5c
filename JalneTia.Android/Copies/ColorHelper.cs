/*
 * Supplies the app's palette as Android colors, plus small color utilities. Most palette
 * properties parse a StyleHelper hex string through FromHexString on each read, so nothing is
 * cached. The rest blend colors by linear interpolation, compute lightness and a contrasting text
 * color, and convert to and from a packed int whose byte layout is shared by ToColorAsInt and the
 * two FromColorAsInt methods.
 */
using System;
using System.Text;
using Android.Graphics;
using SkiaSharp;

namespace JalneTia
{
	public static class ColorHelper
	{
		/// <summary>
		/// Each of these getters parses again on every access; a string with fewer than six hex
		/// digits after the '#' is stripped, or one with digits that are not hex, makes
		/// FromHexString throw.
		/// </summary>
		public static Android.Graphics.Color Blueprint
		{
			get { return FromHexString(StyleHelper.Blueprint); }
		}

		public static Android.Graphics.Color BlueprintDark
		{
			get { return FromHexString(StyleHelper.BlueprintDark); }
		}

		public static Android.Graphics.Color BlueprintLight
		{
			get { return FromHexString(StyleHelper.BlueprintLight); }
		}

		public static Android.Graphics.Color BlueprintTint
		{
			get { return FromHexString(StyleHelper.BlueprintTint); }
		}

		public static Android.Graphics.Color Laser
		{
			get { return FromHexString(StyleHelper.Laser); }
		}

		public static Android.Graphics.Color LaserDark
		{
			get { return FromHexString(StyleHelper.LaserDark); }
		}

		public static Android.Graphics.Color LaserLight
		{
			get { return FromHexString(StyleHelper.LaserLight); }
		}

		public static Android.Graphics.Color LaserTint
		{
			get { return FromHexString(StyleHelper.LaserTint); }
		}

		public static Android.Graphics.Color ScrewDriver
		{
			get { return FromHexString(StyleHelper.ScrewDriver); }
		}

		public static Android.Graphics.Color ScrewDriverDark
		{
			get { return FromHexString(StyleHelper.ScrewDriverDark); }
		}

		public static Android.Graphics.Color LunchBox
		{
			get { return FromHexString(StyleHelper.LunchBox); }
		}

		public static Android.Graphics.Color LunchBoxDark
		{
			get { return FromHexString(StyleHelper.LunchBoxDark); }
		}

		public static Android.Graphics.Color Lawn
		{
			get { return FromHexString(StyleHelper.Lawn); }
		}

		public static Android.Graphics.Color IcePack
		{
			get { return FromHexString(StyleHelper.IcePack); }
		}

		public static Android.Graphics.Color RubberGlove
		{
			get { return FromHexString(StyleHelper.RubberGlove); }
		}

		public static Android.Graphics.Color Soap
		{
			get { return FromHexString(StyleHelper.Soap); }
		}

		public static Android.Graphics.Color Jeans
		{
			get { return FromHexString(StyleHelper.Jeans); }
		}

		public static Android.Graphics.Color Spark
		{
			get { return FromHexString(StyleHelper.Spark); }
		}

		public static Android.Graphics.Color Zinc
		{
			get { return FromHexString(StyleHelper.Zinc); }
		}

		public static Android.Graphics.Color DuctTape
		{
			get { return FromHexString(StyleHelper.DuctTape); }
		}

		public static Android.Graphics.Color Paper
		{
			get { return FromHexString(StyleHelper.Paper); }
		}

		public static Android.Graphics.Color Aluminium
		{
			get { return FromHexString(StyleHelper.Aluminium); }
		}

		public static Android.Graphics.Color Concrete
		{
			get { return FromHexString(StyleHelper.Concrete); }
		}

		public static Android.Graphics.Color Coal
		{
			get { return FromHexString(StyleHelper.Coal); }
		}

		public static Android.Graphics.Color White
		{
			get { return FromHexString(StyleHelper.White); }
		}

		public static Android.Graphics.Color InfoBlue
		{
			get { return FromHexString(StyleHelper.InfoBlue); }
		}

		public static Android.Graphics.Color InfoBlueTint
		{
			get { return FromHexString(StyleHelper.InfoBlueTint); }
		}

		public static Android.Graphics.Color LightTextColor
		{
			get { return FromHexString(StyleHelper.LightTextColor); }
		}

		public static Android.Graphics.Color LightBottomLineColor
		{
			get { return FromHexString(StyleHelper.LightBottomLineColor); }
		}

		public static Android.Graphics.Color LightPlaceHolderTextColor
		{
			get { return FromHexString(StyleHelper.LightPlaceHolderTextColor); }
		}

		public static Android.Graphics.Color TextColor
		{
			get { return FromHexString(StyleHelper.TextColor); }
		}

		public static Android.Graphics.Color TextColorOnDark
		{
			get { return FromHexString(StyleHelper.TextColorOnDark); }
		}

		public static Android.Graphics.Color DetailTextColor
		{
			get { return FromHexString(StyleHelper.DetailTextColor); }
		}

		public static Android.Graphics.Color CountTextColor
		{
			get { return FromHexString(StyleHelper.CountTextColor); }
		}

		public static Android.Graphics.Color PlaceholderTextColor
		{
			get { return FromHexString(StyleHelper.PlaceholderTextColor); }
		}

		public static Android.Graphics.Color DisabledTextColor
		{
			get { return FromHexString(StyleHelper.DisabledTextColor); }
		}

		public static Android.Graphics.Color ValidationFrameColor
		{
			get { return FromHexString(StyleHelper.ValidationFrameColor); }
		}

		public static Android.Graphics.Color ValidationTextColor
		{
			get { return FromHexString(StyleHelper.ValidationTextColor); }
		}

		public static Android.Graphics.Color EditTextDisabledTextColor
		{
			get { return FromHexString(StyleHelper.EditTextDisabledTextColor); }
		}

		public static Android.Graphics.Color EditTextDisabledLineColor
		{
			get { return FromHexString(StyleHelper.EditTextDisabledLineColor); }
		}

		public static Android.Graphics.Color PasswordProgressBarWeakColor
		{
			get { return FromHexString(StyleHelper.PasswordProgressBarWeakColor); }
		}

		public static Android.Graphics.Color PasswordProgressBarStrongColor
		{
			get { return FromHexString(StyleHelper.PasswordProgressBarStrongColor); }
		}

		public static Android.Graphics.Color PasswordProgressBackgroundColor
		{
			get { return FromHexString(StyleHelper.PasswordProgressBackgroundColor); }
		}

		public static Android.Graphics.Color NavigationBackgroundColor
		{
			get { return FromHexString(StyleHelper.NavigationBackgroundColor); }
		}

		public static Android.Graphics.Color TableViewBackgroundColor
		{
			get { return FromHexString(StyleHelper.TableViewBackgroundColor); }
		}

		public static Android.Graphics.Color Transparent
		{
			get { return Android.Graphics.Color.Transparent; }
		}

		public static Android.Graphics.Color Highlight
		{
			get { return FromHexString("#E5F5F9"); }
		}

		/// <summary>
		/// An eight-digit literal, so FromHexString reads its first pair as alpha; the six-digit
		/// literals next to it come out opaque.
		/// </summary>
		public static Android.Graphics.Color PopoverWindowBackground
		{
			get { return FromHexString("#20000000"); }
		}

		public static Android.Graphics.Color TickAccessory
		{
			get { return FromHexString("#007AFF"); }
		}

		/// <summary>
		/// Unclamped linear interpolation: amount 0 gives start, 1 gives end, and other values
		/// extrapolate. Example: Lerp(10, 20, 0.25) = 10 + 10 * 0.25 = 12.5.
		/// </summary>
		public static float Lerp(float start, float end, float amount)
		{
			var difference = end - start;
			var adjusted = difference * amount;
			return (start + adjusted);
		}

		/// <summary>
		/// Blends red, green and blue separately; the result is always opaque, whatever the alpha
		/// of either input.
		/// </summary>
		public static Android.Graphics.Color Lerp(Android.Graphics.Color color, Android.Graphics.Color to, float amount)
		{
			// start colours as lerp-able floats
			var sr = (float)color.R;
			var sg = (float)color.G;
			var sb = (float)color.B;
			var sa = (float)color.A;

			// end colours as lerp-able floats
			var er = (float)to.R;
			var eg = (float)to.G;
			var eb = (float)to.B;
			var ea = (float)to.A;

			// lerp the colours to get the difference
			var r = (byte)Lerp(sr, er, amount);
			var g = (byte)Lerp(sg, eg, amount);
			var b = (byte)Lerp(sb, eb, amount);
			var a = (byte)255;

			// return the new color
			return Android.Graphics.Color.Argb(a, r, g, b);
		}

		/// <summary>
		/// Moves each channel toward opaque black by amount. Example: red 200 with amount 0.2
		/// becomes 200 - 40 = 160.
		/// </summary>
		public static Android.Graphics.Color Darken(this Android.Graphics.Color color, float amount)
		{
			return Lerp(color, Android.Graphics.Color.Argb(255, 0, 0, 0), amount);
		}

		/// <summary>
		/// Moves each channel toward opaque white. Example: red 100 with amount 0.5 becomes 177.5,
		/// truncated to 177.
		/// </summary>
		public static Android.Graphics.Color Lighten(this Android.Graphics.Color color, float amount)
		{
			return Lerp(color, Android.Graphics.Color.Argb(255, 255, 255, 255), amount);
		}

		/// <summary>
		/// HSL lightness in 0..1, the average of the largest and the smallest channel. Example:
		/// pure red gives (1 + 0) / 2 = 0.5.
		/// </summary>
		public static float GetBrightness(this Android.Graphics.Color color)
		{
			var r = (float)color.R / 255.0f;
			var g = (float)color.G / 255.0f;
			var b = (float)color.B / 255.0f;

			var max = r;
			var min = r;

			if (g > max)
			{
				max = g;
			}

			if (b > max)
			{
				max = b;
			}

			if (g < min)
			{
				min = g;
			}

			if (b < min)
			{
				min = b;
			}

			return (max + min) / 2;
		}

		/// <summary>
		/// Strips every '#'. When exactly 8 digits remain it reads AARRGGBB; otherwise it reads
		/// RRGGBB from the start with alpha 255 and ignores anything past six digits. Example:
		/// "80FF0000" gives alpha 128 and red 255.
		/// </summary>
		public static Android.Graphics.Color FromHexString(string hexString)
		{
			hexString = hexString.Replace("#", "");

			var a = (byte)255;
			var r = (byte)255;
			var g = (byte)255;
			var b = (byte)255;

			var offset = 0;

			if (hexString.Length == 8)
			{
				a = byte.Parse(hexString.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
				offset = 2;
			}

			r = byte.Parse(hexString.Substring(offset, 2), System.Globalization.NumberStyles.HexNumber);
			g = byte.Parse(hexString.Substring(offset + 2, 2), System.Globalization.NumberStyles.HexNumber);
			b = byte.Parse(hexString.Substring(offset + 4, 2), System.Globalization.NumberStyles.HexNumber);

			return Android.Graphics.Color.Argb(a, r, g, b);
		}

		/// <summary>
		/// Always writes all four channels as #AARRGGBB, which FromHexString reads back through its
		/// 8-digit branch.
		/// </summary>
		public static string ToHexString(Android.Graphics.Color color)
		{
			return $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
		}

		/// <summary>
		/// Reverses ToColorAsInt: byte 0 of the int, in BitConverter's machine byte order, is
		/// alpha, followed by red, green and blue. Null gives transparent.
		/// </summary>
		public static Android.Graphics.Color FromColorAsInt(int? colorAsInt)
		{
			if (colorAsInt == null)
				return Android.Graphics.Color.Transparent;

			var arr = BitConverter.GetBytes(colorAsInt.Value);
			return Android.Graphics.Color.Argb(arr[0], arr[1], arr[2], arr[3]);
		}

		public static SKColor FromColorAsIntToSKColor(int? colorAsInt)
		{
			if (colorAsInt == null)
				return SKColors.Transparent;

			var arr = BitConverter.GetBytes(colorAsInt.Value);
			// SKColor takes red, green, blue and then alpha, so the same byte layout is read in a
			// different argument order.
			return new SKColor(arr[1], arr[2], arr[3], arr[0]);
		}

		/// <summary>
		/// Packs A, R, G and B as bytes 0 to 3 in machine byte order. Example: on a little-endian
		/// device, opaque black (A 255, R 0, G 0, B 0) becomes the int 255.
		/// </summary>
		public static int ToColorAsInt(this Android.Graphics.Color color)
		{
			return BitConverter.ToInt32(new byte[] { color.A, color.R, color.G, color.B }, 0);
		}

		/// <summary>
		/// Picks black or white text from the background's relative luminance, a weighted sum of
		/// the linearised channels; a luminance above 0.179 gives black text. Example: mid grey 128
		/// linearises to about 0.216 per channel, so luma is about 0.216 and the text is black.
		/// </summary>
		public static Android.Graphics.Color TextColorContrast(Android.Graphics.Color backgroundColor)
		{
			var r = backgroundColor.R;
			var g = backgroundColor.G;
			var b = backgroundColor.B;

			var luma = 0.2126f * GetColorPartLuma(r) + 0.7152f * GetColorPartLuma(g) + 0.0722f * GetColorPartLuma(b);

			return luma > 0.179f ? Android.Graphics.Color.Black : Android.Graphics.Color.White;
		}

		/// <summary>
		/// Converts an sRGB channel byte to linear light: a straight division at or below the
		/// 0.03928 cutoff, and a 2.4 power curve above it. Example: 10 gives 10/255 ≈ 0.0392, then
		/// 0.0392 / 12.92 ≈ 0.0030.
		/// </summary>
		static float GetColorPartLuma(byte colorPart)
		{
			var part = colorPart / 255.0f;

			if (part <= 0.03928f)
				return part / 12.92f;

			return (float)Math.Pow((part + 0.055f) / 1.055f, 2.4f);
		}
	}
}
