/*
 * Builds a bottom-sheet menu from a layout resource: an optional centred title, then one
 * full-width button per ActionSheetItem with padding spacers between them, and the Cancel item
 * moved to the end. Tapping a button, or calling the public Dismiss, first raises Dismissed and
 * then runs the chosen item's Action. The public Dismiss runs the first Cancel item's action, or
 * only raises the event when there is none. The constructor also measures the finished content at
 * a fixed width to fill SizeInPopover.
 */
using System.Drawing;
using Google.Android.Material.BottomSheet;
using Microsoft.Maui.Platform;

namespace JalneTia;

public class ActionSheet : ContentHolder
{
    private LinearLayout _linearLayout;
    /// <summary>
    /// Pixel sizes read once from dimension resources in the constructor and reused for every
    /// button and spacer.
    /// </summary>
    private int _buttonHeight;
    private int _buttonPadding;
    /// <summary>
    /// Kept so the parameterless Dismiss can find the Cancel item after construction.
    /// </summary>
    private ActionSheetItem[]? _items;

    public event EventHandler? Dismissed;

    public Size SizeInPopover { get; set; }

    public ActionSheet(Android.Content.Context context, string title, ActionSheetItem[] items) : base(context)
    {
        SetContentView(Resource.Layout.action_sheet);

        _linearLayout = FindViewById<LinearLayout>(Resource.Id.linear_layout);
        _buttonHeight = context.Resources.GetDimensionPixelSize(Resource.Dimension.workshopActionSheetItemHeight);
        _buttonPadding = context.Resources.GetDimensionPixelSize(Resource.Dimension.workshopActionSheetItemButtonPadding);

        bool hasTitle = !string.IsNullOrEmpty(title);
        if (hasTitle)
        {
            _linearLayout.AddView(CreateTitleTextView(title));
        }

        _items = items;
        Button? cancelButton = null;

        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];

            // A spacer goes before every item except the first one when there is no title, so the
            // list never starts with a gap.
            if (hasTitle || i > 0)
            {
                _linearLayout.AddView(CreateSpacer());
            }

            Button button = CreateActionSheetItemButton(item);

            // Cancel buttons are held back rather than added here. When several items are Cancel,
            // only the last one is kept and shown.
            if (item.ButtonType == ActionSheetButtonType.Cancel)
            {
                cancelButton = button;
            }
            else
            {
                _linearLayout.AddView(button);
            }
        }

        if (cancelButton != null)
        {
            _linearLayout.AddView(CreateSpacer());
            _linearLayout.AddView(cancelButton!);
        }

        int width = Resources.GetDimensionPixelSize(Resource.Dimension.workshopActionSheetWidth);
        // The content is measured at the resource width, and 15 dp is added on top of the measured
        // height.
        int height = this.GetMeasuredHeight(width) + Context.DipsToPixels(15);
        this.SizeInPopover = new Size(width, height);
    }

    private Spacer CreateSpacer()
    {
        return new Spacer(this.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _buttonPadding) };
    }

    private Button CreateActionSheetItemButton(ActionSheetItem item)
    {
        var button = new Button(this.Context);
        button.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _buttonHeight);
        button.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources!.GetDimensionPixelSize(Resource.Dimension.textSizeStandard));
        // The click handler captures this item, so each button runs its own Action after the sheet
        // raises Dismissed.
        button.Click += (s, e) => this.Dismiss(item.Action);

        switch (item.ButtonType)
        {
            case ActionSheetButtonType.Other:
                {
                    button.StyleTextButton(ColorHelper.Paper, ColorHelper.TextColor, item.Caption);
                }
                break;
            case ActionSheetButtonType.Cancel:
                {
                    button.StyleTextButton(ColorHelper.Coal, ColorHelper.TextColorOnDark, item.Caption);
                }
                break;
            case ActionSheetButtonType.Destructive:
                {
                    button.SystemButtonType = SystemButtonType.Danger;
                    button.Text = item.Caption;
                }
                break;
            default:
                // Any button type outside the three handled cases fails here, before the button
                // can be added.
                throw new ArgumentException("item.ButtonType");
        }

        return button;
    }

    private TextView CreateTitleTextView(string title)
    {
        var titleTextView = new TextView(this.Context);
        titleTextView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        titleTextView.SetTextSize(Android.Util.ComplexUnitType.Px, this.Resources!.GetDimensionPixelSize(Resource.Dimension.textSizeTitle));
        titleTextView.SetTextColor(ColorHelper.TextColor);
        titleTextView.Gravity = Android.Views.GravityFlags.Center;
        titleTextView.Text = title;

        return titleTextView;
    }

    protected ActionSheet(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    /// <summary>
    /// Dismissed is raised before the action runs, so listeners such as the hosting dialog close
    /// first. A null action only raises the event.
    /// </summary>
    private void Dismiss(Action? action)
    {
        this.RaiseDismissed();

        if (action != null)
        {
            action();
        }
    }

    public void Dismiss()
    {
        Action? action = null;

        if (_items != null)
        {
            // FirstOrDefault gives null when no item is Cancel, which leaves the action null.
            ActionSheetItem cancelItem = _items.FirstOrDefault(i => i.ButtonType == ActionSheetButtonType.Cancel);
            if (cancelItem != null)
            {
                action = cancelItem.Action;
            }
        }

        this.Dismiss(action);
    }

    private void RaiseDismissed()
    {
        if (this.Dismissed != null)
        {
            this.Dismissed(this, EventArgs.Empty);
        }
    }
}
