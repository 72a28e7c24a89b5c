/*
 * Carries the pixel image info and the surface passed to each coach mark paint handler.
 */
using SkiaSharp;

namespace EasyCoachMark
{
    public class ECSKCanvasWrapper
    {
        public SKImageInfo Info { get; }
        public SKSurface Surface { get; }

        public ECSKCanvasWrapper(SKImageInfo imageInfo, SKSurface surface)
        {
            Info = imageInfo;
            Surface = surface;
        }
    }
}
