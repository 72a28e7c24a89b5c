/*
 * Gives a plain Android view two binding collections and PropertyChanged notification. Every
 * constructor creates both collections through Initialize, Unbind disposes them through the
 * overridable OnUnbind, and visibility changes are reported as a "Visibility" property change.
 */
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Android.Views;

namespace JalneTia
{
	/// <summary>
	/// Base for custom-drawn views that need bindings and property change notification.
	/// </summary>
	public class ViewBase : View, INotifyPropertyChanged, IBindings, IUnbind
	{
		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public ViewBase(Context context) 
            : base(context)
		{
			Initialize();
		}

		public ViewBase(Context context, IAttributeSet attrs) 
            : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// The constructor taking a JNI handle also runs Initialize, so Bindings and LegacyBindings
		/// are set whichever constructor builds the view.
		/// </summary>
		protected ViewBase(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
		{
			Initialize();
		}

		public ViewBase(Context context, IAttributeSet attrs, int defStyle) 
            : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);
		}

		public void Unbind()
		{
			OnUnbind();
		}

		/// <summary>
		/// Raises "Visibility" so bindings see visibility changes. The changed view can also be an
		/// ancestor of this one.
		/// </summary>
		protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
		{
			base.OnVisibilityChanged(changedView, visibility);
			RaisePropertyChanged("Visibility");
		}


		/// <summary>
		/// Derived views that override this should call the base version, or the two collections
		/// are not disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		/// <summary>
		/// A call from a property with no argument passes that property's name; OnVisibilityChanged
		/// passes "Visibility" explicitly because its own name is not the property.
		/// </summary>
		protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
