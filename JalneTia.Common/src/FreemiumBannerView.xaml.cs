/*
 * A banner view built on a MAUI Frame that exposes four bindable properties, a dismissed flag, a
 * dismiss command, a learn-more command and a reward amount text, so a page can drive it through
 * data binding. Each property is backed by a static BindableProperty in OneWay mode.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FreemiumBannerView : Microsoft.Maui.Controls.Frame
{
    /// <summary>
    /// Registered under the name Dismissed, which bindings use, even though the field has a
    /// different prefix. OneWay means values set on the view are not written back to a bound
    /// source.
    /// </summary>
    public static readonly BindableProperty FreemiumDismissedProperty =
        BindableProperty.Create(nameof(Dismissed), typeof(bool), typeof(FreemiumBannerView), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public bool Dismissed
    {
        get => (bool)GetValue(FreemiumDismissedProperty);
        set => SetValue(FreemiumDismissedProperty, value);
    }

    /// <summary>
    /// Starts as null until a command is bound or assigned.
    /// </summary>
    public static readonly BindableProperty DismissedCommandProperty =
        BindableProperty.Create(nameof(DismissedCommand), typeof(ICommand), typeof(FreemiumBannerView), null,
            Microsoft.Maui.Controls.BindingMode.OneWay);

    public ICommand DismissedCommand
    {
        get => (ICommand)GetValue(DismissedCommandProperty);
        set => SetValue(DismissedCommandProperty, value);
    }

    public static readonly BindableProperty LearnMoreCommandProperty =
        BindableProperty.Create(nameof(LearnMoreCommand), typeof(ICommand), typeof(FreemiumBannerView), null,
            Microsoft.Maui.Controls.BindingMode.OneWay);

    public ICommand LearnMoreCommand
    {
        get => (ICommand)GetValue(LearnMoreCommandProperty);
        set => SetValue(LearnMoreCommandProperty, value);
    }

    public static readonly BindableProperty RewardAmountProperty =
        BindableProperty.Create(nameof(RewardAmount), typeof(string), typeof(FreemiumBannerView), null,
            Microsoft.Maui.Controls.BindingMode.OneWay);

    public string RewardAmount
    {
        get => (string)GetValue(RewardAmountProperty);
        set => SetValue(RewardAmountProperty, value);
    }

    public FreemiumBannerView()
    {
        // Loads the compiled XAML layout, so child elements exist only after this call.
        InitializeComponent();
    }
}
