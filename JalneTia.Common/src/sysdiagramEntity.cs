/*
 * Maps a diagram record with a name, an owning principal_id, a diagram_id and an optional version,
 * using the same change-notifying property pattern as the other entities. The key is diagram_id,
 * which cannot be changed once the entity is attached to a DomainContext. There is no foreign key,
 * so no parent collection is notified. The change set class pairs a current copy and an original
 * copy for IEntityChangeSet.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia {
    public  class sysdiagramEntity : Entity {
        [DataMember]
        [JsonProperty]
        public string name {
            get { 
                return this._name; }
			set { 
                if (this._name != value) {
                    RaisePropertyChanging("name");
                    this._name = value; 
                    RaisePropertyChanged("name");
                }
            }
        }

		private string _name;

		[DataMember]
        [JsonProperty]
        public int principal_id {
            get { 
                return this._principal_id; }
			set { 
                if (this._principal_id != value) {
                    RaisePropertyChanging("principal_id");
                    this._principal_id = value; 
                    RaisePropertyChanged("principal_id");
                }
            }
        }

		private int _principal_id;

		[DataMember]
        [JsonProperty]
        public int diagram_id {
            get { 
                return this._diagram_id; }
			set { 
                if (this._diagram_id != value) {
                    // Only diagram_id, being the key, carries this attached-context guard; name,
                    // principal_id and version can still change after the entity is attached.
                    if (this.DomainContext != null) {
                        throw new Exception(Entity.KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("diagram_id");
                    this._diagram_id = value; 
                    RaisePropertyChanged("diagram_id");
                }
            }
        }

		private int _diagram_id;

		[DataMember]
        [JsonProperty]
        public int? version {
            get { 
                return this._version; }
			set { 
                // Because version is nullable, a change from null to 0 counts as a real change and
                // raises both events.
                if (this._version != value) {
                    RaisePropertyChanging("version");
                    this._version = value; 
                    RaisePropertyChanged("version");
                }
            }
        }

		private int? _version;
        /// <summary>
        /// Returns diagram_id boxed as an int, so any caller that unboxes Key must unbox it as int.
        /// </summary>
        public override object Key {
            get {
                return this.diagram_id;
            }
        }
        /// <summary>
        /// Left empty because a diagram has no parent entity to notify.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
        }
    }

    /// <summary>
    /// The explicit interface setters cast their argument, so assigning an Entity of another type
    /// throws InvalidCastException.
    /// </summary>
    public class sysdiagramEntityChangeSet : IEntityChangeSet {
        public sysdiagramEntity CurrentEntity { get; set; }
        public sysdiagramEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity {
          get { return this.CurrentEntity; }
          set { this.CurrentEntity = (sysdiagramEntity)value; }

        }

        Entity IEntityChangeSet.OriginalEntity {
          get { return this.OriginalEntity; }
          set { this.OriginalEntity = (sysdiagramEntity)value; }
        }
    }
}
