/*
 * Bindable item with a caption, a key and a visibility flag; each value can be bound, and bindings
 * see its changes.
 */
using Microsoft.Maui.Controls;

namespace JalneTia.Common.Pages.Common.Controls.Material.Models;

public class RadioItem : BindableObject
{
    public static readonly BindableProperty CaptionProperty = BindableProperty.Create(
        "Caption",
        typeof(string),
        typeof(RadioItem),
        null);

    public string Caption
    {
        get => (string)GetValue(CaptionProperty);
        set => SetValue(CaptionProperty, value);
    }
    public static readonly BindableProperty KeyProperty = BindableProperty.Create(
        "Key",
        typeof(object),
        typeof(RadioItem),
        null);

    /// <summary>
    /// Typed as object so any value can identify the item; it defaults to null.
    /// </summary>
    public object Key
    {
        get => GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }
    /// <summary>
    /// Defaults to true, so an item shows until this is set to false.
    /// </summary>
    public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
        "IsVisible",
        typeof(bool),
        typeof(RadioItem),
        true);

    public bool IsVisible
    {
        get => (bool)GetValue(IsVisibleProperty);
        set => SetValue(IsVisibleProperty, value);
    }
}
