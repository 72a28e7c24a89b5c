/*
 * Builds the toolbar once in its constructor as a 56-high grid of three columns over two rows, and
 * ties each child control to one of the toolbar's own bindable properties. Pages set only those
 * properties, and the bindings carry each value down to the left image button, the title label,
 * the right button or the border, so no child is touched after construction. The controls sit in
 * the top row, and the border sits in a one-unit bottom row that spans all three columns.
 */
using System.Windows.Input;

namespace JalneTia.Common.Views.Common.Controls.Modern;
using Binding = Microsoft.Maui.Controls.Binding;

/// <summary>
/// Top bar of the modern pages: an image button on the left, the title in the middle and a text
/// button on the right, with an optional bottom border. Each part shows only when its Visible
/// property is set.
/// </summary>
public class Toolbar : Grid
{
    public enum ToolbarType
    {
        Light,
        Dark
    }

    public static readonly BindableProperty TypeProperty = BindableProperty.Create(nameof(Type), typeof(ToolbarType), typeof(Toolbar), ToolbarType.Light);
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Toolbar));
    public static readonly BindableProperty TitleTextColorProperty = BindableProperty.Create(nameof(TitleTextColor), typeof(Color), typeof(Toolbar), StyleHelper.TextColor);
    /// <summary>
    /// If a page sets nothing, it gets both buttons shown, the right one enabled, no border, title
    /// text in StyleHelper.TextColor and a right button filled with StyleHelper.Blueprint.
    /// </summary>
    public static readonly BindableProperty BottomBorderVisibleProperty = BindableProperty.Create(nameof(BottomBorderVisible), typeof(bool), typeof(Toolbar), false);
    public static readonly BindableProperty LeftButtonVisibleProperty = BindableProperty.Create(nameof(LeftButtonVisible), typeof(bool), typeof(Toolbar), true);
    public static readonly BindableProperty LeftButtonCommandProperty = BindableProperty.Create(nameof(LeftButtonCommand), typeof(ICommand), typeof(Toolbar));
    public static readonly BindableProperty LeftButtonImageSourceProperty = BindableProperty.Create(nameof(LeftButtonImageSource), typeof(ImageSource), typeof(Toolbar));
    public static readonly BindableProperty RightButtonVisibleProperty = BindableProperty.Create(nameof(RightButtonVisible), typeof(bool), typeof(Toolbar), true);
    public static readonly BindableProperty RightButtonTextProperty = BindableProperty.Create(nameof(RightButtonText), typeof(string), typeof(Toolbar));
    public static readonly BindableProperty RightButtonCommandProperty = BindableProperty.Create(nameof(RightButtonCommand), typeof(ICommand), typeof(Toolbar));
    public static readonly BindableProperty RightButtonEnabledProperty = BindableProperty.Create(nameof(RightButtonEnabled), typeof(bool), typeof(Toolbar), true);
    public static readonly BindableProperty RightButtonBackgroundColorProperty = BindableProperty.Create(nameof(RightButtonBackgroundColor), typeof(Color), typeof(Toolbar), StyleHelper.Blueprint);

    public ToolbarType Type { get => (ToolbarType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public Color TitleTextColor { get => (Color)GetValue(TitleTextColorProperty); set => SetValue(TitleTextColorProperty, value); }
    public bool BottomBorderVisible { get => (bool)GetValue(BottomBorderVisibleProperty); set => SetValue(BottomBorderVisibleProperty, value); }
    public bool LeftButtonVisible { get => (bool)GetValue(LeftButtonVisibleProperty); set => SetValue(LeftButtonVisibleProperty, value); }
    public ICommand LeftButtonCommand { get => (ICommand)GetValue(LeftButtonCommandProperty); set => SetValue(LeftButtonCommandProperty, value); }
    public ImageSource LeftButtonImageSource { get => (ImageSource)GetValue(LeftButtonImageSourceProperty); set => SetValue(LeftButtonImageSourceProperty, value); }
    public bool RightButtonVisible { get => (bool)GetValue(RightButtonVisibleProperty); set => SetValue(RightButtonVisibleProperty, value); }
    public string RightButtonText { get => (string)GetValue(RightButtonTextProperty); set => SetValue(RightButtonTextProperty, value); }
    public ICommand RightButtonCommand { get => (ICommand)GetValue(RightButtonCommandProperty); set => SetValue(RightButtonCommandProperty, value); }
    public bool RightButtonEnabled { get => (bool)GetValue(RightButtonEnabledProperty); set => SetValue(RightButtonEnabledProperty, value); }
    public Color RightButtonBackgroundColor { get => (Color)GetValue(RightButtonBackgroundColorProperty); set => SetValue(RightButtonBackgroundColorProperty, value); }

    public Toolbar()
    {
        // The bottom row is a fixed 1 whether or not the border shows, so the control row gets the
        // remaining 55 of the requested 56.
        HeightRequest = 56;
        // The two star columns always share the leftover width equally around the Auto title
        // column, which keeps the title centred; for example, a 360-wide bar with a 120-wide title
        // leaves 120 on each side.
        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = GridLength.Star },
        };
        RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = 1 },
        };

        var leftButton = new Microsoft.Maui.Controls.ImageButton
        {
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(12, 0, 0, 0),
            AutomationId = "ToolbarLeftButton",
        };
        // Every binding names this toolbar as its source, so it reads the toolbar's properties
        // whatever BindingContext the page gives the toolbar.
        leftButton.SetBinding(IsVisibleProperty, new Binding(nameof(LeftButtonVisible), source: this));
        leftButton.SetBinding(Microsoft.Maui.Controls.ImageButton.CommandProperty, new Binding(nameof(LeftButtonCommand), source: this));
        leftButton.SetBinding(Microsoft.Maui.Controls.ImageButton.SourceProperty, new Binding(nameof(LeftButtonImageSource), source: this));

        var titleLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            FontSize = 18,
            LineBreakMode = LineBreakMode.TailTruncation,
        };
        // Tail truncation keeps the title on one line, cutting its end when it does not fit.
        titleLabel.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
        titleLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(TitleTextColor), source: this));

        // The right button's text colour is fixed here and not bound, so only its background,
        // text, command, visibility and enabled state follow the toolbar.
        var rightButton = new ToolbarButton
        {
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Margin = new Thickness(0, 0, 12, 0),
            TextColor = StyleHelper.LightTextColor,
            AutomationId = "ToolbarRightButton",
        };
        rightButton.SetBinding(IsVisibleProperty, new Binding(nameof(RightButtonVisible), source: this));
        rightButton.SetBinding(Button.TextProperty, new Binding(nameof(RightButtonText), source: this));
        rightButton.SetBinding(Button.CommandProperty, new Binding(nameof(RightButtonCommand), source: this));
        // In MAUI a button with a command is enabled only when both this flag is true and the
        // bound command's CanExecute allows it.
        rightButton.SetBinding(IsEnabledProperty, new Binding(nameof(RightButtonEnabled), source: this));
        rightButton.SetBinding(BackgroundColorProperty, new Binding(nameof(RightButtonBackgroundColor), source: this));

        // The colour and the 1-unit height are fixed; only its visibility follows
        // BottomBorderVisible.
        var bottomBorder = new BoxView { Color = StyleHelper.Aluminium, HeightRequest = 1 };
        bottomBorder.SetBinding(IsVisibleProperty, new Binding(nameof(BottomBorderVisible), source: this));

        // Each Add call gives the view, then the column, then the row, so the three controls fill
        // the top row from left to right.
        this.Add(leftButton, 0, 0);
        this.Add(titleLabel, 1, 0);
        this.Add(rightButton, 2, 0);
        this.Add(bottomBorder, 0, 1);
        // Without this span the border would cover only the left column; spanning all three makes
        // it run the full width under the bar.
        SetColumnSpan((BindableObject)bottomBorder, 3);
    }
}
