using System.Drawing;

namespace JalneTia
{
    /// <summary>
    /// Supports touchable regions.
    /// </summary>
    public interface ISupportsTouchableRegions
    {
        /// <summary>
        /// Get the region at a given location.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        object GetRegionAtLocation(PointF location);

        /// <summary>
        /// Get the bounds of a given region.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        RectangleF GetRegionBounds(object obj);
    }
}
