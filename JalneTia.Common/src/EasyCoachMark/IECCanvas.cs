using System;
using System.Drawing;

namespace EasyCoachMark
{
    /// <summary>
    /// A facade interface to hide implmentation of current abstract ECCanvasView. Make facilitating creation of IECCanvasView
    /// possible without inheritance
    /// </summary>
    public interface IECCanvas : IDisposable
    {
        /// <summary>
        /// Gets or sets the frame of IECCanvas
        /// </summary>
        /// <value>The frame.</value>
        RectangleF Frame { get; set; }

        /// <summary>
        /// Occurs when the canvas surface is painted.
        /// </summary>
        event EventHandler<ECSKCanvasWrapper> PaintSurface;

        /// <summary>
        /// Occurs when the canvas is tapped.
        /// </summary>
        event EventHandler Tapped;

        /// <summary>
        /// Hide current IECCanvas.
        /// </summary>
        /// <param name="secondsToHideAfter">Seconds to hide after.</param>
        /// <param name="coachMark">Coachmark.</param>
        void Hide(float secondsToHideAfter, ECCoachMark coachMark);
    }
}
