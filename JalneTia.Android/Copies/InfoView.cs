/*
 * A banner view that shows an information icon next to text, which may end in a tappable link, on
 * a tinted background with a bottom border. The three string properties feed one TextView: setting
 * the text, the link text or a non-null link rebuilds the HTML of text plus anchor, then updates
 * visibility and raises a change notification. Every constructor builds the layout, and the view
 * hides itself whenever both the text and the link text are empty.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using AndroidX.Core.Content;
using AndroidX.Core.Text;
using Color = Xamarin.Forms.Color;
using Orientation = Android.Widget.Orientation;
using View = Android.Views.View;

namespace JalneTia
{
    public class InfoView : ContentHolder
    {
        /// <summary>
        /// Both sizes are in density-independent pixels and are converted to pixels when the layout
        /// is built.
        /// </summary>
        private const int _iconSize = 16;
        private const int _paddingSize = 8;

        private TextView _infoTextView;

        private string _infoText;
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
                // _infoTextView exists only once InitializeView has run, so this guard skips the
                // rebuild before that point.
                if (_infoTextView != null)
                {
                    CreateLinkableText();
                }
                RefreshView();
                RaisePropertyChanged();
            }
        }
        
        private string _infoLinkText;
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

        private string _infoLink;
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
                if (_infoLink != null)
                {
                    CreateLinkableText();
                }
                RefreshView();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Builds the HTML with legacy parsing. For example, text "See" with link text "help"
        /// becomes "See " followed by an anchor around "help". Null parts become empty strings in
        /// the concatenation. The link movement method makes the anchor respond to taps.
        /// </summary>
        void CreateLinkableText()
        {
            var htmlTextToDisplay = InfoText + " " +
                                    $"<a href=\"{InfoLink}\">{InfoLinkText}</a>";
            var styledText = HtmlCompat.FromHtml(htmlTextToDisplay, HtmlCompat.FromHtmlModeLegacy);
            _infoTextView.SetText(styledText, TextView.BufferType.Spannable);
            _infoTextView.SetLinkTextColor(ColorHelper.InfoBlue);
            _infoTextView.MovementMethod = LinkMovementMethod.Instance;
        }
        
        
        #region Initialize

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

        protected InfoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            InitializeView();
        }

        private void InitializeView()
        {
            // The banner fills its parent's width and wraps its content's height.
            LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            var infoLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            
            infoLayout.SetBackgroundColor(ColorHelper.InfoBlueTint);

            // The icon size and padding are converted from dp to pixels through GraphicsHelper
            // before they are used in the layout parameters below.
            var iconSizeInPixels = GraphicsHelper.ConvertDipsToPixel(_iconSize);
            var paddingSize = GraphicsHelper.ConvertDipsToPixel(_paddingSize);
            var infoContentsLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Horizontal,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            infoContentsLayout.SetGravity(GravityFlags.CenterVertical);
            infoContentsLayout.SetPadding(paddingSize, paddingSize, paddingSize, paddingSize);
            
            var infoIcon = new ImageView(Context);
            var infoIconDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.information);
            // Tinting gives the icon the same blue used for the text, links and border.
            infoIconDrawable.TintDrawable(ColorHelper.InfoBlue);
            infoIcon.SetImageDrawable(infoIconDrawable);
            infoIcon.LayoutParameters = new ViewGroup.LayoutParams(iconSizeInPixels, iconSizeInPixels);
            infoContentsLayout.AddView(infoIcon);

            _infoTextView = new TextView(Context);
            _infoTextView.SetTextColor(ColorHelper.InfoBlue);
            var textViewLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            // A left margin equal to the padding separates the text from the icon.
            textViewLayoutParams.SetMargins(paddingSize, 0, 0, 0);
            _infoTextView.LayoutParameters = textViewLayoutParams;
            infoContentsLayout.AddView(_infoTextView);
        
            infoLayout.AddView(infoContentsLayout);

            var bottomBorder = new View(Context);
            bottomBorder.SetBackgroundColor(ColorHelper.InfoBlue);
            // The border height is a fixed 2 pixels, not converted from dp.
            bottomBorder.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, 2);
            infoLayout.AddView(bottomBorder);
            
            // Because no text has been set yet at construction, this first refresh leaves the
            // banner hidden.
            SetContentView(infoLayout);
            RefreshView();
        }

        /// <summary>
        /// The banner is visible when either the text or the link text is non-empty; the link URL
        /// alone does not affect visibility.
        /// </summary>
        private void RefreshView()
        {
            if (string.IsNullOrEmpty(_infoText) && string.IsNullOrEmpty(_infoLinkText))
            {
                Visibility = ViewStates.Gone;
            }
            else
            {
                Visibility = ViewStates.Visible;
            }
        }
        
        #endregion
        
        
    }
}
