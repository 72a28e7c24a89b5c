/*
 * Busy dialog with an indeterminate spinner centered above an optional message label, sized to
 * wrap its content. As in the progress dialog, the spinner and label are created before
 * CreateContent adds them. Render then sets the result as the dialog content.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia.Presentation.UserInterfaces.BusyIndicator.Dialogs;

public class BusySpinnerDialog : BusyIndicatorDialog
{
    private const int ProgressBarDimension = 200;
    private const int ContentPaddingSize = 30;

    private readonly ProgressBar _progressBar;
    private readonly TextView _labelTextView;
    private readonly View _content;

    public BusySpinnerDialog(Context context) : base(context)
    {
        _progressBar = CreateProgressBar(context);
        _labelTextView = CreateTextView(context);
        _content = CreateContent(context);

        Render();
    }

    public override void SetMessage(string message)
    {
        // A null or empty message hides the label, so the dialog shrinks to the spinner and its
        // padding.
        _labelTextView.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;

        _labelTextView.Text = message;
    }

    private void Render()
    {
        SetContentView(_content);
    }

    protected View CreateContent(Context context)
    {
        var layout = new LinearLayout(context)
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent),
            Orientation = Orientation.Vertical
        };

        layout.SetPadding(ContentPaddingSize, ContentPaddingSize, ContentPaddingSize, ContentPaddingSize);
        layout.AddView(_progressBar);
        layout.AddView(_labelTextView);

        return layout;
    }

    private ProgressBar CreateProgressBar(Context context)
    {
        // Indeterminate, so the spinner animates without progress values; its 200 by 200 size is
        // in pixels.
        return new ProgressBar(context)
        {
            Indeterminate = true,
            LayoutParameters = new LinearLayout.LayoutParams(ProgressBarDimension, ProgressBarDimension)
            {
                Gravity = GravityFlags.Center
            }
        };
    }

    private TextView CreateTextView(Context context)
    {
        // The 10-pixel top margin separates the label from the spinner above it.
        return new TextView(context)
        {
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Center,
                TopMargin = 10
            }
        };
    }
}
