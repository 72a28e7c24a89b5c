/*
 * Drawing helpers for canvases, paints and bitmaps: text laid out and clipped to a rectangle,
 * linear gradient shaders, cached fill, stroke and text paints, bitmap scaling and tinting, and
 * dip-to-pixel conversion. Each Create*Paint method searches a static list for a Paint with
 * matching key properties and stores a new one when none matches. It resets that Paint's shadow
 * layer and shader before returning it.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Media;
using Android.Text;
using Android.Util;
using Java.Util;
using Math = System.Math;

namespace JalneTia
{
	public static class GraphicsHelper
	{
		/// <summary>
		/// Cache entries are never removed, and every later caller shares the one Paint kept per
		/// distinct key, so any other setting a caller changes on it carries over to the next
		/// caller.
		/// </summary>
		private static List<Paint> _fillPaintCache = new List<Paint>();
		private static List<Paint> _strokePaintCache = new List<Paint>();
		private static List<TextPaint> _textPaintCache = new List<TextPaint>();

		public static void DrawText(this Canvas canvas, string text, RectF rectF, Layout.Alignment alignment, TextPaint paint, bool truncate = false)
		{
			if (string.IsNullOrEmpty(text) == false)
			{
				Layout textLayout;

				if (truncate)
				{
					// IsBoring returns metrics only for simple single-line text; that case uses
					// BoringLayout, and anything else uses a StaticLayout.
					var metrics = BoringLayout.IsBoring(text, paint);
					var width = (int)rectF.Width();
					// Truncated text is cut with an ellipsis at the rect width.
					// Otherwise the text wraps onto as many lines as it needs.
					if (metrics != null)
						textLayout = BoringLayout.Make(text, paint, width, alignment, 1, 0, metrics, false, TextUtils.TruncateAt.End, width);
					else
						textLayout = new StaticLayout(text, 0, text.Length, paint, width, alignment, 1, 0, false, TextUtils.TruncateAt.End, width);
				}
				else
				{
					textLayout = new StaticLayout(text, paint, (int)rectF.Width(), alignment, 1, 0, false);
				}

				// A layout draws from the origin, so the canvas is translated to the rect's
				// top-left corner and clipped to the rect, which cuts off lines that run below its
				// height; Restore undoes both changes.
				canvas.Save();
				canvas.ClipRect(rectF);
				canvas.Translate(rectF.Left, rectF.Top);
				textLayout.Draw(canvas);
				canvas.Restore();
			}
		}

		public static void SetVerticalLinearGradientShader(this Paint paint, float height, Android.Graphics.Color startColor, Android.Graphics.Color endColor)
		{
			paint.SetShader(new LinearGradient(0, 0, 0, height, startColor, endColor, Shader.TileMode.Clamp));
		}

		public static void SetHorizontalLinearGradientShader(this Paint paint, float width, Android.Graphics.Color startColor, Android.Graphics.Color endColor)
		{
			paint.SetShader(new LinearGradient(0, 0, width, 0, startColor, endColor, Shader.TileMode.Clamp));
		}

		public static Paint CreateFillPaint(Android.Graphics.Color color)
		{
			// Do some paint caching to improve performance
			var paint = _fillPaintCache.FirstOrDefault(p => p.Color == color);
			if (paint == null)
			{
				paint = new Paint(PaintFlags.AntiAlias) { AntiAlias = true };
				paint.SetStyle(Paint.Style.Fill);
				paint.Color = color;
				_fillPaintCache.Add(paint);
			}

			// Ensure that some settings are reset
			paint.ClearShadowLayer();
			paint.SetShader(null);

			return paint;
		}

		public static Paint CreateStrokePaint(Android.Graphics.Color color, int strokeWidth)
		{
			// Do some paint caching to improve performance
			var paint = _strokePaintCache.FirstOrDefault(p => p.Color == color && p.StrokeWidth == strokeWidth);
			if (paint == null)
			{
				paint = new Paint(PaintFlags.AntiAlias) { AntiAlias = true };
				paint.SetStyle(Paint.Style.Stroke);
				paint.Color = color;
				paint.StrokeWidth = strokeWidth;
				_strokePaintCache.Add(paint);
			}

			// Ensure that some settings are reset
			paint.ClearShadowLayer();
			paint.SetShader(null);
			
			return paint;
		}

		public static TextPaint CreateTextPaint(Android.Graphics.Color color, int textSize, bool centerText = false)
		{
			var textAlign = centerText ? Paint.Align.Center : Paint.Align.Left;

			// Do some paint caching to improve performance
			var paint = _textPaintCache.FirstOrDefault(p => p.Color == color && p.TextSize == textSize && p.TextAlign == textAlign);
			if (paint == null)
			{
				paint = new TextPaint(PaintFlags.AntiAlias);
				paint.SetStyle(Paint.Style.Fill);
				paint.Color = color;
				paint.TextSize = textSize;

				if (centerText)
					paint.TextAlign = Paint.Align.Center;

				_textPaintCache.Add(paint);
			}

			// Ensure that some settings are reset
			paint.ClearShadowLayer();
			paint.SetShader(null);

			return paint;
		}

		public static Bitmap ScaleBitmap(this Bitmap bitmap, SizeF newSize)
		{
			return Bitmap.CreateScaledBitmap(bitmap, (int)newSize.Width, (int)newSize.Height, true);
		}

		public static int ConvertDipsToPixel(this float number)
		{
			// Adding 0.5 before the int cast rounds positive values to the nearest pixel: 3 dips
			// at density 1.5 give 4.5, plus 0.5, cast to 5. This uses the system display metrics,
			// not a given context.
			return (int)((number * Android.Content.Res.Resources.System.DisplayMetrics.Density) + 0.5);
		}

		public static int ConvertDipsToPixel(this int number)
		{
			return ConvertDipsToPixel((float)number);
		}

		public static Bitmap TintImage(this Bitmap bitmap, Android.Graphics.Color color)
		{
			var paint = new Paint();
			// SrcIn keeps each pixel's alpha from the source bitmap and fills it with the tint
			// color; the result is drawn into a new ARGB_8888 bitmap of the same size.
			paint.SetColorFilter(new PorterDuffColorFilter(color, PorterDuff.Mode.SrcIn));

			var bitmapResult = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
			var canvasResult = new Canvas(bitmapResult);
			canvasResult.DrawBitmap(bitmap, 0, 0, paint);

			return bitmapResult;
		}
	}


}
