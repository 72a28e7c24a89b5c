/*
 * A phone-number field that adds an arrow button on the right, shown only while the field holds
 * text. Tapping the arrow lists template messages from GetTemplateOptions, followed by send text,
 * call and cancel. Each choice acts on the current number. Visibility is updated when the view
 * joins a window and on every TextChanged event.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
	public class ListPhoneNumberEditText : ListLabelledEditText
	{
		/// <summary>
		/// The base constructor runs its own setup first, so the phone setup below overrides its
		/// input type and right accessory.
		/// </summary>
		public ListPhoneNumberEditText(Context context, string labelText) : base(context)
		{
			Initialize();
			LabelText = labelText;
		}

		public ListPhoneNumberEditText(Context context) : base(context)
		{
			Initialize();
		}

		public ListPhoneNumberEditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListPhoneNumberEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListPhoneNumberEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Each tuple gives a button title, a fixed message, and an optional async producer whose
		/// result replaces the message when present.
		/// </summary>
		public Func<List<(string Title, string message, Func<Task<string>> action)>> GetTemplateOptions { get; set; }

		private void Initialize()
		{
			InputType = Android.Text.InputTypes.ClassPhone;
			var imageButton = new global::Android.Widget.ImageButton(Context);
			imageButton.SetImageDrawable(ContextCompat.GetDrawable(Context, Resource.Drawable.arrow_down));
			imageButton.SetBackgroundColor(Color.Transparent);
			imageButton.Click += (s, e) => ShowPhoneNumberOptions();

			RightAccessoryView = imageButton;

			TextChanged += ListPhoneNumberEditText_TextChanged;
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			SetAccessoryViewVisibility();
		}

		private void ListPhoneNumberEditText_TextChanged(object sender, EventArgs e)
		{
			SetAccessoryViewVisibility();
		}

		private void SetAccessoryViewVisibility()
		{
			RightAccessoryView.Visibility = !string.IsNullOrEmpty(Text) ? ViewStates.Visible : ViewStates.Gone;
		}

		private void ShowPhoneNumberOptions()
		{
			List<ActionSheetItem> actionSheetItems = new List<ActionSheetItem>();

			var templateOptions = GetTemplateOptions?.Invoke();
			if (templateOptions != null)
			{
				actionSheetItems.AddRange(templateOptions.Select(templateOption => new ActionSheetItem(templateOption.Title, ActionSheetButtonType.Other,
						  async () =>
						  {
							  // The producer is awaited only after the user picks the option, so
							  // its text reflects the moment of sending.
							  var message = templateOption.message;

							  if (templateOption.action != null)
							  {
								  message = await templateOption.action();
							  }

							  SendTextMessage(message);
						  })));

			}

			// Built-in actions always follow the templates, with cancel last and no action
			// attached.
			actionSheetItems.AddRange(new[]
			{
				new ActionSheetItem(AppStrings.SendTextMessage, ActionSheetButtonType.Other, () => SendTextMessage()),
				new ActionSheetItem(AppStrings.MakePhoneCall, ActionSheetButtonType.Other, MakePhoneCall),
				new ActionSheetItem(AppStrings.Cancel, ActionSheetButtonType.Cancel, null)
			});

			ServiceManager.UserInterfaceService.PresentActionSheet(title: null, items: actionSheetItems, presentAtLastTouchLocation: false, isAnimated: true);
		}

		private void SendTextMessage(string message = null)
		{
			ServiceManager.PhoneService.SendTextMessage(Text, message);
		}

		private void MakePhoneCall()
		{
			ServiceManager.PhoneService.MakePhoneCall(Text);
		}

        protected override void Dispose(bool disposing)
        {
			if (disposing)
			{
				// The handler was attached in Initialize on this view's own event, so it is
				// removed once on dispose.
				TextChanged -= ListPhoneNumberEditText_TextChanged;
			}

			base.Dispose(disposing);
        }
    }
}
