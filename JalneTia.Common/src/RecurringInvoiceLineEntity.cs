using System;

using System.ComponentModel;
using System.Windows;

using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
	/// <summary>
	/// Domain entity class representing a single row of the RecurringInvoiceLines table.
	/// </summary>
	public class RecurringInvoiceLineEntity : Entity {
		
		private System.Guid _RecurringInvoiceId;
		
		private System.Guid _Id;
		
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
		
		private System.Nullable<System.Guid> _ProductId;
		
		private System.Nullable<System.Guid> _WorkTypeId;

		/// <summary>
		/// Gets the primary key value for this RecurringInvoiceLineEntity.
		/// </summary>
		public override object Key {
			get {
				return this.Id;
			}
		}

		/// <summary>
		/// Gets or sets the value of the RecurringInvoiceId property as a System.Guid.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid RecurringInvoiceId {
			get {
				return this._RecurringInvoiceId;
			}
			set {
				if ((this._RecurringInvoiceId == value)) {
					return;
				}
                // Both invoices are looked up before the key changes, because afterwards the old
                // key is gone and the old invoice could no longer be found to tell its collection
                // that this line left.
                RecurringInvoiceEntity oldRecurringInvoiceIdRecurringInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), this._RecurringInvoiceId) as RecurringInvoiceEntity;
                RecurringInvoiceEntity newRecurringInvoiceIdRecurringInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), value) as RecurringInvoiceEntity;
				// All changing events fire before the field is written and all changed events
				// after it, so listeners on either side see a consistent before and after state.
				this.RaisePropertyChanging("RecurringInvoiceId");
				this.RaisePropertyChanging("RecurringInvoice");
				// An invoice not loaded in the context is not notified; only loaded invoices have
				// a line collection to refresh.
				if (oldRecurringInvoiceIdRecurringInvoice != null) {
					oldRecurringInvoiceIdRecurringInvoice.RaisePropertyChanging("RecurringInvoiceLines");
				}
				if (newRecurringInvoiceIdRecurringInvoice != null) {
					newRecurringInvoiceIdRecurringInvoice.RaisePropertyChanging("RecurringInvoiceLines");
				}
				this._RecurringInvoiceId = value;
				// The RecurringInvoice navigation property is derived from this key, so it is
				// reported as changed together with the key.
				this.RaisePropertyChanged("RecurringInvoiceId");
				this.RaisePropertyChanged("RecurringInvoice");
				if (oldRecurringInvoiceIdRecurringInvoice != null) {
					oldRecurringInvoiceIdRecurringInvoice.RaisePropertyChanged("RecurringInvoiceLines");
				}
				if (newRecurringInvoiceIdRecurringInvoice != null) {
					newRecurringInvoiceIdRecurringInvoice.RaisePropertyChanged("RecurringInvoiceLines");
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the Id property as a System.Guid.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid Id {
			get {
				return this._Id;
			}
			set {
				if ((this._Id == value)) {
					return;
				}
				// The key may only be set while the entity is detached; once attached, the context
				// indexes it by this value, and changing it would lose the lookup.
				if ((this.DomainContext != null)) {
					throw new System.Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		/// <summary>
		/// Gets or sets the value of the CostType property as a System.Int32.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public int CostType {
			get {
				return this._CostType;
			}
			set {
				if ((this._CostType == value)) {
					return;
				}
				this.RaisePropertyChanging("CostType");
				this._CostType = value;
				this.RaisePropertyChanged("CostType");
			}
		}

		/// <summary>
		/// Gets or sets the value of the Description property as a System.String.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public string Description {
			get {
				return this._Description;
			}
			set {
				if ((this._Description == value)) {
					return;
				}
				this.RaisePropertyChanging("Description");
				this._Description = value;
				this.RaisePropertyChanged("Description");
			}
		}

		/// <summary>
		/// Gets or sets the value of the UnitPrice property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal UnitPrice {
			get {
				return this._UnitPrice;
			}
			set {
				if ((this._UnitPrice == value)) {
					return;
				}
				this.RaisePropertyChanging("UnitPrice");
				this._UnitPrice = value;
				this.RaisePropertyChanged("UnitPrice");
			}
		}

		/// <summary>
		/// Gets or sets the value of the UnitDiscount property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal UnitDiscount {
			get {
				return this._UnitDiscount;
			}
			set {
				if ((this._UnitDiscount == value)) {
					return;
				}
				this.RaisePropertyChanging("UnitDiscount");
				this._UnitDiscount = value;
				this.RaisePropertyChanged("UnitDiscount");
			}
		}

		/// <summary>
		/// Gets or sets the value of the Quantity property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Quantity {
			get {
				return this._Quantity;
			}
			set {
				if ((this._Quantity == value)) {
					return;
				}
				this.RaisePropertyChanging("Quantity");
				this._Quantity = value;
				this.RaisePropertyChanged("Quantity");
			}
		}

		/// <summary>
		/// Gets or sets the value of the DiscountPercentage property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal DiscountPercentage {
			get {
				return this._DiscountPercentage;
			}
			set {
				if ((this._DiscountPercentage == value)) {
					return;
				}
				this.RaisePropertyChanging("DiscountPercentage");
				this._DiscountPercentage = value;
				this.RaisePropertyChanged("DiscountPercentage");
			}
		}

		/// <summary>
		/// Gets or sets the value of the TaxRatePercentage property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal TaxRatePercentage {
			get {
				return this._TaxRatePercentage;
			}
			set {
				if ((this._TaxRatePercentage == value)) {
					return;
				}
				this.RaisePropertyChanging("TaxRatePercentage");
				this._TaxRatePercentage = value;
				this.RaisePropertyChanged("TaxRatePercentage");
			}
		}

		/// <summary>
		/// Gets or sets the value of the TaxRateDescription property as a System.String.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public string TaxRateDescription {
			get {
				return this._TaxRateDescription;
			}
			set {
				if ((this._TaxRateDescription == value)) {
					return;
				}
				this.RaisePropertyChanging("TaxRateDescription");
				this._TaxRateDescription = value;
				this.RaisePropertyChanged("TaxRateDescription");
			}
		}

		/// <summary>
		/// Gets or sets the value of the Tax property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Tax {
			get {
				return this._Tax;
			}
			set {
				if ((this._Tax == value)) {
					return;
				}
				this.RaisePropertyChanging("Tax");
				this._Tax = value;
				this.RaisePropertyChanged("Tax");
			}
		}

		/// <summary>
		/// Gets or sets the value of the Amount property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Amount {
			get {
				return this._Amount;
			}
			set {
				if ((this._Amount == value)) {
					return;
				}
				this.RaisePropertyChanging("Amount");
				this._Amount = value;
				this.RaisePropertyChanged("Amount");
			}
		}

		/// <summary>
		/// Gets or sets the value of the DiscountAmount property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal DiscountAmount {
			get {
				return this._DiscountAmount;
			}
			set {
				if ((this._DiscountAmount == value)) {
					return;
				}
				this.RaisePropertyChanging("DiscountAmount");
				this._DiscountAmount = value;
				this.RaisePropertyChanged("DiscountAmount");
			}
		}

		/// <summary>
		/// Gets or sets the value of the SortOrder property as a System.Int32.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public int SortOrder {
			get {
				return this._SortOrder;
			}
			set {
				if ((this._SortOrder == value)) {
					return;
				}
				this.RaisePropertyChanging("SortOrder");
				this._SortOrder = value;
				this.RaisePropertyChanged("SortOrder");
			}
		}

		/// <summary>
		/// Gets or sets the value of the AccountingCode property as a System.String.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public string AccountingCode {
			get {
				return this._AccountingCode;
			}
			set {
				if ((this._AccountingCode == value)) {
					return;
				}
				this.RaisePropertyChanging("AccountingCode");
				this._AccountingCode = value;
				this.RaisePropertyChanged("AccountingCode");
			}
		}

		/// <summary>
		/// Gets or sets the value of the ProductId property as a System.Nullable`1[System.Guid].
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public System.Nullable<System.Guid> ProductId {
			get {
				return this._ProductId;
			}
			set {
				// Besides the lifted equality, this also treats two set values holding the same
				// Guid as no change, so no events fire for a repeated assignment.
				if (((this._ProductId == value) 
							|| (((this._ProductId.HasValue == true) 
							&& ((value.HasValue == true) 
							&& (this._ProductId.Value == value.Value)))))) {
					return;
				}
                // Either key may be null here; the old or new product lookup then finds nothing
                // and that side is simply not notified.
                ProductEntity oldProductIdProduct = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), this._ProductId) as ProductEntity;
                ProductEntity newProductIdProduct = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(ProductEntity), value) as ProductEntity;
				this.RaisePropertyChanging("ProductId");
				this.RaisePropertyChanging("Product");
				if (oldProductIdProduct != null) {
					oldProductIdProduct.RaisePropertyChanging("RecurringInvoiceLines");
				}
				if (newProductIdProduct != null) {
					newProductIdProduct.RaisePropertyChanging("RecurringInvoiceLines");
				}
				this._ProductId = value;
				this.RaisePropertyChanged("ProductId");
				this.RaisePropertyChanged("Product");
				if (oldProductIdProduct != null) {
					oldProductIdProduct.RaisePropertyChanged("RecurringInvoiceLines");
				}
				if (newProductIdProduct != null) {
					newProductIdProduct.RaisePropertyChanged("RecurringInvoiceLines");
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the WorkTypeId property as a System.Nullable`1[System.Guid].
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public System.Nullable<System.Guid> WorkTypeId {
			get {
				return this._WorkTypeId;
			}
			set {
				// Same no-change test as ProductId: equal nullables, or both set to the same Guid,
				// return early without events.
				if (((this._WorkTypeId == value) 
							|| (((this._WorkTypeId.HasValue == true) 
							&& ((value.HasValue == true) 
							&& (this._WorkTypeId.Value == value.Value)))))) {
					return;
				}
                // The old work type is captured before the field is overwritten so that its
                // RecurringInvoiceLines collection can still be told that this line left.
                WorkTypeEntity oldWorkTypeIdWorkType = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), this._WorkTypeId) as WorkTypeEntity;
                WorkTypeEntity newWorkTypeIdWorkType = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value) as WorkTypeEntity;
				this.RaisePropertyChanging("WorkTypeId");
				this.RaisePropertyChanging("WorkType");
				if (oldWorkTypeIdWorkType != null) {
					oldWorkTypeIdWorkType.RaisePropertyChanging("RecurringInvoiceLines");
				}
				if (newWorkTypeIdWorkType != null) {
					newWorkTypeIdWorkType.RaisePropertyChanging("RecurringInvoiceLines");
				}
				this._WorkTypeId = value;
				this.RaisePropertyChanged("WorkTypeId");
				this.RaisePropertyChanged("WorkType");
				if (oldWorkTypeIdWorkType != null) {
					oldWorkTypeIdWorkType.RaisePropertyChanged("RecurringInvoiceLines");
				}
				if (newWorkTypeIdWorkType != null) {
					newWorkTypeIdWorkType.RaisePropertyChanged("RecurringInvoiceLines");
				}
			}
		}

		/// <summary>
		/// Gets or sets the RecurringInvoiceEntity that this RecurringInvoiceLineEntity references.
		/// </summary>
		public RecurringInvoiceEntity RecurringInvoice {
			get {
				// An empty Guid is taken to mean no invoice, so no lookup is made for it; a
				// detached entity also returns null.
				if (((this.DomainContext == null) 
							|| (this.RecurringInvoiceId == default(System.Guid)))) {
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<RecurringInvoiceEntity>(new EntityKey(type: typeof(RecurringInvoiceEntity), values: this.RecurringInvoiceId));
			}
			set {
				// Comparing with the current getter means assigning null to a detached entity, or
				// re-assigning the same invoice, does nothing.
				if ((this.RecurringInvoice == value)) {
					return;
				}
				if ((value != null)) {
					// Links are stored only as keys, so the target must live in this same context
					// for the getter to resolve it again; otherwise the set throws before anything
					// changes.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext)))) {
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// Setting the key raises the key and navigation notifications itself; the
					// extra Changed below fires the navigation event a second time.
					this.RecurringInvoiceId = ((System.Guid)(value.Key));
				}
				else {
					// Clearing the link writes the empty Guid, which the getter reads as no
					// invoice.
					this.RecurringInvoiceId = default(System.Guid);
				}
				this.RaisePropertyChanged("RecurringInvoice");
			}
		}

		/// <summary>
		/// Gets or sets the ProductEntity that this RecurringInvoiceLineEntity references.
		/// </summary>
		public ProductEntity Product {
			get {
				if (((this.DomainContext == null) 
							|| (this.ProductId.HasValue == false))) {
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(type: typeof(ProductEntity), values: this.ProductId));
			}
			set {
				if ((this.Product == value)) {
					return;
				}
				if ((value != null)) {
					// The product must belong to this same context, because only its key is stored
					// and the getter resolves it through this context.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext)))) {
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					this.ProductId = ((System.Nullable<System.Guid>)(value.Key));
				}
				else {
					// Clearing the product stores null rather than an empty Guid, unlike the
					// invoice link.
					this.ProductId = default(System.Nullable<System.Guid>);
				}
				this.RaisePropertyChanged("Product");
			}
		}

		/// <summary>
		/// Gets or sets the WorkTypeEntity that this RecurringInvoiceLineEntity references.
		/// </summary>
		public WorkTypeEntity WorkType {
			get {
				if (((this.DomainContext == null) 
							|| (this.WorkTypeId.HasValue == false))) {
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(type: typeof(WorkTypeEntity), values: this.WorkTypeId));
			}
			set {
				if ((this.WorkType == value)) {
					return;
				}
				if ((value != null)) {
					// The work type must belong to this same context for the stored key to resolve
					// back to it.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext)))) {
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					this.WorkTypeId = ((System.Nullable<System.Guid>)(value.Key));
				}
				else {
					this.WorkTypeId = default(System.Nullable<System.Guid>);
				}
				this.RaisePropertyChanged("WorkType");
			}
		}

		/// <summary>
		/// Raise CollectionChanged notifications for OneWayToParent and ZeroOrOneToParent associations.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
			// Each parent type gets its own call so that the invoice, product and work type
			// collections holding this line all refresh; null product or work type keys are passed
			// as they are.
			RaiseParentCollectionChanged(context, _RecurringInvoiceId, typeof(RecurringInvoiceEntity), "RecurringInvoiceLines");
			RaiseParentCollectionChanged(context, _ProductId, typeof(ProductEntity), "RecurringInvoiceLines");
			RaiseParentCollectionChanged(context, _WorkTypeId, typeof(WorkTypeEntity), "RecurringInvoiceLines");
		}
	}
}
