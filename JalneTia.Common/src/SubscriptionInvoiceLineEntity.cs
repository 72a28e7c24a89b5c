/*
 * Holds one line of a subscription invoice as a change-tracked entity: a Guid Id key, a Guid link
 * to its parent SubscriptionInvoiceEntity, and price, quantity, tax, accounting and ordering
 * values. Each setter returns early on an unchanged value; otherwise it raises a changing notice,
 * stores the field and raises a changed notice through Entity. The parent link is stored only as
 * SubscriptionInvoiceId. The SubscriptionInvoice property resolves that key through the attached
 * DomainContext on each read, and writing the property goes through the SubscriptionInvoiceId
 * setter, which also notifies the old and new invoices' SubscriptionInvoiceLines collections.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    public class SubscriptionInvoiceLineEntity : Entity
    {
        /// <summary>
        /// Foreign key to the parent invoice; default(Guid) means no parent, and the
        /// SubscriptionInvoice getter then returns null without a lookup.
        /// </summary>
        private Guid _SubscriptionInvoiceId;
        private Guid _Id;
        private string _Description;
        private decimal _UnitPrice;
        private decimal _Quantity;
        private decimal _TaxRatePercentage;
        private string _TaxRateDescription;
        private decimal _Tax;
        private decimal _Amount;
        private int _SortOrder;
        private string _AccountingCode;

        #region SubscriptionInvoiceLineEntity members
        
        /// <summary>
        /// The Key value of this entity
        /// </summary>
        public override object Key
        {
            // Boxes the Guid Id as object, so a reader of Key must unbox it as Guid, as the
            // SubscriptionInvoice setter does with its parent's Key.
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public global::System.Guid SubscriptionInvoiceId {
            get {
                return this._SubscriptionInvoiceId;
            }
            set {
                if ((this._SubscriptionInvoiceId == value)) {
                    return;
                }
                // Both invoices are looked up before the field is overwritten, because after the
                // assignment the old key is gone and the previous invoice could not be told that
                // its SubscriptionInvoiceLines changed. With no DomainContext, only this entity
                // raises notices.
                Entity entityToRaisePropertyChanging = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), _SubscriptionInvoiceId));
                Entity entityToRaisePropertyChanged = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), value));
                // Changing notices for the key and for the SubscriptionInvoice navigation property
                // go out before the store, since the navigation value derives from the key.
                this.RaisePropertyChanging("SubscriptionInvoiceId");
                this.RaisePropertyChanging("SubscriptionInvoice");
                // The old and new invoices each get a changing notice here and a changed notice
                // after the store; an invoice the lookup did not find gets neither.
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanging("SubscriptionInvoiceLines");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanging("SubscriptionInvoiceLines");
                }
                this._SubscriptionInvoiceId = value;
                this.RaisePropertyChanged("SubscriptionInvoiceId");
                this.RaisePropertyChanged("SubscriptionInvoice");
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanged("SubscriptionInvoiceLines");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanged("SubscriptionInvoiceLines");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id == value)) {
                    return;
                }
                // Once the entity is attached to a DomainContext its key is fixed, so Id must be
                // assigned before attaching; otherwise this throws with
                // Entity.KeyPropertyChangeError.
                if ((this.DomainContext != null)) {
                    throw new global::System.Exception(Entity.KeyPropertyChangeError);
                }
                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// The Description property value.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public string Description {
            get {
                return this._Description;
            }
            set {
                // String == compares by value, ordinally; null and an empty string differ, so
                // replacing null with an empty string raises notices.
                if ((this._Description == value)) {
                    return;
                }
                this.RaisePropertyChanging("Description");
                this._Description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal UnitPrice {
            get {
                return this._UnitPrice;
            }
            set {
                // Decimal equality ignores scale. With 1.0 stored, setting 1.00 counts as equal
                // and returns here, so the stored value keeps its old scale and no notice is
                // raised.
                if ((this._UnitPrice == value)) {
                    return;
                }
                this.RaisePropertyChanging("UnitPrice");
                this._UnitPrice = value;
                this.RaisePropertyChanged("UnitPrice");
            }
        }

        [JsonProperty]
        [DataMember]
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

        [JsonProperty]
        [DataMember]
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

        [JsonProperty]
        [DataMember]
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

        [JsonProperty]
        [DataMember]
        public decimal Tax {
            get {
                return this._Tax;
            }
            set {
                // Tax and Amount are stored as given; nothing in this class derives them from
                // UnitPrice, Quantity or TaxRatePercentage, so changing those leaves these
                // untouched.
                if ((this._Tax == value)) {
                    return;
                }
                this.RaisePropertyChanging("Tax");
                this._Tax = value;
                this.RaisePropertyChanged("Tax");
            }
        }

        [JsonProperty]
        [DataMember]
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

        [JsonProperty]
        [DataMember]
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

        [JsonProperty]
        [DataMember]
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
        /// The OnRaiseParentCollectionChangeNotifications method is called when the reference property on the parent entity object used to refer to this entity object changes.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
            // Passes the current key, so the notices target whichever invoice this line points at
            // when the method is called.
            base.RaiseParentCollectionChanged(context, this._SubscriptionInvoiceId, typeof(SubscriptionInvoiceEntity), "SubscriptionInvoiceLines");
        }

        public SubscriptionInvoiceEntity SubscriptionInvoice {
            get {
                // Resolves the parent on every read rather than caching it. It returns null when
                // the entity is detached or the key is default(Guid); otherwise it returns
                // whatever the context lookup yields.
                return this.DomainContext == null || SubscriptionInvoiceId == default(Guid)
                           ? null
                           : this.DomainContext.FindEntityByEntityKey<SubscriptionInvoiceEntity>(
                            new EntityKey(typeof (SubscriptionInvoiceEntity), SubscriptionInvoiceId));
            }
                
            set
            {
                // Compares against the currently resolved parent, so assigning the same invoice
                // again, or null while no parent resolves, returns without notices.
                if (this.SubscriptionInvoice == value) {
                    return;
                }
                if ((value != null)) {
                    // The new invoice must be attached to the same DomainContext as this line; a
                    // detached line, a detached invoice or an invoice from another context makes
                    // this throw.
                    if (((value.DomainContext == null) 
                                || ((this.DomainContext == null) 
                                || (value.DomainContext != this.DomainContext)))) {
                        throw new global::System.Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Goes through the key setter so the collection notices fire; the unboxing
                    // cast requires the invoice's Key to be a boxed Guid and throws
                    // InvalidCastException otherwise.
                    this.SubscriptionInvoiceId = ((Guid)(value.Key));
                } else {
                    this.SubscriptionInvoiceId = default(Guid);
                }
                this.RaisePropertyChanged("SubscriptionInvoice");
            }
        }

        #endregion SubscriptionInvoiceLineEntity members
    }
}
