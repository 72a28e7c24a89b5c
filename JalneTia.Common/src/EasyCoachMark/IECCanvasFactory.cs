using System.Drawing;

namespace EasyCoachMark
{
    /// <summary>
    /// Created an class which will create IECCanvas
    /// </summary>
    public interface IECCanvasFactory
    {
        /// <summary>
        /// Gets the ec canvas.
        /// </summary>
        /// <returns>The ec canvas.</returns>
        /// <param name="frame">Frame.</param>
        IECCanvas GetECCanvas(RectangleF frame);

        /// <summary>
        /// Gets the scale.
        /// </summary>
        /// <value>The scale.</value>
        float Scale { get; }
    }
}
