/*
 * Displays one customer as a list row. Setting Customer replaces the bindings that map the name,
 * contact, formatted address and phone number onto the title, subtitle, detail and count texts.
 * OnBind receives the recycled item and casts it to a customer. Every constructor sets a minimum
 * height of 50 dp.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using AndroidX.Core.Content;

namespace JalneTia;

public class CustomerListItemView 
	: ListMessageView
{
#region Fields

	private CustomerEntity _customer;

#endregion

#region Properties

	public CustomerEntity Customer
	{
		get => _customer;
		set
		{
			// The same instance skips both the rebinding and the change notification.
			if (_customer == value)
				return;

			_customer = value;

			// Clearing first keeps a recycled row from still tracking its previous customer. A
			// null customer leaves no bindings.
			LegacyBindings.Clear();
			if (value != null)
			{
				LegacyBindings.Add(nameof(TitleText), value, nameof(CustomerEntity.CustomerName), LegacyBindingMode.OneWay);
				LegacyBindings.Add(nameof(SubTitleText), value, nameof(CustomerEntity.Contact), LegacyBindingMode.OneWay);
				LegacyBindings.Add(nameof(DetailText), value, nameof(CustomerEntity.FormattedPhysicalAddress), LegacyBindingMode.OneWay);
				LegacyBindings.Add(nameof(CountText), value, nameof(CustomerEntity.PhoneNumber), LegacyBindingMode.OneWay);
			}
			RaisePropertyChanged(nameof(Customer));
		}
	}

#endregion

#region Constructor

	public CustomerListItemView(Context context) : base(context)
	{
		Initialize();
	}

	public CustomerListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
	{
		Initialize();
	}

	/// <summary>
	/// This is the constructor Android's runtime uses to wrap an existing Java object. It runs
	/// Initialize like the other constructors.
	/// </summary>
	protected CustomerListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
	{
		Initialize();
	}

	public CustomerListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
	{
		Initialize();
	}

	private void Initialize()
	{
		SetMinimumHeight(Context.DipsToPixels(50));
	}

#endregion

#region Methods

	protected override void OnBind(object item)
	{
		// The cast throws if the item is not a CustomerEntity. A null item passes through and
		// clears the bindings.
		Customer = (CustomerEntity)item;
	}

#endregion
}
