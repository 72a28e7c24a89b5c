/*
 * Builds a two-row address card with a 40-unit pin image spanning both rows on the left, a bold
 * title on the top row and a fixed description string beneath it. The image and the title are
 * bound to this view's own PinImage and Title bindable properties. Setting either property later
 * updates what is shown without rebuilding the grid.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Controls;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Map.MapActionBar {
  public class MapActionBarAddressView : ContentView {
    public static readonly BindableProperty PinImageProperty =
      BindableProperty.Create(nameof(PinImage), typeof(ImageSource), typeof(MapActionBarAddressView));

    public ImageSource PinImage {
      get => (ImageSource)GetValue(PinImageProperty);
      set => SetValue(PinImageProperty, value);
    }

    public static readonly BindableProperty TitleProperty =
      BindableProperty.Create(nameof(Title), typeof(string), typeof(MapActionBarAddressView));

    public string Title {
      get => (string)GetValue(TitleProperty);
      set => SetValue(TitleProperty, value);
    }

    public MapActionBarAddressView() {
      // The grid is built once, here. Its bindings use source: this, so changing the
      // BindingContext does not affect the image or the title.
      this.Content = Render();
    }

    /// <summary>
    /// The description label has no binding, so its text stays whatever AppStrings gives when the
    /// view is constructed.
    /// </summary>
    View Render() {
      return new Grid {
        ColumnDefinitions = Columns.Define(Auto, Star),
        RowDefinitions = Rows.Define(Auto, Auto),
        Children = {
          new Image()
            .Margin(5)
            .Center()
            .Column(0).Row(0).RowSpan(2)
            .Size(40)
            .Bind(Image.SourceProperty, nameof(PinImage), source: this),

          new Label { TextColor = StyleHelper.TextColor }
            .Start()
            .CenterVertical()
            .Paddings(5, 5, 0, 4)
            .Font(size: 16, bold: true)
            .Row(0).Column(1)
            .Bind(Label.TextProperty, nameof(Title), source: this),

          new Label {
            TextColor = StyleHelper.DetailTextColor,
            Text = AppStrings.MapActionBarAddressDescription
          }
            .Start()
            .CenterVertical()
            .Paddings(5, 0, 0, 5)
            .Font(size: 14)
            .Row(1).Column(1)
        }
      };
    }
  }
}
