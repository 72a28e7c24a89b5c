/*
 * Holds one content view at a time, either inflated from a layout or passed in, and sets its
 * content description to AutomatedId. SetContentView removes every existing child before adding
 * the new view. The AutomatedId setter updates whatever content is current, so the two can be
 * called in either order. The class also carries binding collections that Unbind disposes, raises
 * property changes for subclasses, and reports each intercepted touch through
 * TouchOccurredInContentArea without consuming it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System;
using Android.OS;

namespace JalneTia
{
	public class ContentHolder : FrameLayout, INotifyPropertyChanged, IBindings, IUnbind, IAutomatedId
	{
		private string _automatedId;

		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public View ContentView { get; private set; }

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Constructor
		public ContentHolder(Context context) : base(context)
		{
			Initialize();
		}

		public ContentHolder(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ContentHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ContentHolder(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
		#endregion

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
		/// An override should call the base method so that both binding collections are still
		/// disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public View SetContentView(int resource)
		{
			var view = LoadLayout(resource);
			SetContentView(view);
			return view;
		}

		public void SetContentView(View view)
		{
			// From Android 6.0 (M) on, the view is marked to fit system windows before it is
			// added.
			if (view != null && Build.VERSION.SdkInt >= BuildVersionCodes.M)
			{
				view.SetFitsSystemWindows(true);
			}
			ClearContentView();
			AddView(view);
			view.ContentDescription = _automatedId;
			ContentView = view;
			if (ContentView != null)
				ContentView.ContentDescription = _automatedId;
		}

		public void ClearContentView()
		{
			// Removes all children, not only ContentView.
			RemoveAllViews();
			ContentView = null;
		}

		/// <summary>
		/// Inflating with no root drops the root layout parameters from the XML, and the view gets
		/// default frame parameters when added.
		/// </summary>
		public View LoadLayout(int resource)
		{
			return ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
		}

		public string AutomatedId
		{
			get
			{
				return _automatedId;
			}
			set
			{
				// Keeps the current content in step, and later SetContentView calls apply the
				// stored value to the new view.
				_automatedId = value;
				if (ContentView != null)
					ContentView.ContentDescription = _automatedId;
			}
		}

		#region Touch
		/// <summary>
		/// Runs before touches reach the children, and raising the event never changes the
		/// interception result.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			TouchOccurredInContentArea?.Invoke(ev);
			return base.OnInterceptTouchEvent(ev);
		}

		public event Action<MotionEvent> TouchOccurredInContentArea;
		#endregion
	}
}
