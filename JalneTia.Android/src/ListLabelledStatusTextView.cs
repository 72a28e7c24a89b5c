/*
 * Shows a labelled, read-only text value with a status image and a hint that takes the text's
 * place when the text is empty. Initialize inflates the layout and looks up the child views. It
 * then applies default colours and sizes through the public properties, whose setters write
 * straight to those child views, so the lookups must come first. Each styled property skips an
 * equal value; otherwise it updates its child view and raises a change notification. Setting Text
 * toggles the text and hint views so that only one of them shows.
 */
namespace JalneTia
{
	#region Using Directives

	using System;
	using Android.Content;
	using Android.Graphics;
	using Android.Runtime;
	using Android.Util;
	using Android.Views;
	using Android.Widget;

	using Android.Graphics.Drawables;
	using static JalneTia.ImageSourceExtensions;
    #endregion


    public class ListLabelledStatusTextView : ListLabelledItemView {
		/// <summary>
		/// Looked up in Initialize. The StatusImage setter writes to it directly, so it has to be
		/// set by then.
		/// </summary>
		private ImageView _statusImageView;
		#region Public Properties

		private Drawable _statusImage;
		public Drawable StatusImage
		{
			get
			{
				return this._statusImage;
			}
			set
			{
				// This compares references, so assigning the same drawable object again neither
				// redraws nor notifies.
				if (this._statusImage == value)
				{
					return;
				}
				this._statusImage = value;
				this._statusImageView.SetImageDrawable(value);
				this.RaisePropertyChanged("StatusImage");
			}
		}

		protected LinearLayout LinearLayoutContent { get; set; }

        public TextView TextViewText { get; set; }

        protected TextView TextViewHint { get; set; }

        public virtual String Text
        {
            get
            {
                // Reads the TextView directly, so the value is whatever that view currently holds,
                // including text set on the public TextViewText from outside.
                return this.TextViewText.Text;
            }
            set
            {
                // Equal text returns early, so the hint toggle and the Text notification run only
                // on a real change.
                if (value == this.TextViewText.Text)
                {
                    return;
                }
								this.TextViewText.Visibility = ViewStates.Gone;
								this.TextViewText.Visibility = ViewStates.Visible;
                this.TextViewText.Text = value;
                this.SetHintVisibility ();
                this.RaisePropertyChanged ("Text");
            }
        }

        public virtual String Hint
        {
            get
            {
                return this.TextViewHint.Text;
            }
            set
            {
                if (value == this.TextViewHint.Text)
                {
                    return;
                }
                this.TextViewHint.Text = value;
                this.RaisePropertyChanged ("Hint");
            }
        }

        private void SetHintVisibility()
        {
            // Only null or "" count as empty. Whitespace such as " " shows the text view and hides
            // the hint.
            var isEmpty = string.IsNullOrEmpty (this.Text);
            this.TextViewText.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
            this.TextViewHint.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
        }

        private Color _textColor;
        public virtual Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                if (value == this._textColor)
                {
                    return;
                }
                this._textColor = value;
                this.TextViewText.SetTextColor (value);
                this.RaisePropertyChanged ("TextColor");
            }
        }

        private Single _textSize;
        public virtual Single TextSize
        {
            get
            {
                return this._textSize;
            }
            set
            {
                if (value == this._textSize)
                {
                    return;
                }
                this._textSize = value;
                // The Px unit uses the value as raw pixels. Initialize passes pixel sizes read
                // from dimension resources, so no density scaling is applied a second time.
                this.TextViewText.SetTextSize (ComplexUnitType.Px, value);
                this.RaisePropertyChanged ("TextSize");
            }
        }

        private Color _labelTextColor;
        public virtual Color LabelTextColor
        {
            get
            {
                return this._labelTextColor;
            }
            set
            {
                if (value == this._labelTextColor)
                {
                    return;
                }
                this._labelTextColor = value;
                this.LabelTextView.SetTextColor (value);
                this.RaisePropertyChanged ("LabelTextColor");
            }
        }

        private Single _labelTextSize;
        public virtual Single LabelTextSize
        {
            get
            {
                return this._labelTextSize;
            }
            set
            {
                if (value == this._labelTextSize)
                {
                    return;
                }
                this._labelTextSize = value;
                this.LabelTextView.SetTextSize (ComplexUnitType.Px, value);
                this.RaisePropertyChanged ("LabelTextSize");
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Calls base(context) directly, then runs Initialize itself before setting LabelText, so
        /// the label view exists when the label is assigned.
        /// </summary>
        public ListLabelledStatusTextView (Context context, String labelText) : base (context)
        {
            this.Initialize();
            this.LabelText = labelText;
        }

        public ListLabelledStatusTextView(Context context) : base(context) {
			this.Initialize();
		}
		public ListLabelledStatusTextView(Context context, IAttributeSet attrs) : base(context, attrs) {
			this.Initialize();
		}
		protected ListLabelledStatusTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
			this.Initialize();
		}
		public ListLabelledStatusTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
			this.Initialize();
		}

        #endregion

        #region Initialization

        private void Initialize() {
			this.SetContentView(Resource.Layout.ListLabelledStatusTextView);

			this.LinearLayoutContent = this.FindViewById<LinearLayout>(Resource.Id.LinearLayoutContent);
			this.TextViewText = this.FindViewById<TextView>(Resource.Id.TextViewText);
			this.TextViewHint = this.FindViewById<TextView>(Resource.Id.TextViewHint);
			this.LabelTextView = this.FindViewById<TextView>(Resource.Id.LabelTextView);
			this.LeftAccessoryViewHolder = this.FindViewById<ContentHolder>(Resource.Id.LeftAccessoryViewHolder);
			this.RightAccessoryViewHolder = this.FindViewById<ContentHolder>(Resource.Id.RightAccessoryViewHolder);
			this.ErrorView = this.FindViewById<ErrorView>(Resource.Id.ErrorView);
			this._statusImageView = this.FindViewById<ImageView>(Resource.Id.StatusImageView);

			// Defaults are applied through the setters, so each value is both stored in its field
			// and pushed to its view.
			this.TextColor = ColorHelper.TextColor;
			// GetDimensionPixelSize returns a whole pixel count, which is converted to Single for
			// TextSize.
			this.TextSize = Resources.GetDimensionPixelSize(Resource.Dimension.level2HeadingFontSize);
			this.LabelTextColor = ColorHelper.TextColor;
			this.LabelTextSize = Resources.GetDimensionPixelSize(Resource.Dimension.generalTextFontSize);
		}

		#endregion
	}
}
