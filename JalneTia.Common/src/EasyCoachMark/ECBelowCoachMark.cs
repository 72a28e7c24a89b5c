/*
 * Draws a rounded tooltip body below an entity, with a small triangle at its top edge pointing up
 * to the entity. It mirrors the above variant: the tip strip is at the top, and the body, cross,
 * separator and text baselines all move down by TipHeight. GetCalculatedFrame runs from the base
 * constructor. It wraps the text and grows the default height to fit, then centres the frame
 * horizontally and places its top edge on the entity's bottom edge. Painting scales the surface to
 * view units and then draws the layers in order.
 */
using System.Drawing;
using SizeF = System.Drawing.SizeF;
using System.Linq;
using SkiaSharp;

namespace EasyCoachMark
{
    /// <summary>
    /// Coach mark to be shown below specific entity
    /// </summary>
    public class ECBelowCoachMark : ECCoachMark
    {
        public ECBelowCoachMark(IECCanvasFactory canvasFactory, ECContext context, ECPaints paints) : base(canvasFactory, context, paints)
        {
        }

        protected override void PaintCoachMarkSurface(object sender, ECSKCanvasWrapper e)
        {
            var imageInfo = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            // The ratio maps frame units to surface pixels, so all geometry below can use unscaled
            // frame sizes.
            var scale = (float)imageInfo.Width / (float)CoachMarkView.Frame.Width;
            canvas.Scale(scale);
            
            canvas.Clear();
            var width = (float)CoachMarkView.Frame.Width;
            var height = (float)CoachMarkView.Frame.Height;

            var tipPath = CreateTipPath(new SizeF(width, height));
            var separatorPath = CreateSeparatorPath(new SizeF(width, height));
            var crossPath = CreateCrossPath(new SizeF(width, height));

            canvas.DrawRect(0, 0, width, height, CoachMarkPaints.BackgroundPaint);
            canvas.DrawPath(tipPath, CoachMarkPaints.FillPaint);
            // The body starts at TipHeight. Its height is reduced by the same amount so it still
            // ends at the frame's bottom.
            canvas.DrawRoundRect(0, 0 + TipHeight, width, height - TipHeight, 5 * Scale, 5 * Scale, CoachMarkPaints.FillPaint);
            canvas.DrawPath(separatorPath, CoachMarkPaints.SeparatorPaint);
            canvas.DrawPath(crossPath, CoachMarkPaints.CrossPaint);


            DrawText(canvas);
        }

        /// <summary>
        /// The base lies along y = TipHeight and the apex touches y = 0. The left corner is at the
        /// entity-midpoint fraction of the width and the apex is 3% further right.
        /// </summary>
        private SKPath CreateTipPath(SizeF canvasSize)
        {
            var bezierPath = new SKPath();
            var tipMidPointPercentage = GetTipMidPointPercentage();
            var tipLength = canvasSize.Width * 0.2f;
            bezierPath.MoveTo(tipMidPointPercentage * canvasSize.Width, TipHeight);
            bezierPath.LineTo((tipMidPointPercentage + 0.03f) * canvasSize.Width, 0);
            bezierPath.LineTo((tipMidPointPercentage + 0.06f) * canvasSize.Width, TipHeight);
            bezierPath.Close();
            return bezierPath;
        }

        private SKPath CreateCrossPath(SizeF canvasSize)
        {
            var docsSigX = canvasSize.Width - 8 * Scale - CrossSize.Width;
            // The same right-edge placement as the above variant, moved down by TipHeight because
            // the body starts below the tip.
            var docsSigY = canvasSize.Height * 0.52f + TipHeight - CrossSize.Height;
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
            // Runs from 10% of the height plus TipHeight down to 90%, so the line stays within the
            // body below the tip strip.
            separatorPath.MoveTo(canvasSize.Width - 26 * Scale, 0.1f * canvasSize.Height + TipHeight);
            separatorPath.LineTo(canvasSize.Width - 26 * Scale, canvasSize.Height * 0.9f);
            separatorPath.Close();
            return separatorPath;
        }
        protected override RectangleF GetCalculatedFrame()
        {
            var frame = new RectangleF(EntityToAttachToFrame.X,
                EntityToAttachToFrame.Y,
                DefaultCoachMarkSize.Width,
                DefaultCoachMarkSize.Height);

            // The first baseline already includes TipHeight, so the required height below needs no
            // extra tip term.
            PrepareDrawableText(frame.Width * 0.7f, 15f * Scale, TipHeight + 29f * Scale, CoachMarkPaints.TextPaint);
            // At Scale 1 with one line: 6 + 29 + 20 = 55. This is more than the default 30, so the
            // height becomes 55.
            var heightNeededForText = DrawableLinesOfText.Last().Coordinates.Y + 20 * Scale;
            if (frame.Height <= heightNeededForText)
            {
                frame.Height = heightNeededForText;
            }

            frame.X = GetCalculatedXCoordinate(frame);
            // The top edge, where the tip points, is placed on the entity's bottom edge.
            frame.Y = EntityToAttachToFrame.Y + EntityToAttachToFrame.Height;
            return frame;
        }
    }
}
