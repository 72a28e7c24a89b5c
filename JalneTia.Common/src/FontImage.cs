/*
 * Displays a font glyph as an image by building a FontImageSource from Glyph, GlyphColor,
 * GlyphSize and an optional GlyphFontFamily. Glyph, colour and size changes refresh the image
 * through their property-changed callbacks. The OnPropertyChanged override also refreshes on
 * changes to the font family, which has no callback. Each refresh either clears Source or replaces
 * it with a new FontImageSource.
 */
using System.Runtime.CompilerServices;
using JalneTia.Common.Framework.Helpers;

namespace JalneTia;


public class FontImage : Microsoft.Maui.Controls.Image
{
    public static readonly BindableProperty GlyphProperty = BindableProperty.Create(nameof(Glyph), typeof(string), typeof(FontImage), default(string), propertyChanged: OnGlyphChanged);

	
    public string Glyph
    {
        get => (string)GetValue(GlyphProperty);
        set => SetValue(GlyphProperty, value);
    }

    public static readonly BindableProperty GlyphColorProperty = BindableProperty.Create(nameof(GlyphColor), typeof(Color), typeof(FontImage), default(Color), propertyChanged: OnGlyphChanged);


    public Color GlyphColor
    {
        get => (Color)GetValue(GlyphColorProperty);
        set => SetValue(GlyphColorProperty, value);
    }

    /// <summary>
    /// The default size is taken from Button's FontSize default, so glyphs match button text unless
    /// a size is set.
    /// </summary>
    public static readonly BindableProperty GlyphSizeProperty = BindableProperty.Create(nameof(GlyphSize), typeof(double), typeof(FontImage), Microsoft.Maui.Controls.Button.FontSizeProperty.DefaultValue, propertyChanged: OnGlyphChanged);


    /// <summary>
    /// The converter lets XAML give GlyphSize as a named font size as well as a number.
    /// </summary>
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

        // This check is the only refresh path for GlyphFontFamily. Glyph and GlyphColor also have
        // callbacks, so a change to either can run the refresh from both paths.
        if(propertyName == nameof(GlyphFontFamily) || propertyName == nameof(GlyphColor) || propertyName == nameof(GlyphColor) || propertyName == nameof(Glyph))
        {
            RefreshImageSource(this);
        }
    }

    public static readonly BindableProperty GlyphFontFamilyProperty = BindableProperty.Create(nameof(GlyphFontFamily), typeof(FontImageSourceType?), typeof(FontImage), default(FontImageSourceType?));


    public FontImageSourceType? GlyphFontFamily
    {
        get => (FontImageSourceType?)GetValue(GlyphFontFamilyProperty);
        set => SetValue(GlyphFontFamilyProperty, value);
    }


    static void RefreshImageSource(BindableObject bindable)
    {
        if(bindable is not FontImage control)
        {
            return;
        }

        var glyphValue = control.Glyph;

        // A null or empty glyph clears Source, so no image is shown.
        if (string.IsNullOrEmpty(glyphValue))
        {
            control.Source = default(Microsoft.Maui.Controls.ImageSource);
            return;
        }

        var color = control.GlyphColor;
        var fontSize = control.GlyphSize;
        // The optional family enum is turned into a font family name by ConvertToFontReference.
        var fontFamily = control.GlyphFontFamily.ConvertToFontReference();
        
        // A fresh source object is assigned each time, so the Image always sees a Source change.
        control.Source = new Microsoft.Maui.Controls.FontImageSource
        {
            FontFamily = fontFamily,
            Color = color,
            Size = fontSize,
            Glyph = glyphValue
        };
    }
}
