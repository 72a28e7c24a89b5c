/*
 * Platform WebView that carries binding collections and raises PropertyChanged. Both collections
 * are created by every constructor and disposed by Unbind through the overridable OnUnbind.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
    public class WebView : Android.Webkit.WebView, INotifyPropertyChanged, IBindings, IUnbind
    {
        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public WebView(Context context)
            : base(context)
        {
            Initialize();
        }

        public WebView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected WebView(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public WebView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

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
        /// Overrides should call the base, or the two binding collections stay undisposed.
        /// </summary>
        protected virtual void OnUnbind()
        {
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            base.OnVisibilityChanged(changedView, visibility);
            // Android also calls this when an ancestor's visibility changes, so Visibility can be
            // raised without this view's own setting changing.
            RaisePropertyChanged("Visibility");
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Checks for subscribers first, since invoking an event with none would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
