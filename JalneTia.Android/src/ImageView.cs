/*
 * Extends the platform image view with an Image property. The property caches a drawable, shows
 * it, and raises PropertyChanged when it changes. Every constructor creates both a current and a
 * legacy binding collection, and Unbind disposes both through the overridable OnUnbind.
 */
using System.ComponentModel;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;

namespace JalneTia
{
    public class ImageView : Android.Widget.ImageView, INotifyPropertyChanged, IBindings, IUnbind
	{
		/// <summary>
		/// This holds the last drawable set through Image. The getter returns it rather than asking
		/// the base view.
		/// </summary>
		Drawable _image;

		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A drawable shown through other base methods, such as setting a resource id, is not
		/// reflected by this getter. The comparison is by reference, so assigning the same instance
		/// again does nothing.
		/// </summary>
		public Drawable Image
		{
			get
			{
				return _image;
			}
			set
			{
				if (_image == value)
					return;

				_image = value;

                SetImageDrawable(value);

                RaisePropertyChanged("Image");
			}
		}

		public ImageView(Context context) : base(context)
		{
			Initialize();
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ImageView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) 
            : base(javaReference, transfer)
		{
			Initialize();
		}

		public ImageView(Context context, IAttributeSet attrs, int defStyle) 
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
		/// Both collections created in Initialize are disposed here. An override should call this
		/// base method to keep that pairing.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}

		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
