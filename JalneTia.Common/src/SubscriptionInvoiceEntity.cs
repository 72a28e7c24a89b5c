/*
 * Models one subscription invoice: its number and sequence, amounts, currency, dates and status
 * flags, plus optional links to a company, a partner and another subscription invoice. Every
 * setter skips equal values and wraps the assignment in changing and changed notices. The three
 * foreign-key setters also notify the parent entities on both sides of the change. Navigation
 * properties turn those ids into entities by asking the attached DomainContext. The child
 * collections are rebuilt on each read by scanning the context's entity sets for entities that
 * point back at this invoice's Id, including other invoices linked through
 * PartnerSubscriptionInvoiceId.
 */
using System;

namespace JalneTia
{
    public class SubscriptionInvoiceEntity : Entity
    {
        private Guid _Id;
        private string _InvoiceNumber;
        private int _InvoiceSequence;
        private DateTime _CreatedOn;
        private decimal _SubTotal;
        private decimal _Tax;
        private decimal _Total;
        private string _CurrencyCode;
        private DateTime _InvoiceDate;
        private DateTime _DueDate;
        private bool _IsTaxExempt;
        private bool _IsSentToAccountingSoftware;
        private bool _IsPaid;
        /// <summary>
        /// In these nullable foreign keys, null means no link, and the matching navigation getter
        /// then returns null.
        /// </summary>
        private Guid? _CompanyId;
        private Guid? _PartnerId;
        private Guid? _PartnerSubscriptionInvoiceId;

        public override object Key
        {
            get { return Id; }
        }
        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {

                    // The key is fixed once the entity is attached. Set Id before attaching,
                    // because any different value afterwards throws.
                    if (DomainContext != null)
                    {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    // The notices bracket the assignment, so changing handlers still see the old
                    // Id.
                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string InvoiceNumber
        {
            get
            {
                return _InvoiceNumber;
            }
            set
            {
                // String inequality compares by value, so assigning an equal string from elsewhere
                // raises no notices.
                if (_InvoiceNumber != value)
                {
                    RaisePropertyChanging("InvoiceNumber");
                    _InvoiceNumber = value;
                    RaisePropertyChanged("InvoiceNumber");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public int InvoiceSequence
        {
            get
            {
                return _InvoiceSequence;
            }
            set
            {
                if (_InvoiceSequence != value)
                {
                    RaisePropertyChanging("InvoiceSequence");
                    _InvoiceSequence = value;
                    RaisePropertyChanged("InvoiceSequence");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public DateTime CreatedOn
        {
            get
            {
                return _CreatedOn;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs just in Kind
                // with the same ticks is treated as unchanged and the old Kind stays.
                if (_CreatedOn != value)
                {
                    RaisePropertyChanging("CreatedOn");
                    _CreatedOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal SubTotal
        {
            get
            {
                return _SubTotal;
            }
            set
            {
                // Decimal equality ignores scale: with 10.0 stored, assigning 10.00 counts as
                // equal, so no notice fires and the stored value keeps one decimal place.
                if (_SubTotal != value)
                {
                    RaisePropertyChanging("SubTotal");
                    _SubTotal = value;
                    RaisePropertyChanged("SubTotal");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal Tax
        {
            get
            {
                return _Tax;
            }
            set
            {
                if (_Tax != value)
                {
                    RaisePropertyChanging("Tax");
                    _Tax = value;
                    RaisePropertyChanged("Tax");
                }
            }
        }

        /// <summary>
        /// Total is stored as given. Nothing in this class derives it from SubTotal and Tax or
        /// checks that they add up.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public decimal Total
        {
            get
            {
                return _Total;
            }
            set
            {
                if (_Total != value)
                {
                    RaisePropertyChanging("Total");
                    _Total = value;
                    RaisePropertyChanged("Total");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string CurrencyCode
        {
            get
            {
                return _CurrencyCode;
            }
            set
            {
                if (_CurrencyCode != value)
                {
                    RaisePropertyChanging("CurrencyCode");
                    _CurrencyCode = value;
                    RaisePropertyChanged("CurrencyCode");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public DateTime InvoiceDate
        {
            get
            {
                return _InvoiceDate;
            }
            set
            {
                if (_InvoiceDate != value)
                {
                    RaisePropertyChanging("InvoiceDate");
                    _InvoiceDate = value;
                    RaisePropertyChanged("InvoiceDate");
                }
            }
        }

        /// <summary>
        /// DueDate is stored independently of InvoiceDate, and nothing here checks their order.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public DateTime DueDate
        {
            get
            {
                return _DueDate;
            }
            set
            {
                if (_DueDate != value)
                {
                    RaisePropertyChanging("DueDate");
                    _DueDate = value;
                    RaisePropertyChanged("DueDate");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool IsTaxExempt
        {
            get
            {
                return _IsTaxExempt;
            }
            set
            {
                // Plain bool flags have no unset state, unlike the nullable foreign keys, so a new
                // invoice starts with all three false.
                if (_IsTaxExempt != value)
                {
                    RaisePropertyChanging("IsTaxExempt");
                    _IsTaxExempt = value;
                    RaisePropertyChanged("IsTaxExempt");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool IsSentToAccountingSoftware
        {
            get
            {
                return _IsSentToAccountingSoftware;
            }
            set
            {
                if (_IsSentToAccountingSoftware != value)
                {
                    RaisePropertyChanging("IsSentToAccountingSoftware");
                    _IsSentToAccountingSoftware = value;
                    RaisePropertyChanged("IsSentToAccountingSoftware");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool IsPaid
        {
            get
            {
                return _IsPaid;
            }
            set
            {
                if (_IsPaid != value)
                {
                    RaisePropertyChanging("IsPaid");
                    _IsPaid = value;
                    RaisePropertyChanged("IsPaid");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid? CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                if (_CompanyId != value)
                {
                    // The parents are found before the assignment, the old one by the old id, so
                    // each can raise changing and changed notices on its SubscriptionInvoices
                    // collection around the edit. When the entity is detached both are null and
                    // only this entity is notified.
                    var oldParent = DomainContext?.FindEntityByKey(typeof(CompanyEntity), _CompanyId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(CompanyEntity), value);
                    RaisePropertyChanging("CompanyId");
                    RaisePropertyChanging("Company");
                    oldParent?.RaisePropertyChanging("SubscriptionInvoices");
                    newParent?.RaisePropertyChanging("SubscriptionInvoices");
                    _CompanyId = value;
                    RaisePropertyChanged("CompanyId");
                    RaisePropertyChanged("Company");
                    oldParent?.RaisePropertyChanged("SubscriptionInvoices");
                    newParent?.RaisePropertyChanged("SubscriptionInvoices");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid? PartnerId
        {
            get
            {
                return _PartnerId;
            }
            set
            {
                if (_PartnerId != value)
                {
                    // This follows the same pattern as CompanyId: the partner on each side of the
                    // change is told that its SubscriptionInvoices collection is changing.
                    var oldParent = DomainContext?.FindEntityByKey(typeof(PartnerEntity), _PartnerId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(PartnerEntity), value);
                    RaisePropertyChanging("PartnerId");
                    RaisePropertyChanging("Partner");
                    oldParent?.RaisePropertyChanging("SubscriptionInvoices");
                    newParent?.RaisePropertyChanging("SubscriptionInvoices");
                    _PartnerId = value;
                    RaisePropertyChanged("PartnerId");
                    RaisePropertyChanged("Partner");
                    oldParent?.RaisePropertyChanged("SubscriptionInvoices");
                    newParent?.RaisePropertyChanged("SubscriptionInvoices");
                }
            }
        }

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public Guid? PartnerSubscriptionInvoiceId
        {
            get
            {
                return _PartnerSubscriptionInvoiceId;
            }
            set
            {
                if (_PartnerSubscriptionInvoiceId != value)
                {
                    // Here the parent is itself a SubscriptionInvoiceEntity whose
                    // SubscriptionInvoices collection lists the invoices pointing at it, so the
                    // old and new referenced invoices are the ones notified.
                    var oldParent = DomainContext?.FindEntityByKey(typeof(SubscriptionInvoiceEntity), _PartnerSubscriptionInvoiceId);
                    var newParent = DomainContext?.FindEntityByKey(typeof(SubscriptionInvoiceEntity), value);
                    RaisePropertyChanging("PartnerSubscriptionInvoiceId");
                    RaisePropertyChanging("PartnerSubscriptionInvoice");
                    oldParent?.RaisePropertyChanging("SubscriptionInvoices");
                    newParent?.RaisePropertyChanging("SubscriptionInvoices");
                    _PartnerSubscriptionInvoiceId = value;
                    RaisePropertyChanged("PartnerSubscriptionInvoiceId");
                    RaisePropertyChanged("PartnerSubscriptionInvoice");
                    oldParent?.RaisePropertyChanged("SubscriptionInvoices");
                    newParent?.RaisePropertyChanged("SubscriptionInvoices");
                }
            }
        }

        public CompanyEntity Company
        {
            get
            {
                // No context or no company id means no company. Otherwise the entity is looked up
                // by a CompanyEntity key built from the id.
                if(DomainContext == null || CompanyId == null) { return null; }
                return DomainContext.FindEntityByEntityKey<CompanyEntity>(new EntityKey(typeof(CompanyEntity), CompanyId));
            }
            set
            {
                // Assigning null while detached matches the null getter result and returns without
                // error.
                if(Company == value) { return; }
                if(value != null)
                {
                    // The company must belong to this entity's own attached DomainContext so the
                    // getter can find it again; otherwise this throws before anything changes.
                    if(value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) { throw new Exception(Entity.NavigationPropertyDomainContextError); }
                    // The expression value.Key as Guid? unboxes a Guid key, and a key of any other
                    // type gives null, which unlinks the company. Setting CompanyId raises the id,
                    // Company and parent notices.
                    CompanyId = value.Key as Guid?;
                }
                else
                {
                    // default(Guid?) is null, so clearing Company removes the link instead of
                    // storing Guid.Empty.
                    CompanyId = default(Guid?);
                }
                // CompanyId's setter already raised Company changed when the id moved, so
                // listeners hear that notice twice.
                RaisePropertyChanged("Company");
            }
        }

        public SubscriptionInvoiceEntity PartnerSubscriptionInvoice
        {
            get
            {
                // A null PartnerSubscriptionInvoiceId means this invoice points at no other
                // invoice.
                if(DomainContext == null || PartnerSubscriptionInvoiceId == null) { return null; }
                return DomainContext.FindEntityByEntityKey<SubscriptionInvoiceEntity>(new EntityKey(typeof(SubscriptionInvoiceEntity), PartnerSubscriptionInvoiceId));
            }
            set
            {
                if(PartnerSubscriptionInvoice == value) { return; }
                if(value != null)
                {
                    // The same context rule as Company applies: the referenced invoice must be
                    // attached to this entity's DomainContext.
                    if(value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) { throw new Exception(Entity.NavigationPropertyDomainContextError); }
                    PartnerSubscriptionInvoiceId = value.Key as Guid?;
                }
                else
                {
                    PartnerSubscriptionInvoiceId = default(Guid?);
                }
                RaisePropertyChanged("PartnerSubscriptionInvoice");
            }
        }

        public PartnerEntity Partner
        {
            get
            {
                if(DomainContext == null || PartnerId == null) { return null; }
                // Partner resolves the same way as Company, by a PartnerEntity key built from
                // PartnerId.
                return DomainContext.FindEntityByEntityKey<PartnerEntity>(new EntityKey(typeof(PartnerEntity), PartnerId));
            }
            set
            {
                if(Partner == value) { return; }
                if(value != null)
                {
                    // Like Company, the partner must share this entity's attached context before
                    // its key is copied into PartnerId.
                    if(value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) { throw new Exception(Entity.NavigationPropertyDomainContextError); }
                    PartnerId = value.Key as Guid?;
                }
                else
                {
                    PartnerId = default(Guid?);
                }
                RaisePropertyChanged("Partner");
            }
        }

        public System.Collections.Generic.IEnumerable<CompanySubscriptionUpdateEntity> CompanySubscriptionUpdates
        {
            get
            {
                // Each read builds a new list by scanning every CompanySubscriptionUpdateEntity in
                // the context, so the result is a snapshot and its cost grows with the size of
                // that set. DomainContext is read directly, so the entity must be attached first.
                var relatedEntities = new System.Collections.Generic.List<CompanySubscriptionUpdateEntity>();
                foreach (var relatedEntity in DomainContext.GetEntitySet<CompanySubscriptionUpdateEntity>())
                {
                    // Key is unboxed to Guid to match the child's SubscriptionInvoiceId.
                    if (relatedEntity.SubscriptionInvoiceId == (Guid)Key)
                    {
                        relatedEntities.Add(relatedEntity);
                    }
                }
                return relatedEntities;
            }
        }

        public System.Collections.Generic.IEnumerable<SubscriptionInvoiceEntity> SubscriptionInvoices
        {
            get
            {
                var relatedEntities = new System.Collections.Generic.List<SubscriptionInvoiceEntity>();
                foreach (var relatedEntity in DomainContext.GetEntitySet<SubscriptionInvoiceEntity>())
                {
                    // The values are compared as Guid?, so invoices with no
                    // PartnerSubscriptionInvoiceId never match, because this invoice's key always
                    // has a value.
                    if (relatedEntity.PartnerSubscriptionInvoiceId == (Guid?)Key)
                    {
                        relatedEntities.Add(relatedEntity);
                    }
                }
                return relatedEntities;
            }
        }

        public System.Collections.Generic.IEnumerable<SubscriptionInvoiceLineEntity> SubscriptionInvoiceLines
        {
            get
            {
                var relatedEntities = new System.Collections.Generic.List<SubscriptionInvoiceLineEntity>();
                // This is the same full scan and snapshot as above, here for the invoice's lines.
                foreach (var relatedEntity in DomainContext.GetEntitySet<SubscriptionInvoiceLineEntity>())
                {
                    if (relatedEntity.SubscriptionInvoiceId == (Guid)Key)
                    {
                        relatedEntities.Add(relatedEntity);
                    }
                }
                return relatedEntities;
            }
        }

        public System.Collections.Generic.IEnumerable<SubscriptionPaymentEntity> SubscriptionPayments
        {
            get
            {
                var relatedEntities = new System.Collections.Generic.List<SubscriptionPaymentEntity>();
                // This is the same full scan for payments, so payments added later appear only on
                // the next read.
                foreach (var relatedEntity in DomainContext.GetEntitySet<SubscriptionPaymentEntity>())
                {
                    if (relatedEntity.SubscriptionInvoiceId == (Guid)Key)
                    {
                        relatedEntities.Add(relatedEntity);
                    }
                }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Reads the backing fields directly and raises SubscriptionInvoices changed on the
        /// company, partner and referenced invoice found in the given context, one call for each of
        /// the three foreign keys.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _CompanyId, typeof(CompanyEntity), "SubscriptionInvoices");
            RaiseParentCollectionChanged(context, _PartnerId, typeof(PartnerEntity), "SubscriptionInvoices");
            // The self link notifies the referenced invoice's SubscriptionInvoices, the same
            // collection defined above.
            RaiseParentCollectionChanged(context, _PartnerSubscriptionInvoiceId, typeof(SubscriptionInvoiceEntity), "SubscriptionInvoices");
        }

    }
}
