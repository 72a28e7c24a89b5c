/*
 * A horizontal LinearLayout that holds navigation buttons and carries its own binding collections
 * and property-changed event. Initialize creates both collections in every constructor. Unbind
 * disposes them, so a group should not be rebound after that.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
	public class NavigationButtonGroup : LinearLayout, INotifyPropertyChanged, IBindings, IUnbind
	{
		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public NavigationButtonGroup(Context context) : base(context)
		{
			Initialize();
		}

		public NavigationButtonGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected NavigationButtonGroup(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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

		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Only forwards to the base implementation; no extra handling is added for buttons.
		/// </summary>
		public override void AddView(Android.Views.View child)
		{
			base.AddView(child);
		}
	}
}
