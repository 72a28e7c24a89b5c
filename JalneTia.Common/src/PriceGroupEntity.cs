/*
 * Holds one price group as a change-tracked entity with a description, a product markup and an
 * archived flag. It is validated through the nested metadata class and the
 * PriceGroupEntityValidator named in the class attributes. It has no parent keys, so every
 * relationship is a read-only child collection: each getter scans one entity set in the
 * DomainContext and keeps the rows whose PriceGroupId, or DefaultPriceGroupId for system options,
 * equals this Id. The constructor seeds a fresh Guid and non-null defaults, IsNew reports whether
 * the group is in the Added state, and IsDefault compares the Id with the application's default
 * price group.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using Mellatra.Core;
using System;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// A price group, used to vary product and work type rate markup across different clients/customers.
    /// </summary>
    [Metadata(typeof(PriceGroupEntity.PriceGroupEntityMetadata))]
    [CustomValidator(typeof(PriceGroupEntityValidator), "Validate")]
    public partial class PriceGroupEntity : Entity
    {

        #region Primitive Properties

        /// <summary>
        /// Returns Id boxed as an object. The collection getters unbox it back to Guid, so the key
        /// type must stay Guid.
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
                if ((this._Id != value))
                {
                    // New groups get their Id from the constructor. The setter can replace it only
                    // before the group joins a DomainContext, and afterwards any different value
                    // throws KeyPropertyChangeError.
                    if ((this.DomainContext != null))
                    {
                        throw new global::System.Exception(global::JalneTia.Entity.KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        private global::System.Guid _Id;
     
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get { return this._Description; }
            set
            {
                // Nothing here trims or limits the text. Required-ness and length come from the
                // metadata class further down.
                if ((this._Description != value))
                {
                    this.RaisePropertyChanging("Description");
                    this._Description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }
        private string _Description;
      
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal ProductMarkup
        {
            get { return this._ProductMarkup; }
            set
            {
                // The setter accepts any decimal, including negatives, and stores it as given.
                // Equal values with different scale, such as 1.5M and 1.50M, count as unchanged.
                if ((this._ProductMarkup != value))
                {
                    this.RaisePropertyChanging("ProductMarkup");
                    this._ProductMarkup = value;
                    this.RaisePropertyChanged("ProductMarkup");
                }
            }
        }
        private decimal _ProductMarkup;
    
        [Newtonsoft.Json.JsonPropertyAttribute()]
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsArchived
        {
            get { return this._IsArchived; }
            set
            {
                // Archiving is only a flag. It does not remove the group from any of the child
                // collections below.
                if ((this._IsArchived != value))
                {
                    this.RaisePropertyChanging("IsArchived");
                    this._IsArchived = value;
                    this.RaisePropertyChanged("IsArchived");
                }
            }
        }
        private bool _IsArchived;


        #endregion

        /// <summary>
        /// Gets the ProductPrice entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<ProductPriceEntity> ProductPrices
        {
            get
            {
                // Each read allocates a new list and walks the whole ProductPriceEntity set, so
                // the result is a snapshot. DomainContext is read without a null check, so the
                // group must be attached. Keys are non-nullable Guids here, so the match is a
                // plain equality.
                List<ProductPriceEntity> relatedEntities = new List<ProductPriceEntity>();
        foreach (ProductPriceEntity entity in this.DomainContext.GetEntitySet<ProductPriceEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the WorkTypeRate entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<WorkTypeRateEntity> WorkTypeRates
        {
            get
            {
                // Uses the same snapshot scan and plain Guid equality as ProductPrices, over
                // WorkTypeRateEntity.PriceGroupId.
                List<WorkTypeRateEntity> relatedEntities = new List<WorkTypeRateEntity>();
        foreach (WorkTypeRateEntity entity in this.DomainContext.GetEntitySet<WorkTypeRateEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the Estimate entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<EstimateEntity> Estimates
        {
            get
            {
                List<EstimateEntity> relatedEntities = new List<EstimateEntity>();
        // Uses the same scan as ProductPrices. Every estimate whose PriceGroupId equals this Id is
        // returned.
        foreach (EstimateEntity entity in this.DomainContext.GetEntitySet<EstimateEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the RecurringInvoice entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<RecurringInvoiceEntity> RecurringInvoices
        {
            get
            {
                List<RecurringInvoiceEntity> relatedEntities = new List<RecurringInvoiceEntity>();
        // Uses the same scan as ProductPrices, over each RecurringInvoiceEntity's PriceGroupId.
        foreach (RecurringInvoiceEntity entity in this.DomainContext.GetEntitySet<RecurringInvoiceEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the Invoice entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<InvoiceEntity> Invoices
        {
            get
            {
                List<InvoiceEntity> relatedEntities = new List<InvoiceEntity>();
        // Uses the same scan as ProductPrices, over each InvoiceEntity's PriceGroupId.
        foreach (InvoiceEntity entity in this.DomainContext.GetEntitySet<InvoiceEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the Customer entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<CustomerEntity> Customers
        {
            get
            {
                List<CustomerEntity> relatedEntities = new List<CustomerEntity>();
        // Uses the same scan as ProductPrices. Customers whose PriceGroupId matches this Id are
        // returned as a fresh list.
        foreach (CustomerEntity entity in this.DomainContext.GetEntitySet<CustomerEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the SystemOption entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<SystemOptionEntity> SystemOptions
        {
            get
            {
                List<SystemOptionEntity> relatedEntities = new List<SystemOptionEntity>();
        foreach (SystemOptionEntity entity in this.DomainContext.GetEntitySet<SystemOptionEntity>())
        {
            // System options link through DefaultPriceGroupId rather than PriceGroupId. This lists
            // the options in the context that name this group as their default, the same property
            // name IsDefault reads.
            Guid relatedKeyValue = entity.DefaultPriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the Job entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<JobEntity> Jobs
        {
            get
            {
                List<JobEntity> relatedEntities = new List<JobEntity>();
        // Uses the same scan as ProductPrices, over each JobEntity's PriceGroupId.
        foreach (JobEntity entity in this.DomainContext.GetEntitySet<JobEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the RecurringJob entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<RecurringJobEntity> RecurringJobs
        {
            get
            {
                List<RecurringJobEntity> relatedEntities = new List<RecurringJobEntity>();
        // Uses the same scan as ProductPrices, over each RecurringJobEntity's PriceGroupId.
        foreach (RecurringJobEntity entity in this.DomainContext.GetEntitySet<RecurringJobEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the JobTemplate entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<JobTemplateEntity> JobTemplates
        {
            get
            {
                List<JobTemplateEntity> relatedEntities = new List<JobTemplateEntity>();
        // Uses the same scan as ProductPrices, over each JobTemplateEntity's PriceGroupId.
        foreach (JobTemplateEntity entity in this.DomainContext.GetEntitySet<JobTemplateEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the InvoiceTemplate entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<InvoiceTemplateEntity> InvoiceTemplates
        {
            get
            {
                List<InvoiceTemplateEntity> relatedEntities = new List<InvoiceTemplateEntity>();
        // Uses the same scan as ProductPrices, over each InvoiceTemplateEntity's PriceGroupId.
        foreach (InvoiceTemplateEntity entity in this.DomainContext.GetEntitySet<InvoiceTemplateEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
            {
                relatedEntities.Add(entity);
            }
        }
                return relatedEntities;
            }
        }

        /// <summary>
        /// Gets the EstimateTemplate entities related to this PriceGroup entity.
        /// </summary>
        public IEnumerable<EstimateTemplateEntity> EstimateTemplates
        {
            get
            {
                List<EstimateTemplateEntity> relatedEntities = new List<EstimateTemplateEntity>();
        // Uses the same scan as ProductPrices, over each EstimateTemplateEntity's PriceGroupId.
        foreach (EstimateTemplateEntity entity in this.DomainContext.GetEntitySet<EstimateTemplateEntity>())
        {
            Guid relatedKeyValue = entity.PriceGroupId;
            Guid thisKeyValue = ((Guid)(this.Key));
            if ((relatedKeyValue == thisKeyValue))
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
        }

        public bool IsDefault
        {
            get
            {

                // Reads the default from AppContext.Current.SystemOptions on every call, not from
                // this entity's DomainContext. The result therefore follows whichever options the
                // application currently holds, and it works even for a detached group.
                return Id.Equals(AppContext.Current.SystemOptions.DefaultPriceGroupId);
            }
        }

        public bool IsNew {

            get
            {
                // Returns true only when EntityState is Added; any other state returns false.
                return this.EntityState == EntityState.Added;
            }

        }


        /// <summary>
        /// Writes the backing fields directly and skips the setters. Construction therefore raises
        /// no notifications and never runs the key check. Description starts as an empty string
        /// rather than null, and the markup starts at 0.
        /// </summary>
        public PriceGroupEntity()
        {
            this._Id = Guid.NewGuid();
            this._Description = "";
            this._ProductMarkup = 0M;
            this._IsArchived = false;
        }

        /// <summary>
        /// The Metadata attribute on the class points at this nested type, and its attributes
        /// describe the entity's Description property: required, Length 50, and a display text
        /// taken from AppStrings under "DisplayName". The auto-property exists only to carry those
        /// attributes; nothing in the entity reads it.
        /// </summary>
        public class PriceGroupEntityMetadata
        {
            [ValueRequired]
            [Length(50)]
            [Description(typeof(AppStrings), "DisplayName")]
            public string Description
            {
                get;
                set;
            }
        }
    }

    /// <summary>
    /// Holds the current and original price group. The explicit interface setters cast, so
    /// assigning another Entity subtype throws InvalidCastException, while null is stored as is.
    /// </summary>
    public class PriceGroupEntityChangeSet : IEntityChangeSet
    {
        public PriceGroupEntity CurrentEntity { get; set; }
        public PriceGroupEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return this.CurrentEntity; }
            set { this.CurrentEntity = (PriceGroupEntity)value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return this.OriginalEntity; }
            set { this.OriginalEntity = (PriceGroupEntity)value; }
        }
    }
}
