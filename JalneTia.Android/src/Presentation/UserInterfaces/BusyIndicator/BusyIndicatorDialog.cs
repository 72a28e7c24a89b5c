/*
 * Base for the modal busy dialogs. It gives them a rounded, paper-colored background, makes them
 * non-cancelable, and wraps Show and Dismiss in tasks that complete when the dialog's show or
 * dismiss event fires.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using AndroidX.Core.Content;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;

namespace JalneTia.Presentation.UserInterfaces.BusyIndicator;

public abstract class BusyIndicatorDialog : Dialog
{
    protected BusyIndicatorDialog(Context context) : base(context)
    {
        Initialize();
    }

    public abstract void SetMessage(string message);

    /// <summary>
    /// The returned task is the continuation, so it completes only after the handler is removed.
    /// Awaiting it waits for the show event, not just for the Show call.
    /// </summary>
    public Task ShowAsync()
    {
        TaskCompletionSource showTaskCompletionSource = new();

        EventHandler eventHandler = (_, _) => showTaskCompletionSource.SetResult();

        ShowEvent += eventHandler;

        Show();

        return showTaskCompletionSource.Task
            .ContinueWith(_ => ShowEvent -= eventHandler);
    }

    public Task DismissAsync()
    {
        TaskCompletionSource hideTaskCompletionSource = new();

        EventHandler eventHandler = (_, _) => hideTaskCompletionSource.SetResult();

        DismissEvent += eventHandler;

        Dismiss();

        return hideTaskCompletionSource.Task
            .ContinueWith(_ => DismissEvent -= eventHandler);
    }

    protected virtual void SetDialogBackground()
    {
        if (Window is null)
        {
            return;
        }

        Window.SetBackgroundDrawableResource(global::Android.Resource.Color.Transparent);

        var gradientDrawable = new GradientDrawable();
        gradientDrawable.SetCornerRadius(16);
        gradientDrawable.SetColor(StyleHelper.Paper.ToAndroid());

        Window.DecorView.Background = gradientDrawable;
    }

    /// <summary>
    /// Runs inside the base constructor, so a SetDialogBackground override runs before the derived
    /// constructor body. SetCancelable(false) stops back presses and outside taps from closing the
    /// dialog, leaving that to DismissAsync.
    /// </summary>
    private void Initialize()
    {
        SetDialogBackground();
        SetCancelable(false);
    }
}
