/*
 * Holds a subscription price for one sign-up country as a change-tracked entity keyed by an int
 * Id. It carries a regular price, a NoAccessPrice, a currency code and symbol, and a sort order.
 * Each setter skips an unchanged value; otherwise it brackets the store with changing and changed
 * notices. The country link is the int SignUpCountryId, where 0 means none; changing it notifies
 * the old and new countries' SubscriptionPrices collections, and the SignUpCountry property
 * resolves or sets that link through the shared DomainContext.
 */
using System;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    public class SubscriptionPriceEntity : Entity
    {
        /// <summary>
        /// Unlike the Guid-keyed invoice line and payment entities, this key is an int.
        /// </summary>
        private int _Id;
        private int _SignUpCountryId;
        private decimal _Price;
        private decimal _NoAccessPrice;
        private string _CurrencyCode;
        private string _CurrencySymbol;
        private int _SortOrder;

        #region SubscriptionPriceEntity members
        
        /// <summary>
        /// The Key value of this entity
        /// </summary>
        public override object Key
        {
            // Boxes the int Id, so a reader of Key must unbox it as int, as the SignUpCountry
            // setter does with the country's Key.
            get { return this.Id; }
        }

        [JsonProperty]
        [DataMember]
        public int Id {
            get {
                return this._Id;
            }
            set {
                if ((this._Id == value)) {
                    return;
                }
                // An attached price cannot change its Id, so assign it before attaching to a
                // DomainContext; otherwise this throws with Entity.KeyPropertyChangeError.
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
        public int SignUpCountryId {
            get {
                return this._SignUpCountryId;
            }
            set {
                if ((this._SignUpCountryId == value)) {
                    return;
                }
                // The old country is looked up with the old key before the store. For example,
                // moving from country 3 to country 7 tells both 3 and 7 that SubscriptionPrices is
                // changing and then changed, provided the context finds them.
                Entity entityToRaisePropertyChanging = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), _SignUpCountryId));
                Entity entityToRaisePropertyChanged = (this.DomainContext == null ? null : this.DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), value));
                this.RaisePropertyChanging("SignUpCountryId");
                this.RaisePropertyChanging("SignUpCountry");
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanging("SubscriptionPrices");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanging("SubscriptionPrices");
                }
                this._SignUpCountryId = value;
                this.RaisePropertyChanged("SignUpCountryId");
                this.RaisePropertyChanged("SignUpCountry");
                if ((entityToRaisePropertyChanging != null)) {
                    entityToRaisePropertyChanging.RaisePropertyChanged("SubscriptionPrices");
                }
                if ((entityToRaisePropertyChanged != null)) {
                    entityToRaisePropertyChanged.RaisePropertyChanged("SubscriptionPrices");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Price {
            get {
                return this._Price;
            }
            set {
                // Decimal equality ignores scale, so with 9.9 stored, assigning 9.90 is skipped
                // and raises no notice.
                if ((this._Price == value)) {
                    return;
                }
                this.RaisePropertyChanging("Price");
                this._Price = value;
                this.RaisePropertyChanged("Price");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal NoAccessPrice {
            get {
                return this._NoAccessPrice;
            }
            set {
                // Stored independently of Price; no relation between the two is checked here.
                if ((this._NoAccessPrice == value)) {
                    return;
                }
                this.RaisePropertyChanging("NoAccessPrice");
                this._NoAccessPrice = value;
                this.RaisePropertyChanged("NoAccessPrice");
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
        public string CurrencySymbol {
            get {
                return this._CurrencySymbol;
            }
            set {
                if ((this._CurrencySymbol == value)) {
                    return;
                }
                this.RaisePropertyChanging("CurrencySymbol");
                this._CurrencySymbol = value;
                this.RaisePropertyChanged("CurrencySymbol");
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

        /// <summary>
        /// The OnRaiseParentCollectionChangeNotifications method is called when the reference property on the parent entity object used to refer to this entity object changes.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
            // Passes the current SignUpCountryId, so the notices address the country this price
            // points at when the method is called.
            base.RaiseParentCollectionChanged(context, this._SignUpCountryId, typeof(SignUpCountryEntity), "SubscriptionPrices");
        }

        public SignUpCountryEntity SignUpCountry {
            get {
                // A key of 0 counts as no country and returns null without a lookup, as does a
                // detached entity.
                return this.DomainContext == null || SignUpCountryId == 0
                           ? null
                           : this.DomainContext.FindEntityByEntityKey<SignUpCountryEntity>(
                            new EntityKey(typeof (SignUpCountryEntity), SignUpCountryId));
            }
                
            set
            {
                // Compares with the currently resolved country, so assigning the same one again
                // does nothing.
                if (this.SignUpCountry == value) {
                    return;
                }
                if ((value != null)) {
                    // The country and this price must share the same non-null DomainContext;
                    // otherwise this throws with Entity.NavigationPropertyDomainContextError.
                    if (((value.DomainContext == null) 
                                || ((this.DomainContext == null) 
                                || (value.DomainContext != this.DomainContext)))) {
                        throw new global::System.Exception(Entity.NavigationPropertyDomainContextError);
                    }
                    // The cast unboxes the country's Key and throws InvalidCastException unless it
                    // is a boxed int; the key setter then raises the collection notices.
                    this.SignUpCountryId = ((int)(value.Key));
                } else {
                    // Null clears the link to 0, the value the getter reads as no country.
                    this.SignUpCountryId = 0;
                }
                this.RaisePropertyChanged("SignUpCountry");
            }
        }

        #endregion SubscriptionPriceEntity members
    }
}
