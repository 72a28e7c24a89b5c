/*
 * Styles a fixed-height toolbar button whose icon and text colour follow its state. Text colour is
 * bound to IsEnabled. The Glyph string becomes a font icon whose colour is bound to the button's
 * TextColor, so disabling the button greys the text and the icon together.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia.Common.Pages.Map.MapToolbar {
  public class MapToolbarButton : Button {
    public static readonly BindableProperty GlyphProperty =
      BindableProperty.Create(nameof(Glyph), typeof(string), typeof(MapToolbarButton));

    public string Glyph {
      get => (string)GetValue(GlyphProperty);
      set => SetValue(GlyphProperty, value);
    }

    public MapToolbarButton() {
      HeightRequest = 30;
      CornerRadius = 4;
      HorizontalOptions = LayoutOptions.Fill;
      VerticalOptions = LayoutOptions.Fill;

      BackgroundColor = StyleHelper.Aluminium;
      FontSize = 13;

      BindTextColor();
      BindGlyph();
    }

    private void BindTextColor() {
      this.Bind(Button.TextColorProperty, nameof(IsEnabled),
        convert: (bool isEnabled) => {
          // Enabled buttons use the normal text colour, and disabled ones switch to Slate.
          return isEnabled ? StyleHelper.TextColor : StyleHelper.Slate;
        },
        source: this
      );
    }

    private void BindGlyph() {
      this.Bind(Button.ImageSourceProperty, nameof(Glyph), convert: (string glyph) => {
        const FontImageSourceType FONT_FAMILY = FontImageSourceType.FontAwesomeLight;
        const double FONT_SIZE = 14;

        // A null Glyph yields a null ImageSource, which leaves a text-only button. Any non-null
        // string, even an empty one, produces a FontSource.
        if (glyph != null) {
          return
            new FontSource {
              Glyph = glyph,
              GlyphFontFamily = FONT_FAMILY,
              GlyphSize = FONT_SIZE
            }.Bind(
              FontSource.GlyphColorProperty, nameof(TextColor), source: this
            );
        }
        return null;
      },
      source: this
      );
    }
  }
}
