/*
 * A titled section that can collapse. Children declared in markup go into an inner vertical stack,
 * which sits in a grid under a header bound to this view's title and visibility flags. The header,
 * content and stack are each built once on first access and then cached; the constructor creates
 * all three through Render. Tapping the header toggles the content with a fade-and-slide
 * animation, but only when HidableSectionElements is true. The header is hidden while TitleText is
 * null or empty.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

/// <summary>
/// Elements written inside this view in XAML are added to Children, which means the inner stack.
/// </summary>
[ContentProperty(nameof(Children))]
public class SectionView : ContentView
{
    public static readonly BindableProperty TitleTextProperty =
        BindableProperty.Create(nameof(TitleText), typeof(string), typeof(SectionView));

    public static readonly BindableProperty HidableSectionElementsProperty =
        BindableProperty.Create(nameof(HidableSectionElements), typeof(bool), typeof(SectionView), false);

    public static readonly BindableProperty IsElementsVisibleProperty =
        BindableProperty.Create(nameof(IsElementsVisible), typeof(bool), typeof(SectionView), true);

    /// <summary>
    /// These are filled lazily through ??= in the properties below, so a second access returns the
    /// same instance.
    /// </summary>
    private View? _header;
    private ContentView? _innerContent;
    private VerticalStackLayout? _innerLayout;

    public SectionView()
    {
        Content = Render();
    }

    public View Header => _header ??= RenderHeader();

    public ContentView InnerContent => _innerContent ??= RenderContent();

    public VerticalStackLayout InnerLayout => _innerLayout ??= RenderInnerLayout();

    /// <summary>
    /// Forwards to the stack's own list, and builds the stack on first use.
    /// </summary>
    public IList<Microsoft.Maui.IView> Children => InnerLayout.Children;

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    public bool HidableSectionElements
    {
        get => (bool)GetValue(HidableSectionElementsProperty);
        set => SetValue(HidableSectionElementsProperty, value);
    }

    public bool IsElementsVisible
    {
        get => (bool)GetValue(IsElementsVisibleProperty);
        set => SetValue(IsElementsVisibleProperty, value);
    }

    /// <summary>
    /// The content is added before the header, so the header draws on top of it and the content
    /// slides behind the header while it animates.
    /// </summary>
    private View Render() => new Grid
    {
        RowDefinitions =
        [
            new RowDefinition(GridLength.Auto),
            new RowDefinition(GridLength.Auto),
        ],
        Children =
        {
            InnerContent.Row(1).FillHorizontal(),
            Header.Row(0).FillHorizontal(),
        },
    }.FillHorizontal();

    private View RenderHeader()
    {
        View header = new ListSectionHeader()
                .Bind(ListSectionHeader.TitleTextProperty, nameof(TitleText), source: this)
                .Bind(ListSectionHeader.HidableSectionElementsProperty, nameof(HidableSectionElements), source: this)
                .Bind(ListSectionHeader.IsElementsVisibleProperty, nameof(IsElementsVisible), source: this)
                .Bind(IsVisibleProperty, nameof(TitleText), convert: (string? text) => !string.IsNullOrEmpty(text), source: this);
        // AsyncRelayCommand by default refuses a new run while one is still in progress, so taps
        // during an animation are ignored.
        header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new AsyncRelayCommand(ChangeContentVisibilityAsync) });
        return header;
    }

    private ContentView RenderContent() => new ContentView { Content = InnerLayout }
                .Bind(IsVisibleProperty, nameof(IsElementsVisible), source: this);

    private VerticalStackLayout RenderInnerLayout() => new();

    private async Task ChangeContentVisibilityAsync()
    {
        if (!HidableSectionElements)
            return;

        if (IsElementsVisible)
        {
            await CollapseAsync(InnerContent);
        }
        else
        {
            await ExpandAsync(InnerContent);
        }
    }

    private async Task ExpandAsync(View content, uint length = 250)
    {
        // The content starts one header height above its place, for example -40 for a 40-unit
        // header, and both animations bring it back to 0 and opacity 1 over the same length. The
        // fade is not awaited, so it runs alongside the slide.
        content.TranslationY = -Header.Height;
        IsElementsVisible = true;
        content.Opacity = 0;
        content.FadeTo(1, length);
        await content.TranslateTo(0, 0, length);
    }

    private async Task CollapseAsync(View content, uint length = 250)
    {
        content.FadeTo(0, length);
        await content.TranslateTo(0, -Header.Height, length);
        // Visibility is turned off only after the slide ends. TranslationY stays at -Header.Height
        // until ExpandAsync sets it again.
        IsElementsVisible = false;
    }
}
