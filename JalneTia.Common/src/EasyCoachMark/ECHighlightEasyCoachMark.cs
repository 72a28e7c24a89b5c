/*
 * Draws a coach mark that lays a filled curved shape over the element it is attached to, on a
 * background color, with a line of text along the bottom. The constructor builds its own fill,
 * text and background paints instead of taking them from the caller. Each paint pass scales the
 * canvas to frame units and builds the shape from fixed design coordinates. It then stretches the
 * shape to the frame, which GetCalculatedFrame sets equal to the attached element's frame.
 */
using System.Linq;
using SkiaSharp;
using Xamarin.Forms;

namespace EasyCoachMark
{
	public class ECHighlightEasyCoachMark: ECCoachMark
	{
		public ECHighlightEasyCoachMark(IECCanvasFactory canvasFactory,
		                                ECContext context,
		                                SKColor paintColor, SKColor backgroundColor, float textSize, SKTypeface typeface = null) : base(canvasFactory , context, null)
		{
			// The text is drawn in black, and only its size and typeface come from the caller. The
			// typeface argument may be left null.
			CoachMarkPaints = new ECPaints();
			CoachMarkPaints.FillPaint = new SKPaint
			{
				Style = SKPaintStyle.Fill,
				Color = paintColor
			};
			CoachMarkPaints.TextPaint = new SKPaint
			{
				TextSize = textSize,
				IsAntialias = true,
				Color = SKColors.Black,
				IsStroke = false,
				Typeface = typeface
			};
			CoachMarkPaints.BackgroundPaint = new SKPaint
			{
				Style = SKPaintStyle.Fill,
				Color = backgroundColor
			};
		}

		protected override void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e)
		{
			var info = e.Info;
			var surface = e.Surface;
			var canvas = surface.Canvas;

			// Pixels per frame unit: a 600-pixel surface for a 300-unit frame gives 2, so
			// everything below is drawn in frame coordinates.
			var scale = info.Width / CoachMarkView.Frame.Width;
			canvas.Scale(scale);

			var width = (float)CoachMarkView.Frame.Width;
			var height = (float)CoachMarkView.Frame.Height;

			// SKBlendMode.Src replaces every pixel, alpha included, with the background color
			// instead of blending over what was already there.
			canvas.DrawColor(CoachMarkPaints.BackgroundPaint.Color,SKBlendMode.Src);
			canvas.DrawPath(ScaleToFit(GetTrendyHighlightPath()),CoachMarkPaints.FillPaint);
			// The text starts at the left edge, with its baseline 6*Scale above the bottom of the
			// frame.
			canvas.DrawText(Text, 0, height - (6 * Scale), CoachMarkPaints.TextPaint);
		}

		/// <summary>
		/// The shape is a single contour of cubic Bézier segments plus three straight runs, in a
		/// fixed design space. It is never closed explicitly; a fill paint treats the open contour
		/// as closed back to its start.
		/// </summary>
		private SKPath GetTrendyHighlightPath()
		{
			var path = new SKPath();

			var point2 = new SKPoint(22.030f, 0.780f);
			var point3 = new SKPoint(17.030f, 2.780f);
			var point4 = new SKPoint(21.030f, 0.780f);
			var point5 = new SKPoint(20.280f, 2.530f);

			var point7 = new SKPoint(8.030f, 2.780f);
			var point9 = new SKPoint(13.780f, 3.030f);
			var point11 = new SKPoint(11.030f, 3.030f);

			var point12 = new SKPoint(4.030f, 1.780f);
			var point13 = new SKPoint(5.030f, 2.530f);
			var point15 = new SKPoint(5.530f, 2.280f);

			var point16 = new SKPoint(2.030f, 0.780f);
			var point17 = new SKPoint(2.530f, 1.280f);
			var point18 = new SKPoint(3.030f, 0.780f);

			var point19 = new SKPoint(0.030f, 2.780f);
			var point20 = new SKPoint(1.030f, 0.780f);
			var point22 = new SKPoint(-0.220f, 0.280f);

			var point23 = new SKPoint(2.030f, 9.780f);
			var point24 = new SKPoint(0.280f, 5.280f);
			var point25 = new SKPoint(1.280f, 7.280f);

			var point26 = new SKPoint(3.030f, 12.780f);
			var point27 = new SKPoint(2.780f, 12.280f);
			var point28 = new SKPoint(1.780f, 12.280f);

			var point29 = new SKPoint(8.030f, 12.780f);
			var point30 = new SKPoint(4.280f, 13.280f);
			var point31 = new SKPoint(5.030f, 12.530f);

			var point32 = new SKPoint(15.030f, 13.780f);
			var point33 = new SKPoint(11.030f, 13.030f);
			var point34 = new SKPoint(9.530f, 13.530f);

			var point35 = new SKPoint(30.030f, 13.780f);
			var point36 = new SKPoint(20.530f, 14.030f);
			var point37 = new SKPoint(30.030f, 13.780f);

			var point38 = new SKPoint(47.030f, 13.780f);
			var point39 = new SKPoint(70.030f, 13.780f);
			var point40 = new SKPoint(77.030f, 13.780f);

			var point41 = new SKPoint(82.030f, 13.780f);
			var point42 = new SKPoint(77.030f, 13.780f);
			var point43 = new SKPoint(80.030f, 13.530f);

			var point44 = new SKPoint(85.030f, 14.780f);
			var point45 = new SKPoint(84.030f, 14.030f);
			var point46 = new SKPoint(83.530f, 14.530f);

			var point47 = new SKPoint(88.030f, 14.780f);
			var point48 = new SKPoint(86.530f, 15.030f);
			var point49 = new SKPoint(87.280f, 15.280f);

			var point50 = new SKPoint(88.030f, 12.780f);
			var point51 = new SKPoint(88.780f, 14.280f);
			var point52 = new SKPoint(88.530f, 14.280f);

			var point53 = new SKPoint(86.030f, 7.780f);
			var point54 = new SKPoint(87.530f, 11.280f);
			var point55 = new SKPoint(87.280f, 10.780f);

			var point56 = new SKPoint(83.030f, 0.780f);
			var point57 = new SKPoint(84.780f, 4.780f);
			var point58 = new SKPoint(84.530f, 2.530f);

			var point60 = new SKPoint(61.030f, 0.780f);
			var point61 = new SKPoint(81.530f, -0.970f);

			var point63 = new SKPoint(36.530f, 0.780f);

			path.MoveTo(point2);
			path.CubicTo(point3, point4, point5);
			path.CubicTo(point7, point9, point11);
			path.CubicTo(point12, point13, point15);
			path.CubicTo(point16, point17, point18);
			path.CubicTo(point19, point20, point22);
			path.CubicTo(point23, point24, point25);
			path.CubicTo(point26, point27, point28);
			path.CubicTo(point29, point30, point31);
			path.CubicTo(point32, point33, point34);
			path.CubicTo(point35, point36, point37);
			path.LineTo(point38);
			path.LineTo(point39);
			path.LineTo(point40);
			path.CubicTo(point41, point42, point43);
			path.CubicTo(point44, point45, point46);
			path.CubicTo(point47, point48, point49);
			path.CubicTo(point50, point51, point52);
			path.CubicTo(point53, point54, point55);
			path.CubicTo(point56, point57, point58);
			path.CubicTo(point60, point61, point60);
			// This last segment ends at point63, not at the starting point; the fill closes the
			// remaining gap.
			path.CubicTo(point2, point60, point63);

			return path;
		}

		/// <summary>
		/// Stretches the path on each axis so its largest X and Y land on the frame's width and
		/// height; e.g. a largest X of 88.78 in a 177.56-wide frame gives scaleX = 2. Control
		/// points count toward the maximum, and minimums are not subtracted, so points with
		/// negative coordinates stay slightly past the left and top edges. The path is transformed
		/// in place and then returned.
		/// </summary>
		private SKPath ScaleToFit(SKPath pathToScale)
		{
			var totalWidth = pathToScale.Points.Max(p => p.X);
			var totalHeight = pathToScale.Points.Max(p => p.Y);

			var scaleX = CoachMarkView.Frame.Width / totalWidth;
			var scaleY = CoachMarkView.Frame.Height / totalHeight;

			pathToScale.Transform(SKMatrix.MakeScale(scaleX, scaleY));
			return pathToScale;
		}

		/// <summary>
		/// The highlight covers exactly the attached element's frame, with no offset or padding.
		/// </summary>
		protected override System.Drawing.RectangleF GetCalculatedFrame()
		{
			var rect = EntityToAttachToFrame;

			return rect;
		}
	}
}
