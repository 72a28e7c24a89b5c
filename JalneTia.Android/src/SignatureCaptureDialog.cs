/*
 * Full-screen dialog that captures a typed name and a hand-drawn signature. Show stores the
 * callback, pre-fills the name and opens the dialog, and the toolbar's Cancel, Reset and Done
 * buttons drive the rest. Done validates both inputs. On failure it shows errors and stays open;
 * on success it hands the name and JPEG bytes to the callback and dismisses. Orientation is locked
 * each time content is set before dismissal, starting with the constructor's own SetContentView,
 * and is changed again on Dismiss.
 */
using System;
using Android.Content;
using Android.Views;

namespace JalneTia
{
    public class SignatureCaptureDialog : Dialog
    {
        // Fields
        private ToolBar _toolbar;
        private ListLabelledEditText _listLabelledEditText;
        private ErrorView _signatureErrorView;
        private SignatureCaptureView _signatureCaptureView;
        /// <summary>
        /// Set by Dismiss and never cleared, so the SetContentView that the base Dismiss makes with
        /// a blank view does not relock orientation.
        /// </summary>
        private bool _dismissed;

        // Used to return input info to the caller when Done button is pressed
        private Action<string, byte[]> _callback;

        // Used to disallow (very) long captured name to avoid later error on server when attempt to finalize the document
        private int _maxNameLength = 100;

        // Raised when the dialog is cancelled
        public event Action Cancelled;

        // Constructor
        public SignatureCaptureDialog(Context context)
            : base(context, global::Android.Resource.Style.ThemeBlackNoTitleBar)
        {
            // Inflate layout
            View view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.signature_capture_dialog, null);

            // Get layout items
            _toolbar = view.FindViewById<ToolBar>(Resource.Id.toolbar);
            _listLabelledEditText = view.FindViewById<ListLabelledEditText>(Resource.Id.listLabelledEditText);
            _listLabelledEditText.LabelText = AppStrings.Name;
            _signatureErrorView = view.FindViewById<ErrorView>(Resource.Id.signatureErrorView);
            _signatureCaptureView = view.FindViewById<SignatureCaptureView>(Resource.Id.signatureCaptureView);

            // Init toolbar
            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, Cancel);
            var resetButton = new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Reset, Reset);
            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, Done);

            _toolbar.LeftViews = new ToolBarButton[] { cancelButton, resetButton };
            _toolbar.RightView = doneButton;
            _toolbar.Title = AppStrings.Signature;

            // Goes through the override below, so orientation is locked at construction, not at
            // Show.
            SetContentView(view);
        }

        // Overriden in order to handle screen orientation when content view changes
        public override void SetContentView(View view)
        {
            if (!_dismissed)
            {
                // Phones lock to portrait and tablets to the orientation they are in; other device
                // types are left alone.
                switch (ServiceManager.DeviceService.DeviceType)
                {
                    case DeviceType.Phone:
                        ServiceManager.DeviceService.LockOrientation(DeviceOrientation.Portrait);
                        break;
                    case DeviceType.Tablet:
                        ServiceManager.DeviceService.LockOrientation(ServiceManager.DeviceService.DeviceOrientation);
                        break;
                }
            }

            base.SetContentView(view);
        }

        public void Show(string name, Action<string, byte[]> callback)
        {
            // A null callback is allowed; Done then only validates and dismisses.
            _callback = callback;
            _listLabelledEditText.Text = name;
            Show(TransitionAnimation.Slide);
        }

        // Event handler of Cancel button action
        private void Cancel()
        {
            // Cancelled is raised before the errors and the drawing are cleared.
            if (Cancelled != null)
                Cancelled();

            ClearDataErrors();
            Reset();
            Dismiss();
        }

        // Event handler of Reset button action
        private void Reset()
        {
            // Clears only the drawing; the name and any errors stay.
            _signatureCaptureView.Reset();
        }

        // Event handler of Done button action
        private void Done()
        {
            // ToImage returns null for an empty drawing, which the using statement accepts; the
            // bitmap is disposed after the callback and Dismiss.
            using (var image = _signatureCaptureView.ToImage())
            {
                ClearDataErrors();
                _listLabelledEditText.HideKeyboard();

                var name = _listLabelledEditText.Text;

                var isNameValid = !string.IsNullOrEmpty(name);
                // Empty and over-length cannot both hold, so at most one name error is set; with
                // the limit of 100, a 101-character name fails and a 100-character one passes.
                var isNameLengthUnderMaximum = name.Length <= _maxNameLength;
                var isSignatureValid = image != null;

                if (!isNameValid || !isSignatureValid || !isNameLengthUnderMaximum)
                {
                    if (!isNameValid)
                    {
                        _listLabelledEditText.SetDataErrors(new[] { string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Name) });
                    }

                    if (!isNameLengthUnderMaximum)
                    {
                        _listLabelledEditText.SetDataErrors(new[] { string.Format(AppStrings.LengthTooLongErrorMessage, AppStrings.Name, _maxNameLength) });
                    }

                    if (!isSignatureValid)
                    {
                        _signatureErrorView.Errors = string.Format(AppStrings.ValueRequiredErrorMessage, AppStrings.Signature);
                        _signatureErrorView.Visibility = Android.Views.ViewStates.Visible;
                    }

                    // Any failure leaves the dialog open with its errors shown.
                    return;
                }

                if (_callback != null)
                {
                    // Converted only when there is a callback to receive it.
                    var imageBytes = BitmapHelper.ToJpeg(image);
                    _callback(name, imageBytes);
                }

                Dismiss();
            }
        }

        // Overriden in order to handle screen orientation when dialog is dismissed
        public override void Dismiss()
        {
            _dismissed = true;

            // Phones are locked back to landscape and tablets unlocked before the base clears the
            // content and closes.
            switch (ServiceManager.DeviceService.DeviceType)
            {
                case DeviceType.Phone:
                    ServiceManager.DeviceService.LockOrientation(DeviceOrientation.Landscape);
                    break;

                case DeviceType.Tablet:
                    ServiceManager.DeviceService.UnlockOrientation();
                    break;
            }

            base.Dismiss();
        }

        // Clears Name and Signature errors
        private void ClearDataErrors()
        {
            // Setting Errors to null also hides the signature error view through its setter.
            _listLabelledEditText.SetDataErrors(null);
            _signatureErrorView.Errors = null;
            _signatureErrorView.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}
