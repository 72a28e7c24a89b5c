/*
 * A full-screen PIN pad with four digit slots. Each digit button writes into the current slot and
 * advances. After the fourth digit, the joined PIN goes to ViewModel.Done, and if that returns
 * false the slots are cleared and entry restarts at the first. Backspace steps back one slot and
 * clears it. IsPinIncorrect is bound from the view model and switches every slot's background
 * between the wrong and success drawables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace JalneTia
{
	public class PinView : MonoDroidView<PinViewModel>
	{
		private PinNumberEdit _currentPinNumberEdit; 
		private bool _isPinIncorrect;
		public bool IsPinIncorrect
		{ 
			get => _isPinIncorrect;
			set
			{
				_isPinIncorrect = value;
				if (_isPinIncorrect)
				{
					DrawPinIncorrectIndicator();
					return;
				}

				ClearPinIncorrectIndicator();
			}
		}

		public PinView(MainActivity mainActivity, PinViewModel viewModel) : base(mainActivity, viewModel)
		{
			// The list exists before the IsPinIncorrect binding is added. The draw and clear
			// methods also return early on a null or empty list, so the setter can run before the
			// slots are found.
			_pinNumberEdits = new List<PinNumberEdit>();
			ModalDialogStyle = ModalDialogPresentationStyle.FullScreen;
			SetContentView(Resource.Layout.PinView);
			
			Bindings.Add(nameof(IsPinIncorrect), ViewModel, nameof(ViewModel.IsPinIncorrect), BindingMode.OneWay);

			var pinErrorTextView = FindViewById<TextView>(Resource.Id.pinErrorTextView);
			pinErrorTextView.Bindings.Add("Text", ViewModel, nameof(ViewModel.ErrorText), BindingMode.TwoWay);
			pinErrorTextView.Bindings.Add("Visibility", ViewModel, nameof(ViewModel.ErrorText), BindingMode.OneWay, new IsNullToViewStatesConverter());

			var pinProtectTextView = FindViewById<TextView>(Resource.Id.pinProtectTextView);
			pinProtectTextView.Bindings.Add("Text", ViewModel, nameof(ViewModel.TitleText), BindingMode.TwoWay);
			pinProtectTextView.Bindings.Add("Visibility", ViewModel, nameof(ViewModel.TitleText), BindingMode.OneWay, new IsNullToViewStatesConverter());

			var pin1Edit = FindViewById<PinNumberEdit>(Resource.Id.pin1Edit);
			var pin2Edit = FindViewById<PinNumberEdit>(Resource.Id.pin2Edit);
			var pin3Edit = FindViewById<PinNumberEdit>(Resource.Id.pin3Edit);
			var pin4Edit = FindViewById<PinNumberEdit>(Resource.Id.pin4Edit);

			_pinNumberEdits.Add(pin1Edit);
			_pinNumberEdits.Add(pin2Edit);
			_pinNumberEdits.Add(pin3Edit);
			_pinNumberEdits.Add(pin4Edit);

			// Entry starts at the first slot. _currentPinNumberEdit always points at the slot the
			// next digit will fill.
			_currentPinNumberEdit = _pinNumberEdits[0];

			//setup 'x' button
			if (!viewModel.IsLogin)
			{
				// The x button is shown and wired only when the view is not a login prompt.
				var closeButton = FindViewById<ImageView>(Resource.Id.closeButton);
				closeButton.Visibility = ViewStates.Visible;
				closeButton.Click += HandleCloseButtonClick;
			}

			if (!String.IsNullOrWhiteSpace(viewModel.CancelText))
			{
				// The cancel button is bound and wired only if CancelText is non-blank when the
				// view is built.
				var cancelButton = FindViewById<TextView>(Resource.Id.cancelButton);
				cancelButton.Bindings.Add("Text", ViewModel, "CancelText", BindingMode.TwoWay);
				cancelButton.Click += (a, b) =>
				  {
					  ViewModel.Cancel();
				  };
			}

			//setup number buttons
			var numButtons = new[]
			{
				FindViewById<Button>(Resource.Id.num_btn_0),
				FindViewById<Button>(Resource.Id.num_btn_1),
				FindViewById<Button>(Resource.Id.num_btn_2),
				FindViewById<Button>(Resource.Id.num_btn_3),
				FindViewById<Button>(Resource.Id.num_btn_4),
				FindViewById<Button>(Resource.Id.num_btn_5),
				FindViewById<Button>(Resource.Id.num_btn_6),
				FindViewById<Button>(Resource.Id.num_btn_7),
				FindViewById<Button>(Resource.Id.num_btn_8),
				FindViewById<Button>(Resource.Id.num_btn_9)
			};

			foreach (var numBtn in numButtons)
			{
				var thisOne = numBtn; //get an explicit reference to the button
				thisOne.EnableClickThrottling = false;

				thisOne.Click += (a, b) =>
				{
					// The digit stored is the button's own text.
					_currentPinNumberEdit.Number = thisOne.Text;
					MoveNext();
				};
			}

			//setup backspace button
			var backSpaceImageButton = FindViewById<global::Android.Widget.ImageButton>(Resource.Id.backSpaceImageButton);

			backSpaceImageButton.Click += (a, b) => 
			{
				MovePrev();
			};
		}

		private List<PinNumberEdit> _pinNumberEdits;

		private async void MoveNext()
		{
			// Example: after "1", "2" and "3", the current slot is index 3. The fourth tap makes
			// the index 4, which equals Count, so the PIN "1234" is submitted.
			var currentPinNumberIdx = _pinNumberEdits.IndexOf(_currentPinNumberEdit);
			currentPinNumberIdx++;

			if (currentPinNumberIdx == _pinNumberEdits.Count)
			{
				var pin = String.Join("", _pinNumberEdits.Select(pne => pne.Number));
				// When Done returns true, the digits stay in place and the method ends.
				if (await ViewModel.Done(pin)) return;

				_pinNumberEdits.ForEach(pne => pne.Number = null);
				_currentPinNumberEdit = _pinNumberEdits[0];
			}
			else
			{
				// Any error text is cleared as soon as the user types the first digit of a new
				// attempt.
				ViewModel.ErrorText = null;
				_currentPinNumberEdit = _pinNumberEdits[currentPinNumberIdx];
			}
		}

		private void MovePrev()
		{
			// The current slot is always the empty one. After typing "1" and "2" the current index
			// is 2, so backspace moves to index 1 and clears "2".
			var currentPinNumberIdx = _pinNumberEdits.IndexOf(_currentPinNumberEdit);
			
			if (currentPinNumberIdx == 0) return;
			
			_currentPinNumberEdit = _pinNumberEdits[currentPinNumberIdx - 1];
			_currentPinNumberEdit.Number = null;
		}

		protected override void OnDialogBackPressed()
		{
			// Back sends the whole task to the background rather than dismissing the PIN screen.
			MainActivity.MoveTaskToBack(true);
		}
		
		protected override void OnShow()
		{
			// Screen data is sent before the base class shows the view.
			ViewModel.SendScreenData();
			base.OnShow();
		}

		private void HandleCloseButtonClick(object sender, EventArgs args)
		{
			ViewModel.Cancel();
		}

		private void DrawPinIncorrectIndicator()
		{
			if (_pinNumberEdits == null || !_pinNumberEdits.Any()) return;

			_pinNumberEdits.ForEach(pinNumberEdit =>
			{
				pinNumberEdit.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.pinNumberEditWrong);
			});
		}

		private void ClearPinIncorrectIndicator()
		{
			if (_pinNumberEdits == null || !_pinNumberEdits.Any()) return;

			_pinNumberEdits.ForEach(pinNumberEdit =>
			{
				pinNumberEdit.Background = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.pinNumberEditSuccess);
			});
		}
	}
}
