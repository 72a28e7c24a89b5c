/*
 * A text view that reports Text, Visibility, IsMultiline and MaxLines changes through
 * INotifyPropertyChanged and holds binding collections. It also works as a checkable view: its
 * checked flag feeds the drawable state, so state-list backgrounds and colors react to it. It can
 * refuse all touches through IgnoreTouches and turns off the click sound effect at construction.
 * Unbind disposes both binding collections.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Util;
using Android.Widget;
using JalneTia;

namespace JalneTia
{
    /// <summary>
    /// Android TextView
    /// </summary>
    public class TextView : global::Android.Widget.TextView, INotifyPropertyChanged, IBindings, IUnbind, ICheckable
    {
        private bool _isMultiline;
        private int _maxLines;
        private bool _checked;

        /// <summary>
        /// Gets the bindings for this view.
        /// </summary>
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// Gets or sets whether the view is multiline.
        /// </summary>
        public bool IsMultiline
        {
            get { return _isMultiline; }
            set 
            { 
                // True turns off single-line mode and false turns it on. The change is raised on
                // every set, even when the value is unchanged.
                _isMultiline = value;
                if (value) 
                {
                    SetSingleLine(false);
                }
                else 
                {
                    SetSingleLine(true);
                }
                RaisePropertyChanged("IsMultiline"); 
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of lines.
        /// </summary>
        public int MaxLines
        {
            get { return _maxLines; }
            set 
            { 
                // Passes the limit straight to the platform and raises MaxLines on every set, with
                // no check for an unchanged value.
                _maxLines = value;
                SetMaxLines(value);
                RaisePropertyChanged("MaxLines"); 
            }
        }

        /// <summary>
        /// While set, the view takes no touches, so they reach neither its listeners nor its movement method.
        /// </summary>
        public bool IgnoreTouches { get; set; }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // When touches are ignored, returns false without calling the base, reporting the
            // event to the parent as not handled.
            return !IgnoreTouches && base.DispatchTouchEvent(e);
        }

        public override ViewStates Visibility
        {
            get { return base.Visibility; }
            set { base.Visibility = value; }
        }

        /// <summary>
        /// Occurs when a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public TextView(Context context) : base(context)
        {
            Initialize();
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected TextView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }

        public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            // Stop the audible clicking sound effect when tapping on text fields
            // https://developer.xamarin.com/api/type/Android.Views.SoundEffects/
            this.SoundEffectsEnabled = false;
        }

        /// <summary>
        /// Call to dispose all bindings.
        /// </summary>
        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int before, int after)
        {
            base.OnTextChanged(text, start, before, after);
            RaisePropertyChanged("Text");
        }

        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            RaisePropertyChanged("Visibility");
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool Checked 
        {
            get { return _checked; }
            set
            {
                // Raises no property change. Instead, RefreshDrawableState makes Android call
                // OnCreateDrawableState again, which adds or removes the checked state.
                _checked = value;
                RefreshDrawableState();
            }
        }

        public void Toggle()
        {
            // Goes through the setter so the drawable state is refreshed too.
            Checked = !Checked;
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one slot beyond what the caller requested, and MergeDrawableStates writes
            // the checked state into that free slot. Without it the array would have no room.
            // Example: with extraSpace 0 and a checked view, the base returns room for its own
            // states plus one, and the merge fills the last slot.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);

            if(_checked)
            {
                int[] checkedStateSet = { global::Android.Resource.Attribute.StateChecked };  
                View.MergeDrawableStates(drawableState, checkedStateSet);
            }

            return drawableState;
        }
    }
}
