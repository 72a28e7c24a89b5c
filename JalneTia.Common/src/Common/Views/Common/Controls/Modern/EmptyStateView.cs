/*
 * Shows a centred placeholder made of an image, a bold title, a wrapped description and a
 * link-styled button, all bound to this view's own bindable properties. A page sets those
 * properties, and the bindings update the children without rebuilding them. Tapping the button
 * runs ReachHelpCommand, which reads a feature flag from the app's service locator. If the flag is
 * on, it opens a chat view model as a modal, seeded with ChatBotWindowTitle as its search term.
 * Otherwise it launches LearnMoreLink through the platform launcher.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia.Common.Views.Common.Controls.Modern;

public class EmptyStateView : ContentView
{
    private ICommand? _reachHelpCommand;

    public EmptyStateView()
    {
        // The visual tree is built once here, so later property changes reach the children only
        // through their bindings.
        Content = Render();
    }

    private View Render()
    {
        return new VerticalStackLayout
            {
                Spacing = 5,
                Children =
                {
                    RenderEmptyStateImage(),
                    RenderEmptyStateTitle(),
                    RenderEmptyStateDescription(),
                    RenderEmptyLearnMoreLink()
                }
            }
            .Margin(20, 0)
            .CenterHorizontal()
            .CenterVertical();
    }

    private View RenderEmptyStateImage()
    {
        // Setting BindingContext to this makes the path resolve against this view's ImageSource
        // rather than the binding context inherited from the hosting page. Without it, the lookup
        // would go to the page's view model.
        return new Image { BindingContext = this }
            .Bind(Image.SourceProperty, nameof(ImageSource))
            .Height(120)
            .Width(120)
            .Margin(25)
            .CenterHorizontal();
    }

    private View RenderEmptyStateTitle()
    {
        return new Label { BindingContext = this, HorizontalTextAlignment = TextAlignment.Center }
            .Bind(Label.TextProperty, nameof(Title))
            .Bold()
            .FontSize(18)
            .TextColor(StyleHelper.DuctTape)
            .CenterHorizontal();
    }

    private View RenderEmptyStateDescription()
    {
        return new Label
            {
                BindingContext = this, HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap
            }
            .Bind(Label.TextProperty, nameof(Description))
            .FontSize(16)
            .TextColor(StyleHelper.DuctTape)
            .CenterHorizontal();
    }

    private View RenderEmptyLearnMoreLink()
    {
        // The transparent background makes the button read as a link. Both its caption and its
        // command are bound to members of this view.
        return new Button { BindingContext = this, TextColor = StyleHelper.Blueprint, BackgroundColor = Colors.Transparent }
            .Bind(Button.TextProperty, nameof(LearnMoreCaption))
            .BindCommand(nameof(ReachHelpCommand))
            .FontSize(17)
            .Padding(0, 35)
            .CenterHorizontal();
    }

    #region Binding properties

    public ImageSource? ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public string? Title
    {
        get => (string?)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string? Description
    {
        get => (string?)GetValue(DescriptionProperty);
        set => SetValue(DescriptionProperty, value);
    }

    public string? LearnMoreCaption
    {
        get => (string?)GetValue(LearnMoreCaptionProperty);
        set => SetValue(LearnMoreCaptionProperty, value);
    }

    public string? LearnMoreLink
    {
        get => (string?)GetValue(LearnMoreLinkProperty);
        set => SetValue(LearnMoreLinkProperty, value);
    }

    public string? ChatBotWindowTitle
    {
        get => (string?)GetValue(ChatBotWindowTitleProperty);
        set => SetValue(ChatBotWindowTitleProperty, value);
    }

    /// <summary>
    /// None of these properties gets a default value, so each stays null until set. The bound image
    /// or label then simply shows nothing.
    /// </summary>
    public static readonly BindableProperty ImageSourceProperty =
        BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(EmptyStateView));

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(nameof(Title), typeof(string), typeof(EmptyStateView));

    public static readonly BindableProperty DescriptionProperty =
        BindableProperty.Create(nameof(Description), typeof(string), typeof(EmptyStateView));

    public static readonly BindableProperty LearnMoreCaptionProperty =
        BindableProperty.Create(nameof(LearnMoreCaption), typeof(string), typeof(EmptyStateView));

    public static readonly BindableProperty LearnMoreLinkProperty =
        BindableProperty.Create(nameof(LearnMoreLink), typeof(string), typeof(EmptyStateView));

    public static readonly BindableProperty ChatBotWindowTitleProperty =
        BindableProperty.Create(nameof(ChatBotWindowTitle), typeof(string), typeof(EmptyStateView));

    #endregion

    #region Bindable Commands

    /// <summary>
    /// The command is created on first read and cached in the field, so every read returns the same
    /// instance.
    /// </summary>
    public ICommand ReachHelpCommand => _reachHelpCommand ??= new AsyncRelayCommand(OnReachHelpCommandAsync);

    private async Task OnReachHelpCommandAsync()
    {
        // The flag is checked on every tap rather than at construction, so a change in the flag
        // takes effect on the next tap.
        if (AppContext.GetService<IFeatureFlagService>().IsZendeskEnabled())
        {
            await OpenChatBotWindowAsync();
        }
        else
        {
            await OpenHelpLinkAsync();
        }
    }

    private async Task OpenChatBotWindowAsync()
    {
        var zendesk = AppContext.GetService<ZendeskViewModel>();
        // The search term is assigned before the modal is shown and may be null if no window title
        // was set.
        zendesk.SearchTerm = ChatBotWindowTitle;

        await AppContext.GetService<IPageNavigationService>().ShowModalAsync(zendesk, TransitionAnimation.Slide);
    }

    private async Task OpenHelpLinkAsync()
    {
        // A null, empty or whitespace link makes the tap do nothing, although the button stays
        // enabled and visible.
        if (!string.IsNullOrWhiteSpace(LearnMoreLink))
        {
            await Launcher.OpenAsync(LearnMoreLink);
        }
    }

    #endregion
}
