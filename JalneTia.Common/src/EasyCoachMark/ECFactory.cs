/*
 * Static entry point that builds each kind of coach mark from the shared CanvasFactory.
 * CanvasFactory must be set before any method runs, because each one passes it on and its Scale is
 * used for default paints. Tooltips can be placed above, below or automatically. Auto estimates
 * the size, picks the side with more room and calls GetTooltip again with that side. Snacktip
 * defaults use the standard paints with a larger body text size.
 */
using SkiaSharp;
using static SkiaSharp.SKPaint;

namespace EasyCoachMark
{
    public class ECFactory
    {
        public static IECCanvasFactory CanvasFactory { get; set; }


        /// <summary>
        /// Missing paints are created once here and passed to the recursive call for Auto. Any
        /// position value other than the three handled returns null.
        /// </summary>
        public static ECCoachMark GetTooltip(ToolTipPosition position, ECContext context, ECPaints paints = null)
        {
            if (paints == null)
                paints = ECPaints.CreateDefault(CanvasFactory.Scale);

            switch (position)
            {
                case ToolTipPosition.Above:
                    return new ECAboveCoachMark(CanvasFactory, context, paints);
                case ToolTipPosition.Below:
                    return new ECBelowCoachMark(CanvasFactory, context, paints);
                case ToolTipPosition.Auto:
                    var draw = GetAppropriateCoachPosition(context, paints, CanvasFactory.Scale);
                    // GetAppropriateCoachPosition returns only Above or Below, so this recursion
                    // is one level deep.
                    return GetTooltip(draw, context, paints);
            }

            return null;
        }

        public static ECCoachMark GetHighlight(ECContext context, SKColor color, SKColor backgroundColor,  float textSize, SKTypeface typeface = null)
        {
            return new ECHighlightEasyCoachMark(CanvasFactory, context, color, backgroundColor, textSize, typeface);

        }

        /// <summary>
        /// The arrow takes a single colour and ignores ECPaints.
        /// </summary>
        public static ECCoachMark GetArrow(ECContext context, SKColor color, bool flipped = false)
        {
            return new ECArrowCoachMark(CanvasFactory, context, color, flipped);
        }

        public static ECCoachMark GetSnacktip(ECContext context, ECPaints paints = null)
        {
            if (paints == null)
            {
                paints = ECPaints.CreateDefault(CanvasFactory.Scale);
                // Only the body text paint differs from the defaults: 15*Scale instead of
                // 14*Scale.
                paints.TextPaint = new SKPaint()
                {
                    IsAntialias = true,
                    Color = SKColors.White,
                    TextSize = 15f * CanvasFactory.Scale,
                    Typeface = SKTypeface.FromFamilyName("Roboto", SKTypefaceStyle.Normal)
                };
            }

            return new ECSnacktipCoachMark(CanvasFactory, context, paints);
        }

        /// <summary>
        /// Compares the estimated remaining room above and below the entity, and ties go to Below.
        /// For example, with the entity at Y 100 and height 40, a screen height of 600 and a mark
        /// height of 50, above is 10 and below is 410.
        /// </summary>
        private static ToolTipPosition GetAppropriateCoachPosition(ECContext context, ECPaints paints, float scale)
        {
            // The estimate uses the shared default size and the given text paint, regardless of
            // which variant is built later.
            var size = ECCoachMark.EstimateSize(context.Text, paints.TextPaint, scale);
            var spaceAbove = context.EntityToAttachFrame.Y - context.EntityToAttachFrame.Height - size.Height;
            var spaceBelow = context.ContextFrame.Height - context.EntityToAttachFrame.Y - context.EntityToAttachFrame.Height - size.Height;
            if (spaceAbove > spaceBelow)
            {
                return ToolTipPosition.Above;
            }
            else
            {
                return ToolTipPosition.Below;
            }
        }

    }
}
