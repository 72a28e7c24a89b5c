/*
 * An image button that acts as a checkbox by showing the active or empty checkbox image to match
 * IsChecked. The class does not change IsChecked itself, so callers set or bind it to switch the
 * image.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Maui.Markup;

namespace JalneTia.Common.Pages.Common.Controls.Modern;

public class MauiCheckBox : ImageButton
{
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
        nameof(IsChecked),
        typeof(bool),
        typeof(MauiCheckBox),
        defaultValue: false,
        propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public bool IsChecked
    {
        get => (bool)GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public MauiCheckBox()
    {
        // The converter maps true to the active image and false to the empty one, updating Source
        // each time IsChecked changes.
        this.Bind<MauiCheckBox, bool, ImageSource>(
            ImageButton.SourceProperty,
            nameof(IsChecked),
            convert: (value) => 
			(
				value ? 
				ImageSourceHelper.ActiveCheckbox : 
				ImageSourceHelper.EmptyCheckbox),
            source: this);
    }
}
