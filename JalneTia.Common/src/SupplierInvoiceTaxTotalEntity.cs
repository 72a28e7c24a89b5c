/*
 * Holds one tax total line of a supplier invoice: a description, rate, amount and total, keyed by
 * Id and linked to its invoice through SupplierInvoiceId. Each setter compares the old and new
 * values and raises changing and changed notifications only when the value really changes. The
 * SupplierInvoiceId setter also notifies the SupplierInvoiceTaxTotals collection on both the old
 * and the new invoice. SupplierInvoice resolves that key through the shared DomainContext, and
 * TotalCaption reads the resolved invoice's tax calculation method to format its text. The change
 * set class pairs a current copy and an original copy for IEntityChangeSet.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
    public  class SupplierInvoiceTaxTotalEntity : Entity {
        [DataMember]
        [JsonProperty]
        public Guid SupplierInvoiceId {
            get { 
                return this._SupplierInvoiceId; }
			set { 
                if (this._SupplierInvoiceId != value) {
                    // Both invoices are looked up before the field is overwritten, because after
                    // the assignment the old key is gone and the previous parent could no longer
                    // be found to notify.
                    Entity oldSupplierInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), _SupplierInvoiceId);
                    Entity newSupplierInvoice = this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SupplierInvoiceEntity), value);

                    // Changing events fire before the field is written and changed events fire
                    // after it, for this entity and for both parents, so listeners always receive
                    // matching before and after pairs.
                    RaisePropertyChanging("SupplierInvoiceId");
                    RaisePropertyChanging("SupplierInvoice");

                    if (oldSupplierInvoice != null) {
                        oldSupplierInvoice.RaisePropertyChanging("SupplierInvoiceTaxTotals");
                    }

                    if (newSupplierInvoice != null) {
                        newSupplierInvoice.RaisePropertyChanging("SupplierInvoiceTaxTotals");
                    }
                    this._SupplierInvoiceId = value; 
                    RaisePropertyChanged("SupplierInvoiceId");
                    RaisePropertyChanged("SupplierInvoice");

                    if (oldSupplierInvoice != null) {
                        oldSupplierInvoice.RaisePropertyChanged("SupplierInvoiceTaxTotals");
                    }

                    if (newSupplierInvoice != null) {
                        newSupplierInvoice.RaisePropertyChanged("SupplierInvoiceTaxTotals");
                    }
                }
            }
        }

		private Guid _SupplierInvoiceId;

		[DataMember]
        [JsonProperty]
        public Guid Id {
            get { 
                return this._Id; }
			set { 
                if (this._Id != value) {
                    // The key is frozen once the entity is attached to a DomainContext, so only a
                    // detached entity can be given a new Id.
                    if (this.DomainContext != null) {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    this._Id = value; 
                    RaisePropertyChanged("Id");
                }
            }
        }

		private Guid _Id;

		[DataMember]
        [JsonProperty]
        public string Description {
            get { 
                return this._Description; }
			set { 
                if (this._Description != value) {
                    RaisePropertyChanging("Description");
                    this._Description = value; 
                    RaisePropertyChanged("Description");
                }
            }
        }

		private string _Description;

		[DataMember]
        [JsonProperty]
        public decimal Rate {
            get { 
                return this._Rate; }
			set { 
                if (this._Rate != value) {
                    RaisePropertyChanging("Rate");
                    this._Rate = value; 
                    RaisePropertyChanged("Rate");
                    // IsZeroRate is computed from Rate and has no setter of its own, so it has to
                    // be refreshed here whenever Rate changes.
                    this.OnRateChanged();
                }
            }
        }

		private decimal _Rate;

		[DataMember]
        [JsonProperty]
        public decimal Amount {
            get { 
                return this._Amount; }
			set { 
                if (this._Amount != value) {
                    RaisePropertyChanging("Amount");
                    this._Amount = value; 
                    RaisePropertyChanged("Amount");
                }
            }
        }

		private decimal _Amount;

		[DataMember]
        [JsonProperty]
        public decimal Total {
            get { 
                return this._Total; }
			set { 
                if (this._Total != value) {
                    RaisePropertyChanging("Total");
                    this._Total = value; 
                    RaisePropertyChanged("Total");
                }
            }
        }

		private decimal _Total;



        public SupplierInvoiceEntity SupplierInvoice {
            get {
                // A detached entity or an empty Guid key returns null without doing any lookup.
                if((this.DomainContext == null) || (this.SupplierInvoiceId == default(global::System.Guid))) {
                    return null;
                }

                return this.DomainContext.FindEntityByEntityKey<SupplierInvoiceEntity>(new EntityKey(typeof(SupplierInvoiceEntity), this.SupplierInvoiceId));
            }
            set {
                if(this.SupplierInvoice != value) {
                    if(value != null) {
                        // The assigned invoice must belong to this same DomainContext, because the
                        // getter resolves the link only through this entity's own context.
                        if(value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext) {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Assignment works by writing the foreign key, whose setter already raises
                        // SupplierInvoice and the collection events. Assigning null stores
                        // Guid.Empty, which the getter then reads back as null.
                        this.SupplierInvoiceId = (Guid)value.Key;
                    } else {
                        this.SupplierInvoiceId = default(global::System.Guid);
                    }
                    this.RaisePropertyChanged("SupplierInvoice");
                }
            }
        }
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
            // Raises the change on the parent invoice's SupplierInvoiceTaxTotals collection, using
            // the raw backing field as the parent key.
            base.RaiseParentCollectionChanged(context, _SupplierInvoiceId, typeof(SupplierInvoiceEntity), "SupplierInvoiceTaxTotals");
        }

        public override object Key {
            get {
                return this.Id;
            }
        }

        private void OnRateChanged() {
            base.RaisePropertyChanged("IsZeroRate");
        }

        /// <summary>
        /// Evaluates to true, when Rate = 0 (zero rate),
        /// false otherwise.
        /// </summary>
        public bool IsZeroRate {
            get {
                // Decimal equality ignores scale, so a rate stored as 0.00M also counts as zero
                // here.
                return this.Rate == 0.0M;
            }
        }

        public string TotalCaption {
            get {
                // The caption falls back to the plain Description when no invoice resolves, or
                // when the invoice's method is neither exclusive nor inclusive. For example, a
                // Description of "VAT" on an exclusive invoice becomes the format argument of
                // ExclusiveTaxTotalCaption.
                var result = Description;

                if (SupplierInvoice != null) {
                    if (SupplierInvoice.TaxCalculationMethodId == TaxCalculationMethod.TaxIdExclusive) {
                        result = string.Format(AppStrings.ExclusiveTaxTotalCaption, Description);
                    }
                    else if (SupplierInvoice.TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive) {
                        result = string.Format(AppStrings.InclusiveTaxTotalCaption, Description);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// A plain auto-property: it raises no notifications and carries neither DataMember nor
        /// JsonProperty.
        /// </summary>
        public bool IsDomesticReverseChargeTaxTotal { get; set; }

        /// <summary>
        /// TotalCaption is computed and has no setter, so this method is how its change event gets
        /// raised, for instance after the invoice's tax calculation method changes.
        /// </summary>
        public void UpdateTotalCaption() {
            base.RaisePropertyChanged(nameof(TotalCaption));
        }
    }

    /// <summary>
    /// The explicit interface setters cast their argument, so passing an Entity of a different type
    /// throws InvalidCastException.
    /// </summary>
    public class SupplierInvoiceTaxTotalEntityChangeSet : IEntityChangeSet {
        public SupplierInvoiceTaxTotalEntity CurrentEntity { get; set; }
        public SupplierInvoiceTaxTotalEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity {
          get { return this.CurrentEntity; }
          set { this.CurrentEntity = (SupplierInvoiceTaxTotalEntity)value; }

        }

        Entity IEntityChangeSet.OriginalEntity {
          get { return this.OriginalEntity; }
          set { this.OriginalEntity = (SupplierInvoiceTaxTotalEntity)value; }
        }
    }
}
