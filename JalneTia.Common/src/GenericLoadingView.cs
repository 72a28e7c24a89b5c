/*
 * Shows a centred spinner, with a label under it that only appears while LoadingText holds
 * non-empty text.
 */
namespace JalneTia;

/// <summary>
/// A full-area overlay with a spinner and an optional loading text, shown over a page while it
/// loads.
/// </summary>
public class GenericLoadingView : ContentView
{
    /// <summary>
    /// The change callback pushes each new value to the label; the default is null, so the label
    /// starts hidden.
    /// </summary>
    public static readonly BindableProperty LoadingTextProperty = BindableProperty.Create(nameof(LoadingText), typeof(string), typeof(GenericLoadingView), propertyChanged: (b, o, n) => ((GenericLoadingView)b).UpdateText());

    /// <summary>
    /// The label is created hidden and stays hidden until UpdateText finds some text.
    /// </summary>
    private readonly Label _label = new() { HorizontalTextAlignment = TextAlignment.Center, TextColor = StyleHelper.TextColor, IsVisible = false };

    public GenericLoadingView()
    {
        BackgroundColor = StyleHelper.White;
        // Spacing separates the spinner from the label only while the label is visible.
        Content = new VerticalStackLayout
        {
            Spacing = 12,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            Children = { new ActivityIndicator { IsRunning = true, Color = StyleHelper.Blueprint }, _label }
        };
    }

    public string LoadingText
    {
        get => (string)GetValue(LoadingTextProperty);
        set => SetValue(LoadingTextProperty, value);
    }

    private void UpdateText()
    {
        _label.Text = LoadingText;
        // Null or empty text hides the label, so the spinner stands alone.
        _label.IsVisible = !string.IsNullOrEmpty(LoadingText);
    }
}
