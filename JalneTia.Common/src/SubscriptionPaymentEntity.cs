/*
 * Records one payment attempt against a subscription invoice as a change-tracked entity: amount,
 * currency, creation time, whether the transaction succeeded, and any error text. Each setter
 * skips an unchanged value; otherwise it brackets the store with changing and changed notices.
 * SubscriptionInvoiceId is the stored link, and writing it notifies the old and new invoices'
 * SubscriptionPayments collections. The SubscriptionInvoice property reads and writes that link
 * through the attached DomainContext.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    public class SubscriptionPaymentEntity : Entity
    {
        /// <summary>
        /// default(Guid) means no invoice; the SubscriptionInvoice getter then returns null without
        /// a lookup.
        /// </summary>
        private Guid _SubscriptionInvoiceId;
        private Guid _Id;
        private decimal _Amount;
        private string _CurrencyCode;
        private DateTime _CreatedOn;
        private bool _TransactionSucceeded;
        private string _TransactionError;

        #region SubscriptionPaymentEntity members
        
        /// <summary>
        /// The Key value of this entity
        /// </summary>
        public override object Key
        {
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
                // Both the previous and the new invoice are looked up before the field changes,
                // since the old key is lost after the assignment. Each invoice that is found gets
                // a changing and then a changed notice for SubscriptionPayments around the store.
                Entity entityToRaisePropertyChanging = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), _SubscriptionInvoiceId));
                Entity entityToRaisePropertyChanged = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SubscriptionInvoiceEntity), value));
                this.RaisePropertyChanging("SubscriptionInvoiceId");
                this.RaisePropertyChanging("SubscriptionInvoice");
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanging("SubscriptionPayments");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanging("SubscriptionPayments");
                }
                this._SubscriptionInvoiceId = value;
                this.RaisePropertyChanged("SubscriptionInvoiceId");
                this.RaisePropertyChanged("SubscriptionInvoice");
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanged("SubscriptionPayments");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanged("SubscriptionPayments");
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
                // The key is frozen once a DomainContext is attached; setting a different Id then
                // throws with Entity.KeyPropertyChangeError.
                if ((this.DomainContext != null)) {
                    throw new global::System.Exception(Entity.KeyPropertyChangeError);
                }
                this.RaisePropertyChanging("Id");
                this._Id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Amount {
            get {
                return this._Amount;
            }
            set {
                // Decimal equality ignores trailing zeros, so with 10.5 stored, assigning 10.50
                // returns here and raises nothing.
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
        public string CurrencyCode {
            get {
                return this._CurrencyCode;
            }
            set {
                if ((this._CurrencyCode == value)) {
                    return;
                }
                this.RaisePropertyChanging("CurrencyCode");
                this._CurrencyCode = value;
                this.RaisePropertyChanged("CurrencyCode");
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn {
            get {
                return this._CreatedOn;
            }
            set {
                // DateTime equality compares ticks only and ignores Kind, so a UTC value with the
                // same ticks as the stored local value returns here, and the stored Kind stays.
                if ((this._CreatedOn == value)) {
                    return;
                }
                this.RaisePropertyChanging("CreatedOn");
                this._CreatedOn = value;
                this.RaisePropertyChanged("CreatedOn");
            }
        }

        [JsonProperty]
        [DataMember]
        public bool TransactionSucceeded {
            get {
                return this._TransactionSucceeded;
            }
            set {
                // Nothing in this class ties this flag to TransactionError; each is set on its
                // own.
                if ((this._TransactionSucceeded == value)) {
                    return;
                }
                this.RaisePropertyChanging("TransactionSucceeded");
                this._TransactionSucceeded = value;
                this.RaisePropertyChanged("TransactionSucceeded");
            }
        }

        [JsonProperty]
        [DataMember]
        public string TransactionError {
            get {
                return this._TransactionError;
            }
            set {
                if ((this._TransactionError == value)) {
                    return;
                }
                this.RaisePropertyChanging("TransactionError");
                this._TransactionError = value;
                this.RaisePropertyChanged("TransactionError");
            }
        }

        /// <summary>
        /// The OnRaiseParentCollectionChangeNotifications method is called when the reference property on the parent entity object used to refer to this entity object changes.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
            // Uses the current key, so the notices reach the invoice this payment points at when
            // the method is called.
            base.RaiseParentCollectionChanged(context, this._SubscriptionInvoiceId, typeof(SubscriptionInvoiceEntity), "SubscriptionPayments");
        }

        public SubscriptionInvoiceEntity SubscriptionInvoice {
            get {
                // Returns null when the entity is detached or the key is default(Guid); otherwise
                // it returns the context lookup result, resolved again on every read.
                return this.DomainContext == null || SubscriptionInvoiceId == default(Guid)
                           ? null
                           : this.DomainContext.FindEntityByEntityKey<SubscriptionInvoiceEntity>(
                            new EntityKey(typeof (SubscriptionInvoiceEntity), SubscriptionInvoiceId));
            }
                
            set
            {
                // Compared with the currently resolved invoice, so reassigning the same one does
                // nothing.
                if (this.SubscriptionInvoice == value) {
                    return;
                }
                if ((value != null)) {
                    // Both entities must share one non-null DomainContext. A detached payment
                    // therefore cannot take an invoice object here, though it can still take a key
                    // through SubscriptionInvoiceId.
                    if (((value.DomainContext == null) 
                                || ((this.DomainContext == null) 
                                || (value.DomainContext != this.DomainContext)))) {
                        throw new global::System.Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // Unboxes the invoice's Key to Guid, which throws InvalidCastException unless
                    // it is a boxed Guid, then hands it to the key setter, which raises the
                    // collection notices.
                    this.SubscriptionInvoiceId = ((Guid)(value.Key));
                } else {
                    // Clearing the invoice resets the key to default(Guid), which the getter reads
                    // as no invoice.
                    this.SubscriptionInvoiceId = default(Guid);
                }
                this.RaisePropertyChanged("SubscriptionInvoice");
            }
        }

        #endregion SubscriptionPaymentEntity members
    }
}
