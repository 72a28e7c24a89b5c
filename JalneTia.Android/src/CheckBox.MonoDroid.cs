/*
 * Android CheckBox that raises INotifyPropertyChanged for Text, Visibility and Checked, so the
 * binding collections it owns can observe it. Every constructor, including the JNI one, runs
 * Initialize, which creates both collections and hooks CheckedChange. Unbind disposes both
 * collections through the overridable OnUnbind.
 */
using System.ComponentModel;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using CompoundButtonCheckedChangeEventArgs = Android.Widget.CompoundButton.CheckedChangeEventArgs;

namespace JalneTia
{
	public class CheckBox : Android.Widget.CheckBox, INotifyPropertyChanged, IBindings, IUnbind
	{
		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }
        
		public event PropertyChangedEventHandler PropertyChanged;

		public CheckBox(Context context) : base(context)
		{
			Initialize();
		}
      
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
		{ 
			Initialize();
		}
      
		protected CheckBox(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}
      
		public CheckBox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
      
		private void Initialize()
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);

			CheckedChange += CheckBox_CheckedChange;
		}

		public void Unbind()
		{
			OnUnbind();
		}

		/// <summary>
		/// Virtual so subclasses can release more; overrides should call this base to dispose the
		/// collections.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		/// <summary>
		/// This can run from the base TextView constructor before Initialize. PropertyChanged is
		/// still null then, so nothing is raised.
		/// </summary>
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
		/// CheckedChange fires for programmatic Checked changes as well as taps, so bindings see
		/// both.
		/// </summary>
		void CheckBox_CheckedChange(object sender, CompoundButtonCheckedChangeEventArgs e)
		{
			RaisePropertyChanged("Checked");
		}

		/// <summary>
		/// Null check means raising with no subscribers does nothing.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
