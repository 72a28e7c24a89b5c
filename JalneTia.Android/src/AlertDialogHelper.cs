/*
 * Shows Android alert and confirm dialogs one at a time through a queue guarded by a lock. Each
 * dialog-building method creates a dialog against the current activity and passes it to BeginShow.
 * It then relies on a button handler or dismiss listener calling EndShow, so that the next queued
 * dialog appears. Callback variants report through an Action, and async variants complete a
 * TaskCompletionSource from whichever of their handlers runs first. Confirm-style dialogs keep a
 * nullable optionSelected, so a dismissal that follows a button tap neither reports a second
 * result nor advances the queue a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using JalneTia;
using Microsoft.Maui.ApplicationModel;

namespace JalneTia
{
    public class AlertDialogHelper
    {
        /// <summary>
        /// Holds dialogs waiting their turn. The queue object is also the lock for all access to
        /// the queue and to _current.
        /// </summary>
        Queue<AlertDialog> _queue = new Queue<AlertDialog>();
        /// <summary>
        /// The dialog now on screen, or null when none is. ProcessQueue shows a new dialog only
        /// while this is null.
        /// </summary>
        AlertDialog? _current = null;

        /// <summary>
        /// Read on every access, so each dialog is built against whichever activity is current when
        /// its method runs.
        /// </summary>
        Context? Context => Platform.CurrentActivity;

        /// <summary>
        /// Dismissing _current runs its dismiss listener, so a pending confirm on screen completes
        /// as if no button had been chosen.
        /// </summary>
        public void DismissAll()
        {
            lock (_queue)
            {
                _current?.Dismiss();
                _current = null;

                // Queued dialogs have not been shown yet. Emptying the queue here means
                // ProcessQueue will never show them.
                while (_queue.Any())
                {
                    _queue.Dequeue()?.Dismiss();
                }
            }
        }

        /// <summary>
        /// The OK button runs callback. A close by any route reaches EndShow through the dismiss
        /// listener, and a touch outside does not close this dialog.
        /// </summary>
        public void Alert(string title, string message, Action callback)
        {
            var alertDialog = BuildAlertDialog(title, message, callback);
            alertDialog.SetOnDismissListener(new OnDismissListener(() => EndShow()));

            alertDialog.SetCanceledOnTouchOutside(false);
            BeginShow(alertDialog);
        }

        /// <summary>
        /// Same as the three-argument Alert, except the caller decides whether a touch outside
        /// closes the dialog. Such a close skips callback but still reaches EndShow.
        /// </summary>
        public void Alert(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            var alertDialog = BuildAlertDialog(title, message, callback);
            alertDialog.SetOnDismissListener(new OnDismissListener(() => EndShow()));

            alertDialog.SetCanceledOnTouchOutside(isCancelableOutsideMessageBox);
            BeginShow(alertDialog);
        }

        /// <summary>
        /// Forwards to the four-argument Alert on the calling thread.
        /// </summary>
        public void AlertThreadSafe(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            Alert(title, message, isCancelableOutsideMessageBox, callback);
        }

        /// <summary>
        /// The positive button runs okButton's action, and the neutral button, present only when
        /// customButton is given, runs its action. Either tap also dismisses the dialog.
        /// </summary>
        public void Alert(string title, string message, AlertCustomButton okButton, AlertCustomButton customButton)
        {
            var builder = CreateAlertDialogBuilder(title, message, okButton, customButton);
            var alertDialog = builder.Create();
            builder.SetOnDismissListener(new OnDismissListener(() => EndShow()));

            alertDialog.SetCanceledOnTouchOutside(false);
            BeginShow(alertDialog);
        }

        /// <summary>
        /// Returns the configured builder without creating the dialog, so the caller must call
        /// Create itself.
        /// </summary>
        private AlertDialog.Builder CreateAlertDialogBuilder(string title, string message, AlertCustomButton? okButton, AlertCustomButton? customButton)
        {
            var builder = new AlertDialog.Builder(Context);

            // A null okButton still gets a positive button, captioned with an empty string. A
            // button tap also dismisses the dialog, whose dismiss listener calls EndShow once.
            builder.SetPositiveButton(okButton?.Caption ?? string.Empty, (s, args) => okButton?.Action?.Invoke());

            if (customButton != null)
            {
                builder.SetNeutralButton(customButton.Caption ?? string.Empty, (s, args) => customButton.Action?.Invoke());
            }

            builder.SetOnDismissListener(new OnDismissListener(() => EndShow()));
            builder.SetMessage(message);
            builder.SetTitle(title);

            return builder;
        }

        /// <summary>
        /// Returns at once. callback later receives true for the positive button and false for the
        /// negative button or for any close without a button.
        /// </summary>
        public void Confirm(string title, string message, MessageBoxButtons buttons, Action<bool> callback)
        {
            // A null callback throws before any dialog is built or queued.
            if (callback == null)
            {
                throw new ArgumentException(nameof(callback));
            }

            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(message ?? "");
            builder.SetTitle(title ?? "");

            string positiveButtonText = null;

            // For example, YesNo gives Yes, OKCancel gives Continue, and any value not listed
            // here, such as CancelSetting, falls back to OK.
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                    positiveButtonText = AppStrings.Yes;
                    break;
                case MessageBoxButtons.OKCancel:
                    positiveButtonText = AppStrings.Continue;
                    break;
                case MessageBoxButtons.ApproveCancel:
                    positiveButtonText = AppStrings.Approve;
                    break;
                case MessageBoxButtons.EmailInvoiceNoThanks:
                    positiveButtonText = AppStrings.EmailInvoiceCaption;
                    break;
                default:
                    positiveButtonText = AppStrings.OK;
                    break;
            }

            // Set by the button handlers, so the dismiss listener can tell a button tap from any
            // other close.
            bool? optionSelected = null;
            builder.SetPositiveButton(positiveButtonText, (s, e) =>
            {
                optionSelected = true;
                callback?.Invoke(true);
                // The button handler advances the queue itself. The dismissal that follows finds
                // optionSelected set and returns without calling EndShow again.
                EndShow();
            });

            string negativeButtonText = null;
            // OKCancel and ApproveCancel have no case here, so they get Cancel, as does every
            // other value except YesNo and EmailInvoiceNoThanks.
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                    negativeButtonText = AppStrings.No;
                    break;
                case MessageBoxButtons.EmailInvoiceNoThanks:
                    negativeButtonText = AppStrings.NoThanks;
                    break;
                default:
                    negativeButtonText = AppStrings.Cancel;
                    break;
            }

            builder.SetNegativeButton(negativeButtonText, (s, e) =>
            {
                optionSelected = false;
                callback?.Invoke(false);
                EndShow();
            });

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                // Reached when no button was chosen, for example through DismissAll or the back
                // key, and reported to callback as false.
                callback?.Invoke(false);
                EndShow();
            }));

            var messageBoxDialog = builder.Create();
            // Touches outside are ignored, so closes without a button come only from routes such
            // as the back key or DismissAll.
            messageBoxDialog.SetCanceledOnTouchOutside(false);
            BeginShow(messageBoxDialog);
        }

        /// <summary>
        /// Same as the titled Confirm, with an empty title.
        /// </summary>
        public void Confirm(string message, MessageBoxButtons buttons, Action<bool> callback)
        {
            Confirm("", message, buttons, callback);
        }

        /// <summary>
        /// Builds a single-OK-button dialog that is already created, with a dismiss listener that
        /// calls EndShow.
        /// </summary>
        private AlertDialog BuildAlertDialog(string title, string message, Action callback)
        {
            var alertDialogBuilder = new AlertDialog.Builder(Context);
            alertDialogBuilder.SetMessage(message ?? string.Empty);
            alertDialogBuilder.SetTitle(title ?? "");

            // The tap also dismisses the dialog, whose dismiss listener calls EndShow.
            alertDialogBuilder.SetPositiveButton(AppStrings.OK, (s, e) => callback?.Invoke());

            alertDialogBuilder.SetOnDismissListener(new OnDismissListener(() =>
            {
                EndShow();
            }));

            return alertDialogBuilder.Create();
        }

        /// <summary>
        /// If another dialog is on screen, this one only waits in the queue until an EndShow call
        /// reaches it.
        /// </summary>
        private void BeginShow(AlertDialog alertDialog)
        {
            lock (_queue)
            {
                _queue.Enqueue(alertDialog);
                ProcessQueue();
            }
        }

        /// <summary>
        /// Marks that no dialog is on screen and shows the next queued one, if there is one.
        /// </summary>
        private void EndShow()
        {
            lock (_queue)
            {
                _current = null;
                ProcessQueue();
            }
        }

        /// <summary>
        /// The caller must hold the _queue lock. Example: with A shown and B queued, BeginShow(C)
        /// only enqueues C. Closing A calls EndShow, which shows B, and C then waits for B to
        /// close.
        /// </summary>
        private void ProcessQueue()
        {
            var isFinishing = false;
            // When Context is null or not an Activity, isFinishing stays false.
            if (Context is Activity activity)
            {
                isFinishing = activity.IsFinishing;
            }

            // While the activity is finishing, dialogs stay queued until a later BeginShow or
            // EndShow call finds a usable activity.
            if (_queue.Count <= 0 || _current != null || isFinishing)
            {
                return;
            }

            _current = _queue.Dequeue();
            _current.Show();
        }

        /// <summary>
        /// Completes with true if OK was tapped and false for any other close. The await ends only
        /// after the dialog has been shown and closed, so a wait in the queue delays the result.
        /// </summary>
        public async Task<bool> AlertAsync(string title, string message, bool isCancelableOutsideMessageBox = false)
        {
            var tcs = new TaskCompletionSource<bool>();
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(message ?? string.Empty);
            builder.SetTitle(title ?? "");

            builder.SetPositiveButton(AppStrings.OK, (s, e) =>
            {
                // TrySetResult, because the button and the later dismissal can both try to
                // complete the task. The dismissal also moves the queue on.
                tcs.TrySetResult(true);
            });

            // Closing without the button moves the queue on and completes the task with false.
            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                tcs.TrySetResult(false);
                EndShow();
            }));

            var alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(isCancelableOutsideMessageBox);
            BeginShow(alertDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// Maps each button set to the dismiss caption and then the confirm caption, never marked
        /// destructive. For example, CancelSetting gives Cancel and OpenSettings, and any value not
        /// listed gives Cancel and OK.
        /// </summary>
        public async Task<bool> ConfirmAsync(string title, string message, MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.YesNo:
                    return await ConfirmAsync(title, message, AppStrings.No, AppStrings.Yes, false);
                case MessageBoxButtons.OKCancel:
                    return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.Continue, false);
                case MessageBoxButtons.ApproveCancel:
                    return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.Approve, false);
                case MessageBoxButtons.CancelSetting:
                    return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.OpenSettings, false);
                case MessageBoxButtons.EmailInvoiceNoThanks:
                    return await ConfirmAsync(title, message, AppStrings.NoThanks, AppStrings.EmailInvoiceCaption, false);
                default:
                    return await ConfirmAsync(title, message, AppStrings.Cancel, AppStrings.OK, false);
            }
        }

        /// <summary>
        /// Same as the titled ConfirmAsync, with an empty title.
        /// </summary>
        public async Task<bool> ConfirmAsync(string message, MessageBoxButtons buttons)
        {
            return await ConfirmAsync("", message, buttons);
        }

        /// <summary>
        /// Completes with true only for the confirm button. The dismiss button and any close
        /// without a button give false.
        /// </summary>
        public async Task<bool> ConfirmAsync(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false)
        {
            var tcs = new TaskCompletionSource<bool>();
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(message ?? "");
            builder.SetTitle(title ?? "");

            bool? optionSelected = null;
            builder.SetPositiveButton(confirmButtonText, (s, e) =>
            {
                optionSelected = true;
                tcs.TrySetResult(true);
                EndShow();
            });

            builder.SetNegativeButton(dismissButtonText, (s, e) =>
            {
                optionSelected = false;
                tcs.TrySetResult(false);
                EndShow();
            });

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                tcs.TrySetResult(false);
                EndShow();
            }));

            var alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(false);

            // Android creates the dialog's buttons when it is shown, so GetButton is called from
            // the show listener. Before that it returns null.
            alertDialog.SetOnShowListener(new OnShowListener(() =>
            {
                if (isConfirmDestructive)
                {
                    alertDialog.GetButton((int)DialogButtonType.Positive)?.SetTextColor(Color.Red);
                }
            }));

            BeginShow(alertDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// The confirm button starts disabled and is enabled only while the typed text equals the
        /// trimmed keyword, ignoring case. For example, the keyword " Delete " accepts "delete" but
        /// not "delete ", because the typed text is not trimmed.
        /// </summary>
        public async Task<bool> TypeToConfirm(
            string title,
            string message,
            string keyword,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false)
        {
            var tcs = new TaskCompletionSource<bool>();
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(message ?? "");
            builder.SetTitle(title ?? "");
            var view = CreateViewWithInput();
            builder.SetView(view);

            // CreateViewWithInput adds the EditText as the layout's only child, which is what
            // index 0 selects.
            var input = view.GetChildAt(0) as EditText;
            bool? optionSelected = null;

            builder.SetPositiveButton(confirmButtonText, (s, e) =>
            {
                optionSelected = true;
                tcs.TrySetResult(true);
                EndShow();
            });

            builder.SetNegativeButton(dismissButtonText, (s, e) =>
            {
                optionSelected = false;
                tcs.TrySetResult(false);
                EndShow();
            });

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                tcs.TrySetResult(false);
                EndShow();
            }));

            var alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(false);

            alertDialog.SetOnShowListener(new OnShowListener(() =>
            {
                var positiveDialogButton = alertDialog.GetButton((int)DialogButtonType.Positive);
                if (positiveDialogButton == null)
                {
                    return;
                }

                // Disabled once the dialog is shown. After that, only the TextChanged handler can
                // enable it.
                positiveDialogButton.Enabled = false;

                if (isConfirmDestructive)
                {
                    // For destructive dialogs, gray marks the disabled state. Non-destructive
                    // dialogs keep the default button colors.
                    positiveDialogButton.SetTextColor(Color.LightGray);
                }
            }));

            // Runs on every edit and decides afresh each time, so removing a character after a
            // match disables the button again.
            input.TextChanged += (s, e) =>
            {
                var positiveDialogButton = alertDialog.GetButton((int)DialogButtonType.Positive);
                if (positiveDialogButton == null)
                {
                    return;
                }

                if (input.Text != null && input.Text.Equals(keyword.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    positiveDialogButton.Enabled = true;

                    if (isConfirmDestructive)
                    {
                        positiveDialogButton.SetTextColor(Color.Red);
                    }
                }
                else
                {
                    positiveDialogButton.Enabled = false;
                    
                    if (isConfirmDestructive)
                    {
                        positiveDialogButton.SetTextColor(Color.LightGray);
                    }
                }
            };

            BeginShow(alertDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// Returns the choice together with the typed text, using an empty string when the field's
        /// text is null. A close without a button yields false with whatever was typed.
        /// </summary>
        public async Task<(bool, string)> ConfirmWithInput(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false)
        {
            var tcs = new TaskCompletionSource<(bool, string)>();
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(message ?? "");
            builder.SetTitle(title ?? "");

            var view = CreateViewWithInput();
            builder.SetView(view);

            bool? optionSelected = null;
            var input = view.GetChildAt(0) as EditText;
            builder.SetPositiveButton(confirmButtonText, (s, e) =>
            {
                optionSelected = true;
                tcs.TrySetResult((true, input.Text ?? string.Empty));
                EndShow();
            });

            builder.SetNegativeButton(dismissButtonText, (s, e) =>
            {
                optionSelected = false;
                tcs.TrySetResult((false, input.Text ?? string.Empty));
                EndShow();
            });

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                tcs.TrySetResult((false, input.Text ?? string.Empty));
                EndShow();
            }));

            var alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(false);

            alertDialog.SetOnShowListener(new OnShowListener(() =>
            {
                if (isConfirmDestructive)
                {
                    alertDialog.GetButton((int)DialogButtonType.Positive)?.SetTextColor(Color.Red);
                }
            }));

            BeginShow(alertDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// The second item is the checkbox state when a button was tapped, and false when no
        /// checkbox was shown. It is null when the dialog closed without a button.
        /// </summary>
        public async Task<(bool, bool?)> ConfirmWithSuppression(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            string suppressionMessage)
        {
            var tcs = new TaskCompletionSource<(bool, bool?)>();
            var builder = new AlertDialog.Builder(Context);

            // A null or empty message sets no message on the dialog.
            if (!string.IsNullOrEmpty(message))
            {
                builder.SetMessage(message);
            }

            builder.SetTitle(title ?? "");

            // Updated by CheckedChange and read when a button is tapped, so the result holds the
            // checkbox state at that moment.
            bool suppressionResult = false;
            AlertDialog alertDialog;
            if (suppressionMessage != null)
            {
                // The checkbox layout is used whenever suppressionMessage is non-null, so an empty
                // string still shows a checkbox with empty text.
                var view = View.Inflate(Context, JalneTia.Resource.Layout.confirm_dialog, null);
                var suppressionButton = (CheckBox)view.FindViewById(JalneTia.Resource.Id.confirmDialogSuppressionButton);
                suppressionButton.Text = suppressionMessage;
                // The dimension resource is read in pixels and passed through PixelsToDips before
                // it is assigned as the text size.
                var textSize = suppressionButton.Resources.GetDimension(JalneTia.Resource.Dimension.default_note_size);
                suppressionButton.TextSize = suppressionButton.Context.PixelsToDips((int)textSize);
                suppressionButton.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs args)
                {
                    suppressionResult = args.IsChecked;
                };
                builder.SetView(view);
            }

            bool? optionSelected = null;
            builder.SetPositiveButton(confirmButtonText, (s, e) =>
            {
                optionSelected = true;
                tcs.TrySetResult((true, suppressionResult));
                EndShow();
            });

            builder.SetNegativeButton(dismissButtonText, (s, e) =>
            {
                optionSelected = false;
                tcs.TrySetResult((false, suppressionResult));
                EndShow();
            });

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                // The null second item lets callers tell this path apart from either button.
                tcs.TrySetResult((false, null));
                EndShow();
            }));

            alertDialog = builder.Create();
            alertDialog.SetCanceledOnTouchOutside(false);
            BeginShow(alertDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// Gives a three-way result. A close without a button is reported as Negative, the same as
        /// the negative button.
        /// </summary>
        public async Task<AlertDialogOptionResultType> Confirm(ConfirmDialogData data)
        {
            var tcs = new TaskCompletionSource<AlertDialogOptionResultType>();
            var builder = new AlertDialog.Builder(Context);
            builder.SetMessage(data.Message ?? string.Empty);
            builder.SetTitle(data.Title ?? string.Empty);

            AlertDialogOptionResultType? optionSelected = null;
            builder.SetPositiveButton(data.PositiveOptionText, (s, e) =>
            {
                optionSelected = AlertDialogOptionResultType.Positive;
                tcs.TrySetResult(AlertDialogOptionResultType.Positive);
                EndShow();
            });

            builder.SetNegativeButton(data.NegativeOptionText, (s, e) =>
            {
                optionSelected = AlertDialogOptionResultType.Negative;
                tcs.TrySetResult(AlertDialogOptionResultType.Negative);
                EndShow();
            });

            // The neutral button exists only when NeutralOptionText is non-empty.
            if (!string.IsNullOrEmpty(data.NeutralOptionText))
            {
                builder.SetNeutralButton(data.NeutralOptionText, (s, e) =>
                {
                    optionSelected = AlertDialogOptionResultType.Neutral;
                    tcs.TrySetResult(AlertDialogOptionResultType.Neutral);
                    EndShow();
                });
            }

            builder.SetOnDismissListener(new OnDismissListener(() =>
            {
                // User tapped outside the OK/Cancel buttons causing the dialog to disappear
                if (optionSelected != null)
                {
                    return;
                }

                tcs.TrySetResult(AlertDialogOptionResultType.Negative);
                EndShow();
            }));

            var messageBoxDialog = builder.Create();
            messageBoxDialog.SetCanceledOnTouchOutside(false);
            BeginShow(messageBoxDialog);
            return await tcs.Task;
        }

        /// <summary>
        /// Wraps one EditText in a LinearLayout padded 60 pixels on the left and right. Callers
        /// fetch the field as child 0.
        /// </summary>
        LinearLayout CreateViewWithInput()
        {
            var linearLayout = new LinearLayout(Context);
            linearLayout.SetPadding(60, 0, 60, 0);
            var input = new EditText(Context);
            input.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            linearLayout.AddView(input);
            return linearLayout;
        }

        /// <summary>
        /// Adapts a C# Action to Android's dismiss callback. It derives from Java.Lang.Object so it
        /// can be handed to Android as the listener interface.
        /// </summary>
        sealed class OnDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
        {
            private readonly Action _action;

            public OnDismissListener(Action action)
            {
                _action = action;
            }

            public void OnDismiss(IDialogInterface? dialog)
            {
                _action?.Invoke();
            }
        }

        /// <summary>
        /// Adapts a C# Action to Android's show callback, which runs once the dialog and its
        /// buttons exist.
        /// </summary>
        sealed class OnShowListener : Java.Lang.Object, IDialogInterfaceOnShowListener
        {
            private readonly Action _action;

            public OnShowListener(Action action)
            {
                _action = action;
            }

            public void OnShow(IDialogInterface? dialog)
            {
                _action();
            }
        }
    }
}
