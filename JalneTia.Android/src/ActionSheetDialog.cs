using Android.Content;
using Android.Views;
using AndroidX.Core.Widget;
using Google.Android.Material.BottomSheet;

namespace JalneTia;

/// <summary>
/// Hosts an ActionSheet in a bottom sheet and closes itself when the sheet is dismissed.
/// </summary>
public class ActionSheetDialog : BottomSheetDialog, IDialogInterfaceOnShowListener
{
    private View? _view;

    public ActionSheetDialog(Context context) : base(context)
    {
    }

    protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        this.SetOnShowListener(this);

        // SetContentView must be called before the dialog is created, or the Dismissed hook is
        // never attached.
        if (_view is ActionSheet actionSheet)
        {
            actionSheet.Dismissed += (sender, args) => this.Dismiss();
        }
    }

    // HACK: this method creates a scroll view to ensure the ActionSheet can scroll if its content exceeds the ActionSheetDialog's height. This can happen if the ActionSheet has a lot of ActionSheetItems.
    public override void SetContentView(View? view) {
        // Create the ScrollView and add the ActionSheet as its child
        NestedScrollView scrollView = new NestedScrollView(this.Context);
        scrollView.AddView(view);

        // Pass the ScrollView that contains the ActionSheet to the ActionSheetDialog.
        base.SetContentView(scrollView);
        
        // Set the ActionSheet, not the ScrollView, as the inner view
        this._view = view;
    }

    public void OnShow(IDialogInterface? dialog)
    {
        var bottomSheetDialog = (BottomSheetDialog)dialog!;
        // Opens fully expanded instead of peeking, so every item shows right away.
        bottomSheetDialog.Behavior.State = BottomSheetBehavior.StateExpanded;
    }
}
