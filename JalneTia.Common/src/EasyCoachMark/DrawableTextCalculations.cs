/*
 * Wraps text into positioned lines for drawing on a SkiaSharp canvas. Each line feed starts a new
 * paragraph, and words are packed greedily until the next word would pass the maximum width. Every
 * line gets an x from the alignment rule and a y that moves down by the text size plus 5 for each
 * line. Callers use these y values as baselines and read the last one to size their frames.
 */
using EasyCoachMark;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EasyCoachMark
{
    public class DrawableTextCalculations
    {
        /// <summary>
        /// The result always has at least one line, even for null or empty text, because an empty
        /// paragraph still yields one empty word. Callers depend on this when they call Last().
        /// </summary>
        public static DrawableLineOfText[] SplitLines(string text, SKPaint paint, float maxLineWidth, float xOffset, float yOffset, TextAlignment textAlignment)
        {
            var spaceWidth = paint.MeasureText(" ");
            text = text ?? String.Empty;
            var textLines = text.Split('\n');
            // This is shared by the lambda below, so the y position keeps increasing across
            // paragraphs instead of restarting at yOffset.
            var textYPosition = yOffset;

            var drawableText = textLines.SelectMany(line =>
            {
                var drawableLinesOfText = new List<DrawableLineOfText>();
                // Splitting with StringSplitOptions.None keeps empty entries. Each extra space
                // therefore becomes an empty word that still adds one space width.
                var words = line.Split(new[] { " " }, StringSplitOptions.None);
                var currLine = new StringBuilder();
                var currLineWidth = 0f;
                foreach (var word in words)
                {
                    var wordWidth = paint.MeasureText(word);
                    var wordWidthIncludingSpace = wordWidth + spaceWidth;
                    var textExtension = word + " ";

                    // Only the word's own width is tested, so a trailing space may go past the
                    // limit. With limit 100 and space 4, "aa"(30) and "bbb"(40) reach width 78,
                    // and "cc"(35) gives 113, so "aa bbb " is emitted and "cc " starts a new line
                    // at width 39. A first word wider than the limit emits an empty line before
                    // it.
                    if (currLineWidth + wordWidth > maxLineWidth)
                    {
                        var lineXCoordinate = CalculateNewLineXPosition(maxLineWidth, currLineWidth, xOffset, textAlignment);
                        drawableLinesOfText.Add(new DrawableLineOfText(currLine.ToString(), new System.Drawing.PointF(lineXCoordinate, textYPosition)));
                        currLine = new StringBuilder(textExtension);
                        currLineWidth = wordWidthIncludingSpace;
                        textYPosition += paint.TextSize + 5f;
                    }
                    else
                    {
                        currLine.Append(textExtension);
                        currLineWidth += wordWidthIncludingSpace;
                    }
                }

                // The last line of each paragraph is emitted here. Its width includes the trailing
                // space, as every measured line does, and this affects centring.
                var lastXCoordinate = CalculateNewLineXPosition(maxLineWidth, currLineWidth, xOffset, textAlignment);
                drawableLinesOfText.Add(new DrawableLineOfText(currLine.ToString(), new System.Drawing.PointF(lastXCoordinate, textYPosition)));
                textYPosition += paint.TextSize + 5f;
                return drawableLinesOfText.ToArray();
            });

            // SelectMany is lazy and the lambda changes textYPosition. Materialising once here
            // means each line's y is computed exactly once.
            return drawableText.ToArray();
        }

        /// <summary>
        /// Left or any other value returns xOffset unchanged. For Center with max 100, width 78 and
        /// offset 15, the result is 15 + 11 = 26. A line wider than max moves left of xOffset.
        /// </summary>
        private static float CalculateNewLineXPosition(float maxLineWidth, float width, float xOffset, TextAlignment textAlignment)
        {
            var lineXCoordinate = xOffset;

            if (textAlignment == TextAlignment.Center)
            {
                lineXCoordinate += (maxLineWidth - width) / 2;
            }
            else if (textAlignment == TextAlignment.Right)
            {
                lineXCoordinate += maxLineWidth - width;
            }

            return lineXCoordinate;
        }
    }
}
