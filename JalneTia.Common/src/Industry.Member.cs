/*
 * Represents an industry row with an int key, a display name and a sort order. The Companies
 * property gathers the company entities whose IndustryId equals this key. Setters ignore equal
 * values and otherwise raise changing, store and raise changed, and the key is locked once the
 * entity joins a DomainContext. With no foreign keys of its own, it raises no parent collection
 * notices.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Runtime.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Mellatra business entity for IndustryEntity.
/// </summary>
namespace JalneTia
{
    public class IndustryEntity : Entity
    {
        /// <summary>
        /// Gets the Key for the entity, which is the value of the Id property.
        /// </summary>
        public override object Key
        {
            // Returns Id boxed as an int, which Companies unboxes with an (int) cast.
            get
            {
                return this.Id;
            }
        }

        private int _Id;
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // Changing Id after the entity is attached throws.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    this._Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        private string _DisplayName;
        /// <summary>
        /// DisplayName
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public string DisplayName
        {
            get
            {
                return this._DisplayName;
            }
            set
            {
                if (this._DisplayName != value)
                {
                    this.RaisePropertyChanging("DisplayName");
                    this._DisplayName = value;
                    this.RaisePropertyChanged("DisplayName");
                }
            }
        }

        private int _SortOrder;
        /// <summary>
        /// SortOrder
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int SortOrder
        {
            get
            {
                return this._SortOrder;
            }
            set
            {
                // SortOrder is a plain int with no range check; duplicates and negative values are
                // stored as given.
                if (this._SortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    this._SortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }
        
        /// <summary>
        /// Gets an enumerable collection of CompanyEntity associated with this IndustryEntity.
        /// <para/>
        /// Query from: IndustryEntity.Companies -&gt; CompanyEntity.IndustryId.
        /// </summary>
        public IEnumerable<CompanyEntity> Companies
        { 
            get
            {
                // Scans the full CompanyEntity set of the context on every read and copies matches
                // into a fresh list. Callers get an empty list when none match, and later changes
                // are not reflected in a list already returned. DomainContext is read without a
                // null check, so the entity must be attached first.
                List<CompanyEntity> _results = new List<CompanyEntity>();
                foreach (CompanyEntity _loopVar0 in this.DomainContext.GetEntitySet<CompanyEntity>())
                {
                    if ((_loopVar0.IndustryId == (int)this.Key))
                    {
                        _results.Add(_loopVar0);
                    }
                }
                return _results;
            }
        }
        
        /// <summary>
        /// Raises parent collection change notifications for all reference properties.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
        }
    }
}
