/*
 * Describes a system currency by its integer Id, a description and a currency code, and exposes
 * the system options that refer to it. SystemOptions builds a fresh list on every read by scanning
 * each SystemOptionEntity in the DomainContext and keeping those whose SystemCurrencyId equals
 * this key. The currency holds no foreign key, so it notifies no parent collection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
    public  class SystemCurrencyEntity : Entity {
        [DataMember]
        [JsonProperty]
        public int Id {
            get { 
                return this._Id; }
			set { 
                if (this._Id != value) {
                    // Id is the key, so it cannot be changed once the entity is attached to a
                    // DomainContext.
                    if (this.DomainContext != null) {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    this._Id = value; 
                    RaisePropertyChanged("Id");
                }
            }
        }

		private int _Id;

		[DataMember]
        [JsonProperty]
        public string Description {
            get { 
                return this._Description; }
			set { 
                if (this._Description != value) {
                    RaisePropertyChanging("Description");
                    this._Description = value; 
                    RaisePropertyChanged("Description");
                }
            }
        }

		private string _Description;

		[DataMember]
        [JsonProperty]
        public string CurrencyCode {
            get { 
                return this._CurrencyCode; }
			set { 
                if (this._CurrencyCode != value) {
                    RaisePropertyChanging("CurrencyCode");
                    this._CurrencyCode = value; 
                    RaisePropertyChanged("CurrencyCode");
                }
            }
        }

		private string _CurrencyCode;



        public IEnumerable<SystemOptionEntity> SystemOptions {
            get {
                List<SystemOptionEntity> result = new List<SystemOptionEntity>();
                // DomainContext is dereferenced directly, so this getter requires an attached
                // entity.
                DomainContext.EntitySet<SystemOptionEntity> entitySet = this.DomainContext.GetEntitySet<SystemOptionEntity>();
                foreach(SystemOptionEntity systemOption in entitySet) {
                    // Key returns the boxed Id, so it is unboxed as Int32 before the comparison.
                    // The scan is linear: with three loaded options of which one matches, the
                    // returned list holds one element.
                    if(systemOption.SystemCurrencyId == ((Int32)(this.Key))) {
                        result.Add(systemOption);
                    }
                }
                return result;
            }
        }
        public override object Key {
            get {
                return this.Id;
            }
        }
        /// <summary>
        /// Left empty because a currency has no parent entity whose collection would need a change
        /// event.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
        }
    }

    public class SystemCurrencyEntityChangeSet : IEntityChangeSet {
        public SystemCurrencyEntity CurrentEntity { get; set; }
        public SystemCurrencyEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity {
          get { return this.CurrentEntity; }
          set { this.CurrentEntity = (SystemCurrencyEntity)value; }

        }

        Entity IEntityChangeSet.OriginalEntity {
          get { return this.OriginalEntity; }
          set { this.OriginalEntity = (SystemCurrencyEntity)value; }
        }
    }
}
