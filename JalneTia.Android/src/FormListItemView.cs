/*
 * Fills one row of a forms list from a FormEntity, mapping its serial number, template name, email
 * status, creation date and status onto the row's text slots and status badge.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using System;
using Mellatra.Core;

namespace JalneTia
{
	public class FormListItemView : ListStatusView<FormEntity>
	{
		public FormListItemView(Context context) : base(context)
		{
		}

		public FormListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		/// <summary>
		/// This is the JNI handle constructor that Xamarin.Android uses when it wraps an existing
		/// Java peer.
		/// </summary>
		protected FormListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FormListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		/// <summary>
		/// Three of the five bindings pass through converters: one for the email status text, one
		/// for the short date text, and one that turns the form status into badge properties.
		/// </summary>
		protected override void Bind(FormEntity item)
		{
			LegacyBindings.Add("TitleText", item, "SerialNumber");
			LegacyBindings.Add("SubTitleText", item, "FormTemplateName");
			LegacyBindings.Add("DetailText", item, "LastEmailStatus", new EmailStatusToStringConverter());
			LegacyBindings.Add("ExtraDetailText", item, "CreatedOn", new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
			LegacyBindings.Add("StatusBadge", item, "Status", new FormStatusToBadgePropertiesConverter());
		}
	}
}
