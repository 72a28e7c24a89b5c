/*
 * A radio button that reports changes to its Text, Visibility and Checked state through
 * INotifyPropertyChanged and carries the binding collections that target it. Every constructor
 * runs Initialize, which creates both collections and subscribes to CheckedChange. Unbind disposes
 * the collections and removes that subscription, so the view stops raising Checked changes
 * afterwards.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Util;

namespace JalneTia
{
    public class RadioButton : global::Android.Widget.RadioButton,
        INotifyPropertyChanged, IBindings, IUnbind
    {
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public RadioButton(Context context) : base(context)
        {
            Initialize();
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected RadioButton(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public RadioButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            CheckedChange += OnRadioButtonCheckChanged;
        }

        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Virtual so subclasses can release their own resources. An override needs to call this
        /// base so the bindings are disposed and the CheckedChange handler is detached.
        /// </summary>
        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();

            CheckedChange -= OnRadioButtonCheckChanged;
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

        /// <summary>
        /// Turns the platform's check event into a property change named Checked, which bindings
        /// can observe.
        /// </summary>
        private void OnRadioButtonCheckChanged(object sender, CheckedChangeEventArgs e)
        {
            RaisePropertyChanged("Checked");
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
