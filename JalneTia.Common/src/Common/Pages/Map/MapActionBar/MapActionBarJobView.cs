/*
 * Displays a job's details in the map action bar as a two-column grid, with title, description and
 * a rounded badge stacked in the wide left column and a pin image on the right. Five bindable
 * properties hold the data. Render, called once from the constructor, binds each child to those
 * properties with this view as the source, so setting a property updates its element without
 * rebuilding the tree. The integer badge colour is converted through StyleHelper and SkiaSharp
 * into a MAUI colour.
 */
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;
using Microsoft.Maui.Controls.Shapes;
using static JalneTia.StyleHelper;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace JalneTia.Common.Pages.Map.MapActionBar {
  /// <summary>
  /// Action bar content for a job: title, description and coloured badge stacked on the left, pin
  /// image on the right.
  /// </summary>
  public class MapActionBarJobView : ContentView {
    /// <summary>
    /// Registered with no default value, so Title reads as null until it is set, and the title
    /// label shows no text.
    /// </summary>
    public static readonly BindableProperty TitleProperty =
      BindableProperty.Create(nameof(Title), typeof(string), typeof(MapActionBarJobView));

    public string Title {
      get => (string)GetValue(TitleProperty);
      set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty DescriptionProperty =
      BindableProperty.Create(nameof(Description), typeof(string), typeof(MapActionBarJobView));

    public string Description {
      get => (string)GetValue(DescriptionProperty);
      set => SetValue(DescriptionProperty, value);
    }

    public static readonly BindableProperty BadgeTextProperty =
      BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(MapActionBarJobView));

    public string BadgeText {
      get => (string)GetValue(BadgeTextProperty);
      set => SetValue(BadgeTextProperty, value);
    }

    /// <summary>
    /// Holds the badge colour as an integer that is never used directly; wherever the badge reads
    /// it, it is converted through StyleHelper.FromColorAsIntToSKColor and then ToMauiColor.
    /// </summary>
    public static readonly BindableProperty BadgeColorProperty =
      BindableProperty.Create(nameof(BadgeColor), typeof(int), typeof(MapActionBarJobView));

    public int BadgeColor {
      get => (int)GetValue(BadgeColorProperty);
      set => SetValue(BadgeColorProperty, value);
    }

    /// <summary>
    /// Shown in the right column, where Size(40) requests a 40 by 40 image whatever the source's
    /// own dimensions.
    /// </summary>
    public static readonly BindableProperty PinImageProperty =
      BindableProperty.Create(nameof(PinImage), typeof(ImageSource), typeof(MapActionBarJobView));

    public ImageSource PinImage {
      get => (ImageSource)GetValue(PinImageProperty);
      set => SetValue(PinImageProperty, value);
    }

    /// <summary>
    /// Content is built once here; later property changes arrive through the bindings.
    /// </summary>
    public MapActionBarJobView() {
      // Every binding uses this view as its source, so assigning a BindingContext alone feeds none
      // of the labels; values must reach these properties, either set directly or bound from
      // outside.
      this.Content = Render();
    }

    /// <summary>
    /// Badge sits in the third row, and the pin spans all three rows in the auto column.
    /// </summary>
    View Render() {
      // BadgeColor is read here during construction, before any caller can set it, so
      // BackgroundColor starts from the property's unset value; later colours reach the badge only
      // through its Background binding. The Star column gives the text whatever width is left
      // after the pin's Auto column.
      return new Grid {
        RowDefinitions = Rows.Define(Auto, Auto, Auto),
        ColumnDefinitions = Columns.Define(Star, Auto),
        Children = {
          new Label { TextColor = TextColor }
            .Start().CenterVertical().Paddings(5, 5, 0, 4).Font(size: 16, bold: true)
            .Row(0).Column(0)
            .Bind(Label.TextProperty, nameof(Title), source: this),

          new Label { TextColor = StyleHelper.DetailTextColor }
            .Start().CenterVertical().Paddings(5, 0, 0, 6).Font(size: 14)
            .Row(1).Column(0)
            .Bind(Label.TextProperty, nameof(Description), source: this),

          new Border {
            StrokeShape = new RoundRectangle { CornerRadius = 5 },
            BackgroundColor = StyleHelper.FromColorAsIntToSKColor(BadgeColor).ToMauiColor(),
            Content = new Label { TextColor = StyleHelper.TextColorOnDark }.CenterVertical().Start().Font(size: 14)
              .Bind(Label.TextProperty, nameof(BadgeText), source: this)
          }.Bind(Border.BackgroundProperty, nameof(BadgeColor), convert: (int color) => StyleHelper.FromColorAsIntToSKColor(color).ToMauiColor(), source: this)
            .Paddings(8, 3, 8, 4).Start().CenterVertical().Margins(5, 0, 0, 5)
            .Row(2).Column(0),

          new Image().Center().Margin(3).RowSpan(3).Column(1).Size(40)
            .Bind(Image.SourceProperty, nameof(PinImage), source: this)
        }
      }.FillHorizontal().Bottom();
    }
  }
}
