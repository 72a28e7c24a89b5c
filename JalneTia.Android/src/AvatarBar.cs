/*
 * Lays out staff avatars in a horizontal row, aligned right and centred vertically, and appends
 * one ImageView at the end for each AddAvatarImage call. AvatarHelper renders each avatar as
 * encoded image bytes from the entity's avatar text, highlight colour and type. Those bytes are
 * decoded into a bitmap and shown at the avatar_size dimension. The binding collections are
 * exposed for IBindings, and Unbind disposes whichever of them are non-null.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.ComponentModel;
using System.Drawing;

namespace JalneTia
{
	public class AvatarBar : LinearLayout, INotifyPropertyChanged, IBindings, IUnbind
	{
		#region Bindings
		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }
		#endregion

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Constructor
		public AvatarBar(Context context) : base(context)
		{
			Initialize();
		}

		public AvatarBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected AvatarBar(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}
		#endregion

		private void Initialize()
		{
			Orientation = Orientation.Horizontal;
			SetGravity(GravityFlags.Right | GravityFlags.CenterVertical);
		}

		public ImageView AddAvatarImage(StaffMemberEntity entity)
		{
			var avatarImage = new ImageView(Context);
			int avatarsize = Resources.GetDimensionPixelSize(Resource.Dimension.avatar_size);
			avatarImage.LayoutParameters = new LinearLayout.LayoutParams(avatarsize, avatarsize);
			// The 5 pixels of right padding separate neighbouring avatars, and padding is given in
			// pixels rather than density units.
			avatarImage.SetPadding(0, 0, 5, 0);

			// The bitmap is always rendered at 250 by 250, whatever avatar_size is, and the square
			// ImageView fits it into place.
			var avatar = AvatarHelper.CreateAvatarForConnection(AvatarHelper.GetAvatarText(entity), 250, 250, ColorHelper.FromColorAsIntToSKColor(entity.HighlightColourAsInt), entity.Type);
			avatarImage.Image = new BitmapDrawable(Resources, BitmapFactory.DecodeByteArray(avatar, 0, avatar.Length));

			AddView(avatarImage);
			return avatarImage;
		}

		/// <summary>
		/// The null-conditional calls make this a no-op for any collection that was never assigned.
		/// </summary>
		public void Unbind()
		{
			Bindings?.Dispose();
			LegacyBindings?.Dispose();
		}
	}
}
