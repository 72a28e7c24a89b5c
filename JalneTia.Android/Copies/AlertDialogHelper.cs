/*
 * Shows Android alert and confirm dialogs one at a time, through a queue owned by each helper
 * instance. Each public dialog method builds an AlertDialog and passes it to BeginShow. BeginShow
 * enqueues the dialog and shows it only when no other dialog is current. Closing a dialog, through
 * a button handler or its dismiss listener, calls OnDialogClosed, which clears the current dialog
 * and shows the next one. The queue and the current dialog are shared state, guarded by a lock on
 * the queue. Callback overloads report results through actions, while the async overloads complete
 * a TaskCompletionSource that the caller awaits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Views;

namespace JalneTia
{
    public class AlertDialogHelper
    {
		/// <summary>
		/// Wraps a managed Action as Android's dismiss listener; deriving from Java.Lang.Object
		/// lets the instance be handed to the Java side. A null action makes OnDismiss do nothing.
		/// </summary>
		private class OnDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
		{
			private readonly Action _action;

			public OnDismissListener(Action action)
			{
				_action = action;
			}

			public void OnDismiss(IDialogInterface dialog)
			{
				_action?.Invoke();
			}
		}

		private Context _context;
		/// <summary>
		/// The dialog now on screen, or null when the next queued one may be shown; read and
		/// written only under the lock on _queue.
		/// </summary>
		private AlertDialog _current = null;
		/// <summary>
		/// Dialogs waiting to be shown, in request order; the queue also serves as the lock object
		/// for this state.
		/// </summary>
		Queue<AlertDialog> _queue = new Queue<AlertDialog>();

		public AlertDialogHelper(Context context)
		{
			_context = context;
		}

		/// <summary>
		/// Shows a message with a single OK button that a touch outside cannot close; callback runs
		/// only on OK, not when the dialog is closed some other way.
		/// </summary>
		public void Alert(string title, string message, Action callback)
		{
			AlertDialog alert = BuildAlertDialog(title, message, callback);

			// The dismiss listener is set on the built dialog as well as the builder, so closing
			// always clears _current. OnDialogClosed then runs once per close, from that listener.
			alert.SetOnDismissListener(new OnDismissListener(() => OnDialogClosed()));
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);
		}

		/// <summary>
		/// Same as the three-argument Alert, except that the caller decides whether a touch outside
		/// closes the dialog; such a close skips callback and only advances the queue.
		/// </summary>
		public void Alert(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
		{
			AlertDialog alert = BuildAlertDialog(title, message, callback);

			alert.SetOnDismissListener(new OnDismissListener(() => OnDialogClosed()));
			alert.SetCanceledOnTouchOutside(isCancelableOutsideMessageBox);
			BeginShow(alert);
		}

		/// <summary>
		/// Forwards to Alert on the calling thread, with no thread switch.
		/// </summary>
		public void AlertThreadSafe(string title, string message, bool isCancelableOutsideMessageBox, Action callback) => Alert(title, message, isCancelableOutsideMessageBox, callback);

		/// <summary>
		/// Uses a positive and a neutral button from the two AlertCustomButton values; the dismiss
		/// listener set inside CreateAlertDialogBuilder is on the builder before Create, so the
		/// created dialog carries it.
		/// </summary>
		public void Alert(string title, string message, AlertCustomButton okButton, AlertCustomButton customButton)
		{
			AlertDialog.Builder builder = CreateAlertDialogBuilder(title, message, okButton, customButton);
			AlertDialog alert = builder.Create();
			builder.SetOnDismissListener(new OnDismissListener(() => OnDialogClosed()));
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);
		}

		private AlertDialog.Builder CreateAlertDialogBuilder(string title, string message, AlertCustomButton okButton, AlertCustomButton customButton)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(_context);
			// A null button still gets a button with an empty caption, and tapping it only closes
			// the dialog, whose dismiss listener advances the queue.
			builder.SetPositiveButton(okButton?.Caption ?? string.Empty, (s, args) => { okButton?.Action?.Invoke(); });
			builder.SetNeutralButton(customButton?.Caption ?? string.Empty, (s, args) => { customButton?.Action?.Invoke(); });
			builder.SetOnDismissListener(new OnDismissListener(() => OnDialogClosed()));
			builder.SetMessage(message);
			builder.SetTitle(title);
			return builder;
		}

		/// <summary>
		/// Callback gets true from the positive button, and false from the negative button or from
		/// any other close, such as the back key. A null callback throws before anything is built.
		/// </summary>
		public void Confirm(string title, string message, MessageBoxButtons buttons, Action<bool> callback)
		{
			if (callback == null)
			{
				throw new ArgumentException("callback");
			}

			AlertDialog.Builder builder = new AlertDialog.Builder(_context);

			builder.SetMessage(message ?? "");
			builder.SetTitle(title ?? "");

			string okCaption = null;

			// The positive caption is Yes for YesNo, Continue, Approve, the invoice-email caption
			// for OkEmailInvoice, and OK for any other value, OKCancel included; ConfirmAsync
			// instead maps OKCancel to OpenSettings.
			switch (buttons)
			{
				case MessageBoxButtons.YesNo:
					okCaption = AppStrings.Yes;
					break;
				case MessageBoxButtons.Continue:
					okCaption = AppStrings.Continue;
					break;
				case MessageBoxButtons.Approve:
					okCaption = AppStrings.Approve;
					break;
				case MessageBoxButtons.OkEmailInvoice:
					okCaption = AppStrings.EmailInvoiceCaption;
					break;
				default:
					okCaption = AppStrings.OK;
					break;
			}

			// Either button sets this value. The dismiss listener, which Android runs after a
			// button closes the dialog, then sees that a choice was already reported, so it
			// neither calls callback again nor advances the queue a second time.
			bool? optionSelected = null;

			builder.SetPositiveButton(okCaption, (s, e) => { optionSelected = true; callback?.Invoke(true); OnDialogClosed(); });

			string cancelCaption = null;

			switch (buttons)
			{
				case MessageBoxButtons.YesNo:
					cancelCaption = AppStrings.No;
					break;
				case MessageBoxButtons.OkEmailInvoice:
					cancelCaption = AppStrings.NoThanks;
					break;
				default:
					cancelCaption = AppStrings.Cancel;
					break;
			}

			builder.SetNegativeButton(cancelCaption, (s, e) => { optionSelected = false; callback?.Invoke(false); OnDialogClosed(); });

			// optionSelected is still null here only when the dialog closes without a button; that
			// close counts as false.
			builder.SetOnDismissListener(new OnDismissListener(() => { if (optionSelected != null) return; callback?.Invoke(false); OnDialogClosed(); }));
			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);
		}

		public void Confirm(string message, MessageBoxButtons buttons, Action<bool> callback)
		{
			Confirm("", message, buttons, callback);
		}

		private AlertDialog BuildAlertDialog(string title, string message, Action callback)
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(_context);
			builder.SetMessage(message ?? string.Empty);
			builder.SetTitle(title ?? "");
			builder.SetPositiveButton(AppStrings.OK, (s, e) => { callback?.Invoke(); });
			builder.SetOnDismissListener(new OnDismissListener(() => OnDialogClosed()));
			return builder.Create();
		}

		/// <summary>
		/// Enqueuing and the show attempt share one lock, so a dialog requested while another is
		/// showing waits its turn. Example: three Alert calls in a row show the first and queue the
		/// other two, and each close shows the next.
		/// </summary>
		private void BeginShow(AlertDialog alertDialog)
		{
			lock (_queue)
			{
				_queue.Enqueue(alertDialog);
				ProcessQueue();
			}
		}

		private void OnDialogClosed()
		{
			lock (_queue)
			{
				_current = null;
				ProcessQueue();
			}
		}

		/// <summary>
		/// Both callers hold the lock. Nothing is shown when the queue is empty, when a dialog is
		/// already current, or when the Activity context is finishing; in that last case the
		/// dialogs stay queued and _current stays null.
		/// </summary>
		private void ProcessQueue()
		{
			bool isFinishing = false;
			if (_context is Activity activity)
				isFinishing = activity.IsFinishing;

			if (_queue.Count <= 0 || _current != null || isFinishing)
				return;

			_current = _queue.Dequeue();
			_current.Show();
		}

		public async Task<bool> AlertAsync(string title, string message, bool isCancelableOutsideMessageBox = false)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

			AlertDialog.Builder builder = new AlertDialog.Builder(_context);
			builder.SetMessage(message ?? string.Empty);
			builder.SetTitle(title ?? "");
			// OK completes the task with true. Any other dismissal completes it with false, and the
			// dismiss listener advances the queue.
			builder.SetPositiveButton(AppStrings.OK, (s, e) => { tcs.TrySetResult(true); });
			// Both paths use TrySetResult, so the dismiss that follows an OK tap finds the task
			// already completed and leaves true in place. OnDialogClosed runs from here once per
			// close.
			builder.SetOnDismissListener(new OnDismissListener(() => { tcs.TrySetResult(false); OnDialogClosed(); }));

			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(isCancelableOutsideMessageBox);
			BeginShow(alert);

			return await tcs.Task;
		}

		/// <summary>
		/// Maps the button set to (dismiss, confirm) captions: YesNo gives No/Yes, Continue gives
		/// Cancel/Continue, Approve gives Cancel/Approve, OKCancel gives Cancel/OpenSettings,
		/// OkEmailInvoice gives NoThanks plus the invoice-email caption, and any other value gives
		/// Cancel/OK.
		/// </summary>
		public async Task<bool> ConfirmAsync(string title, string message, MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.YesNo:
					return await ConfirmAsync(title, message, AppStrings.No, AppStrings.Yes);
				case MessageBoxButtons.Continue:
					return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.Continue);
				case MessageBoxButtons.Approve:
					return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.Approve);
				case MessageBoxButtons.OKCancel:
					return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.OpenSettings);
				case MessageBoxButtons.OkEmailInvoice:
					return await ConfirmAsync(title, message, AppStrings.NoThanks, AppStrings.EmailInvoiceCaption);
				default:
					return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.OK);
			}
		}

		public async Task<bool> ConfirmAsync(string message, MessageBoxButtons buttons)
		{
			return await ConfirmAsync("", message, buttons);
		}

		public async Task<bool> ConfirmAsync(string title, string message, string dismissButtonText, string confirmButtonText)
		{
			TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

			AlertDialog.Builder builder = new AlertDialog.Builder(_context);

			builder.SetMessage(message ?? "");
			builder.SetTitle(title ?? "");

			bool? optionSelected = null;
			// SetResult throws on a second completion. Setting optionSelected makes the later
			// dismiss listener return early, so each dialog completes the task exactly once.
			builder.SetPositiveButton(confirmButtonText, (s, e) => { optionSelected = true; tcs.SetResult(true); OnDialogClosed(); });
			builder.SetNegativeButton(dismissButtonText, (s, e) => { optionSelected = false; tcs.SetResult(false); OnDialogClosed(); });

			builder.SetOnDismissListener(new OnDismissListener(() => { if (optionSelected != null) return; tcs.SetResult(false); OnDialogClosed(); }));
			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);

			return await tcs.Task;
		}

		/// <summary>
		/// Adds an optional checkbox below the message. Confirmed is true only from the confirm
		/// button. Suppression is the checkbox state when either button is tapped, false when no
		/// checkbox was shown, and null when the dialog closes without a button.
		/// </summary>
		public async Task<(bool Confirmed, bool? Suppression)> ConfirmWithSuppression(string title, string message, string dismissButtonText, string confirmButtonText, string suppressionMessage)
		{
			TaskCompletionSource<(bool Confirmed, bool? Suppression)> tcs = new TaskCompletionSource<(bool Confirmed, bool? Suppression)>();

			AlertDialog.Builder builder = new AlertDialog.Builder(_context);

			builder.SetMessage(message ?? "");
			builder.SetTitle(title ?? "");

			// The checkbox event updates this value, and the button handlers capture whatever it
			// holds at tap time. Example: tick, untick, then confirm gives (true, false).
			bool suppressionResult = false;
			if (suppressionMessage != null)
			{
				View checkBoxView = View.Inflate(_context, Resource.Layout.Rating_Prompt_MessageBox_Checkbox, null);
				Android.Widget.CheckBox checkBox = (Android.Widget.CheckBox)checkBoxView.FindViewById(Resource.Id.aMessageCheckBox);
				checkBox.Text = suppressionMessage;
				checkBox.CheckedChange += (sender, args) =>
				{
					suppressionResult = args.IsChecked;
				};
				builder.SetView(checkBoxView);
			}

			bool? optionSelected = null;
			builder.SetPositiveButton(confirmButtonText, (s, e) => { optionSelected = true; tcs.SetResult((true, suppressionResult)); OnDialogClosed(); });
			builder.SetNegativeButton(dismissButtonText, (s, e) => { optionSelected = false; tcs.SetResult((false, suppressionResult)); OnDialogClosed(); });
			builder.SetOnDismissListener(new OnDismissListener(() => { if (optionSelected != null) return; tcs.SetResult((false, null)); OnDialogClosed(); }));

			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);

			return await tcs.Task;
		}

		/// <summary>
		/// The neutral button exists only when NeutralOptionText is non-empty, and closing without
		/// any button reports Negative; TrySetResult with the optionSelected guard keeps the first
		/// choice.
		/// </summary>
		public async Task<AlertDialogOptionResultType> Confirm(ConfirmDialogData data)
		{
			TaskCompletionSource<AlertDialogOptionResultType> tcs = new TaskCompletionSource<AlertDialogOptionResultType>();

			AlertDialog.Builder builder = new AlertDialog.Builder(_context);

			builder.SetMessage(data.Message ?? string.Empty);
			builder.SetTitle(data.Title ?? string.Empty);

			AlertDialogOptionResultType? optionSelected = null;

			builder.SetPositiveButton(data.PositiveOptionText, (s, e) =>
			{
				optionSelected = AlertDialogOptionResultType.Positive;
				tcs.TrySetResult(AlertDialogOptionResultType.Positive);
				OnDialogClosed();
			});

			builder.SetNegativeButton(data.NegativeOptionText, (s, e) =>
			{
				optionSelected = AlertDialogOptionResultType.Negative;
				tcs.TrySetResult(AlertDialogOptionResultType.Negative);
				OnDialogClosed();
			});

			if (!string.IsNullOrEmpty(data.NeutralOptionText))
			{
				builder.SetNeutralButton(data.NeutralOptionText, (s, e) =>
				{
					optionSelected = AlertDialogOptionResultType.Neutral;
					tcs.TrySetResult(AlertDialogOptionResultType.Neutral);
					OnDialogClosed();
				});
			}

			builder.SetOnDismissListener(new OnDismissListener(() => { if (optionSelected != null) return; tcs.TrySetResult(AlertDialogOptionResultType.Negative); OnDialogClosed(); }));

			AlertDialog alert = builder.Create();
			alert.SetCanceledOnTouchOutside(false);
			BeginShow(alert);

			return await tcs.Task;
		}
	}
}
