/*
 * Holds one partner record as a change-tracked entity. Each settable property compares the
 * incoming value, raises a changing notification, stores the field and raises a changed
 * notification, and does nothing at all when the value is equal. The two foreign keys,
 * SignUpCountryId and PromoCodeId, also notify the Partners collection on both the old and the new
 * parent entity. The SignUpCountry and PromoCode navigation properties read and write those keys
 * through the shared DomainContext. Companies, Logins, SubscriptionInvoices and PromoCodes rebuild
 * their lists on every read by scanning the context for rows whose PartnerId equals this Id, and
 * PartnerEntityChangeSet pairs a current and an original PartnerEntity for the IEntityChangeSet
 * contract.
 */
using PhoneNumbers;
using Newtonsoft.Json;
using System.Collections.Generic;
using Mellatra.Core;
using System;
using System.Runtime.Serialization;
using SkiaSharp;

namespace JalneTia
{
    /// <summary>
    /// Stores information relating to the company running Mellatra - the 'signed up for' Mellatra account.
    /// </summary>
    public partial class PartnerEntity : Entity
    {

        #region Primitive Properties

        /// <summary>
        /// Returns Id boxed as an object. The context lookups and the child-collection getters
        /// further down cast it back to Guid or Guid?, so the key type must stay Guid for those
        /// casts to succeed.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }


        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Guid Id
        {
            get { return this._Id; }
            set
            {
                // Assigning the value already held is a no-op, so no notifications fire and the
                // DomainContext check below is skipped.
                if ((this._Id != value))
                {
                    // The key may change only while the entity is detached. Once a DomainContext
                    // is set, any different value throws with the shared KeyPropertyChangeError
                    // message before any notification is raised, so the entity is left untouched.
                    if ((this.DomainContext != null))
                    {
                        throw new global::System.Exception(global::JalneTia.Entity.KeyPropertyChangeError);
                    }
                    // Changing is raised before the field is written and Changed after it. Every
                    // setter in this class uses the same bracket, so listeners can read the old
                    // value on Changing and the new one on Changed.
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        private global::System.Guid _Id;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName
        {
            get { return this._CompanyName; }
            set
            {
                // Strings compare by value with !=, so reassigning an equal string held in a
                // different instance raises nothing. Null to empty string does count as a change.
                if ((this._CompanyName != value))
                {
                    this.RaisePropertyChanging("CompanyName");
                    this._CompanyName = value;
                    this.RaisePropertyChanged("CompanyName");
                }
            }
        }
        private string _CompanyName;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SignUpCountryId
        {
            get { return this._SignUpCountryId; }
            set
            {
                if ((this._SignUpCountryId != value))
                {
                    // Both parent countries are looked up before the field is overwritten. The old
                    // one can only be found with the key still held in _SignUpCountryId, which no
                    // longer identifies it after the assignment. When the partner is detached,
                    // both lookups are skipped and stay null, and only this entity's own
                    // notifications fire.
                    Entity _SignUpCountryIdEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), _SignUpCountryId) : null;
                    Entity valueEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), value) : null;
                    // Notifications go first to this entity, for both the key and the
                    // SignUpCountry navigation property, then to each parent's Partners
                    // collection. For example, moving from country 3 to country 5 changes the
                    // partner lists of both country 3 and country 5.
                    this.RaisePropertyChanging("SignUpCountryId");
                    this.RaisePropertyChanging("SignUpCountry");
                    if (_SignUpCountryIdEntity != null) 
                    { 
                        _SignUpCountryIdEntity.RaisePropertyChanging("Partners");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanging("Partners");
                    }
                    // The changed notifications mirror the changing ones in the same order, and
                    // they are raised only after the new key is stored, so handlers see the
                    // updated value.
                    this._SignUpCountryId = value;
                    this.RaisePropertyChanged("SignUpCountryId");
                    this.RaisePropertyChanged("SignUpCountry");
                    if (_SignUpCountryIdEntity != null) 
                    { 
                        _SignUpCountryIdEntity.RaisePropertyChanged("Partners");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanged("Partners");
                    }
                }
            }
        }
        private int _SignUpCountryId;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.Guid> PromoCodeId
        {
            get { return this._PromoCodeId; }
            set
            {
                // Nullable comparison counts null to a Guid, a Guid to null and one Guid to a
                // different Guid as changes. Null to null, or a Guid to the same Guid, does
                // nothing.
                if ((this._PromoCodeId != value))
                {
                    // When the old or the new key is null, that null is passed to the lookup
                    // unchanged. Only a non-null lookup result receives the Partners
                    // notifications.
                    Entity _PromoCodeIdEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(PromoCodeEntity), _PromoCodeId) : null;
                    Entity valueEntity = (DomainContext != null) ? DomainContext.FindEntityByKey(typeof(PromoCodeEntity), value) : null;
                    this.RaisePropertyChanging("PromoCodeId");
                    this.RaisePropertyChanging("PromoCode");
                    if (_PromoCodeIdEntity != null) 
                    { 
                        _PromoCodeIdEntity.RaisePropertyChanging("Partners");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanging("Partners");
                    }
                    this._PromoCodeId = value;
                    this.RaisePropertyChanged("PromoCodeId");
                    this.RaisePropertyChanged("PromoCode");
                    if (_PromoCodeIdEntity != null) 
                    { 
                        _PromoCodeIdEntity.RaisePropertyChanged("Partners");
                    }
                    if (valueEntity != null) 
                    { 
                        valueEntity.RaisePropertyChanged("Partners");
                    }
                }
            }
        }
        private global::System.Nullable<global::System.Guid> _PromoCodeId;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactFullName
        {
            get { return this._ContactFullName; }
            set
            {
                if ((this._ContactFullName != value))
                {
                    this.RaisePropertyChanging("ContactFullName");
                    this._ContactFullName = value;
                    this.RaisePropertyChanged("ContactFullName");
                }
            }
        }
        private string _ContactFullName;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContactEmail
        {
            get { return this._ContactEmail; }
            set
            {
                if ((this._ContactEmail != value))
                {
                    this.RaisePropertyChanging("ContactEmail");
                    this._ContactEmail = value;
                    this.RaisePropertyChanged("ContactEmail");
                }
            }
        }
        private string _ContactEmail;
   
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SubscriptionPrice
        {
            get { return this._SubscriptionPrice; }
            set
            {
                // Decimal equality ignores trailing zeros. Replacing 10.0M with 10.00M counts as
                // unchanged, so the stored value keeps its original scale.
                if ((this._SubscriptionPrice != value))
                {
                    this.RaisePropertyChanging("SubscriptionPrice");
                    this._SubscriptionPrice = value;
                    this.RaisePropertyChanged("SubscriptionPrice");
                }
            }
        }
        private decimal _SubscriptionPrice;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal SubscriptionNoAccessPrice
        {
            get { return this._SubscriptionNoAccessPrice; }
            set
            {
                // Stored and compared independently of SubscriptionPrice; neither setter reads or
                // adjusts the other.
                if ((this._SubscriptionNoAccessPrice != value))
                {
                    this.RaisePropertyChanging("SubscriptionNoAccessPrice");
                    this._SubscriptionNoAccessPrice = value;
                    this.RaisePropertyChanged("SubscriptionNoAccessPrice");
                }
            }
        }
        private decimal _SubscriptionNoAccessPrice;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubscriptionCurrencyCode
        {
            get { return this._SubscriptionCurrencyCode; }
            set
            {
                if ((this._SubscriptionCurrencyCode != value))
                {
                    this.RaisePropertyChanging("SubscriptionCurrencyCode");
                    this._SubscriptionCurrencyCode = value;
                    this.RaisePropertyChanged("SubscriptionCurrencyCode");
                }
            }
        }
        private string _SubscriptionCurrencyCode;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubscriptionCurrencySymbol
        {
            get { return this._SubscriptionCurrencySymbol; }
            set
            {
                if ((this._SubscriptionCurrencySymbol != value))
                {
                    this.RaisePropertyChanging("SubscriptionCurrencySymbol");
                    this._SubscriptionCurrencySymbol = value;
                    this.RaisePropertyChanged("SubscriptionCurrencySymbol");
                }
            }
        }
        private string _SubscriptionCurrencySymbol;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BillingName
        {
            get { return this._BillingName; }
            set
            {
                if ((this._BillingName != value))
                {
                    this.RaisePropertyChanging("BillingName");
                    this._BillingName = value;
                    this.RaisePropertyChanged("BillingName");
                }
            }
        }
        private string _BillingName;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BillingAddress
        {
            get { return this._BillingAddress; }
            set
            {
                if ((this._BillingAddress != value))
                {
                    this.RaisePropertyChanging("BillingAddress");
                    this._BillingAddress = value;
                    this.RaisePropertyChanged("BillingAddress");
                }
            }
        }
        private string _BillingAddress;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BillingEmail
        {
            get { return this._BillingEmail; }
            set
            {
                if ((this._BillingEmail != value))
                {
                    this.RaisePropertyChanging("BillingEmail");
                    this._BillingEmail = value;
                    this.RaisePropertyChanged("BillingEmail");
                }
            }
        }
        private string _BillingEmail;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BillingId
        {
            get { return this._BillingId; }
            set
            {
                if ((this._BillingId != value))
                {
                    this.RaisePropertyChanging("BillingId");
                    this._BillingId = value;
                    this.RaisePropertyChanged("BillingId");
                }
            }
        }
        private string _BillingId;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PaymentMethod
        {
            get { return this._PaymentMethod; }
            set
            {
                // Stored as a raw int with no range check, so this setter accepts any value.
                if ((this._PaymentMethod != value))
                {
                    this.RaisePropertyChanging("PaymentMethod");
                    this._PaymentMethod = value;
                    this.RaisePropertyChanged("PaymentMethod");
                }
            }
        }
        private int _PaymentMethod;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingName
        {
            get { return this._ListingName; }
            set
            {
                if ((this._ListingName != value))
                {
                    this.RaisePropertyChanging("ListingName");
                    this._ListingName = value;
                    this.RaisePropertyChanged("ListingName");
                }
            }
        }
        private string _ListingName;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingLocation
        {
            get { return this._ListingLocation; }
            set
            {
                if ((this._ListingLocation != value))
                {
                    this.RaisePropertyChanging("ListingLocation");
                    this._ListingLocation = value;
                    this.RaisePropertyChanged("ListingLocation");
                }
            }
        }
        private string _ListingLocation;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingPhone
        {
            get { return this._ListingPhone; }
            set
            {
                if ((this._ListingPhone != value))
                {
                    this.RaisePropertyChanging("ListingPhone");
                    this._ListingPhone = value;
                    this.RaisePropertyChanged("ListingPhone");
                }
            }
        }
        private string _ListingPhone;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingEmail
        {
            get { return this._ListingEmail; }
            set
            {
                if ((this._ListingEmail != value))
                {
                    this.RaisePropertyChanging("ListingEmail");
                    this._ListingEmail = value;
                    this.RaisePropertyChanged("ListingEmail");
                }
            }
        }
        private string _ListingEmail;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingWebsite
        {
            get { return this._ListingWebsite; }
            set
            {
                if ((this._ListingWebsite != value))
                {
                    this.RaisePropertyChanging("ListingWebsite");
                    this._ListingWebsite = value;
                    this.RaisePropertyChanged("ListingWebsite");
                }
            }
        }
        private string _ListingWebsite;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingDescription
        {
            get { return this._ListingDescription; }
            set
            {
                if ((this._ListingDescription != value))
                {
                    this.RaisePropertyChanging("ListingDescription");
                    this._ListingDescription = value;
                    this.RaisePropertyChanged("ListingDescription");
                }
            }
        }
        private string _ListingDescription;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ListingLogo
        {
            get { return this._ListingLogo; }
            set
            {
                if ((this._ListingLogo != value))
                {
                    this.RaisePropertyChanging("ListingLogo");
                    this._ListingLogo = value;
                    this.RaisePropertyChanged("ListingLogo");
                }
            }
        }
        private string _ListingLogo;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsListingActive
        {
            get { return this._IsListingActive; }
            set
            {
                // Only a real flip between true and false raises notifications.
                if ((this._IsListingActive != value))
                {
                    this.RaisePropertyChanging("IsListingActive");
                    this._IsListingActive = value;
                    this.RaisePropertyChanged("IsListingActive");
                }
            }
        }
        private bool _IsListingActive;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime MembershipExpiresOn
        {
            get { return this._MembershipExpiresOn; }
            set
            {
                // DateTime equality compares ticks only. A value that differs only in Kind, such
                // as local versus UTC with the same ticks, is treated as unchanged, and the stored
                // Kind is kept.
                if ((this._MembershipExpiresOn != value))
                {
                    this.RaisePropertyChanging("MembershipExpiresOn");
                    this._MembershipExpiresOn = value;
                    this.RaisePropertyChanged("MembershipExpiresOn");
                }
            }
        }
        private global::System.DateTime _MembershipExpiresOn;

        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime CreatedOn
        {
            get { return this._CreatedOn; }
            set
            {
                // Uses the same tick-only comparison as MembershipExpiresOn. The setter accepts
                // any date, including one later than MembershipExpiresOn.
                if ((this._CreatedOn != value))
                {
                    this.RaisePropertyChanging("CreatedOn");
                    this._CreatedOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }
        private global::System.DateTime _CreatedOn;


        #endregion

        /// <summary>
        /// Gets or sets the SignUpCountry entity related to this Partner entity.
        /// </summary>
        public SignUpCountryEntity SignUpCountry
        {
            get
            {
                // A key of 0 is the "no country" value. With it, or with no context to search, the
                // getter returns null without doing a lookup. Any other id is resolved through the
                // context on every read rather than cached.
                if (((this.DomainContext == null) 
                            || (this.SignUpCountryId == 0)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<global::JalneTia.SignUpCountryEntity>(new global::JalneTia.EntityKey(typeof(global::JalneTia.SignUpCountryEntity), this.SignUpCountryId));
            }
            set
            {
                // Compares against the currently resolved country, so assigning the entity already
                // linked does nothing.
                if ((this.SignUpCountry != value))
                {
                    if ((value != null))
                    {
                        // The new country must belong to the same DomainContext as this partner. A
                        // detached partner, a detached country or a country from another context
                        // throws NavigationPropertyDomainContextError, and the key stays as it
                        // was.
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new global::System.Exception(global::JalneTia.Entity.NavigationPropertyDomainContextError);
                        }
                        // The country's Key is unboxed to int, so SignUpCountryEntity must key on
                        // an int. The SignUpCountryId setter then raises the key notifications and
                        // the parent-collection notifications.
                        this.SignUpCountryId = ((int)(value.Key));
                    }
                    else
                    {
                        // Clearing the link writes 0, the same value the getter reads back as no
                        // country.
                        this.SignUpCountryId = 0;
                    }
                    this.RaisePropertyChanged("SignUpCountry");
                }
            }
        }

        /// <summary>
        /// Gets or sets the PromoCode entity related to this Partner entity.
        /// </summary>
        public PromoCodeEntity PromoCode
        {
            get
            {
                // An empty PromoCodeId means no promo code. Unlike SignUpCountry there is no
                // sentinel key: the Guid? is passed to the EntityKey as it is.
                if (((this.DomainContext == null) 
                            || (this.PromoCodeId.HasValue == false)))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<global::JalneTia.PromoCodeEntity>(new global::JalneTia.EntityKey(typeof(global::JalneTia.PromoCodeEntity), this.PromoCodeId));
            }
            set
            {
                if ((this.PromoCode != value))
                {
                    if ((value != null))
                    {
                        if (((value.DomainContext == null) 
                                    || ((this.DomainContext == null) 
                                    || (value.DomainContext != this.DomainContext))))
                        {
                            throw new global::System.Exception(global::JalneTia.Entity.NavigationPropertyDomainContextError);
                        }
                        // The cast unboxes a boxed Guid key straight into a nullable Guid, so
                        // PromoCodeEntity must key on a Guid.
                        this.PromoCodeId = ((global::System.Nullable<global::System.Guid>)(value.Key));
                    }
                    else
                    {
                        // default of Guid? is null, which the getter reads back as no promo code.
                        this.PromoCodeId = default(global::System.Nullable<global::System.Guid>);
                    }
                    this.RaisePropertyChanged("PromoCode");
                }
            }
        }

        /// <summary>
        /// Gets the Company entities related to this Partner entity.
        /// </summary>
        public IEnumerable<CompanyEntity> Companies
        {
            get
            {
                // A fresh list is built on each read by scanning every CompanyEntity in the
                // context. The result is a snapshot that later changes do not update, and each
                // read costs a full pass over the set. DomainContext is read without a null check,
                // so the partner must be attached before this getter runs.
                List<CompanyEntity> relatedEntities = new List<CompanyEntity>();
        foreach (CompanyEntity entity in this.DomainContext.GetEntitySet<CompanyEntity>())
        {
            Guid? relatedKeyValue = entity.PartnerId;
            // thisKeyValue comes from the non-nullable Id, so it always has a value. The match
            // therefore keeps only companies whose PartnerId holds exactly this Id. For example, a
            // company with a null PartnerId fails the HasValue comparison and is left out.
            Guid? thisKeyValue = ((Guid?)(this.Key));
            if (
                    ((relatedKeyValue.HasValue == thisKeyValue.HasValue) 
                                && (relatedKeyValue.HasValue ? relatedKeyValue.GetValueOrDefault() == thisKeyValue.GetValueOrDefault() : true)))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the Login entities related to this Partner entity.
        /// </summary>
        public IEnumerable<LoginEntity> Logins
        {
            get
            {
                List<LoginEntity> relatedEntities = new List<LoginEntity>();
        // Uses the same snapshot scan and the same matching rule as Companies, but over each
        // LoginEntity's PartnerId.
        foreach (LoginEntity entity in this.DomainContext.GetEntitySet<LoginEntity>())
        {
            Guid? relatedKeyValue = entity.PartnerId;
            Guid? thisKeyValue = ((Guid?)(this.Key));
            if (
                    ((relatedKeyValue.HasValue == thisKeyValue.HasValue) 
                                && (relatedKeyValue.HasValue ? relatedKeyValue.GetValueOrDefault() == thisKeyValue.GetValueOrDefault() : true)))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the SubscriptionInvoice entities related to this Partner entity.
        /// </summary>
        public IEnumerable<SubscriptionInvoiceEntity> SubscriptionInvoices
        {
            get
            {
                List<SubscriptionInvoiceEntity> relatedEntities = new List<SubscriptionInvoiceEntity>();
        // Uses the same snapshot scan as Companies, over each SubscriptionInvoiceEntity's
        // PartnerId. Invoices with a null PartnerId are never included.
        foreach (SubscriptionInvoiceEntity entity in this.DomainContext.GetEntitySet<SubscriptionInvoiceEntity>())
        {
            Guid? relatedKeyValue = entity.PartnerId;
            Guid? thisKeyValue = ((Guid?)(this.Key));
            if (
                    ((relatedKeyValue.HasValue == thisKeyValue.HasValue) 
                                && (relatedKeyValue.HasValue ? relatedKeyValue.GetValueOrDefault() == thisKeyValue.GetValueOrDefault() : true)))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the PromoCode entities related to this Partner entity.
        /// </summary>
        public IEnumerable<PromoCodeEntity> PromoCodes
        {
            get
            {
                List<PromoCodeEntity> relatedEntities = new List<PromoCodeEntity>();
        // Lists the codes whose PartnerId points at this partner. That is a separate link from
        // PromoCodeId above, where this partner points at a single code, so a partner's own
        // PromoCode need not appear in this list.
        foreach (PromoCodeEntity entity in this.DomainContext.GetEntitySet<PromoCodeEntity>())
        {
            Guid? relatedKeyValue = entity.PartnerId;
            Guid? thisKeyValue = ((Guid?)(this.Key));
            if (
                    ((relatedKeyValue.HasValue == thisKeyValue.HasValue) 
                                && (relatedKeyValue.HasValue ? relatedKeyValue.GetValueOrDefault() == thisKeyValue.GetValueOrDefault() : true)))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Called by AttachAsOriginal and DeleteEntity to raise change notifications for collections.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Handle _SignUpCountryId value as a change on the parent collection of the _SignUpCountryId value.


            RaiseParentCollectionChanged(context, this._SignUpCountryId, typeof(SignUpCountryEntity), "Partners");
            // Handle _PromoCodeId value as a change on the parent collection of the _PromoCodeId value.


            RaiseParentCollectionChanged(context, this._PromoCodeId, typeof(PromoCodeEntity), "Partners");

        }
    }

    /// <summary>
    /// Pairs the current and the original state of one partner. The explicit IEntityChangeSet
    /// members expose both as Entity and cast on set, so passing another Entity subtype throws
    /// InvalidCastException, while null passes through.
    /// </summary>
    public class PartnerEntityChangeSet : IEntityChangeSet
    {
        public PartnerEntity CurrentEntity { get; set; }
        public PartnerEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (PartnerEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (PartnerEntity)value; }
        }
    }
}
