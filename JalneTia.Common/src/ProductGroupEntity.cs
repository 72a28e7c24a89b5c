/*
 * Defines a product group record with the same detached-only key, change-notifying setters and
 * nested validation metadata as the product record. Its Products collection is found by scanning
 * every ProductEntity in the attached context for a matching ProductGroupId.
 * ProductGroupEntityChangeSet pairs current and original copies for IEntityChangeSet.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// Product group
/// </summary>
[Metadata(typeof(ProductGroupEntity.ProductGroupEntityMetadata))]
public class ProductGroupEntity : Entity
{
    private Guid _Id;
    private string _Description;
    private bool _IsArchived;

    public override object Key
    {
        get
        {
            return Id;
        }
    }

    [JsonProperty]
    [DataMember]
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
                // Id is fixed once the group is attached to a DomainContext, and a different value
                // then throws.
                if (this.DomainContext != null)
                    throw new Exception(Entity.KeyPropertyChangeError);

                this.RaisePropertyChanging("Id");

                _Id = value;

                this.RaisePropertyChanged("Id");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public string Description
    {
        get
        {
            return _Description;
        }

        set
        {
            if (_Description != value)
            {
                this.RaisePropertyChanging("Description");

                _Description = value;

                this.RaisePropertyChanged("Description");
            }
        }
    }

    [JsonProperty]
    [DataMember]
    public bool IsArchived
    {
        get
        {
            return _IsArchived;
        }

        set
        {
            if (_IsArchived != value)
            {
                this.RaisePropertyChanging("IsArchived");

                _IsArchived = value;

                this.RaisePropertyChanged("IsArchived");
            }
        }
    }

    public IEnumerable<ProductEntity> Products
    {
        get
        {
            var result = new List<ProductEntity>();

            foreach (ProductEntity entity in this.DomainContext.GetEntitySet<ProductEntity>())
            {
                // ProductGroupId is nullable, so products with no group compare unequal and are
                // never included. The scan requires the group to be attached.
                if (entity.ProductGroupId != (Guid)this.Key)
                    continue;

                result.Add(entity);
            }

            return result;
        }
    }

    /// <summary>
    /// Empty, since the group holds no foreign keys and has no parent collection to notify.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
    }

    /// <summary>
    /// True only while the group's state is Added.
    /// </summary>
    public bool IsNewCategory
    {
        get
        {
            return this.EntityState == EntityState.Added;
        }
    }

    /// <summary>
    /// Requires a Description of at most 200 characters, labelled by the
    /// PriceListCategoryDisplayName resource key.
    /// </summary>
    public class ProductGroupEntityMetadata
    {
        [ValueRequired]
        [Length(200)]
        [Description(typeof(AppStrings), "PriceListCategoryDisplayName")]
        public string Description { get; set; }
    }
}

public class ProductGroupEntityChangeSet : IEntityChangeSet
{
    public ProductGroupEntity CurrentEntity { get; set; }
    public ProductGroupEntity OriginalEntity { get; set; }

    /// <summary>
    /// The casts here throw InvalidCastException for any Entity that is not a ProductGroupEntity.
    /// </summary>
    Entity IEntityChangeSet.CurrentEntity
    {
        get { return this.CurrentEntity; }
        set { this.CurrentEntity = (ProductGroupEntity)value; }
    }

    Entity IEntityChangeSet.OriginalEntity
    {
        get { return this.OriginalEntity; }
        set { this.OriginalEntity = (ProductGroupEntity)value; }
    }
}
