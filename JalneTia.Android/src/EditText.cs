using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Android EditText with the multiline and read-only switches the labelled editors set.
    /// </summary>
    public class EditText : global::Android.Widget.EditText
    {
        private bool _isMultiline;
        private bool _editable = true;

        /// <summary>
        /// Maps onto SetSingleLine; the stored flag is what the getter returns.
        /// </summary>
        public bool IsMultiline
        {
            get { return _isMultiline; }
            set
            {
                _isMultiline = value;
                SetSingleLine(!value);
            }
        }

        /// <summary>
        /// A read-only field keeps its look but takes no focus, so it can't be typed into.
        /// </summary>
        public bool Editable
        {
            get { return _editable; }
            set
            {
                _editable = value;
                Focusable = value;
                FocusableInTouchMode = value;
            }
        }

        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public EditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected EditText(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
