/*
 * A circular floating action button that grows in when its parent page appears and shrinks out
 * when the page disappears. Setting ParentPage moves the Appearing and Disappearing subscriptions
 * from the old page to the new one. Each animation step resizes the inner button according to the
 * platform and rebuilds its shadow in proportion to the current size. The click handler records a
 * Raygun breadcrumb and a user action log entry for the current screen.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using JalneTia.Resources;
using Mellatra.Core.Infrastructure.Exceptions;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mindscape.Raygun4Net.Breadcrumbs;
using Microsoft.Maui.Devices;

namespace JalneTia;

public partial class MauiFloatingActionButton
{
    /// <summary>
    /// Passed to Animation.Commit as the total length of 300 ms and a frame rate of 16 ms, giving
    /// about 19 steps per animation.
    /// </summary>
    private const int AnimationSpeed = 300;
    private const int AnimationRate = 16;

    /// <summary>
    /// Full diameter of the button in device-independent units, and the icon size at that diameter.
    /// </summary>
    private const int Size = 56;
    private const int ImageSize = 24;

    public static readonly BindableProperty ParentPageProperty =
        BindableProperty.Create(nameof(ParentPage), typeof(Page), typeof(MauiFloatingActionButton), null,
            Microsoft.Maui.Controls.BindingMode.OneWay, null, OnParentPageChanged);

    /// <summary>
    /// Specifies the Command to be executed when this FAB is clicked
    /// </summary>
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(
        nameof(Command),
        typeof(ICommand),
        typeof(MauiFloatingActionButton),
        default(ICommand),
        Microsoft.Maui.Controls.BindingMode.OneWay);

    /// <summary>
    /// Specifies the page this FAB is associated with so that we may show/hide the FAB as the page appears/disappears
    /// </summary>
    public Page ParentPage
    {
        get => (Page) GetValue(ParentPageProperty);
        set => SetValue(ParentPageProperty, value);
    }

    /// <summary>
    /// The command for the button
    /// </summary>
    public ICommand Command
    {
        get => (ICommand) GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public MauiFloatingActionButton()
    {
        InitializeComponent();

        if (InnerButton.ImageSource is FontSource fontSource)
        {
            fontSource.Size = ImageSize;
        }

        // Half of 56 gives a corner radius of 28, which makes the 56-by-56 button a circle.
        InnerButton.CornerRadius = Convert.ToInt32(Size / 2.0);
        InnerButton.Margin = new Thickness(0);
        Button.HeightRequest = InnerButton.HeightRequest = Size;
        Button.WidthRequest = InnerButton.WidthRequest = Size;
    }

        /// <summary>
        /// The handler unsubscribes from the old page before subscribing to the new one, so the
        /// button stops animating for a page it no longer belongs to. A null new value only
        /// detaches.
        /// </summary>
        private static void OnParentPageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not MauiFloatingActionButton fab)
        {
            return;
        }

        if (oldValue is Page oldPage)
        {
            fab.DetachParentPageEvents(oldPage);
        }

        if (newValue is Page newPage)
        {
            fab.AttachParentPageEvents(newPage);
        }
    }

    private void AttachParentPageEvents(Page page)
    {
        page.Appearing += PageOnAppearing;
        page.Disappearing += PageOnDisappearing;
    }

    private void DetachParentPageEvents(Page page)
    {
        page.Appearing -= PageOnAppearing;
        page.Disappearing -= PageOnDisappearing;
    }

    private void PageOnAppearing(object sender, EventArgs e)
    {
        AnimateShowButton();
    }

    private void PageOnDisappearing(object sender, EventArgs e)
    {
        AnimateHideButton();
    }

    private void AnimateShowButton()
    {
        var animation = ComposeAnimation(0, Size);
        animation.Commit(this, "ShowButtonAnimation", AnimationRate, AnimationSpeed);
    }

    private void AnimateHideButton()
    {
        // The shadow is cleared before the shrink begins. Each animation step then sets a new
        // shadow scaled to the current size.
        Button.Shadow = new Shadow
        {
            Brush = Brush.Transparent,
            Opacity = 0
        };
        var animation = ComposeAnimation(Size, 0);
        animation.Commit(this, "HideButtonAnimation", AnimationRate, AnimationSpeed);
    }

    /// <summary>
    /// The callback receives currentSize, which moves linearly from startingSize to endingSize, and
    /// the ratio currentSize / Size (0 to 1) scales every effect. For example, at 28 the ratio is
    /// 0.5, so the shadow offset and radius are 3 and the opacity is 0.15. On Android the same step
    /// gives a corner radius of 14, a margin of 14 and an icon size of 12.
    /// </summary>
    private Animation ComposeAnimation(int startingSize, int endingSize)
    {
        var devicePlatform = Microsoft.Maui.Devices.DeviceInfo.Platform;

        var animation = new Animation(currentSize =>
        {
            var elevationMultiplier = 6 * Convert.ToSingle(currentSize / Size);
            var shadowRadius = 6 * Convert.ToSingle(currentSize / Size);
            var opacity = 0.3f * Convert.ToSingle(currentSize / Size);

            // iOS scales both views uniformly. Android instead changes their actual size, corner
            // radius, icon size and margin. On any other platform, only the shadow animates.
            if (devicePlatform == DevicePlatform.iOS)
            {
                Button.Scale = InnerButton.Scale = currentSize / Size;
            }
            else if (devicePlatform == DevicePlatform.Android)
            {
                if (InnerButton.ImageSource is FontSource fontSource)
                {
                    fontSource.Size = currentSize / Size * ImageSize;
                }

                InnerButton.CornerRadius = Convert.ToInt32(currentSize / 2.0);
                InnerButton.Margin = new Thickness((Size - currentSize) / 2.0);
                Button.HeightRequest = InnerButton.HeightRequest = currentSize;
                Button.WidthRequest = InnerButton.WidthRequest = currentSize;
            }

            Button.Shadow = new Shadow
            {
                Brush = Brush.Black,
                Offset = new Point(0, elevationMultiplier),
                Radius = shadowRadius,
                Opacity = opacity
            };
        }, startingSize, endingSize, Easing.Linear);
        return animation;
    }

    private void OnButtonClicked(object sender, EventArgs eventArgs)
    {
        LogAction();
    }

    private string ViewName => GetType().Name;
    /// <summary>
    /// Prefers the view model in the binding context. Otherwise it uses the top of the app's view
    /// model stack, and it is null if that peek returns null.
    /// </summary>
    private string ScreenName => (BindingContext is ViewModel viewModel) ? viewModel.ScreenName : AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName;

    /// <summary>
    /// Both names are read at click time, so they reflect the binding context as it is then.
    /// </summary>
    private void LogAction()
    {
        RaygunBreadcrumbs.Record(new RaygunClickBreadcrumb(ScreenName, ViewName));
        UserActionLog.Instance.LogAction(
            UserAction.Create(ScreenName, ViewName)
        );
    }
}
