// Stand-in for SkiaSharp.Views.Maui.Extensions: colour conversion between MAUI and SkiaSharp.
using Microsoft.Maui.Graphics;

namespace SkiaSharp.Views.Maui
{
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
            => new SKColor((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * 255));

        public static Color ToMauiColor(this SKColor color)
            => new Color(color.Red / 255f, color.Green / 255f, color.Blue / 255f, color.Alpha / 255f);
    }
}
