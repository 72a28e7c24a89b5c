/*
 * Shows a staff member row: a pin image on the left spanning both rows, a bold title on the first
 * line and a fixed description on the second. PinImage and Title are bound with this view as the
 * source, so setting them updates the image and title directly. The description comes from
 * AppStrings and never follows either property.
 */
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Pages.Common.Controls;

namespace JalneTia.Common.Pages.Map.MapActionBar;

public class MapActionBarStaffMemberView : ContentView
{
    /// <summary>
    /// Neither property has a default, so the image and title stay empty until they are set or
    /// bound.
    /// </summary>
    public static readonly BindableProperty PinImageProperty = BindableProperty.Create(
        nameof(PinImage),
        typeof(ImageSource),
        typeof(MapActionBarStaffMemberView), propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(MapActionBarStaffMemberView), propertyChanged: null,
        defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay);

	public ImageSource PinImage
    {
        get => (ImageSource)GetValue(PinImageProperty);
        set => SetValue(PinImageProperty, value);
    }
    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public MapActionBarStaffMemberView()
    {
        Content = Render();
    }

    /// <summary>
    /// The first column sizes to the 40-unit image plus its 5-unit margin, and the second takes the
    /// rest of the width. Both rows size to their labels, and the image spans them so it stays
    /// vertically centered against both lines.
    /// </summary>
    View Render() =>
        new Grid
        {
            ColumnDefinitions = 
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star }
            },
            RowDefinitions = 
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            },
            Children =
            {
                new Image()
                    .Margin(5)
                    .Center()
                    .Row(0)
                    .Column(0)
                    .RowSpan(2)
                    .Size(40)
                    .Bind(Image.SourceProperty,
                        nameof(PinImage),
                        source: this
                    ),
                new Label
                {
                    TextColor = StyleHelper.TextColor
                }
                    .Start().CenterVertical()
                    .Paddings(top: 5, left: 5, right: 0, bottom: 4)
                    .Font(size: 16, bold: true)
                    .Bind(Label.TextProperty,
                        nameof(Title),
                        source: this)
                    .Row(0)
                    .Column(1),
                new Label
                {
                    TextColor = StyleHelper.DetailTextColor,
                    Text = AppStrings.MapActionBarStaffMemberDescription
                }
                    .Start().CenterVertical()
                    .Paddings(top: 0, left: 5, right: 0, bottom: 5)
                    .Font(size: 14)
                    .Row(1)
                    .Column(1)
            }
        };
}
