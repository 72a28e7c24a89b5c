/*
 * Holds one company record and keeps observers and related entities informed whenever a field
 * changes. Every setter compares the new value with the stored one, raises PropertyChanging,
 * stores the value and then raises PropertyChanged, so assigning an equal value raises nothing.
 * The four foreign-key setters also find the old and new parent entities in the DomainContext
 * before writing, and notify the parent's "Companies" collection as well as the matching
 * navigation property. Navigation and child-collection properties keep no cached references: each
 * read looks entities up again in the DomainContext. CompanyEntityChangeSet pairs a current and an
 * original CompanyEntity under the untyped IEntityChangeSet contract.
 */
#pragma warning disable 108
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using Mellatra.Core.Utilities;

namespace JalneTia
{
    /// <summary>
    /// Most state is plain fields behind notifying properties. The relationship properties in the
    /// Association region work only while the entity is attached to a DomainContext: while detached
    /// they return null, throw or, for the child collections, dereference a null context.
    /// </summary>
    public class CompanyEntity : Entity
    {
        # region Fields

        /// <summary>
        /// Backing field for the identity that Key exposes, which the child collections compare
        /// against.
        /// </summary>
        private System.Guid _Id;
        private string _CompanyName;
        private string _ServerName;
        private string _DatabaseName;
        /// <summary>
        /// Zero means "no country": the SignUpCountry getter returns null for it and assigning a
        /// null country writes it back.
        /// </summary>
        private int _SignUpCountryId;
        /// <summary>
        /// Null means no promo code; the PromoCode getter checks HasValue before any lookup.
        /// </summary>
        private Nullable<System.Guid> _PromoCodeId;
        private string _TrialContactFullName;
        private string _TrialContactEmail;
        private string _TrialContactPhone;
        /// <summary>
        /// Not nullable, so until it is assigned it holds DateTime.MinValue rather than "unset".
        /// </summary>
        private System.DateTime _TrialExpires;
        private int _SubscriptionType;
        private int _SubscriptionUsers;
        private decimal _SubscriptionPrice;
        private int _SubscriptionNoAccessUsers;
        private decimal _SubscriptionNoAccessPrice;
        private string _SubscriptionCurrencyCode;
        private string _SubscriptionCurrencySymbol;
        private string _BillingName;
        private string _BillingAddress;
        private string _BillingEmail;
        private string _BillingId;
        /// <summary>
        /// Null means no partner, in the same way as _PromoCodeId.
        /// </summary>
        private Nullable<System.Guid> _PartnerId;
        private string _PartnerCustomerId;
        /// <summary>
        /// Zero means "no industry", in the same way as _SignUpCountryId.
        /// </summary>
        private int _IndustryId;
        private string _ReferralCode;
        /// <summary>
        /// Both subscription dates are nullable, so null can record "not started" or "not
        /// cancelled".
        /// </summary>
        private Nullable<System.DateTime> _SubscriptionStartedOn;
        private Nullable<System.DateTime> _SubscriptionCancelledOn;
        private string _OriginalReferer;
        private string _ExternalId1;
        private string _ExternalId2;
        private Nullable<System.DateTime> _LastSyncOn;
        private System.DateTime _CreatedOn;

        # endregion

        /// <summary>
        /// Returns Id boxed as object. The child collections unbox it with (System.Guid)this.Key,
        /// so it must stay a Guid.
        /// </summary>
        public override Object Key
        {
            get { return Id; }
        }

        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get { return _Id; }
            set
            {
                // Guards against assigning the same value, so repeated assignment raises no change
                // events.
                if (_Id != value)
                {
                    // Once the entity is attached to a DomainContext its key can no longer change,
                    // because the context finds entities by key. A detached entity can be given
                    // any Id.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }

                    // Changing is raised before the write and Changed after it, so a
                    // PropertyChanging handler still reads the old Id.
                    this.RaisePropertyChanging("Id");
                    _Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string CompanyName
        {
            get { return _CompanyName; }
            set
            {
                // String != compares contents. Null and "" count as different, so switching
                // between them raises both events.
                if (_CompanyName != value)
                {
                    this.RaisePropertyChanging("CompanyName");
                    _CompanyName = value;
                    this.RaisePropertyChanged("CompanyName");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string ServerName
        {
            get { return _ServerName; }
            set
            {
                if (_ServerName != value)
                {
                    this.RaisePropertyChanging("ServerName");
                    _ServerName = value;
                    this.RaisePropertyChanged("ServerName");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string DatabaseName
        {
            get { return _DatabaseName; }
            set
            {
                if (_DatabaseName != value)
                {
                    this.RaisePropertyChanging("DatabaseName");
                    _DatabaseName = value;
                    this.RaisePropertyChanged("DatabaseName");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public int SignUpCountryId
        {
            get { return _SignUpCountryId; }
            set
            {
                // Uses the same guard as the plain setters, so only a real change reaches the
                // lookups and notifications below.
                if (_SignUpCountryId != value)
                {
                    // The old parent must be looked up before _SignUpCountryId is overwritten,
                    // because afterwards the old id can no longer be found. With no DomainContext
                    // both lookups give null and only this entity's own events are raised.
                    var oldValue = this.DomainContext != null ? (SignUpCountryEntity)this.DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), _SignUpCountryId) : null;
                    var newValue = this.DomainContext != null ? (SignUpCountryEntity)this.DomainContext.FindEntityByKey(typeof(SignUpCountryEntity), value) : null;
                    // The order matters: this entity's own Changing events come first, then both
                    // parents' Changing events, then the write, then the Changed events in the
                    // same order. Every listener sees Changing before the value moves and Changed
                    // after it.
                    this.RaisePropertyChanging("SignUpCountryId");
                    this.RaisePropertyChanging("SignUpCountry");
                    if (oldValue != null)
                    {
                        // Moving the company from one country to another changes the "Companies"
                        // collection of both countries, so both are notified.
                        oldValue.RaisePropertyChanging("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanging("Companies");
                    }
                    // The write sits between the two groups of notifications, so any handler that
                    // reads SignUpCountry during Changed resolves the new country.
                    _SignUpCountryId = value;
                    this.RaisePropertyChanged("SignUpCountryId");
                    this.RaisePropertyChanged("SignUpCountry");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanged("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanged("Companies");
                    }
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Nullable<System.Guid> PromoCodeId
        {
            get { return _PromoCodeId; }
            set
            {
                // The lifted != on Guid? treats two nulls as equal and null against any Guid as
                // different. Clearing an id that is already null therefore does nothing.
                if (_PromoCodeId != value)
                {
                    // Boxing a Guid? with no value yields null, so when no promo code was set the
                    // old-value lookup is given a null key.
                    var oldValue = this.DomainContext != null ? (PromoCodeEntity)this.DomainContext.FindEntityByKey(typeof(PromoCodeEntity), _PromoCodeId) : null;
                    var newValue = this.DomainContext != null ? (PromoCodeEntity)this.DomainContext.FindEntityByKey(typeof(PromoCodeEntity), value) : null;
                    // Follows the same notification order as SignUpCountryId: own events, then the
                    // old and new promo codes' "Companies", on both sides of the write.
                    this.RaisePropertyChanging("PromoCodeId");
                    this.RaisePropertyChanging("PromoCode");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanging("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanging("Companies");
                    }
                    _PromoCodeId = value;
                    this.RaisePropertyChanged("PromoCodeId");
                    this.RaisePropertyChanged("PromoCode");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanged("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanged("Companies");
                    }
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string TrialContactFullName
        {
            get { return _TrialContactFullName; }
            set
            {
                if (_TrialContactFullName != value)
                {
                    this.RaisePropertyChanging("TrialContactFullName");
                    _TrialContactFullName = value;
                    this.RaisePropertyChanged("TrialContactFullName");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string TrialContactEmail
        {
            get { return _TrialContactEmail; }
            set
            {
                if (_TrialContactEmail != value)
                {
                    this.RaisePropertyChanging("TrialContactEmail");
                    _TrialContactEmail = value;
                    this.RaisePropertyChanged("TrialContactEmail");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string TrialContactPhone
        {
            get { return _TrialContactPhone; }
            set
            {
                if (_TrialContactPhone != value)
                {
                    this.RaisePropertyChanging("TrialContactPhone");
                    _TrialContactPhone = value;
                    this.RaisePropertyChanged("TrialContactPhone");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.DateTime TrialExpires
        {
            get { return _TrialExpires; }
            set
            {
                // DateTime equality compares only ticks and ignores Kind. Assigning the same
                // instant with a different Kind fails this test, so the Kind stored earlier is
                // kept and no events are raised.
                if (_TrialExpires != value)
                {
                    this.RaisePropertyChanging("TrialExpires");
                    _TrialExpires = value;
                    this.RaisePropertyChanged("TrialExpires");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public int SubscriptionType
        {
            get { return _SubscriptionType; }
            set
            {
                if (_SubscriptionType != value)
                {
                    this.RaisePropertyChanging("SubscriptionType");
                    _SubscriptionType = value;
                    this.RaisePropertyChanged("SubscriptionType");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public int SubscriptionUsers
        {
            get { return _SubscriptionUsers; }
            set
            {
                if (_SubscriptionUsers != value)
                {
                    this.RaisePropertyChanging("SubscriptionUsers");
                    _SubscriptionUsers = value;
                    this.RaisePropertyChanged("SubscriptionUsers");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal SubscriptionPrice
        {
            get { return _SubscriptionPrice; }
            set
            {
                // Decimal equality ignores scale. Assigning 10.00m over a stored 10.0m compares
                // equal, so the stored 10.0m keeps its scale and no events are raised.
                if (_SubscriptionPrice != value)
                {
                    this.RaisePropertyChanging("SubscriptionPrice");
                    _SubscriptionPrice = value;
                    this.RaisePropertyChanged("SubscriptionPrice");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public int SubscriptionNoAccessUsers
        {
            get { return _SubscriptionNoAccessUsers; }
            set
            {
                if (_SubscriptionNoAccessUsers != value)
                {
                    this.RaisePropertyChanging("SubscriptionNoAccessUsers");
                    _SubscriptionNoAccessUsers = value;
                    this.RaisePropertyChanged("SubscriptionNoAccessUsers");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal SubscriptionNoAccessPrice
        {
            get { return _SubscriptionNoAccessPrice; }
            set
            {
                // Decimal comparison ignores scale here too, as it does for SubscriptionPrice.
                if (_SubscriptionNoAccessPrice != value)
                {
                    this.RaisePropertyChanging("SubscriptionNoAccessPrice");
                    _SubscriptionNoAccessPrice = value;
                    this.RaisePropertyChanged("SubscriptionNoAccessPrice");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string SubscriptionCurrencyCode
        {
            get { return _SubscriptionCurrencyCode; }
            set
            {
                if (_SubscriptionCurrencyCode != value)
                {
                    this.RaisePropertyChanging("SubscriptionCurrencyCode");
                    _SubscriptionCurrencyCode = value;
                    this.RaisePropertyChanged("SubscriptionCurrencyCode");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string SubscriptionCurrencySymbol
        {
            get { return _SubscriptionCurrencySymbol; }
            set
            {
                if (_SubscriptionCurrencySymbol != value)
                {
                    this.RaisePropertyChanging("SubscriptionCurrencySymbol");
                    _SubscriptionCurrencySymbol = value;
                    this.RaisePropertyChanged("SubscriptionCurrencySymbol");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string BillingName
        {
            get { return _BillingName; }
            set
            {
                if (_BillingName != value)
                {
                    this.RaisePropertyChanging("BillingName");
                    _BillingName = value;
                    this.RaisePropertyChanged("BillingName");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string BillingAddress
        {
            get { return _BillingAddress; }
            set
            {
                if (_BillingAddress != value)
                {
                    this.RaisePropertyChanging("BillingAddress");
                    _BillingAddress = value;
                    this.RaisePropertyChanged("BillingAddress");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string BillingEmail
        {
            get { return _BillingEmail; }
            set
            {
                if (_BillingEmail != value)
                {
                    this.RaisePropertyChanging("BillingEmail");
                    _BillingEmail = value;
                    this.RaisePropertyChanged("BillingEmail");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string BillingId
        {
            get { return _BillingId; }
            set
            {
                if (_BillingId != value)
                {
                    this.RaisePropertyChanging("BillingId");
                    _BillingId = value;
                    this.RaisePropertyChanged("BillingId");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Nullable<System.Guid> PartnerId
        {
            get { return _PartnerId; }
            set
            {
                // The lifted Guid? comparison works as it does for PromoCodeId: null to null is no
                // change, and null to a value is a change.
                if (_PartnerId != value)
                {
                    // Old and new partners are looked up before the write, so the partner being
                    // left and the partner being joined both receive a "Companies" notification.
                    var oldValue = this.DomainContext != null ? (PartnerEntity)this.DomainContext.FindEntityByKey(typeof(PartnerEntity), _PartnerId) : null;
                    var newValue = this.DomainContext != null ? (PartnerEntity)this.DomainContext.FindEntityByKey(typeof(PartnerEntity), value) : null;
                    this.RaisePropertyChanging("PartnerId");
                    this.RaisePropertyChanging("Partner");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanging("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanging("Companies");
                    }
                    _PartnerId = value;
                    this.RaisePropertyChanged("PartnerId");
                    this.RaisePropertyChanged("Partner");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanged("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanged("Companies");
                    }
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string PartnerCustomerId
        {
            get { return _PartnerCustomerId; }
            set
            {
                if (_PartnerCustomerId != value)
                {
                    this.RaisePropertyChanging("PartnerCustomerId");
                    _PartnerCustomerId = value;
                    this.RaisePropertyChanged("PartnerCustomerId");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public int IndustryId
        {
            get { return _IndustryId; }
            set
            {
                // The int comparison makes 0 an ordinary value here. Changing from 0 to 5 looks up
                // industry 0 as the old parent, which is notified only if an entity with that key
                // exists.
                if (_IndustryId != value)
                {
                    // Both industry lookups run before _IndustryId changes, for the same reason as
                    // the other foreign-key setters.
                    var oldValue = this.DomainContext != null ? (IndustryEntity)this.DomainContext.FindEntityByKey(typeof(IndustryEntity), _IndustryId) : null;
                    var newValue = this.DomainContext != null ? (IndustryEntity)this.DomainContext.FindEntityByKey(typeof(IndustryEntity), value) : null;
                    this.RaisePropertyChanging("IndustryId");
                    this.RaisePropertyChanging("Industry");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanging("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanging("Companies");
                    }
                    _IndustryId = value;
                    this.RaisePropertyChanged("IndustryId");
                    this.RaisePropertyChanged("Industry");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanged("Companies");
                    }
                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanged("Companies");
                    }
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string ReferralCode
        {
            get { return _ReferralCode; }
            set
            {
                if (_ReferralCode != value)
                {
                    this.RaisePropertyChanging("ReferralCode");
                    _ReferralCode = value;
                    this.RaisePropertyChanged("ReferralCode");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Nullable<System.DateTime> SubscriptionStartedOn
        {
            get { return _SubscriptionStartedOn; }
            set
            {
                // Lifted comparison: setting null over null is ignored, and setting a date over
                // null raises both events.
                if (_SubscriptionStartedOn != value)
                {
                    this.RaisePropertyChanging("SubscriptionStartedOn");
                    _SubscriptionStartedOn = value;
                    this.RaisePropertyChanged("SubscriptionStartedOn");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Nullable<System.DateTime> SubscriptionCancelledOn
        {
            get { return _SubscriptionCancelledOn; }
            set
            {
                if (_SubscriptionCancelledOn != value)
                {
                    this.RaisePropertyChanging("SubscriptionCancelledOn");
                    _SubscriptionCancelledOn = value;
                    this.RaisePropertyChanged("SubscriptionCancelledOn");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string OriginalReferer
        {
            get { return _OriginalReferer; }
            set
            {
                if (_OriginalReferer != value)
                {
                    this.RaisePropertyChanging("OriginalReferer");
                    _OriginalReferer = value;
                    this.RaisePropertyChanged("OriginalReferer");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string ExternalId1
        {
            get { return _ExternalId1; }
            set
            {
                if (_ExternalId1 != value)
                {
                    this.RaisePropertyChanging("ExternalId1");
                    _ExternalId1 = value;
                    this.RaisePropertyChanged("ExternalId1");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public string ExternalId2
        {
            get { return _ExternalId2; }
            set
            {
                if (_ExternalId2 != value)
                {
                    this.RaisePropertyChanging("ExternalId2");
                    _ExternalId2 = value;
                    this.RaisePropertyChanged("ExternalId2");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public Nullable<System.DateTime> LastSyncOn
        {
            get { return _LastSyncOn; }
            set
            {
                if (_LastSyncOn != value)
                {
                    this.RaisePropertyChanging("LastSyncOn");
                    _LastSyncOn = value;
                    this.RaisePropertyChanged("LastSyncOn");
                }
            }
        }

        [JsonProperty]
        [DataMember]
        public System.DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set
            {
                // Same ticks-only DateTime comparison as TrialExpires.
                if (_CreatedOn != value)
                {
                    this.RaisePropertyChanging("CreatedOn");
                    _CreatedOn = value;
                    this.RaisePropertyChanged("CreatedOn");
                }
            }
        }

        # region Association

        /// <summary>
        /// Resolves the country from SignUpCountryId on every read, so it always reflects the
        /// current id and whatever the context now holds under that key.
        /// </summary>
        public SignUpCountryEntity SignUpCountry
        {
            get
            {
                // A detached entity, or an id of 0, yields null without touching the context.
                if (this.DomainContext == null || SignUpCountryId == 0)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<SignUpCountryEntity>(new EntityKey(typeof(SignUpCountryEntity), SignUpCountryId));
            }
            set
            {
                // The comparison goes through the getter, so the incoming entity is compared with
                // the one the current id resolves to. Assigning the country that is already linked
                // does nothing.
                if (this.SignUpCountry != value)
                {
                    if (value != null)
                    {
                        // The new country must belong to this entity's own DomainContext. A
                        // detached country, a detached company or two different contexts all
                        // throw, so a link can never point into another context.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Links by key through the id setter, which raises all the id and
                        // "Companies" notifications. Unboxing succeeds only when the country's Key
                        // is a boxed int; any other type throws InvalidCastException.
                        this.SignUpCountryId = (int)value.Key;
                    }
                    else
                    {
                        // Clearing the link writes 0, which the getter then reads as "no country".
                        SignUpCountryId = 0;
                    }

                    // Raised after the id setter has already notified SignUpCountry, so listeners
                    // receive one more Changed for the navigation property.
                    this.RaisePropertyChanged("SignUpCountry");
                }
            }
        }

        /// <summary>
        /// Resolves the partner from PartnerId on each read. It is null when detached or when
        /// PartnerId has no value.
        /// </summary>
        public PartnerEntity Partner
        {
            get
            {
                if (this.DomainContext == null || !PartnerId.HasValue)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<PartnerEntity>(new EntityKey(typeof(PartnerEntity), PartnerId));
            }
            set
            {
                if (this.Partner != value)
                {
                    if (value != null)
                    {
                        // Same rule as SignUpCountry: both entities must be attached to one and
                        // the same DomainContext.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Unboxing to System.Guid requires the partner's Key to be a boxed Guid;
                        // otherwise it throws InvalidCastException.
                        this.PartnerId = (System.Guid)value.Key;
                    }
                    else
                    {
                        // Clearing the link stores null through the id setter, so the previous
                        // partner's "Companies" is still notified.
                        PartnerId = null;
                    }

                    this.RaisePropertyChanged("Partner");
                }
            }
        }

        /// <summary>
        /// Resolves the promo code from PromoCodeId on each read. It is null when detached or when
        /// the id has no value.
        /// </summary>
        public PromoCodeEntity PromoCode
        {
            get
            {
                if (this.DomainContext == null || !PromoCodeId.HasValue)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<PromoCodeEntity>(new EntityKey(typeof(PromoCodeEntity), PromoCodeId));
            }
            set
            {
                if (this.PromoCode != value)
                {
                    if (value != null)
                    {
                        // A promo code from another context, or a detached one, is rejected before
                        // any id is changed.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        this.PromoCodeId = (System.Guid)value.Key;
                    }
                    else
                    {
                        // Null clears the id, and the earlier code, looked up before the write, is
                        // notified.
                        PromoCodeId = null;
                    }

                    this.RaisePropertyChanged("PromoCode");
                }
            }
        }

        /// <summary>
        /// Resolves the industry from IndustryId on each read, treating 0 as "none".
        /// </summary>
        public IndustryEntity Industry
        {
            get
            {
                if (this.DomainContext == null || IndustryId == 0)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<IndustryEntity>(new EntityKey(typeof(IndustryEntity), IndustryId));
            }
            set
            {
                if (this.Industry != value)
                {
                    if (value != null)
                    {
                        // Both entities must share one DomainContext, as for the other navigation
                        // setters.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                        {
                            throw new Exception(Entity.NavigationPropertyDomainContextError);
                        }
                        // Unboxing requires the industry's Key to be a boxed int.
                        this.IndustryId = (int)value.Key;
                    }
                    else
                    {
                        // Clearing writes 0, which the getter reads as "no industry".
                        IndustryId = 0;
                    }

                    this.RaisePropertyChanged("Industry");
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read by scanning the context's whole ApplicationErrorEntity
        /// set and keeping items whose CompanyId matches this key. The cost grows with the size of
        /// the set, and the list is a snapshot that later additions do not update. The entity must
        /// be attached, because DomainContext is dereferenced without a null check.
        /// </summary>
        public IEnumerable<ApplicationErrorEntity> ApplicationErrors
        {
            get
            {
                var lApplicationErrors = new List<ApplicationErrorEntity>();
                foreach (ApplicationErrorEntity item in this.DomainContext.GetEntitySet<ApplicationErrorEntity>())
                {
                    if (item.CompanyId == (System.Guid)this.Key)
                    {
                        lApplicationErrors.Add(item);
                    }
                }

                return lApplicationErrors;
            }
        }

        /// <summary>
        /// Scans every LoginCompanyEntity in the context on each read and returns a fresh list of
        /// those whose CompanyId equals this company's key. The entity must be attached.
        /// </summary>
        public IEnumerable<LoginCompanyEntity> LoginCompanies
        {
            get
            {
                var lLoginCompanies = new List<LoginCompanyEntity>();
                foreach (LoginCompanyEntity item in this.DomainContext.GetEntitySet<LoginCompanyEntity>())
                {
                    if (item.CompanyId == (System.Guid)this.Key)
                    {
                        lLoginCompanies.Add(item);
                    }
                }

                return lLoginCompanies;
            }
        }

        /// <summary>
        /// Returns a new filtered snapshot of the context's SessionEntity set on every read,
        /// matched on CompanyId. The entity must be attached.
        /// </summary>
        public IEnumerable<SessionEntity> Sessions
        {
            get
            {
                var lSessions = new List<SessionEntity>();
                foreach (SessionEntity item in this.DomainContext.GetEntitySet<SessionEntity>())
                {
                    if (item.CompanyId == (System.Guid)this.Key)
                    {
                        lSessions.Add(item);
                    }
                }

                return lSessions;
            }
        }

        /// <summary>
        /// Filters the whole CompanySubscriptionUpdateEntity set by CompanyId into a new list on
        /// each call. The entity must be attached.
        /// </summary>
        public IEnumerable<CompanySubscriptionUpdateEntity> CompanySubscriptionUpdates
        {
            get
            {
                var lCompanySubscriptionUpdates = new List<CompanySubscriptionUpdateEntity>();
                foreach (CompanySubscriptionUpdateEntity item in this.DomainContext.GetEntitySet<CompanySubscriptionUpdateEntity>())
                {
                    if (item.CompanyId == (System.Guid)this.Key)
                    {
                        lCompanySubscriptionUpdates.Add(item);
                    }
                }

                return lCompanySubscriptionUpdates;
            }
        }

        /// <summary>
        /// Matches on LastCompanyId rather than CompanyId, so it lists logins whose last company
        /// was this one. The scan and the attachment precondition are the same as in the other
        /// collections.
        /// </summary>
        public IEnumerable<LoginEntity> Logins
        {
            get
            {
                var lLogins = new List<LoginEntity>();
                foreach (LoginEntity item in this.DomainContext.GetEntitySet<LoginEntity>())
                {
                    if (item.LastCompanyId == (System.Guid)this.Key)
                    {
                        lLogins.Add(item);
                    }
                }

                return lLogins;
            }
        }

        /// <summary>
        /// Filters the context's SubscriptionInvoiceEntity set by CompanyId into a new list on each
        /// read. The entity must be attached.
        /// </summary>
        public IEnumerable<SubscriptionInvoiceEntity> SubscriptionInvoices
        {
            get
            {
                var lSubscriptionInvoices = new List<SubscriptionInvoiceEntity>();
                foreach (SubscriptionInvoiceEntity item in this.DomainContext.GetEntitySet<SubscriptionInvoiceEntity>())
                {
                    if (item.CompanyId == (System.Guid)this.Key)
                    {
                        lSubscriptionInvoices.Add(item);
                    }
                }

                return lSubscriptionInvoices;
            }
        }

        # endregion

        /// <summary>
        /// Tells each of the four parent types that its "Companies" collection changed, using the
        /// stored foreign-key fields rather than the navigation properties, so it works against the
        /// context passed in. The nullable ids are boxed as null when unset, and the int ids are
        /// passed even when they are 0.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            this.RaiseParentCollectionChanged(context, _SignUpCountryId, typeof(SignUpCountryEntity), "Companies");
            this.RaiseParentCollectionChanged(context, _PromoCodeId, typeof(PromoCodeEntity), "Companies");
            this.RaiseParentCollectionChanged(context, _PartnerId, typeof(PartnerEntity), "Companies");
            this.RaiseParentCollectionChanged(context, _IndustryId, typeof(IndustryEntity), "Companies");
        }
    }

    /// <summary>
    /// Holds the current and original CompanyEntity as strongly typed properties, and exposes them
    /// to the non-generic IEntityChangeSet contract through explicit interface members.
    /// </summary>
    public class CompanyEntityChangeSet : IEntityChangeSet
    {
        public CompanyEntity CurrentEntity { get; set; }

        public CompanyEntity OriginalEntity { get; set; }

        /// <summary>
        /// The explicit implementation casts on set, so assigning an Entity that is not a
        /// CompanyEntity throws InvalidCastException, while null passes through as null.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (CompanyEntity)value; }
        }

        /// <summary>
        /// Reads and writes the same OriginalEntity backing property as the typed member, with the
        /// same cast rule on set.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (CompanyEntity)value; }
        }
    }
}
