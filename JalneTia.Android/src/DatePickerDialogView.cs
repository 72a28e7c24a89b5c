/*
 * Shows a native date picker in a dialog view and hands the chosen date back through the Date
 * property. ConfigureDialog builds the toolbar button for the presentation style, then creates the
 * picker, seeds it from Date and places it in the content holder. Pressing the button writes the
 * picker's value to Date, which raises PropertyChanged and DateChanged only when the value
 * differs, before the view is popped or dismissed.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class DatePickerDialogView : DialogView
	{
		DatePicker _datePicker;

		string _title;
		public string Title
		{
			get => _title;

			set
			{
				// A same-value assignment returns early, so no notification fires.
				if (_title == value)
				{
					return;
				}

				_title = value;
				RaisePropertyChanged(nameof(Title));
			}
		}

		DateTime _date;
		public DateTime Date
		{
			get => _date;

			set
			{
				// Pressing the button without changing the date raises neither PropertyChanged nor
				// DateChanged.
				if (_date == value)
				{
					return;
				}

				_date = value;
				RaisePropertyChanged(nameof(Date));

				RaiseDateChanged();
			}
		}

		public event EventHandler DateChanged;

		public DatePickerDialogView(Context context) : base(context)
		{
			Initialize();
		}

		public DatePickerDialogView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected DatePickerDialogView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public DatePickerDialogView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		protected override void ConfigureDialog(ViewPresentationStyle viewPresentationStyle, ToolBar toolBar, ContentHolder contentHolder)
		{
			// Workspace views get a Back button on the left that pops from the workspace; modal
			// and any other style get a Done button on the right that dismisses the modal or
			// popover. Each button copies the picker value to Date first.
			if (viewPresentationStyle == ViewPresentationStyle.Workspace)
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
				{
					Date = _datePicker.DateTime;
					ViewModel.PopViewFromWorkspace();
				});
				toolBar.LeftView = backButton;
			}
			else if (viewPresentationStyle == ViewPresentationStyle.Modal)
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
				{
					Date = _datePicker.DateTime;
					ViewModel.DismissModalView();
				});
				toolBar.RightView = backButton;
			}
			else
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
				{
					Date = _datePicker.DateTime;
					ViewModel.DismissPopover(true);
				});
				toolBar.RightView = backButton;
			}

			toolBar.Title = _title;

			_datePicker = new DatePicker(Context);

			// API 23 and below get a picker built with an explicit style, with the calendar view
			// hidden and centred both ways; newer levels keep the default picker centred
			// horizontally.
			if ((int)Build.VERSION.SdkInt <= (int)BuildVersionCodes.M)
			{
				_datePicker = new DatePicker(Context, null, 16973934);

				_datePicker.CalendarViewShown = false;

				_datePicker.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
																			ViewGroup.LayoutParams.WrapContent,
																			GravityFlags.Center);

				contentHolder.SetBackgroundColor(ColorHelper.Paper);
			}
			else
			{
				_datePicker = new DatePicker(Context);

				_datePicker.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
																			ViewGroup.LayoutParams.WrapContent,
																			GravityFlags.CenterHorizontal);

				contentHolder.SetBackgroundColor(ColorHelper.Paper);
			}

			// Date is copied only into the final picker instance, so the dialog opens on the
			// current value, or on DateTime's default if Date was never set.
			_datePicker.DateTime = Date;
			contentHolder.SetContentView(_datePicker);
		}

		void RaiseDateChanged()
		{
			DateChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
