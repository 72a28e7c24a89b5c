/*
 * Extends the MAUI image handler on Android so that a TintableImage's TintColor recolours its
 * ImageView. The first handler constructed appends tint logic to the shared mapper for both the
 * tint property and Source. As a result, loading a new image source reapplies the current tint.
 */
using Android.Graphics;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;

namespace JalneTia;

public class TintableImageHandler : ImageHandler
{
    public TintableImageHandler()
    {
        RegisterPropertyHandlers();
    }

    public TintableImageHandler(Microsoft.Maui.IPropertyMapper mapper)
        : base(mapper)
    {
        RegisterPropertyHandlers();
    }

    public TintableImageHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper)
        : base(mapper, commandMapper)
    {
        RegisterPropertyHandlers();
    }

    static bool _propertyHandlersRegistered;

    void RegisterPropertyHandlers()
    {
        // The mapper is static and shared, so the mappings are appended once.
        if (_propertyHandlersRegistered)
        {
            return;
        }
        _propertyHandlersRegistered = true;
        Mapper.AppendToMapping(TintableImage.TintColorProperty.PropertyName, OnTintColorChanged);
        Mapper.AppendToMapping(nameof(Microsoft.Maui.Controls.Image.Source), OnSourceChanged);
    }

    static void OnSourceChanged(IImageHandler handler, IImage image)
    {
        SetTint(handler, image);
    }

    static void OnTintColorChanged(IImageHandler handler, IImage image)
    {
        SetTint(handler, image);
    }

    static void SetTint(IImageHandler handler, IImage image)
    {
        var imageView = (Android.Widget.ImageView)handler.PlatformView;

        // Images that are not TintableImage are left untouched.
        if (image is TintableImage tintableImage)
        {
            // Transparent means no tint: any existing filter is cleared and the image shows its
            // own colours.
            if (tintableImage.TintColor.Equals(Microsoft.Maui.Graphics.Colors.Transparent))
            {
                if (imageView.ColorFilter != null)
                {
                    imageView.ClearColorFilter();
                }
            }
            else
            {
                // SrcIn keeps each pixel's alpha from the image and takes its colour from the
                // tint. Opaque parts become solid TintColor, and transparent parts stay clear.
                var filter = new PorterDuffColorFilter(global::Microsoft.Maui.Platform.ColorExtensions.ToPlatform(tintableImage.TintColor), PorterDuff.Mode.SrcIn);
                imageView.SetColorFilter(filter);
            }
        }
    }
}
