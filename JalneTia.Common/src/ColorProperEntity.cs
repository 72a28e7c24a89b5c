/*
 * Draws a BOM colour swatch like its base class but converts the colour with the "proper" variant.
 */
using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace JalneTia;

public class ColorProperEntity : ColorEntity
{
    public override byte[] ColorImageData
    {
        get
        {
            var color = StyleHelper.FromColorAsIntProperToSKColor(ColorAsInt);

            return CreateColorCircleImage(color);
        }
    }
}
