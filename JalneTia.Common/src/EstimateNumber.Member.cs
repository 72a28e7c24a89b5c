/*
 * Holds a Guid-keyed record with two int fields, Sequence and Version. Each setter ignores equal
 * values and otherwise wraps the store in changing and changed notices. It has no foreign keys, so
 * its parent-notification override does nothing, and no setter checks ranges or increments either
 * number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Mellatra business entity for EstimateNumberEntity.
/// </summary>
namespace JalneTia
{
    public class EstimateNumberEntity : Entity
    {
        /// <summary>
        /// Gets the Key for the entity, which is the value of the Id property.
        /// </summary>
        public override object Key
        {
            get
            {
                return this.Id;
            }
        }

        private Guid _Id;
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if (this._Id != value)
                {
                    // Once the entity is attached to a DomainContext, Id cannot change: assigning
                    // a different Guid throws. Assigning the same value is skipped by the check
                    // above.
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

        private int _Sequence;
        /// <summary>
        /// Sequence
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int Sequence
        {
            get
            {
                return this._Sequence;
            }
            set
            {
                // Only a real change raises notices. For example, setting Sequence from 4 to 4
                // does nothing, while 4 to 5 raises Sequence changing, stores 5, then raises
                // Sequence changed.
                if (this._Sequence != value)
                {
                    this.RaisePropertyChanging("Sequence");
                    this._Sequence = value;
                    this.RaisePropertyChanged("Sequence");
                }
            }
        }

        private int _Version;
        /// <summary>
        /// Version
        /// </summary>
        [DataMember]
        [JsonProperty()]
        public int Version
        {
            get
            {
                return this._Version;
            }
            set
            {
                // Version follows the same rule, and nothing here ties it to Sequence or bumps it
                // when other fields change.
                if (this._Version != value)
                {
                    this.RaisePropertyChanging("Version");
                    this._Version = value;
                    this.RaisePropertyChanged("Version");
                }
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
