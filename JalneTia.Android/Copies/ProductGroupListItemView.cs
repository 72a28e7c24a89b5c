/*
 * Displays a product group as a text row with an arrow accessory. Binding a group links the row's
 * Text to the group's Description one-way. Unbinding sets the group to null, which clears that
 * binding so a recycled row stops tracking its old group.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;

namespace JalneTia
{
	public class ProductGroupListItemView : ListTextView
	{
		private ProductGroupEntity _productGroup;

		public ProductGroupEntity ProductGroup
		{
			get
			{
				return _productGroup;
			}
			set
			{
				// Reassigning the same group is a no-op and raises no change notification.
				if (_productGroup == value)
					return;

				_productGroup = value;

				// Old bindings are removed first; a null value leaves the row with no bindings.
				Bindings.Clear();
				if (value != null)
				{
					Bindings.Add(nameof(Text), value, nameof(ProductGroupEntity.Description), BindingMode.OneWay);
				}
				RaisePropertyChanged(nameof(ProductGroup));
			}
		}


		public ProductGroupListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public ProductGroupListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// The JNI-handle constructor also calls Initialize, so the accessory is set however the
		/// view is created.
		/// </summary>
		protected ProductGroupListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ProductGroupListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind(object item)
		{
			ProductGroup = (ProductGroupEntity)item;
		}

		protected override void OnUnbind()
		{
			ProductGroup = null;

			base.OnUnbind();
		}
	}
}
