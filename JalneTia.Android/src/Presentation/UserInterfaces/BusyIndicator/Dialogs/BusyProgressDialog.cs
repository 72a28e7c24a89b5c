/*
 * Busy dialog with a message label above a horizontal progress bar filled from 0 to 100. The
 * constructor must build the bar and the label before CreateContent, which adds those fields to
 * the layout. Render then sets that layout as the dialog content.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia.Presentation.UserInterfaces.BusyIndicator.Dialogs;

public class BusyProgressDialog : BusyIndicatorDialog
{
    private const int ProgressBarHeight = 20;
    private const int ContentPaddingSize = 50;

    private readonly ProgressBar _progressBar;
    private readonly TextView _labelTextView;
    private readonly View _content;

    public BusyProgressDialog(Context context) : base(context)
    {
        _progressBar = CreateProgressBar(context);
        _labelTextView = CreateTextView(context);
        _content = CreateContent(context);

        Render();
    }

    public override void SetMessage(string message)
    {
        // A null or empty message hides the label entirely, so no blank line sits above the bar.
        _labelTextView.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;

        _labelTextView.Text = message;
    }

    public void SetProgress(int progress)
    {
        // Values outside 0 to 100 are ignored: SetProgress(150) leaves the bar where it was, not
        // at 100.
        if (progress < 0 || progress > 100)
        {
            return;
        }

        _progressBar.Progress = progress;
    }

    private void Render()
    {
        SetContentView(_content);
    }

    protected View CreateContent(Context context)
    {
        var layout = new LinearLayout(context)
        {
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            Orientation = Orientation.Vertical
        };

        // SetPadding takes pixels, so the 50-pixel padding and the 20-pixel bar height do not
        // scale with screen density.
        layout.SetPadding(ContentPaddingSize, ContentPaddingSize, ContentPaddingSize, ContentPaddingSize);
        layout.AddView(_labelTextView);
        layout.AddView(_progressBar);

        return layout;
    }

    private ProgressBar CreateProgressBar(Context context)
    {
        // ProgressDrawable is loaded through the dialog's Context property, not through the
        // context parameter.
        return new ProgressBar(context, null, global::Android.Resource.Attribute.ProgressBarStyleHorizontal)
        {
            Min = 0,
            Max = 100,
            Progress = 0,
            ProgressDrawable = Context.GetDrawable(Resource.Drawable.custom_progressbar),
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ProgressBarHeight)
            {
                Gravity = GravityFlags.Left
            }
        };
    }

    private TextView CreateTextView(Context context)
    {
        // The bottom margin equals the bar height, which puts a 20-pixel gap between the label and
        // the bar.
        return new TextView(context)
        {
            LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Gravity = GravityFlags.Left,
                BottomMargin = ProgressBarHeight
            }
        };
    }
}
