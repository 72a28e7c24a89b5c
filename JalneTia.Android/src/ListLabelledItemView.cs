/*
 * A list row with a text label on top of the accessory row behavior. Label text, multiline flag,
 * color and pixel size are exposed as properties that write through to LabelTextView and raise a
 * change notification only when the value really changes. Color and size are also cached in
 * fields, so enabling or disabling the row can switch to the disabled color and back without
 * losing the chosen one.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ListLabelledItemView : ListAccessoryView
    {
        private Color _labelTextColor;
        private float _labelTextSize;

        public TextView LabelTextView { get; set; }

        public virtual string LabelText
        {
            // Reads and writes go straight to LabelTextView, so that view must be assigned before
            // LabelText or IsLabelTextMultiline is used.
            get { return this.LabelTextView.Text; }
            set
            {
                if (this.LabelTextView.Text == value)
                {
                    return;
                }
                this.LabelTextView.Text = value;
                this.RaisePropertyChanged("LabelText");
            }
        }

        public virtual bool IsLabelTextMultiline
        {
            get { return this.LabelTextView.IsMultiline; }
            set
            {
                if (value == this.LabelTextView.IsMultiline)
                {
                    return;
                }
                this.LabelTextView.IsMultiline = value;
                this.RaisePropertyChanged("IsLabelTextMultiline");
            }
        }

        public virtual Color LabelTextColor
        {
            get { return _labelTextColor; }
            set
            {
                if (value == _labelTextColor)
                {
                    return;
                }
                _labelTextColor = value;
                this.LabelTextView.SetTextColor(value);
                this.RaisePropertyChanged("LabelTextColor");
            }
        }

        public virtual float LabelTextSize
        {
            get { return _labelTextSize; }
            set
            {
                if (value == _labelTextSize)
                {
                    return;
                }
                _labelTextSize = value;
                // The size is taken as raw pixels, not scaled units, matching the pixel size that
                // Initialize loads as the default.
                this.LabelTextView.SetTextSize(ComplexUnitType.Px, value);
                this.RaisePropertyChanged("LabelTextSize");
            }
        }

        public ListLabelledItemView(Context context, string labelText) : base(context)
        {
            Initialize();

            LabelText = labelText;
        }

        public ListLabelledItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ListLabelledItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ListLabelledItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ListLabelledItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Only the cached fields are seeded; nothing is pushed to LabelTextView here, and a
            // later set to the same color or size returns early without touching the view.
            _labelTextColor = ColorHelper.TextColor;
            _labelTextSize = this.Resources.GetDimensionPixelSize(Resource.Dimension.default_label_text_size);
        }

        public override string ViewName
        {
            // For the label "Country" on this class the name is "Country_ListLabelledItemView"; a
            // subclass contributes its own type name.
            get { return LabelText + "_" + this.GetType().Name; }
        }

        protected override void OnEnabledStateChanged()
        {
            base.OnEnabledStateChanged();

            this.LabelTextView.Enabled = this.IsEnabled;
            // The cached color is left alone, so re-enabling restores whatever LabelTextColor was
            // last set.
            this.LabelTextView.SetTextColor(this.IsEnabled ? _labelTextColor : ColorHelper.DisabledTextColor);
        }
    }
}
