/*
 * Builds a banner: a vertical layout holding a row made of a tinted icon, linkable text and a
 * hidden close button, with a thin border line beneath the row. InitializeView creates the child
 * views once from each constructor, then applies visibility, dismiss wiring and colours. The text
 * setters (InfoText, IsHtmlInfoText, InfoLinkText, InfoLink) rebuild the spanned text through
 * CreateLinkableText and GetLink, then recompute visibility and raise change notifications. The
 * colour and image setters only re-run OnInfoColorPropertiesChanged. The banner is Gone while both
 * InfoText and InfoLinkText are null or empty.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Text;
using Java.Lang;
using String = Java.Lang.String;

namespace JalneTia;

public class InfoView : ContentHolder
{
    /// <summary>
    /// These sizes are in dips and are converted to pixels in InitializeView.
    /// </summary>
    private const int _infoIconSize = 16;
    private const int _closeIconSize = 9;
    private const int _verticalPaddingSize = 8;
    private const int _horizontalPaddingSize = 15;
    private const int _spacingSize = 10;

    private TextView _infoTextView;
    private View _bottomBorder;
    private ImageView _infoIcon;
    private LinearLayout _hostView;
    private global::Android.Widget.ImageButton _closeButton;
    private string _infoText;
    private bool _isHtmlInfoText;
    private string _infoLinkText;
    private string _infoLink;
    /// <summary>
    /// These defaults come from the shared helpers and are first applied by
    /// OnInfoColorPropertiesChanged at the end of InitializeView.
    /// </summary>
    private Microsoft.Maui.Controls.ImageSource _image = ImageSourceHelper.InfoIcon;
    private Color _infoTextColor = ColorHelper.InfoBlue;
    private Color _infoLinkColor = ColorHelper.InfoBlue;
    private Color _infoBackgroundColor = ColorHelper.InfoBlueTint;
    private Action _dismissAction;

    public Microsoft.Maui.Controls.ImageSource Image
    {
        get => _image;
        set
        {
            // The equality guard skips redundant redraws. The icon is rebuilt through
            // OnInfoColorPropertiesChanged because that is where its drawable is created and
            // tinted.
            if (_image == value)
            {
                return;
            }

            _image = value;

            OnInfoColorPropertiesChanged();
        }
    }

    public string InfoText
    {
        get => _infoText;
        set
        {
            if (_infoText == value)
            {
                return;
            }

            _infoText = value;

            // Once the text view exists, the whole text and link are rebuilt from the current
            // values of all four text properties, not just the one that changed.
            if (_infoTextView != null)
            {
                CreateLinkableText();
            }

            RefreshView();
            RaisePropertyChanged();
        }
    }

    public bool IsHtmlInfoText
    {
        get => _isHtmlInfoText;
        set
        {
            if (_isHtmlInfoText == value)
            {
                return;
            }

            _isHtmlInfoText = value;

            if (_infoTextView != null)
            {
                CreateLinkableText();
            }

            RefreshView();
            RaisePropertyChanged();
        }
    }

    public string InfoLinkText
    {
        get => _infoLinkText;
        set
        {
            if (_infoLinkText == value)
            {
                return;
            }

            _infoLinkText = value;

            if (_infoTextView != null)
            {
                CreateLinkableText();
            }

            RefreshView();
            RaisePropertyChanged();
        }
    }

    public string InfoLink
    {
        get => _infoLink;
        set
        {
            if (_infoLink == value)
            {
                return;
            }

            _infoLink = value;

            if (_infoTextView != null)
            {
                CreateLinkableText();
            }

            RefreshView();
            RaisePropertyChanged();
        }
    }

    public Color InfoTextColor
    {
        get => _infoTextColor;
        set
        {
            if (_infoTextColor == value)
            {
                return;
            }

            _infoTextColor = value;
            OnInfoColorPropertiesChanged();
        }
    }

    public Color InfoLinkColor
    {
        get => _infoLinkColor;
        set
        {
            if (_infoLinkColor == value)
            {
                return;
            }

            _infoLinkColor = value;

            OnInfoColorPropertiesChanged();
        }
    }

    public Color InfoBackgroundColor
    {
        get => _infoBackgroundColor;
        set
        {
            if (_infoBackgroundColor == value)
            {
                return;
            }

            _infoBackgroundColor = value;

            OnInfoColorPropertiesChanged();
        }
    }

    public Action DismissAction
    {
        get => _dismissAction;
        set
        {
            if (_dismissAction == value)
            {
                return;
            }

            _dismissAction = value;
            // The button is visible only while an action is set. The click handler wired in
            // OnDismissActionSet reads the property at click time, so changing the action needs no
            // rewiring.
            _closeButton.Visibility = _dismissAction == null ? ViewStates.Gone : ViewStates.Visible;
        }
    }

    private void CreateLinkableText()
    {
        // Plain text is HTML-encoded so characters such as < and & display literally after
        // parsing, while HTML text is passed through as markup. The anchor from GetLink is
        // appended; when GetLink returns null, the concatenation adds nothing.
        var spannedTexted = HtmlCompat.FromHtml((IsHtmlInfoText ? _infoText : System.Net.WebUtility.HtmlEncode(_infoText)) + GetLink(),
            HtmlCompat.FromHtmlModeLegacy);

        _infoTextView.SetText(spannedTexted, TextView.BufferType.Spannable);
        _infoTextView.SetLinkTextColor(InfoTextColor);
        // LinkMovementMethod makes the anchor spans clickable. Touches are ignored when InfoLink
        // is null or empty.
        _infoTextView.MovementMethod = LinkMovementMethod.Instance;
        _infoTextView.IgnoreTouches = string.IsNullOrEmpty(InfoLink);
    }

    private string GetLink()
    {
        // No anchor is built only when both the URL and the label are empty. If either one is set,
        // an anchor is produced.
        if (string.IsNullOrEmpty(InfoLink) && string.IsNullOrEmpty(InfoLinkText))
            return null;

        // With body text present, the link starts on a new line and is bold. For example, empty
        // InfoText and InfoLinkText "More" yields just <a ...>More</a>.
        var withBreak = !string.IsNullOrEmpty(InfoText);
        var stringBuilder = new StringBuilder();

        if (withBreak)
            stringBuilder.Append("<br/>");

        // The colour is written as the Java hex form of its int value; for example, opaque black
        // (0xFF000000) becomes ff000000.
        stringBuilder.Append($"<a style=\"color: #{Integer.ToHexString(InfoLinkColor)}\" href=\"{InfoLink.HtmlEncode()}\">");

        if (withBreak)
            stringBuilder.Append("<b>");

        stringBuilder.Append(InfoLinkText.HtmlEncode());

        if (withBreak)
            stringBuilder.Append("</b>");

        stringBuilder.Append("</a>");

        return stringBuilder.ToString();
    }

    public InfoView(Context context) : base(context)
    {
        InitializeView();
    }

    public InfoView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        InitializeView();
    }

    public InfoView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        InitializeView();
    }

    protected InfoView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        InitializeView();
    }

    private void InitializeView()
    {
        LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        _hostView = new LinearLayout(Context) { Orientation = Orientation.Vertical};
        _hostView.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

        var infoIconPixelSize = GraphicsHelper.ConvertDipsToPixel(_infoIconSize);
        var closeIconPixelSize = GraphicsHelper.ConvertDipsToPixel(_closeIconSize);
        var verticalPadding = GraphicsHelper.ConvertDipsToPixel(_verticalPaddingSize);
        var horizontalPaddingSize = GraphicsHelper.ConvertDipsToPixel(_horizontalPaddingSize);
        var spacingSizePixel = GraphicsHelper.ConvertDipsToPixel(_spacingSize);
        var infoRow = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
        infoRow.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
        infoRow.SetGravity(GravityFlags.Top);
        infoRow.SetPadding(horizontalPaddingSize, verticalPadding, horizontalPaddingSize, verticalPadding);

        _infoIcon = new ImageView(Context);
        var infoIconParams = new LinearLayout.LayoutParams(infoIconPixelSize, infoIconPixelSize);
        infoIconParams.SetMargins(0, 0, 0, 0);
        _infoIcon.LayoutParameters = infoIconParams;
        infoRow.AddView(_infoIcon);

        _infoTextView = new TextView(Context);
        _infoTextView.SetIncludeFontPadding(false);
        // Weight 1 lets the text take the width left over between the icon and the close button.
        var textViewLayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent, 1);
        // The side margins are the converted spacing. The -5 top and bottom values are raw pixels,
        // not dips, and pull the text slightly into the row's vertical padding.
        textViewLayoutParameters.SetMargins(spacingSizePixel, -5, spacingSizePixel, -5);
        _infoTextView.LayoutParameters = textViewLayoutParameters;
        infoRow.AddView(_infoTextView);

        _closeButton = new global::Android.Widget.ImageButton(Context);
        var closeButtonLayoutParams = new LinearLayout.LayoutParams(closeIconPixelSize, closeIconPixelSize);
        closeButtonLayoutParams.SetMargins(0, 5, 0, 5);
        _closeButton.LayoutParameters = closeButtonLayoutParams;
        // The button stays hidden until DismissAction is given a value.
        _closeButton.Visibility = ViewStates.Gone;
        infoRow.AddView(_closeButton);

        _hostView.AddView(infoRow);

        _bottomBorder = new View(Context);
        // A 2-pixel-high line, which OnInfoColorPropertiesChanged colours with InfoTextColor.
        _bottomBorder.LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, 2);
        _hostView.AddView(_bottomBorder);

        SetContentView(_hostView);

        // These calls run in order: visibility from the current text, then close-button wiring,
        // then colours. The colour step needs every child view created above.
        RefreshView();
        OnDismissActionSet();
        OnInfoColorPropertiesChanged();
    }

    private void OnDismissActionSet()
    {
        // The handler is subscribed once here. The lambda reads DismissAction on each click, so a
        // null action makes a click do nothing.
        _closeButton.Click += (s,e) => DismissAction?.Invoke();
        _closeButton.Visibility = _dismissAction == null ? ViewStates.Gone : ViewStates.Visible;
    }

    private void OnInfoColorPropertiesChanged()
    {
        // The null checks let this run when child views have not been created yet. Each call
        // rebuilds both drawables from scratch.
        _hostView?.SetBackgroundColor(InfoBackgroundColor);

        if (_infoIcon != null)
        {
            // The icon drawable is recreated from Image and tinted with the text colour, while the
            // close icon always uses the fixed close-button colour.
            var infoDrawable = Image.ToBitmapDrawable(Context);
            DrawableHelper.TintDrawable(infoDrawable, InfoTextColor);
            _infoIcon.SetImageDrawable(infoDrawable);
        }

        if (_closeButton != null)
        {
            var drawable = ContextCompat.GetDrawable(Context, Resource.Drawable.sunny_signin_close_webpage);
            DrawableHelper.TintDrawable(drawable, ColorHelper.InfoCloseButton);
            _closeButton.SetImageDrawable(drawable);
        }

        _infoTextView?.SetTextColor(InfoTextColor);
        _bottomBorder?.SetBackgroundColor(InfoTextColor);

        _infoTextView?.SetLinkTextColor(InfoLinkColor);
    }

    private void RefreshView()
    {
        // InfoLink on its own does not make the banner visible; only InfoText or InfoLinkText
        // does.
        if (string.IsNullOrEmpty(_infoText) && string.IsNullOrEmpty(_infoLinkText))
        {
            Visibility = ViewStates.Gone;
            return;
        }
        
        Visibility = ViewStates.Visible;
    }
}
