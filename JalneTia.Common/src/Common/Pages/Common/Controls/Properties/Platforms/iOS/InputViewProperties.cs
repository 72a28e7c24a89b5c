/*
 * Defines an attached bool property for input views that defaults to true. It can be read or set
 * through the static accessors or chained from an On<iOS>() platform configuration.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace JalneTia.Common.Pages.Common.Controls.Properties.Platforms.iOS;

public static class InputViewProperties
{
    /// <summary>
    /// Registered with InputView as owner and a default of true, so elements that never set it read
    /// back true.
    /// </summary>
    public static readonly BindableProperty InputAccessoryViewHiddenProperty = BindableProperty.Create(
        "InputAccessoryViewHidden", typeof(bool), typeof(InputView), true);

    public static bool GetInputAccessoryViewHidden(BindableObject element)
    {
        return (bool)element.GetValue(InputAccessoryViewHiddenProperty);
    }

    public static void SetInputAccessoryViewHidden(BindableObject element, bool value)
    {
        element.SetValue(InputAccessoryViewHiddenProperty, value);
    }

    /// <summary>
    /// Writes the value onto the configured element and returns the same configuration so further
    /// iOS settings can be chained.
    /// </summary>
    public static IPlatformElementConfiguration<Microsoft.Maui.Controls.PlatformConfiguration.iOS, InputView> SetInputAccessoryViewHidden(
        this IPlatformElementConfiguration<Microsoft.Maui.Controls.PlatformConfiguration.iOS, InputView> config, bool value)
    {
        SetInputAccessoryViewHidden(config.Element, value);
        return config;
    }
}
