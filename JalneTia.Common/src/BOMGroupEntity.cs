/*
 * Defines a group record that BOMs point to through BOMGroupId, plus its change-set wrapper. Each
 * setter skips unchanged values and raises Changing, stores, and then raises Changed. Id cannot
 * change while the entity is attached to a DomainContext. The BOMs property holds no collection of
 * its own; it rebuilds the list on each read by scanning every BOM in the DomainContext. No child
 * keys live on this entity, so it has no parent collections to notify.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
    /// <summary>Defines the <see cref="BOMGroupEntity"/> entity.</summary>
    [JsonObject(MemberSerialization.OptOut)]
    
    public class BOMGroupEntity : Entity
    {
        #region Private Fields
        private System.Guid _Id;
        private string _Description;
        private bool _IsArchived;
        #endregion
        #region Public Properties

        public override Object Key
        {
            // The key is the boxed Id; BOMs unboxes it again for each comparison.
            get { return Id; }
        }
        #region Id
            /// <summary>Gets or sets the Id.</summary>
            [JsonProperty]
            [DataMember]
            
            public System.Guid Id {
            get { return _Id; }
            set
            {
                if (_Id == value)
                {
                    return;
                }

                #region Enforce key immutability on attached entities
                // Attached entities are indexed by key in the DomainContext, so Id can only be
                // reassigned while detached; the earlier equality check lets same-value
                // assignments through.
                if (this.DomainContext != null)
                {
                    throw new Exception(KeyPropertyChangeError);
                }
                #endregion
                this.RaisePropertyChanging("Id");
                _Id = value;

                this.RaisePropertyChanged("Id");
            }
        }
        #endregion
        #region Description
            /// <summary>Gets or sets the Description.</summary>
            [JsonProperty]
            [DataMember]
            
            public string Description {
            get { return _Description; }
            set
            {
                if (_Description == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Description");
                _Description = value;

                this.RaisePropertyChanged("Description");
            }
        }
        #endregion
        #region IsArchived
            /// <summary>Gets or sets the IsArchived.</summary>
            [JsonProperty]
            [DataMember]
            
            public bool IsArchived {
            get { return _IsArchived; }
            set
            {
                if (_IsArchived == value)
                {
                    return;
                }

                this.RaisePropertyChanging("IsArchived");
                _IsArchived = value;

                this.RaisePropertyChanged("IsArchived");
            }
        }
        #endregion

        #endregion
        #region Navigation Properties

        /// <summary>Gets the <see cref="BOMEntity"/> (one-to-many) entities with a foreign key property BOMGroupId
        /// referencing this entity's primary key property Id.</summary>
        public IEnumerable<BOMEntity> BOMs
        {
            get
            {
                var relatedItems = new List<BOMEntity>();
                // Each read walks the entire BOM entity set and returns a new list, so the cost
                // grows with the number of BOMs in the context and later changes do not show in an
                // earlier result.
                foreach (var candidateEntity in this.DomainContext.GetEntitySet<BOMEntity>())
                {
                    // Matches on the stored BOMGroupId compared with this group's unboxed key.
                    if (candidateEntity.BOMGroupId == (System.Guid)this.Key)
                    {
                        relatedItems.Add(candidateEntity);
                    }
                }
                return relatedItems;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Left empty because this entity holds no foreign keys and so has no parent collections to
        /// notify.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {

        }
        #endregion
    }
}
namespace JalneTia
{
    /// <summary>Defines the BOMGroupEntityChangeSet entity.</summary>
    public class BOMGroupEntityChangeSet : IEntityChangeSet
    {
        #region Public Properties
        public BOMGroupEntity CurrentEntity { get; set; }
        public BOMGroupEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity 
        { 
            get
            {
               return this.CurrentEntity;
            }
            set
            {
               // Casting throws for a non-BOMGroupEntity value; null is stored as null.
               this.CurrentEntity = (BOMGroupEntity)value;
            } 
        }
        Entity IEntityChangeSet.OriginalEntity 
        { 
            get
            {
               return this.OriginalEntity;
            }
            set
            {
               this.OriginalEntity = (BOMGroupEntity)value;
            } 
        }
        #endregion

    }
}
