/*
 * Turns any content into a bottom-anchored action bar. The constructor installs a ControlTemplate
 * whose Border is rounded only at the top corners and shadowed upward, and wraps the view's own
 * Content in a ContentPresenter beside a chevron glyph. A tap anywhere on the border runs the
 * bound Command, so callers only set Content and Command and add no gesture handling of their own.
 */
using System.Windows.Input;
using SkiaSharp;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using JalneTia.Common.Pages;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Map.MapActionBar {
  public class MapActionBarControlTemplate : ContentView {
    public static readonly BindableProperty CommandProperty =
      BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MapActionBarControlTemplate));

    public ICommand Command {
      get => (ICommand)GetValue(CommandProperty);
      set => SetValue(CommandProperty, value);
    }

    public MapActionBarControlTemplate() {
      HorizontalOptions = LayoutOptions.Fill;
      VerticalOptions = LayoutOptions.End;
      // The template factory is RenderActionBar. Its bindings point back at this view, which keeps
      // the presented content and the tap command tied to this instance's properties.
      ControlTemplate = new ControlTemplate(RenderActionBar);
    }

    View RenderActionBar() {
      // The bottom margin of -1 pushes the bar one unit past its lower edge. The shadow offset of
      // (0, -10) casts the shadow above the bar rather than below it.
      return new Border {
        BackgroundColor = StyleHelper.Paper,
        StrokeShape = new RoundRectangle {
          CornerRadius = new CornerRadius(10, 10, 0, 0)
        },
        StrokeThickness = 0,
        Shadow = new Shadow {
          Brush = StyleHelper.Coal,
          Offset = new Point(0, -10),
          Opacity = 0.2f,
          Radius = 5
        },
        GestureRecognizers = {
          new TapGestureRecognizer()
            .Bind(TapGestureRecognizer.CommandProperty, nameof(Command), source: this)
        },
        Content = new Grid {
          RowDefinitions = Rows.Define(Auto),
          ColumnDefinitions = Columns.Define(Star, Auto),

          Children = {
            new ContentPresenter()
              .Bind(ContentPresenter.ContentProperty, nameof(Content), source: this)
              .Column(0),

            new FontImage {
              Glyph = "〉",
              GlyphColor=StyleHelper.Concrete,
              GlyphSize=16,
              GlyphFontFamily=FontImageSourceType.FontAwesomeSolid
            }
              .Margin(5).Center()
              .Column(1)
          }
        }.Bottom().FillHorizontal()
      }.Fill().Margins(0,0,0,-1).Padding(10);
    }
  }
}
