/*
 * Wraps the platform progress bar so that Progress and Indeterminate raise PropertyChanged when
 * their values actually change. It also gives the view a BindingCollection, which Unbind releases.
 */
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Binding;

namespace JalneTia
{
	public class ProgressBar : Android.Widget.ProgressBar, INotifyPropertyChanged, IBindings, IUnbind
	{
		public BindingCollection Bindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Setting the current value again returns early and raises no event, so bound listeners
		/// only hear about real changes.
		/// </summary>
		public override int Progress
		{
			get
			{
				return base.Progress;
			}
			set
			{
				if (base.Progress == value)
					return;

				base.Progress = value;
				RaisePropertyChanged("Progress");
			}
		}

		public override bool Indeterminate
		{
			get
			{
				return base.Indeterminate;
			}
			set
			{
				if (base.Indeterminate == value)
					return;

				base.Indeterminate = value;
				RaisePropertyChanged("Indeterminate");
			}
		}

		public ProgressBar(Context context) : base(context)
		{
			Initialize();
		}

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ProgressBar(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ProgressBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		/// <summary>
		/// Every constructor, including the JNI handle one, calls this, so Bindings is never null
		/// after construction.
		/// </summary>
		void Initialize()
		{
			Bindings = new BindingCollection(this);
		}

		public void Unbind()
		{
			OnUnbind();
		}

		/// <summary>
		/// Subclasses can override this to release more, but they should call the base method so
		/// that Bindings is still disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
		}

		/// <summary>
		/// The handler is read into the null check and the call separately, so the event is raised
		/// only when a subscriber exists.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
