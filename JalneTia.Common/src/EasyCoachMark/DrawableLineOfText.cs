namespace EasyCoachMark
{
    using System.Drawing;
    using System.Runtime.InteropServices.ComTypes;
    using SkiaSharp;

    /// <summary>
    /// Class representing a line of text to be redered on a canvas with a Point
    /// </summary>
    public class DrawableLineOfText
    {
        /// <summary>
        /// Coordinates are the baseline start of the line as passed to SKCanvas.DrawText, in the
        /// coach mark's own frame units.
        /// </summary>
        public DrawableLineOfText(string text, PointF coordinates)
        {
            Text = text;
            Coordinates = coordinates;
        }

        public string Text { get; private set; }

        public PointF Coordinates { get; private set; }
    }
}
