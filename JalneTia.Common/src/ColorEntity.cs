using System.Diagnostics.CodeAnalysis;
using SkiaSharp;

namespace JalneTia;

/// <summary>
/// Defines a color entity
/// </summary>
public class ColorEntity : Entity
{
    #region Memebers

    private int? _colorAsInt;
    #endregion
    #region Properties   
    /// <summary>
    /// Gets or sets the color as an integer.
    /// </summary>
    public int? ColorAsInt
    {
        get
        {
            return _colorAsInt;
            
        }

        set
        {
            // Color is derived from ColorAsInt, so it is notified only when the stored value
            // really changes.
            if (SetProperty(ref _colorAsInt, value))
                RaisePropertyChanged(nameof(Color));
        }
    }
    /// <summary>
    /// Gets the color.
    /// </summary>
    public Microsoft.Maui.Graphics.Color Color
    {
        get
        {
            if (ColorAsInt.HasValue)
            {
                return Microsoft.Maui.Graphics.Color.FromInt(ColorAsInt.Value);
            }
            // With no stored colour the colour is transparent.
            return Microsoft.Maui.Graphics.Colors.Transparent;
        }
    }
    /// <summary>
    /// Gets the color image data.
    /// </summary>
    public virtual byte[] ColorImageData
    {
        get
        {
            var color = StyleHelper.FromColorAsIntToSKColor(ColorAsInt);

            return CreateColorCircleImage(color);
        }
    }
    #endregion
    #region "Methods"
    /// <summary>
    /// Draws a 100 by 100 colour circle and returns its encoded bytes.
    /// </summary>
    protected byte[] CreateColorCircleImage(SKColor color)
    {
        var bytes = StyleHelper.CreateColorCircle(100, 100, color);

        //Create a border around the color image for white.
        if (color == SKColors.White)
        {
            // A white circle gets a border of 3 so it stays visible on a light background.
            return AvatarHelper.CreateBorder(bytes, 3);
        }

        return bytes;
    }
    #endregion
}
