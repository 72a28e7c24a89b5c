/*
 * Builds, in code, a list row whose labels, badge, arrow and border are each bound to one of the
 * cell's own bindable properties, so a page sets or binds those properties and never reaches into
 * the child views. The constructor creates every view once, using the local Text helper for the
 * four labels, and places them in a three-column grid above a one-unit border. From then on, every
 * change reaches the views through those bindings. A private converter turns the accessory type
 * into the arrow's visibility.
 */
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

namespace JalneTia;

/// <summary>
/// List row with a title over its subtext and a badge beside the title on the left, the detail
/// text over its subtext on the right, then the disclosure arrow and an optional bottom border.
/// </summary>
public class DetailedTextWithBadgeViewCell : CellViewLayout
{
    public static readonly BindableProperty TitleSubtextProperty = BindableProperty.Create(nameof(TitleSubtext), typeof(string), typeof(DetailedTextWithBadgeViewCell));
    public static readonly BindableProperty DetailSubtextProperty = BindableProperty.Create(nameof(DetailSubtext), typeof(string), typeof(DetailedTextWithBadgeViewCell));
    public static readonly BindableProperty BadgeTextProperty = BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(DetailedTextWithBadgeViewCell));
    /// <summary>
    /// The badge, the border and the arrow all start hidden, because these defaults are false,
    /// false and None; the three text properties start as null.
    /// </summary>
    public static readonly BindableProperty IsBadgeVisibleProperty = BindableProperty.Create(nameof(IsBadgeVisible), typeof(bool), typeof(DetailedTextWithBadgeViewCell), false);
    public static readonly BindableProperty AccessoryViewTypeProperty = BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(DetailedTextWithBadgeViewCell), AccessoryViewType.None);
    public static readonly BindableProperty ShouldShowBottomBorderProperty = BindableProperty.Create(nameof(ShouldShowBottomBorder), typeof(bool), typeof(DetailedTextWithBadgeViewCell), false);

    public DetailedTextWithBadgeViewCell()
    {
        // Every label binds to the cell itself as its source rather than to its BindingContext.
        // The row's data therefore reaches a label only when the cell's matching property is set
        // or bound, for example TitleText for the title and DetailSubtext for the right-hand
        // subtext.
        Label Text(string path, double size, Color color, TextAlignment alignment = TextAlignment.Start)
        {
            var label = new Label { FontSize = size, TextColor = color, HorizontalTextAlignment = alignment };
            label.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding(path, source: this));
            return label;
        }

        // The badge sits in the title's horizontal stack, so when it is visible it shifts nothing
        // else in the row.
        var badge = new BadgeView { VerticalOptions = LayoutOptions.Center };
        badge.SetBinding(BadgeView.TextProperty, new Microsoft.Maui.Controls.Binding(nameof(BadgeText), source: this));
        badge.SetBinding(IsVisibleProperty, new Microsoft.Maui.Controls.Binding(nameof(IsBadgeVisible), source: this));

        var arrow = new Image { Source = ImageSourceHelper.ForwardButton, WidthRequest = 12, HeightRequest = 12, VerticalOptions = LayoutOptions.Center };
        // The arrow shows only while AccessoryViewType is Disclosure; None, the default, and any
        // other value hide it.
        arrow.SetBinding(IsVisibleProperty, new Microsoft.Maui.Controls.Binding(nameof(AccessoryViewType), source: this, converter: new AccessoryVisibleConverter()));

        var border = new BoxView { HeightRequest = 1, BackgroundColor = StyleHelper.Aluminium };
        border.SetBinding(IsVisibleProperty, new Microsoft.Maui.Controls.Binding(nameof(ShouldShowBottomBorder), source: this));

        // The title column is star-sized and takes whatever width the auto-sized detail column and
        // arrow leave over, so the detail text and arrow keep their natural size.
        var row = new Grid
        {
            Padding = new Thickness(12, 8),
            ColumnSpacing = 8,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) }
        };
        row.Add(new VerticalStackLayout
        {
            Children =
            {
                new HorizontalStackLayout { Spacing = 6, Children = { Text(nameof(TitleText), 17, StyleHelper.TextColor), badge } },
                Text(nameof(TitleSubtext), 14, StyleHelper.DisabledTextColor)
            }
        }, 0);
        // The detail texts are centred vertically against the left-hand stack, which grows taller
        // whenever a title subtext is shown.
        row.Add(new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.Center,
            Children = { Text(nameof(DetailText), 17, StyleHelper.TextColor, TextAlignment.End), Text(nameof(DetailSubtext), 14, StyleHelper.DisabledTextColor, TextAlignment.End) }
        }, 1);
        row.Add(arrow, 2);

        // A spacing of 0 keeps the border directly under the row, and the white background sits
        // behind both the row and the border.
        Content = new VerticalStackLayout { Spacing = 0, BackgroundColor = StyleHelper.White, Children = { row, border } };
    }

    public string TitleSubtext { get => (string)GetValue(TitleSubtextProperty); set => SetValue(TitleSubtextProperty, value); }

    public string DetailSubtext { get => (string)GetValue(DetailSubtextProperty); set => SetValue(DetailSubtextProperty, value); }

    public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }

    public bool IsBadgeVisible { get => (bool)GetValue(IsBadgeVisibleProperty); set => SetValue(IsBadgeVisibleProperty, value); }

    public AccessoryViewType AccessoryViewType { get => (AccessoryViewType)GetValue(AccessoryViewTypeProperty); set => SetValue(AccessoryViewTypeProperty, value); }

    public bool ShouldShowBottomBorder { get => (bool)GetValue(ShouldShowBottomBorderProperty); set => SetValue(ShouldShowBottomBorderProperty, value); }

    private class AccessoryVisibleConverter : IValueConverter
    {
        /// <summary>
        /// The pattern test gives false for null or for any other type, so an unset or mismatched
        /// binding hides the arrow.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is AccessoryViewType.Disclosure;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
    }
}
