/*
 * Draws a rounded tooltip body above an entity, with a small triangle at its bottom edge pointing
 * down to the entity. GetCalculatedFrame runs from the base constructor. It wraps the text and
 * grows the default height to fit, then centres the frame horizontally and places its bottom edge
 * on the entity's top edge. On each paint the surface is scaled from view units to pixels. The
 * transparent background, tip, body, separator, cross and text are then drawn in that order, with
 * later shapes painted over earlier ones.
 */
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using System.Linq;
using SkiaSharp;

namespace EasyCoachMark
{
    /// <summary>
    /// Coach mark to be shown above specific entity
    /// </summary>
    public class ECAboveCoachMark : ECCoachMark
    {
        public ECAboveCoachMark(IECCanvasFactory canvasFactory, ECContext context, ECPaints paints) : base(canvasFactory, context, paints)
        { 
        }

        protected override void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e)
        {
            var imageInfo = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            // The surface is measured in pixels while the geometry uses view-frame units. With a
            // frame 185 wide and a surface 555 wide, everything is drawn at 3x.
            var scale = (float)imageInfo.Width / (float)CoachMarkView.Frame.Width;
            canvas.Scale(scale);
            
            // The surface may keep earlier content, so it is cleared before the semi-transparent
            // layers are drawn.
            canvas.Clear();
            var width = (float)CoachMarkView.Frame.Width;
            var height = (float)CoachMarkView.Frame.Height;

            var tipPath = CreateTipPath(new SizeF(width, height));
            var separatorPath = CreateSeparatorPath(new SizeF(width, height));
            var crossPath = CreateCrossPath(new SizeF(width, height));

            canvas.DrawRect(0, 0, width, height, CoachMarkPaints.BackgroundPaint);
            canvas.DrawPath(tipPath, CoachMarkPaints.FillPaint);
            // The body leaves the bottom TipHeight strip free, and the tip triangle fills that
            // strip.
            canvas.DrawRoundRect(0, 0, width, height - TipHeight, 5 * Scale, 5 * Scale, CoachMarkPaints.FillPaint);
            canvas.DrawPath(separatorPath, CoachMarkPaints.SeparatorPaint);
            canvas.DrawPath(crossPath, CoachMarkPaints.CrossPaint);


            DrawText(canvas);
        }

        /// <summary>
        /// The triangle's base lies on the body's lower edge. Its left corner is at the
        /// entity-midpoint fraction, the apex is 3% of the width further right and the right corner
        /// is at 6%. With width 200 and fraction 0.5, the base spans 100 to 112 and the apex is at
        /// 106.
        /// </summary>
        private SKPath CreateTipPath(SizeF canvasSize)
        {
            var bezierPath = new SKPath();
            var tipMidPointPercentage = GetTipMidPointPercentage();
            var tipLength = canvasSize.Width * 0.2f;
            bezierPath.MoveTo(tipMidPointPercentage * canvasSize.Width, canvasSize.Height - TipHeight);
            bezierPath.LineTo((tipMidPointPercentage + 0.03f) * canvasSize.Width, canvasSize.Height);
            bezierPath.LineTo((tipMidPointPercentage + 0.06f) * canvasSize.Width, canvasSize.Height - TipHeight);
            bezierPath.Close();
            return bezierPath;
        }

        /// <summary>
        /// Two crossing diagonals inside a CrossSize box. The box's right side is 8*Scale from the
        /// frame's right edge, and its bottom is at 52% of the height.
        /// </summary>
        private SKPath CreateCrossPath(SizeF canvasSize)
        {
            var docsSigX = canvasSize.Width - 8 * Scale - CrossSize.Width;
            var docsSigY = canvasSize.Height * 0.52f - CrossSize.Height;
            var crossPath = new SKPath();
            crossPath.MoveTo(docsSigX, docsSigY);
            crossPath.LineTo(docsSigX + CrossSize.Width, docsSigY + CrossSize.Height);
            crossPath.Close();
            crossPath.MoveTo(docsSigX, docsSigY + CrossSize.Height);
            crossPath.LineTo(docsSigX + CrossSize.Width, docsSigY);
            crossPath.Close();

            return crossPath;
        }

        private SKPath CreateSeparatorPath(SizeF canvasSize)
        {
            var separatorPath = new SKPath();
            separatorPath.MoveTo(canvasSize.Width - 26 * Scale, 0.1f * canvasSize.Height);
            separatorPath.LineTo(canvasSize.Width - 26 * Scale, canvasSize.Height * 0.9f - TipHeight);
            separatorPath.Close();
            return separatorPath;
        }


        protected override RectangleF GetCalculatedFrame()
        {
            var frame = new RectangleF(EntityToAttachToFrame.X, 
                EntityToAttachToFrame.Y, 
                DefaultCoachMarkSize.Width, 
                DefaultCoachMarkSize.Height);

            // Text uses 70% of the frame width, starts 15*Scale in and has its first baseline at
            // 29*Scale. This layout is stored in DrawableLinesOfText for DrawText.
            PrepareDrawableText(frame.Width * 0.7f, 15f * Scale, 29f * Scale, CoachMarkPaints.TextPaint);
            // At Scale 1, one line gives 29 + 20 + 6 = 55. This is more than the default 30, so
            // the frame grows to 55. It never shrinks below the default.
            var heightNeededForText = DrawableLinesOfText.Last().Coordinates.Y + 20 * Scale + TipHeight;
            if (frame.Height <= heightNeededForText)
            {
                frame.Height = heightNeededForText;
            }
            frame.X = GetCalculatedXCoordinate(frame);
            // Done after the height is final, so the bottom edge, where the tip points, sits
            // exactly on the entity's top edge.
            frame.Y -= frame.Height;
            return frame;
        }
    }
}
