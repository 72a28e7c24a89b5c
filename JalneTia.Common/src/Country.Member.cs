/*
 * Represents a country row with an int key, a code and a display name. Each setter raises a
 * changing notice, stores the value and raises a changed notice, and skips all of this when the
 * value is equal. SystemOptions finds the option entities whose CountryId matches this key by
 * scanning the context's set. No parent notifications are raised, because the entity holds no
 * foreign keys.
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
/// Mellatra business entity for CountryEntity.
/// </summary>
namespace JalneTia
{
    public class CountryEntity : Entity
    {
        /// <summary>
        /// Gets the Key for the entity, which is the value of the Id property.
        /// </summary>
        public override object Key
        {
            // Boxes the int Id. SystemOptions unboxes it with an (int) cast, which would throw if
            // Key ever returned another type.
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
                    // The key is frozen once the entity is attached to a DomainContext; changing
                    // it then throws.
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

        private string _Code;
        /// <summary>
        /// Code
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public string Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                if (this._Code != value)
                {
                    this.RaisePropertyChanging("Code");
                    this._Code = value;
                    this.RaisePropertyChanged("Code");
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
        
        /// <summary>
        /// Gets an enumerable collection of SystemOptionEntity associated with this CountryEntity.
        /// <para/>
        /// Query from: CountryEntity.SystemOptions -&gt; SystemOptionEntity.CountryId.
        /// </summary>
        public IEnumerable<SystemOptionEntity> SystemOptions
        { 
            get
            {
                // Builds a new list on every read by scanning the whole SystemOptionEntity set, so
                // the cost grows with that set. The result is a snapshot, not a live view, and no
                // match gives an empty list. DomainContext is read without a null check, so the
                // entity must be attached before this is read.
                List<SystemOptionEntity> _results = new List<SystemOptionEntity>();
                foreach (SystemOptionEntity _loopVar0 in this.DomainContext.GetEntitySet<SystemOptionEntity>())
                {
                    if ((_loopVar0.CountryId == (int)this.Key))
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
