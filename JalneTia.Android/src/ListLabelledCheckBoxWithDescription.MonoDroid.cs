/*
 * List row with a checkbox, a label and a description line. A tap anywhere on the row toggles the
 * checkbox, which itself is made unclickable. IsChecked raises PropertyChanged only on a real
 * change. The description can switch to the error colour and back, restoring whatever colours the
 * layout gave it. Enabled changes are mirrored to the checkbox and the label colour. Every
 * constructor, the JNI one included, inflates the layout and looks up the child views.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CheckBox = JalneTia.CheckBox;

namespace JalneTia
{
	public class ListLabelledCheckBoxWithDescription : ListLabelledItemView
	{
		private string _description;
		/// <summary>
		/// Holds the description's colours from before error mode; a non-null value doubles as the
		/// error-mode flag.
		/// </summary>
		private Android.Content.Res.ColorStateList _descriptionTextColors;

        protected CheckBox CheckBox { get; set; }
        protected TextView DescriptionTextView { get; set; }

		public virtual bool IsChecked
		{
			get
			{
				return CheckBox.Checked;
			}
			set
			{
				// An unchanged value raises nothing. Setting Checked also makes the inner CheckBox
				// raise its own "Checked" change.
				if (value == CheckBox.Checked)
				{
					return;
				}

				CheckBox.Checked = value;
				RaisePropertyChanged("IsChecked");
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (_description == value)
				{
					return;
				}

				_description = value;

				// No PropertyChanged is raised for Description.
				DescriptionTextView.Text = _description;
			}
		}

		/// <summary>
		/// While set, the description shows in the error colour; cleared, it takes back the layout's colours.
		/// </summary>
		public bool IsDescriptionErrorColour
		{
			get { return _descriptionTextColors != null; }
			set
			{
				if (value == IsDescriptionErrorColour)
					return;

				if (value)
				{
					// Saved before the colour is overwritten, so the else branch can restore it
					// exactly.
					_descriptionTextColors = DescriptionTextView.TextColors;
					DescriptionTextView.SetTextColor(ColorHelper.ErrorTextColor);
				}
				else
				{
					DescriptionTextView.SetTextColor(_descriptionTextColors);
					_descriptionTextColors = null;
				}
				RaisePropertyChanged(nameof(IsDescriptionErrorColour));
			}
		}

		public ListLabelledCheckBoxWithDescription(Context context, string labelText) : base(context)
		{
			Initialize();

			LabelText = labelText;
		}

		public ListLabelledCheckBoxWithDescription(Context context) : base(context)
		{
			Initialize();
		}

		public ListLabelledCheckBoxWithDescription(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListLabelledCheckBoxWithDescription(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListLabelledCheckBoxWithDescription(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
            SetContentView(Resource.Layout.ListLabelledCheckBoxWithDescription);

            CheckBox = FindViewById<CheckBox>(Resource.Id.check_box);
			// Not clickable so that taps reach the row, whose OnItemClick does the toggling.
			CheckBox.Clickable = false;

			LabelTextView = FindViewById<TextView>(Resource.Id.label_text_view);
			LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.left_accessory_view_holder);
			RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.right_accessory_view_holder);
			ErrorView = FindViewById<ErrorView>(Resource.Id.error_view);
			DescriptionTextView = FindViewById<TextView>(Resource.Id.description_text_view);
		}

		protected override void OnItemClick()
		{
			// Goes through IsChecked so that PropertyChanged is raised.
			IsChecked = !IsChecked;
			this.PlayClickSoundEffect();
		}

		protected override void OnEnabledStateChanged()
		{
			base.OnEnabledStateChanged();

			CheckBox.Enabled = Enabled;

			Color color = ColorHelper.TextColor;
			Color disabledColor = ColorHelper.DisabledTextColor;
			// A negative attribute matches "not enabled". ColorStateList picks the first matching
			// entry, so the disabled colour must come first.
			int[][] states = new int[][]
				{
					new int[] { -Android.Resource.Attribute.StateEnabled },
					new int[] { Android.Resource.Attribute.StateEnabled }
				};
			int[] colors = new int[]
				{
					disabledColor,
					color
				};
			// ForegroundTintList exists only from API 23 (M); on older devices the checkbox tint
			// stays unchanged while the label colour still switches.
			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
			{
				CheckBox.ForegroundTintList = new Android.Content.Res.ColorStateList(states, colors);
			}
			LabelTextView.SetTextColor(Enabled ? color : disabledColor);
		}
	}
}
