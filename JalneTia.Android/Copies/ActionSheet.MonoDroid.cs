/*
 * Builds a popover menu from an array of items: an optional centred title, then one full-width
 * button per item with a padded spacer between entries, and any Cancel button moved to the bottom
 * behind an extra spacer. The constructor also measures the finished layout and stores the popover
 * size. Every button click raises Dismissed first and then runs that item's Action. The public
 * Dismiss() does the same using the Cancel item's action, so closing from outside behaves like
 * tapping Cancel.
 */
using System;
using System.Drawing;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class ActionSheet : ContentHolder
	{
		/// <summary>
		/// Width comes from a dimension resource; height is the measured content height for that
		/// width plus 15 dp.
		/// </summary>
		public Size SizeInPopover { get; set; }
		public event EventHandler Dismissed;

		private LinearLayout _linearLayout;
		private int _buttonHeight;
		private int _buttonPadding;
		/// <summary>
		/// Kept so the parameterless Dismiss can look up the Cancel item's action after
		/// construction.
		/// </summary>
		private ActionSheetItem[] _items;

		public ActionSheet(Context context, string title, ActionSheetItem[] items) : base(context)
		{
			SetContentView(Resource.Layout.ActionSheet);
			_linearLayout = FindViewById<LinearLayout>(Resource.Id.linear_layout);
			_buttonHeight = context.Resources.GetDimensionPixelSize(Resource.Dimension.action_sheet_button_height);
			_buttonPadding = context.Resources.GetDimensionPixelSize(Resource.Dimension.action_sheet_button_padding);

			var titleVisible = !string.IsNullOrEmpty(title);
			if (titleVisible)
			{
				_linearLayout.AddView(CreateTitleTextView(title));
			}

			_items = items;

			// Each Cancel item overwrites this variable, so if several items are Cancel, only the
			// last one is added to the layout.
			Button cancelButton = null;
			for (var i = 0; i < items.Length; i++)
			{
				var item = items[i];
				// A spacer goes before every item except the first, or before every item when a
				// title is shown. This also happens for the deferred Cancel item. Example: no
				// title, items [Destructive, Cancel]: Destructive button, spacer (for Cancel at
				// i=1), then the extra spacer and Cancel below, so Cancel sits two spacers down.
				if (titleVisible || i > 0)
				{
					_linearLayout.AddView(CreateSpacer());
				}

				var button = CreateActionSheetItemButton(item);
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
				// Add extra spacer for cancel button - make the cancel button stand out.
				_linearLayout.AddView(CreateSpacer());
				_linearLayout.AddView(cancelButton);
			}

			// Add padding to simplify calulations.
			var width = Resources.GetDimensionPixelSize(Resource.Dimension.part_action_sheet_width);
			// Measuring needs all views added first, so this must stay after the loop and the
			// cancel block.
			var height = this.GetMeasuredHeight(width) + ContextExtensions.DipsToPixels(Context, 15);
			SizeInPopover = new Size(width, height);
		}

		/// <summary>
		/// Constructor used by the runtime to wrap an existing Java object; no views are built and
		/// _items stays null.
		/// </summary>
		protected ActionSheet(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		private Spacer CreateSpacer()
		{
			return new Spacer(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _buttonPadding)
			};
		}

		Button CreateActionSheetItemButton(ActionSheetItem item)
		{
			var button = new Button(Context);
			button.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, _buttonHeight);
			button.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.action_sheet_font_size));
			// The lambda captures this item, so each button dismisses with its own Action.
			button.Click += (s, e) => Dismiss(item.Action);

			switch (item.ButtonType)
			{
				case ActionSheetButtonType.Default:
					button.StyleTextButton(ColorHelper.Paper, ColorHelper.TextColor, item.Caption);
					break;
				case ActionSheetButtonType.Cancel:
					button.StyleTextButton(ColorHelper.Coal, ColorHelper.TextColorOnDark, item.Caption);
					break;
				case ActionSheetButtonType.Destructive:
					button.SystemButtonType = SystemButtonType.Danger;
					button.Text = item.Caption;
					break;
				default:
					// Any ButtonType outside the three handled ones makes the whole constructor
					// throw.
					throw new ArgumentException("item.ButtonType");
			}
			return button;
		}

		TextView CreateTitleTextView(string title)
		{
			var textView = new TextView(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), 
				Text = title
			};
			textView.SetTextSize(Android.Util.ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.action_sheet_title_font_size));
			textView.SetTextColor(ColorHelper.TextColor);
			textView.Gravity = GravityFlags.Center;

			return textView;
		}

		/// <summary>
		/// Listeners of Dismissed are notified before the action runs; a null action means only the
		/// event is raised.
		/// </summary>
		void Dismiss(Action action)
		{
			RaiseDismissed();

			if (action != null)
			{
				action();
			}
		}

        // Dismisses with the action of the cancel button, if it exists.
        public void Dismiss()
		{
			// Dismiss via the action of the cancel button
			Action action = null;
			// _items is null when the instance came through the JNI constructor; then only
			// Dismissed is raised.
			if (_items != null)
			{
				// Only the first Cancel item is used; with no Cancel item the action stays null.
				var cancelButton = _items.FirstOrDefault(i => i.ButtonType == ActionSheetButtonType.Cancel);
				if (cancelButton != null)
				{
					action = cancelButton.Action;
				}
			}

			Dismiss(action);
		}

		private void RaiseDismissed()
		{
			if (Dismissed != null)
			{
				Dismissed(this, System.EventArgs.Empty);
			}
		}
	}
}
