/*
 * Defines a licence record tied to a staff member, plus its change-set wrapper. Every setter
 * follows the same pattern: it returns when the value is unchanged and otherwise raises
 * PropertyChanging, stores the value, and then raises PropertyChanged. StaffMemberId is a plain
 * Guid property; no navigation property or parent lookup is built on it here. Its Id setter makes
 * no DomainContext check, so the key can be reassigned whether or not the entity is attached.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
    /// <summary>Defines the <see cref="CertificationLicenceEntity"/> entity.</summary>
    [JsonObject(MemberSerialization.OptOut)]
    
    public class CertificationLicenceEntity : Entity
    {
        #region Private Fields
        /// <summary>
        /// The key field; Key returns it boxed.
        /// </summary>
        private System.Guid _id;
        /// <summary>
        /// Holds the staff member's key only; setting it raises notifications for this property
        /// alone, with no related entity notified.
        /// </summary>
        private System.Guid _staffMemberId;
        private string _licenceNumber;
        private System.Nullable<System.DateTime> _expiryDate;
        private string _prefix;
        private string _nextSequenceNumber;
        #endregion
        #region Public Properties

        public override Object Key
        {
            get { return Id; }
        }
        #region Id
            /// <summary>Gets or sets the Id.</summary>
            [JsonProperty]
            [DataMember]
            
            public System.Guid Id {
            // Reads the backing field directly, with no lookup.
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }

                // No attachment check precedes this, so the Id can be changed on an attached
                // entity and listeners are simply told of the change.
                this.RaisePropertyChanging("Id");
                _id = value;

                this.RaisePropertyChanged("Id");
            }
        }
        #endregion
        #region StaffMemberId
            /// <summary>Gets or sets the StaffMemberId.</summary>
            [JsonProperty]
            [DataMember]
            
            public System.Guid StaffMemberId {
            get { return _staffMemberId; }
            set
            {
                if (_staffMemberId == value)
                {
                    return;
                }

                this.RaisePropertyChanging("StaffMemberId");
                _staffMemberId = value;

                this.RaisePropertyChanged("StaffMemberId");
            }
        }
        #endregion
        #region LicenceNumber
            /// <summary>Gets or sets the LicenceNumber.</summary>
            [JsonProperty]
            [DataMember]
            
            public string LicenceNumber {
            get { return _licenceNumber; }
            set
            {
                if (_licenceNumber == value)
                {
                    return;
                }

                this.RaisePropertyChanging("LicenceNumber");
                _licenceNumber = value;

                this.RaisePropertyChanged("LicenceNumber");
            }
        }
        #endregion
        #region ExpiryDate
            /// <summary>Gets or sets the ExpiryDate.</summary>
            [JsonProperty]
            [DataMember]
            
            public System.Nullable<System.DateTime> ExpiryDate {
            get { return _expiryDate; }
            set
            {
                // Nullable DateTime equality: two nulls are equal, and null differs from any date;
                // dates compare by ticks, so the same instant with a different Kind counts as
                // unchanged.
                if (_expiryDate == value)
                {
                    return;
                }

                this.RaisePropertyChanging("ExpiryDate");
                _expiryDate = value;

                this.RaisePropertyChanged("ExpiryDate");
            }
        }
        #endregion
        #region Prefix
            /// <summary>Gets or sets the Prefix.</summary>
            [JsonProperty]
            [DataMember]
            
            public string Prefix {
            get { return _prefix; }
            set
            {
                // String comparison is by content; null and "" count as different and raise
                // notifications.
                if (_prefix == value)
                {
                    return;
                }

                this.RaisePropertyChanging("Prefix");
                _prefix = value;

                this.RaisePropertyChanged("Prefix");
            }
        }
        #endregion
        #region NextSequenceNumber
            /// <summary>Gets or sets the NextSequenceNumber.</summary>
            [JsonProperty]
            [DataMember]
            
            public string NextSequenceNumber {
            get { return _nextSequenceNumber; }
            set
            {
                // Stored as a string, so equality is textual: "7" and "07" differ and count as a
                // change.
                if (_nextSequenceNumber == value)
                {
                    return;
                }

                this.RaisePropertyChanging("NextSequenceNumber");
                _nextSequenceNumber = value;

                this.RaisePropertyChanged("NextSequenceNumber");
            }
        }
        #endregion

        #endregion
    }
}
namespace JalneTia
{
    /// <summary>Defines the CertificationLicenceEntityChangeSet entity.</summary>
    public class CertificationLicenceEntityChangeSet : IEntityChangeSet
    {
        #region Public Properties
        /// <summary>
        /// Typed current and original snapshots of one licence record; either may be null.
        /// </summary>
        public CertificationLicenceEntity CurrentEntity { get; set; }
        public CertificationLicenceEntity OriginalEntity { get; set; }
        Entity IEntityChangeSet.CurrentEntity 
        { 
            get
            {
               return this.CurrentEntity;
            }
            set
            {
               // Casting throws for a non-CertificationLicenceEntity value; null is stored as
               // null.
               this.CurrentEntity = (CertificationLicenceEntity)value;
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
               this.OriginalEntity = (CertificationLicenceEntity)value;
            } 
        }
        #endregion

    }
}
