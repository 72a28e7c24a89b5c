/*
 * Extends FontImageSource with GlyphColor, GlyphSize and GlyphFontFamily and copies them onto the
 * inherited Color, Size and FontFamily. Colour and size changes refresh through their callbacks.
 * Font family, glyph and colour changes refresh through the OnPropertyChanged override. Unlike
 * FontImage, this updates the same source object in place instead of creating a new one.
 */
using System.Runtime.CompilerServices;
using JalneTia.Common.Framework.Helpers;

namespace JalneTia;

public class FontSource : Microsoft.Maui.Controls.FontImageSource
{
    public static readonly BindableProperty GlyphColorProperty = BindableProperty.Create(nameof(GlyphColor), typeof(Color), typeof(FontSource), default(Color), propertyChanged: OnGlyphChanged);


    public Color GlyphColor
    {
        get => (Color)GetValue(GlyphColorProperty);
        set => SetValue(GlyphColorProperty, value);
    }

    /// <summary>
    /// As in FontImage, the default size follows Button's FontSize default.
    /// </summary>
    public static readonly BindableProperty GlyphSizeProperty = BindableProperty.Create(nameof(GlyphSize), typeof(double), typeof(FontSource), Microsoft.Maui.Controls.Button.FontSizeProperty.DefaultValue, propertyChanged: OnGlyphChanged);


    [System.ComponentModel.TypeConverter(typeof(Microsoft.Maui.Controls.FontSizeConverter))]
    public double GlyphSize
    {
        get => (double)GetValue(GlyphSizeProperty);

        set => SetValue(GlyphSizeProperty, value);
    }

    private static void OnGlyphChanged(BindableObject bindable, object oldValue, object newValue)
    {
        RefreshImageSource(bindable);
    }

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (propertyName == nameof(GlyphFontFamily) || propertyName == nameof(GlyphColor) || propertyName == nameof(GlyphColor) || propertyName == nameof(Glyph))
        {
            RefreshImageSource(this);
        }
    }

    /// <summary>
    /// There is no callback here; changes reach RefreshImageSource only through the
    /// OnPropertyChanged name check.
    /// </summary>
    public static readonly BindableProperty GlyphFontFamilyProperty = BindableProperty.Create(nameof(GlyphFontFamily), typeof(FontImageSourceType?), typeof(FontSource), default(FontImageSourceType?));


    public FontImageSourceType? GlyphFontFamily
    {
        get => (FontImageSourceType?)GetValue(GlyphFontFamilyProperty);
        set => SetValue(GlyphFontFamilyProperty, value);
    }


    static void RefreshImageSource(BindableObject bindable)
    {
        if (bindable is not FontSource control)
        {
            return;
        }


        // Every refresh overwrites the inherited FontFamily, Color and Size, so values set
        // directly on them are replaced by the Glyph-prefixed values.
        control.FontFamily = control.GlyphFontFamily.ConvertToFontReference();
        control.Color = control.GlyphColor;
        control.Size = control.GlyphSize;
        control.Glyph = control.Glyph;
    }
}
