/*
 * Renders map marker bitmaps: a symbol shape (concentric target, square or triangle) in a given
 * colour, optionally followed on its right by a rounded caption label, all scaled by the device
 * density. Each public getter picks a cache key and colour and goes through GetCachedBitmap, which
 * returns the bitmap cached under that key in the shared BitmapCache or renders one with GetSymbol
 * and stores it. GetSymbol sizes and clears the bitmap, lets GetSymbolCanvas dispatch to the shape
 * drawer, then draws the label. Cached bitmaps are shared instances, so callers receive the same
 * object for the same key.
 */
using System;
using System.Drawing;
using Android.Graphics;
using Android.Text;
using JalneTia.Framework.Cache;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using PointF = System.Drawing.PointF;

namespace JalneTia.Views.Map
{
	public static class MapSymbols
	{
		private static readonly  Color StaffMemberColor = ColorHelper.FromHexString("#EE0000");
		private static readonly  Typeface LabelFont = Typeface.DefaultBold;
		private static readonly Color LabelBackgroundColor = ColorHelper.FromHexString("#555555");
		private static readonly Color LabelTextColor = Color.White;
		/// <summary>
		/// Label height and font size are in dp and are multiplied by the device density where
		/// used.
		/// </summary>
		private static readonly  float LabelHeight = 20;
		private static readonly float LabelFontSize = 15;
		/// <summary>
		/// Negative inflate amount, scaled by density, that shrinks the square and triangle inside
		/// the symbol area; the target is drawn without it.
		/// </summary>
		private static readonly int _symbolOffset = -5;

		public static Bitmap GetStaffMemberSymbol(string caption, bool showLabel, float deviceDensity)
		{
			return GetCachedBitmap("staffmember", caption, showLabel, deviceDensity, StaffMemberColor, SymbolType.Target);
		}

		public static Bitmap GetJobSymbol(int colorAsInt, string caption, bool showLabel, float deviceDensity)
		{
			// Each job colour gets its own cache entry, whereas staff and address symbols use one
			// fixed key each.
			var key = $"jobMarker_colorInt_{colorAsInt}";
			var color = ColorHelper.FromColorAsInt(colorAsInt);
			return GetCachedBitmap(key, caption, showLabel, deviceDensity, color, SymbolType.Triangle);
		}

		public static Bitmap GetAddressSymbol(string caption, bool showLabel, float deviceDensity)
		{
			var key = "address";
			var color = ColorHelper.FromHexString("#800080");
			return GetCachedBitmap(key, caption, showLabel, deviceDensity, color, SymbolType.Square);
		}

		private static Bitmap GetCachedBitmap(string key, string caption, bool showLabel, float deviceDensity, Color color, SymbolType type)
		{
			// The key holds neither caption, label flag nor density, so once a key is cached that
			// bitmap is returned whatever those arguments are.
			Bitmap symbol = CacheStaticService.BitmapCache.GetFromCache(key) ?? GetSymbol(caption, showLabel, deviceDensity, color, type);
			// AddToCache keeps an entry already present, so a cache hit is not stored again.
			CacheStaticService.BitmapCache.AddToCache(key, symbol);
			return symbol;
		}

		private static Bitmap GetSymbol(string caption, bool showLabel, float deviceDensity, Color color, SymbolType symbolType)
		{
			// The symbol area is 35 dp square: at density 2 it is 70 × 70 px.
			int symbolWidth = (int)(35 * deviceDensity);
			int symbolHeight = (int)(35 * deviceDensity);
			const int symbolOffset = -5;
			int labelPadding = (int)(3 * deviceDensity);

			caption = caption ?? string.Empty;
			// The caption is measured at twice the font size used to draw it.
			SizeF labelSize = DrawingHelper.StringSize(caption, LabelFontSize * deviceDensity * 2);
			int labelWidth = showLabel ? (int)labelSize.Width : 0;

			// The -5 here is not scaled by density. Example at density 2 with no label: 70 - 5 + 6
			// + 0 + 6 = 77 px wide; a 100 px label makes it 177 px.
			int symbolAndLabelWidth = symbolWidth + symbolOffset + labelPadding + labelWidth + labelPadding;
			int symbolAndLabelHeight = symbolHeight;

			var symbolAndLabelSize = new SizeF(symbolAndLabelWidth, symbolAndLabelHeight);

			var bmp = Bitmap.CreateBitmap(symbolAndLabelWidth, symbolAndLabelHeight, Bitmap.Config.Argb8888);
			var rect = DrawingHelper.ToRectangleF(symbolAndLabelSize);
			var symbolRect = new RectangleF(rect.Left, rect.Top, symbolWidth, symbolHeight);
			var canvas = new Canvas(bmp);
			// Clear mode wipes every pixel to fully transparent so only the drawn symbol and label
			// show on the map.
			canvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
			canvas.DrawBitmap(bmp, symbolRect.Left, symbolRect.Top, GraphicsHelper.CreateFillPaint(Color.Transparent));

			canvas = GetSymbolCanvas(deviceDensity, color, symbolType, canvas, symbolRect);
			if (showLabel)
			{
				// With the 177 px example: 177 - (100 - 5) = 82 px from the left.
				float labelLeftOffset = rect.Width - (labelWidth + symbolOffset);
				float labelWidthOffset = labelWidth + (2 * labelPadding) - symbolWidth;
				// Integer halving of the bitmap height, then minus half the measured text height,
				// centres the label vertically.
				float labelTopOffset = (symbolAndLabelHeight / 2) - (labelSize.Height / 2);

				var labelRect = new RectangleF(
					labelLeftOffset, 
					labelTopOffset, 
					labelWidthOffset, 
					LabelHeight * deviceDensity);

				var labelBackgroundPaint = GraphicsHelper.CreateFillPaint(LabelBackgroundColor);
				canvas.DrawRoundRect(DrawingHelper.ToRectF(labelRect), 5 * deviceDensity, 5 * deviceDensity, labelBackgroundPaint);

				var textPaint = GraphicsHelper.CreateTextPaint(LabelTextColor, (int)(LabelFontSize * deviceDensity));
				textPaint.SetTypeface(LabelFont);
				textPaint.AntiAlias = true;
				GraphicsHelper.DrawText(canvas, caption, DrawingHelper.ToRectF(labelRect), Layout.Alignment.AlignCenter, textPaint);
			}

			return bmp;
		}

		private static Canvas GetSymbolCanvas(float deviceDensity, Color color, SymbolType symbolType, Canvas canvas, RectangleF symbolRect)
		{
			switch (symbolType)
			{
				case SymbolType.Target:
					canvas = DrawTarget(symbolRect, canvas, color);
					break;
				case SymbolType.Square:
					canvas = DrawSquare(symbolRect, canvas, color, deviceDensity);
					break;
				case SymbolType.Triangle:
					canvas = DrawTriangle(symbolRect, canvas, color, deviceDensity);
					break;
				default:
					// Any SymbolType other than the three drawn here throws.
					throw new ArgumentException("symbolType", symbolType.ToString());
			}

			return canvas;
		}

		/// <summary>
		/// Draws four concentric circles, white, colour, white, colour, each inset from the last by
		/// a share of the radius. Example at 70 px wide: radius 35, colour disc 63 px, white 45.5
		/// px, centre 22.4 px.
		/// </summary>
		private static Canvas DrawTarget(RectangleF symbolRect, Canvas canvas, Color color)
		{
			var targetPaint = new Paint(PaintFlags.AntiAlias | PaintFlags.DevKernText | PaintFlags.FilterBitmap) { Color = Color.White, AntiAlias = true };
			canvas.DrawOval(DrawingHelper.ToRectF(symbolRect), targetPaint);

			float radius = symbolRect.Width / 2;
			float outerPadding = radius * 0.1f;

			var colorPaint = GraphicsHelper.CreateFillPaint(color);
			colorPaint.FilterBitmap = true;
			var outerRect = new RectF(symbolRect.Left + outerPadding, symbolRect.Top + outerPadding, symbolRect.Right - outerPadding, symbolRect.Bottom - outerPadding);
			canvas.DrawOval(outerRect, colorPaint);

			float innerPadding = radius * 0.25f;

			var middlePaint = GraphicsHelper.CreateFillPaint(Color.White);
			middlePaint.FilterBitmap = true;
			var middleRect = new RectF(outerRect.Left + innerPadding, outerRect.Top + innerPadding, outerRect.Right - innerPadding, outerRect.Bottom - innerPadding);
			canvas.DrawOval(middleRect, middlePaint);

			float innerMostPadding = radius * 0.33f;

			var innermostPaint = GraphicsHelper.CreateFillPaint(color);
			innermostPaint.FilterBitmap = true;
			var innermostRect = new RectF(middleRect.Left + innerMostPadding, middleRect.Top + innerMostPadding, middleRect.Right - innerMostPadding, middleRect.Bottom - innerMostPadding);
			canvas.DrawOval(innermostRect, innermostPaint);

			return canvas;
		}

		private static Canvas DrawTriangle(RectangleF symbolRect, Canvas canvas, Color color, float deviceDensity)
		{
			// RectangleF is a struct, so this inflate changes only the local copy. At density 2
			// each side moves in 10 px: a 70 px area becomes a 50 px square starting at 10, 10.
			float offset = _symbolOffset * deviceDensity;
			symbolRect.Inflate(offset, offset);
			var topPoint = new PointF(symbolRect.Left + symbolRect.Width / 2, symbolRect.Top);
			var leftPoint = new PointF(symbolRect.Left, symbolRect.Bottom);
			var rightPoint = new PointF(symbolRect.Right, symbolRect.Bottom);

			// The white fill is drawn first, then the coloured outline over its edges.
			DrawInnerTriangle(canvas, topPoint, leftPoint, rightPoint);
			DrawTriangleLines(symbolRect, canvas, color, topPoint, leftPoint, rightPoint);

			return canvas;
		}

		private static void DrawTriangleLines(RectangleF symbolRect, Canvas canvas, Color color, PointF topPoint, PointF leftPoint, PointF rightPoint)
		{
			// Stroke width is 17% of the shrunken height, 8 px for a 50 px triangle; round caps
			// close the corners where the lines meet.
			var linePaint = GraphicsHelper.CreateStrokePaint(color, (int)(symbolRect.Height * 0.17));
			linePaint.StrokeCap = Paint.Cap.Round;
			linePaint.FilterBitmap = true;
			canvas.DrawLine(topPoint.X, topPoint.Y, leftPoint.X, leftPoint.Y, linePaint);
			canvas.DrawLine(topPoint.X, topPoint.Y, rightPoint.X, rightPoint.Y, linePaint);
			canvas.DrawLine(leftPoint.X, leftPoint.Y, rightPoint.X, rightPoint.Y, linePaint);
		}

		private static void DrawInnerTriangle(Canvas canvas, PointF topPoint, PointF leftPoint, PointF rightPoint)
		{
			var whitePaint = GraphicsHelper.CreateFillPaint(Color.White);
			whitePaint.FilterBitmap = true;
			var triangle = new Path();
			triangle.MoveTo(topPoint.X, topPoint.Y);
			triangle.LineTo(leftPoint.X, leftPoint.Y);
			triangle.LineTo(rightPoint.X, leftPoint.Y);
			triangle.Close();
			canvas.DrawPath(triangle, whitePaint);
		}

		private static Canvas DrawSquare(RectangleF symbolRect, Canvas canvas, Color color, float deviceDensity)
		{
			float offset = _symbolOffset * deviceDensity;
			// Shrinks the local copy by 10 px per side at density 2, as in DrawTriangle.
			symbolRect.Inflate(offset, offset);
			canvas.DrawRect(DrawingHelper.ToRectF(symbolRect), GraphicsHelper.CreateFillPaint(Color.White));

			// Outline width is 15% of the shrunken height, 7 px for 50 px, drawn over the white
			// fill along the four edges.
			var linePaint = GraphicsHelper.CreateStrokePaint(color, (int)(symbolRect.Height * 0.15));
			linePaint.StrokeCap = Paint.Cap.Round;
			linePaint.FilterBitmap = true;
			canvas.DrawLine(symbolRect.Left - 1, symbolRect.Top, symbolRect.Right + 1, symbolRect.Top + 1, linePaint);
			canvas.DrawLine(symbolRect.Left, symbolRect.Top, symbolRect.Left, symbolRect.Bottom, linePaint);
			canvas.DrawLine(symbolRect.Left, symbolRect.Bottom, symbolRect.Right, symbolRect.Bottom, linePaint);
			canvas.DrawLine(symbolRect.Right, symbolRect.Bottom, symbolRect.Right, symbolRect.Top, linePaint);
			return canvas;
		}
	}
}
