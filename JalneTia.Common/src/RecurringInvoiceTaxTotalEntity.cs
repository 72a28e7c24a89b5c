using System;

using System.ComponentModel;
using System.Windows;

using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
	/// <summary>
	/// Domain entity class representing a single row of the RecurringInvoiceTaxTotals table.
	/// </summary>
	public class RecurringInvoiceTaxTotalEntity : Entity {
		
		private System.Guid _RecurringInvoiceId;
		
		private System.Guid _Id;
		
		private string _Description;
		
		private decimal _Rate;
		
		private decimal _Amount;
		
		private decimal _Total;

		/// <summary>
		/// Gets the primary key value for this RecurringInvoiceTaxTotalEntity.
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
                // The old invoice is found before the key changes, because afterwards it can no
                // longer be reached to report that its tax totals changed.
                RecurringInvoiceEntity oldRecurringInvoiceIdRecurringInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), this._RecurringInvoiceId) as RecurringInvoiceEntity;
                RecurringInvoiceEntity newRecurringInvoiceIdRecurringInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), value) as RecurringInvoiceEntity;
				// Changing events come before the write and changed events after, so listeners on
				// both invoices see matching before and after states.
				this.RaisePropertyChanging("RecurringInvoiceId");
				this.RaisePropertyChanging("RecurringInvoice");
				if (oldRecurringInvoiceIdRecurringInvoice != null) {
					oldRecurringInvoiceIdRecurringInvoice.RaisePropertyChanging("RecurringInvoiceTaxTotals");
				}
				if (newRecurringInvoiceIdRecurringInvoice != null) {
					newRecurringInvoiceIdRecurringInvoice.RaisePropertyChanging("RecurringInvoiceTaxTotals");
				}
				this._RecurringInvoiceId = value;
				// The RecurringInvoice navigation property is derived from this key and is
				// reported as changed with it.
				this.RaisePropertyChanged("RecurringInvoiceId");
				this.RaisePropertyChanged("RecurringInvoice");
				if (oldRecurringInvoiceIdRecurringInvoice != null) {
					oldRecurringInvoiceIdRecurringInvoice.RaisePropertyChanged("RecurringInvoiceTaxTotals");
				}
				if (newRecurringInvoiceIdRecurringInvoice != null) {
					newRecurringInvoiceIdRecurringInvoice.RaisePropertyChanged("RecurringInvoiceTaxTotals");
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
				// The key is fixed once the entity is attached, since the context finds it by this
				// value.
				if ((this.DomainContext != null)) {
					throw new System.Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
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
		/// Gets or sets the value of the Rate property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Rate {
			get {
				return this._Rate;
			}
			set {
				if ((this._Rate == value)) {
					return;
				}
				this.RaisePropertyChanging("Rate");
				this._Rate = value;
				this.RaisePropertyChanged("Rate");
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
		/// Gets or sets the value of the Total property as a System.Decimal.
		/// </summary>
		[JsonPropertyAttribute]
                [System.Runtime.Serialization.DataMemberAttribute()]
		public decimal Total {
			get {
				return this._Total;
			}
			set {
				if ((this._Total == value)) {
					return;
				}
				this.RaisePropertyChanging("Total");
				this._Total = value;
				this.RaisePropertyChanged("Total");
			}
		}

		/// <summary>
		/// Gets or sets the RecurringInvoiceEntity that this RecurringInvoiceTaxTotalEntity references.
		/// </summary>
		public RecurringInvoiceEntity RecurringInvoice {
			get {
				// An empty Guid counts as no invoice, and a detached entity resolves nothing, so
				// both return null.
				if (((this.DomainContext == null) 
							|| (this.RecurringInvoiceId == default(System.Guid)))) {
					return null;
				}
				return this.DomainContext.FindEntityByEntityKey<RecurringInvoiceEntity>(new EntityKey(type: typeof(RecurringInvoiceEntity), values: this.RecurringInvoiceId));
			}
			set {
				// Re-assigning the current invoice, or null when none resolves, returns without
				// any event.
				if ((this.RecurringInvoice == value)) {
					return;
				}
				if ((value != null)) {
					// Only the key is stored, so the invoice must share this context for the link
					// to resolve again; otherwise the set throws before any change.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext)))) {
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// The key setter raises its own notifications; the Changed below repeats the
					// navigation event.
					this.RecurringInvoiceId = ((System.Guid)(value.Key));
				}
				else {
					this.RecurringInvoiceId = default(System.Guid);
				}
				this.RaisePropertyChanged("RecurringInvoice");
			}
		}

		/// <summary>
		/// Raise CollectionChanged notifications for OneWayToParent and ZeroOrOneToParent associations.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
			// Tells the owning invoice to refresh its RecurringInvoiceTaxTotals collection; this
			// total has no other parent.
			RaiseParentCollectionChanged(context, _RecurringInvoiceId, typeof(RecurringInvoiceEntity), "RecurringInvoiceTaxTotals");
		}
	}
}
