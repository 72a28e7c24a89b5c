/*
 * Models one line of a purchase order as a change-notifying entity whose setters raise changing
 * and changed notifications and then run per-property hooks. Those hooks act only when the line is
 * attached to a domain context and is not being copied. They recompute the line's amount, discount
 * and tax through CalcTotals, which then asks the parent order to recompute its own totals.
 * Choosing a product fills in tax rate, description, price and accounting code under a suspend
 * counter, so totals are computed once at the end. The tax rate and account code objects live only
 * in memory and are looked up again on load from the stored description, rate and code.
 */
using System;
using System.Linq;
using JalneTia.Framework;

namespace JalneTia
{
	[Metadata(typeof(PurchaseOrderLineEntity.PurchaseOrderLineEntityMetadata))]
	[CustomValidator(typeof(PurchaseOrderLineEntityValidator), "Validate")]
	public class PurchaseOrderLineEntity : Entity, IInvoiceLineItem
	{
		private Guid _PurchaseOrderId;
		private Guid _Id;
		private int _CostType;
		private string _Description;
		private decimal _UnitPrice;
		private decimal _UnitDiscount;
		private decimal _Quantity;
		private decimal _DiscountPercentage;
		private decimal _TaxRatePercentage;
		private string _TaxRateDescription;
		private decimal _Tax;
		private decimal _Amount;
		private decimal _DiscountAmount;
		private int _SortOrder;
		private string _AccountingCode;
		private Guid? _ProductId;

		/// <summary>
		/// The line's identity is its Id, which cannot change once the line is attached to a domain
		/// context.
		/// </summary>
		public override object Key
		{
			get { return this.Id; }
		}

		#region Data Properties
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid PurchaseOrderId
		{
			get => _PurchaseOrderId;
			set
			{
				if (_PurchaseOrderId == value)
				{
					return;
				}

				// The old and new parent orders are both looked up before the field changes, so
				// each can announce that its PurchaseOrderLines collection changes; with no domain
				// context both are null and only this line's notifications are raised.
				Entity previousOrder = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderEntity), _PurchaseOrderId);
				Entity newOrder = this.DomainContext?.FindEntityByKey(typeof(PurchaseOrderEntity), value);

				// All changing notifications, for this line and both orders, precede the
				// assignment and all changed notifications follow it, so listeners see the old
				// state first and then the new one.
				this.RaisePropertyChanging("PurchaseOrderId");
				this.RaisePropertyChanging("PurchaseOrder");
				previousOrder?.RaisePropertyChanging("PurchaseOrderLines");
				newOrder?.RaisePropertyChanging("PurchaseOrderLines");

				_PurchaseOrderId = value;

				this.RaisePropertyChanged("PurchaseOrderId");
				this.RaisePropertyChanged("PurchaseOrder");
				previousOrder?.RaisePropertyChanged("PurchaseOrderLines");
				newOrder?.RaisePropertyChanged("PurchaseOrderLines");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid Id
		{
			get => _Id;
			set
			{
				if (_Id == value)
				{
					return;
				}

				// Once the line is attached, the key is fixed because the context finds entities
				// by it; changing it then throws.
				if (this.DomainContext != null)
				{
					throw new Exception(Entity.KeyPropertyChangeError);
				}

				this.RaisePropertyChanging("Id");
				_Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int CostType
		{
			get => _CostType;
			set
			{
				if (_CostType == value)
				{
					return;
				}

				this.RaisePropertyChanging("CostType");
				_CostType = value;
				this.RaisePropertyChanged("CostType");
				// The hook runs after the changed notification, so it reads the new value.
				this.OnCostTypeChanged();
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Description
		{
			get => _Description;
			set
			{
				if (_Description == value)
				{
					return;
				}

				this.RaisePropertyChanging("Description");
				_Description = value;
				this.RaisePropertyChanged("Description");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal UnitPrice
		{
			get => _UnitPrice;
			set
			{
				if (_UnitPrice == value)
				{
					return;
				}

				this.RaisePropertyChanging("UnitPrice");
				_UnitPrice = value;
				this.RaisePropertyChanged("UnitPrice");
				this.OnUnitPriceChanged();
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal UnitDiscount
		{
			get => _UnitDiscount;
			set
			{
				if (_UnitDiscount == value)
				{
					return;
				}

				this.RaisePropertyChanging("UnitDiscount");
				_UnitDiscount = value;
				this.RaisePropertyChanged("UnitDiscount");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal Quantity
		{
			get => _Quantity;
			set
			{
				if (_Quantity == value)
				{
					return;
				}

				this.RaisePropertyChanging("Quantity");
				_Quantity = value;
				this.RaisePropertyChanged("Quantity");
				this.OnQuantityChanged();
			}
		}

		/// <summary>
		/// Stored as a fraction: 0.1 means ten percent, since CalcTotals multiplies by 1 -
		/// DiscountPercentage and the caption multiplies by 100.
		/// </summary>
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal DiscountPercentage
		{
			get => _DiscountPercentage;
			set
			{
				if (_DiscountPercentage == value)
				{
					return;
				}

				this.RaisePropertyChanging("DiscountPercentage");
				_DiscountPercentage = value;
				this.RaisePropertyChanged("DiscountPercentage");
				this.OnDiscountPercentageChanged();
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal TaxRatePercentage
		{
			get => _TaxRatePercentage;
			set
			{
				if (_TaxRatePercentage == value)
				{
					return;
				}

				this.RaisePropertyChanging("TaxRatePercentage");
				_TaxRatePercentage = value;
				this.RaisePropertyChanged("TaxRatePercentage");
				this.OnTaxRatePercentageChanged();
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string TaxRateDescription
		{
			get => _TaxRateDescription;
			set
			{
				if (_TaxRateDescription == value)
				{
					return;
				}

				this.RaisePropertyChanging("TaxRateDescription");
				_TaxRateDescription = value;
				this.RaisePropertyChanged("TaxRateDescription");
				this.OnTaxRateDescriptionChanged();
			}
		}

		/// <summary>
		/// Tax, Amount, DiscountAmount and UnitDiscount have no change hook; CalcTotals derives and
		/// writes them, and assigning them directly triggers no recalculation.
		/// </summary>
		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal Tax
		{
			get => _Tax;
			set
			{
				if (_Tax == value)
				{
					return;
				}

				this.RaisePropertyChanging("Tax");
				_Tax = value;
				this.RaisePropertyChanged("Tax");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal Amount
		{
			get => _Amount;
			set
			{
				if (_Amount == value)
				{
					return;
				}

				this.RaisePropertyChanging("Amount");
				_Amount = value;
				this.RaisePropertyChanged("Amount");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public decimal DiscountAmount
		{
			get => _DiscountAmount;
			set
			{
				if (_DiscountAmount == value)
				{
					return;
				}

				this.RaisePropertyChanging("DiscountAmount");
				_DiscountAmount = value;
				this.RaisePropertyChanged("DiscountAmount");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int SortOrder
		{
			get => _SortOrder;
			set
			{
				if (_SortOrder == value)
				{
					return;
				}

				this.RaisePropertyChanging("SortOrder");
				_SortOrder = value;
				this.RaisePropertyChanged("SortOrder");
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string AccountingCode
		{
			get => _AccountingCode;
			set
			{
				if (_AccountingCode == value)
				{
					return;
				}

				this.RaisePropertyChanging("AccountingCode");
				_AccountingCode = value;
				this.RaisePropertyChanged("AccountingCode");
				// Unlike the other hooks, this one runs even without a domain context, so
				// AccountCode follows the code text at all times.
				this.OnAccountingCodeChanged();
			}
		}

		[Newtonsoft.Json.JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public Guid? ProductId
		{
			get => _ProductId;
			set
			{
				if (_ProductId == value)
				{
					return;
				}

				// Same pattern as PurchaseOrderId: the previous and new products are told that
				// their PurchaseOrderLines collections change.
				Entity previousProduct = this.DomainContext?.FindEntityByKey(typeof(ProductEntity), _ProductId);
				Entity newProduct = this.DomainContext?.FindEntityByKey(typeof(ProductEntity), value);

				this.RaisePropertyChanging("ProductId");
				this.RaisePropertyChanging("Product");
				previousProduct?.RaisePropertyChanging("PurchaseOrderLines");
				newProduct?.RaisePropertyChanging("PurchaseOrderLines");

				_ProductId = value;

				this.RaisePropertyChanged("ProductId");
				this.RaisePropertyChanged("Product");
				previousProduct?.RaisePropertyChanged("PurchaseOrderLines");
				newProduct?.RaisePropertyChanged("PurchaseOrderLines");

				// Product defaults are applied only after every notification for the id change has
				// been raised.
				this.OnProductChanged();
			}
		}
		#endregion

		#region Navigation Properties
		public ProductEntity Product
		{
			get
			{
				// A detached line, or one with no product id, yields null without a lookup.
				if (this.DomainContext == null || !this.ProductId.HasValue)
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<ProductEntity>(
					new EntityKey(typeof(ProductEntity), this.ProductId)
				);
			}
			set
			{
				// The comparison goes through the getter, so on a detached line the current value
				// reads as null and assigning null returns early.
				if (this.Product == value)
				{
					return;
				}

				if (value != null)
				{
					// Both entities must share the same non-null domain context, because the link
					// is stored only as the product's key.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}

					// Setting ProductId raises its own notifications and runs OnProductChanged
					// before the extra Product notification below.
					this.ProductId = (Guid?)value.Key;
				}
				else
				{
					this.ProductId = null;
				}

				this.RaisePropertyChanged("Product");
			}
		}

		public PurchaseOrderEntity PurchaseOrder
		{
			get
			{
				// Guid.Empty is treated as having no order.
				if (this.DomainContext == null || this.PurchaseOrderId == Guid.Empty)
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<PurchaseOrderEntity>(
					new EntityKey(typeof(PurchaseOrderEntity), this.PurchaseOrderId)
				);
			}
			set
			{
				if (this.PurchaseOrder == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					}

					this.PurchaseOrderId = (Guid)value.Key;
				}
				else
				{
					// Clearing the order writes Guid.Empty, which the getter reads back as null.
					this.PurchaseOrderId = Guid.Empty;
				}

				this.RaisePropertyChanged("PurchaseOrder");
			}
		}
		#endregion

		public string ItemCode
		{
			get
			{
				// Product lines show the product code, or an empty string when the product cannot
				// be resolved; every other cost type shows the misc caption.
				if (this.CostType == JalneTia.EstimateLineCostType.Product)
				{
					if (this.Product != null)
					{
						return this.Product.ProductCode;
					}
					return "";
				}
				return AppStrings.Misc;
			}
		}

		public string QuantityAndPriceCaption
		{
			get
			{
				string strValue = null;
				// Misc lines show only the price and other lines show quantity @ price. A discount
				// of 0.12345 is scaled to 12.345 and rounded away from zero to 12.35 before it is
				// placed in the PriceAndDiscount template.
				if (this.CostType == JalneTia.EstimateLineCostType.Misc)
				{
					strValue = PriceHelper.Format(this.UnitPrice);
				}
				else
				{
					strValue = QuantityHelper.Format(this.Quantity) + " @ " + PriceHelper.Format(this.UnitPrice);
				}
				if (this.DiscountPercentage != 0)
				{
					decimal discountValue =
						decimal.Round(
							this.DiscountPercentage * 100,
							2,
							MidpointRounding.AwayFromZero
						);
					strValue = string.Format(AppStrings.PriceAndDiscount, strValue, discountValue);
				}
				return strValue;
			}
		}

		#region Tax Rate Related
		/// <summary>
		/// The selected tax rate object is held only in memory; the serialized line keeps its
		/// description and percentage, from which SetTaxRateOnLoad restores it.
		/// </summary>
		private TaxRateEntity _taxRate;

		public TaxRateEntity TaxRate
		{
			get => _taxRate;
			set
			{
				if (_taxRate == value)
				{
					return;
				}

				// The field is set before the derived properties so their hooks run with the new
				// rate in place.
				_taxRate = value;

				// Suspending keeps the description and percentage hooks from each recalculating;
				// finally restores the counter even if a setter throws, and one CalcTotals
				// follows.
				this.SuspendCalcTotals();
				try
				{
					if (value != null)
					{
						this.TaxRateDescription = value.Description;
						this.TaxRatePercentage = value.Rate;
					}
					else
					{
						this.TaxRateDescription = null;
						this.TaxRatePercentage = 0;
					}
				}
				finally
				{
					this.ResumeCalcTotals();
				}
				this.CalcTotals();

				this.RaisePropertyChanged("TaxRate");
			}
		}

		private void SetTaxRateOnLoad()
		{
			// Finds the first tax rate in the default context whose description and rate both
			// equal the stored values; if none match, the field is left unchanged.
			var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(
				tr => tr.Description == this.TaxRateDescription && tr.Rate == this.TaxRatePercentage
			);

			if (taxRate == null)
			{
				return;
			}

			// Writing the field directly skips the TaxRate setter, which would rewrite description
			// and percentage and recalculate totals during load.
			_taxRate = taxRate;
			this.RaisePropertyChanged("TaxRate");
		}
		#endregion

		#region Account Code Related
		private AccountCodeEntity _accountCode;

		public AccountCodeEntity AccountCode
		{
			get => _accountCode;
			set
			{
				if (_accountCode == value)
				{
					return;
				}

				// The field is written before AccountingCode, so the nested assignment made by
				// OnAccountingCodeChanged compares against the new value.
				_accountCode = value;
				this.AccountingCode = value != null
					? AccountingHelper.GetValueFromAccountCode(value)
					: null;

				base.RaisePropertyChanged("AccountCode");
			}
		}

		private void SetAccountCodeOnLoad()
		{
			// A null code leaves AccountCode unset, while an empty string is still passed to the
			// lookup here, unlike in OnAccountingCodeChanged.
			if (this.AccountingCode == null)
			{
				return;
			}

			_accountCode = AccountingHelper.GetSelectedAccountCodeEntity(this.AccountingCode);
			this.RaisePropertyChanged("AccountCode");
		}
		#endregion

		/// <summary>
		/// Restores the in-memory tax rate and account code from the stored values once the entity
		/// is loaded into a context.
		/// </summary>
		protected override void OnLoaded(DomainContext context)
		{
			SetTaxRateOnLoad();
			SetAccountCodeOnLoad();
		}

		#region CalcTotal Methods
		/// <summary>
		/// Nesting counter: each SuspendCalcTotals must be paired with one ResumeCalcTotals, and
		/// while it is nonzero both CalcTotals and the order update do nothing.
		/// </summary>
		private int _suspendCalcTotalCount = 0;

		public void SuspendCalcTotals()
		{
			_suspendCalcTotalCount++;
		}

		public void ResumeCalcTotals()
		{
			_suspendCalcTotalCount--;
		}

		private void UpdatePurchaseOrderTotals()
		{
			if (_suspendCalcTotalCount != 0)
			{
				return;
			}

			if (this.PurchaseOrder == null)
			{
				return;
			}

			this.PurchaseOrder.CalcTotals();
		}

		public void CalcTotals()
		{
			if (_suspendCalcTotalCount != 0)
			{
				return;
			}

			// A line with no resolvable order is not recalculated, since the tax calculation
			// method comes from the order.
			if (this.PurchaseOrder == null)
			{
				return;
			}

			// Example: UnitPrice 12.50, Quantity 4 and DiscountPercentage 0.1 give gross 50.00,
			// Amount 45.00, DiscountAmount 5.00 and UnitDiscount 1.25.
			var gross = this.UnitPrice * this.Quantity;
			var discountPercent = 1 - this.DiscountPercentage;

			this.Amount = CurrencyHelper.Round(gross * discountPercent);

			if (this.DiscountPercentage != 0)
			{
				// DiscountAmount is the rounded gross minus the rounded amount, so the two add up
				// exactly to the rounded gross.
				this.DiscountAmount = CurrencyHelper.Round(gross) - this.Amount;
			}
			else
			{
				this.DiscountAmount = 0;
			}

			// A zero quantity gives a zero unit discount instead of dividing by zero.
			this.UnitDiscount = this.Quantity == 0
				? 0
				: PriceHelper.Round(this.DiscountAmount / this.Quantity);

			// The tax depends on the order's tax calculation method as well as on the amount and
			// rate.
			this.Tax = TaxHelper.CalculateTax(
				this.Amount,
				this.TaxRatePercentage,
				this.PurchaseOrder.TaxCalculationMethodId
			);


			// After the line's own fields are written, the parent order recalculates its totals
			// from its lines.
			this.UpdatePurchaseOrderTotals();
		}
		#endregion

		/// <summary>
		/// Only product lines are repriced, from the product's unit cost plus tax under the order's
		/// method; Product and PurchaseOrder are dereferenced, so both must resolve.
		/// </summary>
		public void RefreshUnitPrice()
		{
			if (this.CostType == JalneTia.EstimateLineCostType.Product)
			{
				this.UnitPrice = TaxHelper.AddTax(this.Product.UnitCost, this.TaxRatePercentage, this.PurchaseOrder.TaxCalculationMethodId);
			}
		}

		/// <summary>
		/// Product lines take the product's tax rate and misc lines take the system default, while
		/// other cost types keep their rate. Assigning TaxRate already recalculates; the final call
		/// also covers a rate that did not change.
		/// </summary>
		public void SetToDefaultTax()
		{
			if (this.CostType == JalneTia.EstimateLineCostType.Product)
			{
				this.TaxRate = this.Product.TaxRate;
			}
			else if (this.CostType == JalneTia.EstimateLineCostType.Misc)
			{
				this.TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
			}

			CalcTotals();
		}

		/// <summary>
		/// The explicit CalcTotals also covers the case where the no-tax rate is already selected
		/// and the setter returns early.
		/// </summary>
		public void SetToNoTax()
		{
			this.TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;

			CalcTotals();
		}

		private void OnCostTypeChanged()
		{
			// Guard shared by these hooks: a detached line or one being copied only stores the
			// value, with no derived updates.
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.RaisePropertyChanged("ItemCode");
		}

		private void OnUnitPriceChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.RaisePropertyChanged("QuantityAndPriceCaption");
			this.CalcTotals();
		}

		private void OnQuantityChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.RaisePropertyChanged("QuantityAndPriceCaption");
			this.CalcTotals();
		}

		private void OnDiscountPercentageChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.RaisePropertyChanged("QuantityAndPriceCaption");
			this.CalcTotals();
		}

		private void OnTaxRatePercentageChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.CalcTotals();
		}

		private void OnTaxRateDescriptionChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			this.CalcTotals();
		}

		private void OnAccountingCodeChanged()
		{
			// A null or empty code clears AccountCode; otherwise the helper's match is assigned,
			// and its setter writes AccountingCode back from that entity.
			this.AccountCode = string.IsNullOrEmpty(this.AccountingCode) == false
				? AccountingHelper.GetSelectedAccountCodeEntity(this.AccountingCode)
				: null;
		}

		private void OnProductChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
			{
				return;
			}

			// When the product is cleared, only ItemCode is refreshed; description, price and tax
			// keep their values.
			if (this.Product != null)
			{
				this.SuspendCalcTotals();
				try
				{
					// The tax rate is set first because the price below adds tax at
					// TaxRatePercentage; suspension holds back recalculation until the single
					// CalcTotals after finally.
					this.TaxRate = this.PurchaseOrder.GetDefaultTaxRate(this.Product.PurchaseTaxRate);
					this.Description = this.Product.Description;
					this.UnitPrice = TaxHelper.AddTax(
						this.Product.UnitCost,
						this.TaxRatePercentage,
						this.PurchaseOrder.TaxCalculationMethodId
					);

					// The product's own purchase accounting code takes precedence, and the system
					// default is used when it is empty.
					if (string.IsNullOrEmpty(this.Product.PurchaseAccountingCode) == false)
					{
						this.AccountingCode = this.Product.PurchaseAccountingCode;
					}
					else
					{
						this.AccountingCode = AppContext.Current.SystemOptions.DefaultPurchaseAccountingCode;
					}
				}
				finally
				{
					this.ResumeCalcTotals();
				}
				this.CalcTotals();
			}

			this.RaisePropertyChanged("ItemCode");
		}

		/// <summary>
		/// Notifies the parent order's and the product's PurchaseOrderLines collections, keyed by
		/// the raw id fields.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(
			DomainContext context)
		{
			this.RaiseParentCollectionChanged(context, this._PurchaseOrderId, typeof(PurchaseOrderEntity), "PurchaseOrderLines");
			this.RaiseParentCollectionChanged(context, this._ProductId, typeof(ProductEntity), "PurchaseOrderLines");
		}

		/// <summary>
		/// Validation metadata: Description is required and limited to length 1000, and
		/// AccountingCode is optional and limited to 100.
		/// </summary>
		public class PurchaseOrderLineEntityMetadata
		{
			[Length(1000)]
			[Description(typeof(AppStrings), "Description")]
			[ValueRequired]
			public string Description { get; set; }

			[Length(100)]
			[Description(typeof(AppStrings), "AccountingCode")]
			public string AccountingCode { get; set; }
		}
	}

	/// <summary>
	/// Pairs current and original copies of a line for the non-generic change-set interface; a
	/// non-null entity of another type assigned through the interface fails the cast.
	/// </summary>
	public class PurchaseOrderLineEntityChangeSet : IEntityChangeSet
	{
		public PurchaseOrderLineEntity CurrentEntity { get; set; }
		public PurchaseOrderLineEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get => this.CurrentEntity;
			set => this.CurrentEntity = (PurchaseOrderLineEntity)value;
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get => this.OriginalEntity;
			set => this.OriginalEntity = (PurchaseOrderLineEntity)value;
		}
	}
}
