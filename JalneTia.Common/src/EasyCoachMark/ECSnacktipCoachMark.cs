/*
 * Draws a rounded card in the fill color with a white circle holding a check mark near the top,
 * followed by title and body text. GetCalculatedFrame lays out the text and grows the card's
 * height to fit it. Each paint pass draws in frame units and then calls CoachMarkView.Hide with
 * HideAfter.
 */
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using System.Linq;
using SkiaSharp;

namespace EasyCoachMark
{
    public class ECSnacktipCoachMark : ECCoachMark
    {
		private SKPaint _checkCirclePaint = new SKPaint
		{
			Style = SKPaintStyle.Fill,
			Color = SKColor.Parse("#FFFFFF")
		};
		/// <summary>
		/// The stroke width starts at 4 and is multiplied by Scale once per instance in
		/// SetupPaints.
		/// </summary>
		private SKPaint _checkMarkPaint= new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			StrokeWidth = 4f,
			StrokeMiter = 10f
		};

		public ECSnacktipCoachMark(IECCanvasFactory canvasFactory, ECContext context, ECPaints paints) : base(canvasFactory, context, paints)
		{
			SetupPaints();
		}

		/// <summary>
		/// Runs after the base constructor, so CoachMarkPaints and Scale are already set. The check
		/// mark takes the card's fill color, so it stands out against the white circle.
		/// </summary>
		void SetupPaints()
		{
			_checkMarkPaint.Color = CoachMarkPaints.FillPaint.Color;

			_checkMarkPaint.StrokeWidth *= Scale;
		}
		protected override void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e)
		{
			var info = e.Info;
			var surface = e.Surface;
			var canvas = surface.Canvas;

			var scale = info.Width / CoachMarkView.Frame.Width;
			canvas.Scale(scale);
			// Clear with no color makes the surface transparent, so the area outside the rounded
			// corners shows what lies beneath.
			canvas.Clear();

			var width = (float)CoachMarkView.Frame.Width;
			var height = (float)CoachMarkView.Frame.Height;

			var checkMarkPath = CreateCheckPath(new SizeF(width, height));

			canvas.DrawRoundRect(0, 0, width, height, 5 * Scale, 5 * Scale, CoachMarkPaints.FillPaint);
			DrawCheckCircle(canvas, width);
			canvas.DrawPath(checkMarkPath, _checkMarkPaint);
			DrawText(canvas);

			CoachMarkView.Hide(HideAfter,this);
		}

		void DrawCheckCircle(SKCanvas canvas,float width)
		{
			var size = new SizeF(28 * Scale, 28 * Scale);
			// The circle is centered horizontally, at y = 30*Scale, with a radius of 14*Scale.
			var cx = width / 2f;
			var cy = (30 * Scale);
			canvas.DrawOval(cx, cy, size.Width / 2, size.Height / 2, _checkCirclePaint);
		}

		/// <summary>
		/// The three-point tick is built in small fixed coordinates. It is scaled by 1.4*Scale and
		/// rotated by -0.2 radians about the origin before it is translated; translating first
		/// would swing it around the canvas origin. Its left edge sits half of 33*Scale left of
		/// center, at y = 18*Scale.
		/// </summary>
		private SKPath CreateCheckPath(SizeF canvasSize)
		{
			var const_checkMarkSize = new SizeF(33 * Scale, 33 * Scale);
			var x = canvasSize.Width / 2f - (const_checkMarkSize.Width / 2f);
			var y = 18f*Scale;
			var scaleX = Scale * 1.4f;
			var scaleY = Scale * 1.4f;

			var checkMarkPath = new SKPath();
			checkMarkPath.MoveTo(4,10);
			checkMarkPath.LineTo(8,15);
			checkMarkPath.LineTo(16,9);

			checkMarkPath.Transform(SKMatrix.MakeScale(scaleX,scaleY));
			checkMarkPath.Transform(SKMatrix.MakeRotation(-0.2f));
			checkMarkPath.Transform(SKMatrix.MakeTranslation(x,y));
			
			return checkMarkPath;
		}

		protected override System.Drawing.RectangleF GetCalculatedFrame()
        {
			// The insets apply on both sides, so the width is the entity width minus twice
			// X_OFFSET. The height starts at 115 and only grows: body text begins 25*Scale below
			// the last title line, and the card reaches 20*Scale past the last body line. With
			// Scale 1 and a last body line at Y 140, the height becomes 160.
			var y = 6 * Scale + Offset.Y;
			var X_OFFSET = 13f * Scale + Offset.X;
			var width = EntityToAttachToFrame.Width - X_OFFSET * 2f;

			var rect = new RectangleF(X_OFFSET, y, width, 115);
			PrepareDrawableTextForTitle(rect.Width * 0.8f, 48 * Scale, 70 * Scale, CoachMarkPaints.TitlePaint);

			var defaultT_YOffset = DrawableLinesOfTextForTitle.Last().Coordinates.Y + 25 * Scale;
			PrepareDrawableText(rect.Width * 0.8f, 48 * Scale, defaultT_YOffset, CoachMarkPaints.TextPaint);

			var requiredHeight = DrawableLinesOfText.Last().Coordinates.Y + 20 * Scale;
			if(rect.Height <= requiredHeight)
			    rect.Height = requiredHeight;

			return rect;
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
