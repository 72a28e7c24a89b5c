/*
 * A radio group that owns binding collections and exposes PropertyChanged. Unlike the button, it
 * raises no property changes itself and leaves RaisePropertyChanged to subclasses. Each of its
 * three constructors runs Initialize to create the collections, and Unbind disposes them.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class RadioGroup : Android.Widget.RadioGroup, INotifyPropertyChanged, IBindings, IUnbind
    {
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public RadioGroup(Context context) : base(context)
        {
            Initialize();
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected RadioGroup(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);
        }

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Virtual so subclasses can add cleanup. An override should still call this so both
        /// collections are disposed.
        /// </summary>
        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
