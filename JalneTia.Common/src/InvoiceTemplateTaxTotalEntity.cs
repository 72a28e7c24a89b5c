using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia;

/// <summary>
/// Invoice template tax totals.
/// </summary>
public class InvoiceTemplateTaxTotalEntity : Entity
{
	private Guid _id;
	private string _description;
	private decimal _rate;
	private decimal _amount;
	private decimal _total;
	private Guid _invoiceTemplateId;

	/// <summary>
	/// Returns the value of the key property, or for a composite key the value of all key properties combined.
	/// </summary>
	public override object Key { get { return this.Id; } }

	/// <summary>
	/// Gets or sets the InvoiceTemplateTaxTotal identifier.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public Guid Id
	{
		get
		{
			return _id;
		}
		set
		{
			if (_id == value)
				return;

			// Once the entity is attached to a domain context its key is fixed, because the
			// context finds entities by this Id.
			if (this.DomainContext != null)
				throw new Exception(KeyPropertyChangeError);

			this.RaisePropertyChanging(nameof(this.Id));
			_id = value;
			this.RaisePropertyChanged(nameof(this.Id));
		}
	}

	/// <summary>
	/// Gets or sets the Description.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public string Description
	{
		get
		{
			return _description;
		}
		set
		{
			if (_description == value)
				return;

			this.RaisePropertyChanging(nameof(this.Description));
			_description = value;
			this.RaisePropertyChanged(nameof(this.Description));
		}
	}

	/// <summary>
	/// Gets or sets the Rate.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public decimal Rate
	{
		get
		{
			return _rate;
		}
		set
		{
			if (_rate == value)
				return;

			this.RaisePropertyChanging(nameof(this.Rate));
			_rate = value;
			this.RaisePropertyChanged(nameof(this.Rate));
			this.OnRateChanged();
		}
	}

	/// <summary>
	/// Gets or sets the Amount.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public decimal Amount
	{
		get
		{
			return _amount;
		}
		set
		{
			if (_amount == value)
				return;

			this.RaisePropertyChanging(nameof(this.Amount));
			_amount = value;
			this.RaisePropertyChanged(nameof(this.Amount));
		}
	}

	/// <summary>
	/// Gets or sets the Total.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public decimal Total
	{
		get
		{
			return _total;
		}
		set
		{
			if (_total == value)
				return;

			this.RaisePropertyChanging(nameof(this.Total));
			_total = value;
			this.RaisePropertyChanged(nameof(this.Total));
		}
	}

	/// <summary>
	/// Gets or sets InvoiceTemplateId. InvoiceTemplate.
	/// </summary>
	[JsonProperty]
	[DataMember]
	public Guid InvoiceTemplateId
	{
		get
		{
			return _invoiceTemplateId;
		}
		set
		{
			if (_invoiceTemplateId == value)
				return;

			// Both parent templates are looked up before the field changes, since the old one can
			// no longer be found by key afterwards.
			var oldInvoiceTemplate = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), _invoiceTemplateId);
			var newInvoiceTemplate = this.DomainContext?.FindEntityByKey(typeof(InvoiceTemplateEntity), value);

			this.RaisePropertyChanging(nameof(this.InvoiceTemplateId));
			this.RaisePropertyChanging(nameof(this.InvoiceTemplate));

			// Both the old and the new parent raise changing and changed for their tax total
			// collections, so each list updates when a line moves between templates.
			oldInvoiceTemplate?.RaisePropertyChanging(nameof(InvoiceTemplateEntity.InvoiceTemplateTaxTotals));
			newInvoiceTemplate?.RaisePropertyChanging(nameof(InvoiceTemplateEntity.InvoiceTemplateTaxTotals));

			_invoiceTemplateId = value;
			this.RaisePropertyChanged(nameof(this.InvoiceTemplateId));
			this.RaisePropertyChanged(nameof(this.InvoiceTemplate));

			oldInvoiceTemplate?.RaisePropertyChanged(nameof(InvoiceTemplateEntity.InvoiceTemplateTaxTotals));
			newInvoiceTemplate?.RaisePropertyChanged(nameof(InvoiceTemplateEntity.InvoiceTemplateTaxTotals));
		}
	}

	/// <summary>
	/// Gets or sets the InvoiceTemplateEntity navigation property.
	/// </summary>
	public InvoiceTemplateEntity InvoiceTemplate
	{
		get
		{
			// With no context or an empty Guid there is nothing to resolve, so the navigation
			// returns null and does not search.
			if (this.DomainContext == null || this.InvoiceTemplateId == default)
				return null;

			return this.DomainContext.FindEntityByEntityKey<InvoiceTemplateEntity>(new EntityKey(typeof(InvoiceTemplateEntity), this.InvoiceTemplateId));
		}
		set
		{
			if (this.InvoiceTemplate == value)
				return;

			if (value == null)
				this.InvoiceTemplateId = default;
			else
			{
				// A template from another context, or with no context, cannot be linked, because
				// the key would not resolve here.
				if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					throw new Exception(NavigationPropertyDomainContextError);

				this.InvoiceTemplateId = (Guid)value.Key;
			}

			// The InvoiceTemplateId setter has already raised this change. This raise still fires
			// when the Id stays the same but the resolved template differs.
			this.RaisePropertyChanged(nameof(this.InvoiceTemplate));
		}
	}

	protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
	{
		this.RaiseParentCollectionChanged(context, _invoiceTemplateId, typeof(InvoiceTemplateEntity), nameof(InvoiceTemplateEntity.InvoiceTemplateTaxTotals));
	}

	private void OnRateChanged()
	{
		// IsZeroRate is computed from Rate and has no setter of its own, so every Rate change has
		// to raise it here.
		this.RaisePropertyChanged(nameof(this.IsZeroRate));
	}

	public bool IsZeroRate => this.Rate == decimal.Zero;

	/// <remarks>
	/// This should be a virtual property on the InvoiceTemplateTaxTotalEntity type that exposes
	/// the underlying tax total caption, however getters on virtual properties
	/// are not called whenever the context property is changed (probably because they are not mapped).Thus we use
	/// this smart getter that resolves the caption each time this property is called.
	/// </remarks>
	public string TotalCaption
	{
		get
		{
			var caption = this.Description;

			if (InvoiceTemplate == null)
				return caption;

			// Any other method id falls through and leaves the plain Description as the caption.
			switch (InvoiceTemplate.TaxCalculationMethodId)
			{
				case TaxCalculationMethod.TaxIdExclusive:
					caption = string.Format(AppStrings.ExclusiveTaxTotalCaption, this.Description);
					break;
				case TaxCalculationMethod.TaxIdInclusive:
					caption = string.Format(AppStrings.InclusiveTaxTotalCaption, this.Description);
					break;
			}

			return caption;
		}
	}

	/// <summary>
	/// Some changes to the invoice template require recalculation of the total captions
	/// </summary>
	public void UpdateTotalCaption()
	{
		// TotalCaption is recomputed on every read and nothing raises it on its own. Call this
		// when the template's tax calculation method changes so bindings refresh.
		this.RaisePropertyChanged(nameof(this.TotalCaption));
	}
}
