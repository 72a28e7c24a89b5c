/*
 * Maps touch points to regions, and regions back to their bounding rectangles.
 */
using System.Drawing;

namespace JalneTia
{
    public interface ISupportsTouchableRegions
    {
        object GetRegionAtLocation(PointF location);
        RectangleF GetRegionBounds(object obj);
    }
}
