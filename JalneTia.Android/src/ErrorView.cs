/*
 * Shows a block of error text that stays hidden until there is something to show. Setting Errors
 * to a non-empty string copies it into the text view and makes the view visible. Null or empty
 * clears the text and sets Gone, so the view takes no layout space. Only the constructor taking
 * useWebStyleBackground can turn on the alternative centred, light-on-colour style.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class ErrorView : ContentHolder
    {
        // Fields
        private TextView _textViewErrors;
        private string _errors;
        /// <summary>
        /// Readonly and assigned before Initialize, because SetBackground reads it there; the other
        /// constructors leave it false.
        /// </summary>
        private readonly bool _useWebStyleBackground;

        #region Public methods

        // Gets or sets the collection of data errors to display
        public string Errors
        {
            get
            {
                return _errors;
            }
            set
            {
                // Equal values return early, so there is no re-show and no Errors notification.
                if (_errors == value)
                    return;

                _errors = value;

                if (!string.IsNullOrEmpty(value))
                    ShowErrors();
                else
                    ClearErrors();

                RaisePropertyChanged("Errors");
            }
        }

        #endregion

        #region Constructors

        public ErrorView(Context context)
            : base(context)
        {
            Initialize();
        }

        public ErrorView(Context context, bool useWebStyleBackground)
            : base(context)
        {
            _useWebStyleBackground = useWebStyleBackground;
            Initialize();
        }

        public ErrorView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected ErrorView(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public ErrorView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Hide error view by default
            Visibility = ViewStates.Gone;

            // Create content
            SetContentView(Resource.Layout.error_view);
            // Must follow SetContentView, since the text view comes from the inflated error_view
            // layout.
            _textViewErrors = FindViewById<TextView>(Resource.Id.textViewErrors);

            SetBackground();
        }

        #endregion

        #region UI update methods

        // Update background
        private void SetBackground()
        {
            // With the flag off, the layout's own text styling is left untouched.
            if (_useWebStyleBackground)
            {
                _textViewErrors.Gravity = GravityFlags.Center;
                _textViewErrors.TextAlignment = Android.Views.TextAlignment.ViewStart;
                _textViewErrors.SetTextColor(ColorHelper.LightTextColor);
                _textViewErrors.SetBackgroundColor(ColorHelper.Laser);
            }
        }

        // Show errors
        private void ShowErrors()
        {
            _textViewErrors.Text = _errors;
            Visibility = ViewStates.Visible;
        }

        // Clear errors
        private void ClearErrors()
        {
            _textViewErrors.Text = "";
            // Gone rather than Invisible, so an empty error view collapses.
            Visibility = ViewStates.Gone;
        }

        #endregion
    }
}
