/*
 * Abstract list row for one entity. Initialize inflates the layout and looks up every text view.
 * The public text properties then write straight into those views, hide a view when it has nothing
 * to show, and raise a change only when the value differs. The list framework calls OnBind and
 * OnUnbind, and both route through BoundEntity. BoundEntity clears the old bindings and hands a
 * non-null entity to the subclass's Bind. A separate IsEnabledChanged handler recolours the row
 * when its enabled state changes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace JalneTia
{
	/// <summary>
	/// Base row for an entity list item: title lines, detail text, count, and a coloured status
	/// badge. Subclasses fill it in through Bind.
	/// </summary>
	public abstract class ListStatusView<TEntity> : ListAccessoryView where TEntity : Entity
    {
        #region Private Fields

        /// <summary>
        /// Starts as an empty instance rather than null, so assigning null the first time still
        /// passes the reference check and hides the badge.
        /// </summary>
        private StatusBadgeProperties _statusBadge = new StatusBadgeProperties();
        private TEntity _boundEntity;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Called only with a non-null entity, after the old bindings have been cleared.
        /// </summary>
        protected abstract void Bind(TEntity item);

        #endregion Private Methods

        #region Protected Properties

        /// <summary>
        /// These are assigned only in Initialize, and the properties below dereference them without
        /// null checks, so no property may be used before the layout has been inflated.
        /// </summary>
        protected TextView TitleTextView { get; set; }
        protected TextView SubTitleTextView { get; set; }

        protected TextView DetailTextView { get; set; }

        protected TextView ExtraDetailTextView { get; set; }

        protected TextView CountTextView { get; set; }

        protected TextView StatusBadgeView { get; set; }

        protected LinearLayout MessageElementRootView { get; set; }

        #endregion Protected Properties

        #region Public Properties

        public string TitleText
        {
            get
            {
                return this.TitleTextView.Text;
            }
            set
            {
                // Equal text returns early, so assigning the same title twice raises only one
                // change.
                if (this.TitleTextView.Text == value)
                {
                    return;
                }

                this.TitleTextView.Text = value;
                // Only null or "" hides the title; a single space keeps it visible.
                this.TitleTextView.Visibility = (!string.IsNullOrEmpty(value)) ? ViewStates.Visible : ViewStates.Gone;
                this.RaisePropertyChanged("TitleText");
            }
        }

        public string SubTitleText
        {
            get
            {
                return this.SubTitleTextView.Text;
            }
            set
            {
                if (this.SubTitleTextView.Text == value)
                {
                    return;
                }

                this.SubTitleTextView.Text = value;
                this.SubTitleTextView.Visibility = (!string.IsNullOrEmpty(value)) ? ViewStates.Visible : ViewStates.Gone;
                this.RaisePropertyChanged("SubTitleText");
            }
        }

        public string DetailText
        {
            get
            {
                return this.DetailTextView.Text;
            }
            set
            {
                if (this.DetailTextView.Text == value)
                {
                    return;
                }

                this.DetailTextView.Text = value;
                // Whitespace-only detail text is hidden, while title and subtitle are hidden only
                // when they are null or empty.
                var trimmedValue = value?.Trim();
                this.DetailTextView.Visibility = (!string.IsNullOrEmpty(trimmedValue)) ? ViewStates.Visible : ViewStates.Gone;
                this.RaisePropertyChanged("DetailText");
            }
        }

        public string ExtraDetailText
        {
            get
            {
                return this.ExtraDetailTextView.Text;
            }
            set
            {
                if (this.ExtraDetailTextView.Text == value)
                {
                    return;
                }

                this.ExtraDetailTextView.Text = value;
                var trimmedValue = value?.Trim();
                // Same trimmed rule as DetailText: "  " hides the view and " x " shows it.
                this.ExtraDetailTextView.Visibility = (!string.IsNullOrEmpty(trimmedValue)) ? ViewStates.Visible : ViewStates.Gone;
                this.RaisePropertyChanged("ExtraDetailText");
            }
        }

        public string CountText
        {
            get
            {
                return this.CountTextView.Text;
            }
            set
            {
                if (this.CountTextView.Text == value)
                {
                    return;
                }

                this.CountTextView.Text = value;
                var trimmedValue = value?.Trim();
                // For example, "3" shows the count and "" or " " hides it.
                this.CountTextView.Visibility = (!string.IsNullOrEmpty(trimmedValue)) ? ViewStates.Visible : ViewStates.Gone;
                this.RaisePropertyChanged("CountText");
            }
        }

        public StatusBadgeProperties StatusBadge
        {
            get
            {
                return _statusBadge;
            }
            set
            {
                // Compares by reference, so a changed badge must be a new instance; mutating the
                // current one is never shown.
                if (_statusBadge == value)
                {
                    return;
                }

                _statusBadge = value;

                // Null badge properties hide the badge and clear its text.
                this.StatusBadgeView.Visibility = (!string.IsNullOrEmpty(value?.Text)) ? ViewStates.Visible : ViewStates.Gone;
                this.StatusBadgeView.Text = value?.Text;

                // When the value is null, recolouring is skipped, so the badge background keeps
                // whatever colour it had before.
                if (value != null)
                {
                    // Recolouring works only when the badge background is a GradientDrawable; any
                    // other background keeps its colour. The colour is parsed from a hex string.
                    if (this.StatusBadgeView.Background is GradientDrawable gradientDrawable)
                        gradientDrawable.SetColor(ColorHelper.FromHexString(value.Color.ToArgbHex()).ToArgb());
                }

                this.RaisePropertyChanged("StatusBadge");
            }
        }

        #endregion Public Properties

        #region InvocationList

        public int DetailTextMaxLines
        {
            get
            {
                // No backing field: the value lives only on the view, so reading it reports what
                // the TextView currently holds.
                return this.DetailTextView.MaxLines;
            }
            set
            {
                // Initialize sets this to 4. If the view's existing limit differs, that assignment
                // raises a change during construction.
                if (this.DetailTextView.MaxLines == value)
                    return;
                this.DetailTextView.MaxLines = value;
                this.RaisePropertyChanged("DetailTextMaxLines");
            }
        }

        public int ExtraDetailTextMaxLines
        {
            get
            {
                return this.ExtraDetailTextView.MaxLines;
            }
            set
            {
                if (this.ExtraDetailTextView.MaxLines == value)
                    return;
                this.ExtraDetailTextView.MaxLines = value;
                this.RaisePropertyChanged("ExtraDetailTextMaxLines");
            }
        }

        /// <summary>
        /// Declared with new, so code holding this row as its base type reaches the base member,
        /// not this one.
        /// </summary>
        public new TEntity BoundEntity
        {
            get
            {
                return _boundEntity;
            }
            set
            {
                // Reassigning the same entity returns here, so Bind is not run again and existing
                // bindings stay in place.
                if (this._boundEntity == value)
                {
                    return;
                }
                // Old bindings are cleared before the new entity is stored, so a recycled row
                // never keeps updates from its previous entity.
                Bindings.Clear();
                this._boundEntity = value;

                // Null clears the bindings without calling Bind, which is how OnUnbind and a
                // non-matching OnBind item empty the row.
                if (value != null)
                {
                    Bind(value);
                }

                RaisePropertyChanged("BoundEntity");
            }
        }

        #endregion

        /// <summary>
        /// Every constructor runs Initialize, so the views exist before any property is touched.
        /// </summary>
        public ListStatusView(Context context) : base(context)
        {
            Initialize();
        }

        public ListStatusView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListStatusView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListStatusView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Must come first: every FindViewById below searches this inflated layout.
            this.SetContentView(Resource.Layout.ListStatusView);
            
            this.MessageElementRootView = FindViewById<LinearLayout>(Resource.Id.MessageElementRootView);

            this.TitleTextView = FindViewById<TextView>(Resource.Id.TitleTextView);
            this.SubTitleTextView = FindViewById<TextView>(Resource.Id.SubTitleTextView);

            this.DetailTextView = FindViewById<TextView>(Resource.Id.DetailTextView);

            this.ExtraDetailTextView = FindViewById<TextView>(Resource.Id.ExtraDetailTextView);

            this.CountTextView = FindViewById<TextView>(Resource.Id.CountTextView);

            this.StatusBadgeView = FindViewById<TextView>(Resource.Id.StatusBadgeView);

            this.LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.LeftAccessoryViewHolder);

            // Both accessory holders come from this layout, so the arrow set below has a holder to
            // draw into.
            this.RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.RightAccessoryViewHolder);
            // Unsubscribed in Dispose. The colours are not applied here, so they only change after
            // IsEnabled changes for the first time.
            this.IsEnabledChanged += ListItemMessageView_IsEnabledChanged;

            // Every row defaults to the arrow accessory; subclasses can change it afterwards.
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;

            // Uses the property setters, so a limit of 4 is applied to both detail views at
            // construction.
            this.DetailTextMaxLines = 4;
            this.ExtraDetailTextMaxLines = 4;
        }

        protected override void OnBind(object item)
        {
            // The as cast yields null for an item of another type, which unbinds the row instead
            // of throwing.
            this.BoundEntity = item as TEntity;
        }

        protected override void OnUnbind()
        {
            // Clears bindings before base unbinding, through the BoundEntity setter.
            this.BoundEntity = null;
            base.OnUnbind();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.IsEnabledChanged -= ListItemMessageView_IsEnabledChanged;
        }

        /// <summary>
        /// Focusable follows IsEnabled, so a disabled row cannot take focus. ExtraDetailTextView
        /// and CountTextView keep their colours in both branches.
        /// </summary>
        protected void ListItemMessageView_IsEnabledChanged(object sender, EventArgs e)
        {
            this.Focusable = this.IsEnabled;

            if (this.IsEnabled)
            {
                this.MessageElementRootView.SetBackgroundColor(Color.Transparent);
                // The enabled branch loads colour state lists from drawable resources, so text can
                // change colour with the view's state, such as pressed or selected.
                this.TitleTextView.SetTextColor(ContextCompat.GetColorStateList(base.Context, Resource.Drawable.font_green));
                this.SubTitleTextView.SetTextColor(ContextCompat.GetColorStateList(base.Context, Resource.Drawable.greenBlueprint));
                this.DetailTextView.SetTextColor(ContextCompat.GetColorStateList(base.Context, Resource.Drawable.blueprintLightColor));
                this.StatusBadgeView.SetTextColor(ContextCompat.GetColorStateList(base.Context, Resource.Drawable.text_color_ActiveAfterCompleted));
            }
            else
            {
                // The disabled branch uses one flat colour for all four texts and a solid
                // background in place of the transparent one.
                this.MessageElementRootView.SetBackgroundColor(DisabledBackgroundColor);
                this.TitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                this.SubTitleTextView.SetTextColor(ColorHelper.DisabledTextColor);
                this.DetailTextView.SetTextColor(ColorHelper.DisabledTextColor);
                this.StatusBadgeView.SetTextColor(ColorHelper.DisabledTextColor);
            }
        }
    }
}
