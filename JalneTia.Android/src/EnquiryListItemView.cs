/*
 * Binds an EnquiryEntity to the title, subtitle, detail, extra-detail and status-badge slots of a
 * list status row. The subtitle uses a time-ago converter on CreatedOn, and the extra detail uses
 * a converter built with the whole item.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;

namespace JalneTia
{
	public class EnquiryListItemView : ListStatusView<EnquiryEntity>
	{
		protected override void Bind(EnquiryEntity item)
		{
			Bindings.Add(nameof(TitleText), item, nameof(item.Name));
			Bindings.Add(nameof(SubTitleText), item, nameof(item.CreatedOn), BindingMode.OneWay, typeConverter: new DateTimeToStringTypeConverter(DateTimeFormat.TimeAgoString));

			Bindings.Add(nameof(DetailText), item, nameof(item.Location));
			Bindings.Add(nameof(ExtraDetailText), item, nameof(item.SourceTypeId), BindingMode.OneWay, typeConverter: new EnquirySourceTypeToStringConverter(item));

			if (item.StateId != DefaultEnquiryStateIds.ToDo)
			{
				Bindings.Add(nameof(StatusBadge), item, nameof(item.StateId), BindingMode.OneWay, typeConverter: new EnquiryStatusToStringConverter());
			}
		}

		public EnquiryListItemView(Context context) : base(context)
		{
		}

		public EnquiryListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected EnquiryListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public EnquiryListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}
	}
}
