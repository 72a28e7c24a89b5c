/*
 * A list row that shows an EstimateBOMLineEntity, using its description as the title and its
 * quantity-and-price caption as the detail, with an arrow accessory. The list passes each item in
 * through OnBind and releases it through OnUnbind. Both go through the EstimateBOMLine setter,
 * which rebuilds the row's bindings.
 */
using System;
using Android.Content;
using Android.Databinding;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class EstimateBOMLineListItemView : ListMessageView
	{
		#region Private Members		
		private EstimateBOMLineEntity _estimateBOMLine;
		#endregion

		#region Public Properties
		public EstimateBOMLineEntity EstimateBOMLine
		{
			get { return _estimateBOMLine; }
			set
			{
				// Assigning the same entity again skips rebinding and the change notification.
				if (_estimateBOMLine == value)
					return;

				_estimateBOMLine = value;

				// Old bindings are cleared first so a reused row stops following its previous
				// entity; a null value leaves the row with no bindings.
				Bindings.Clear();
				if (value != null)
				{
					Bindings.Add("TitleText", value, "Description", BindingMode.OneWay);
					Bindings.Add("DetailText", value, "QuantityAndPriceCaption", BindingMode.OneWay);
				}

				RaisePropertyChanged("EstimateBOMLine");
			}
		}
		#endregion

		#region Constructors		

		public EstimateBOMLineListItemView(Context context) : base(context)
		{
			// Every constructor, including the JNI handle one that Xamarin uses to re-create the
			// managed wrapper, sets the arrow accessory through Initialize.
			Initialize();
		}

		public EstimateBOMLineListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected EstimateBOMLineListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public EstimateBOMLineListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
		#endregion

		#region Protected / Private Methods
		void Initialize()
		{
			this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}

		protected override void OnBind (object item)
		{
			// The cast throws InvalidCastException for any item that is not an
			// EstimateBOMLineEntity.
			EstimateBOMLine = (EstimateBOMLineEntity)item;
		}

		protected override void OnUnbind ()
		{
			// Setting null clears the bindings before the base class unbinds.
			EstimateBOMLine = null;

			base.OnUnbind ();
		}

		#endregion
	}
}
