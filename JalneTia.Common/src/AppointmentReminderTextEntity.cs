/*
 * Holds the reminder texts for one staff member, linked by a non-nullable Guid in which Guid.Empty
 * means no staff member. Its setters follow the same pattern: return early on equality, otherwise
 * raise Changing, write the field, then raise Changed. When StaffMemberId changes, the old and new
 * staff members are looked up through the attached DomainContext, and their
 * AppointmentReminderTexts property is notified around the write. The StaffMember navigation
 * property only resolves and writes that id.
 */
using System;
using JalneTia;

namespace JalneTia
{
	public class AppointmentReminderTextEntity : Entity
    {
		/// <summary>
		/// Backing field for Key, so it may change only while the entity has no DomainContext.
		/// </summary>
		private System.Guid _id;
		private System.Guid _staffMemberId;
		private string _lastCreatedText;
		private string _lastUpdatedText;
		private string _lastDeletedText;
			
        #region Key
        public override object Key
		{
			get { return this.Id; }
		}
        #endregion Key

        #region Primitive Properties

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid Id
		{
			get
			{
				return this._id;
			}
			set
			{
				// The early return comes before the context check, so re-assigning the same Id to
				// an attached entity does not throw.
				if ((this._id == value)) return;
				// Key cannot change once attached to a DomainContext.
				if (this.DomainContext != null)
				{
					throw new System.Exception(Entity.KeyPropertyChangeError);
				}
				this.RaisePropertyChanging("Id");
				this._id = value;
				this.RaisePropertyChanged("Id");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid StaffMemberId
		{
			get
			{
				return this._staffMemberId;
			}
			set
			{
				// Plain Guid equality, with no null state; clearing is a change from a real id to
				// Guid.Empty.
				if ((this._staffMemberId == value)) return;
				// Old and new staff members are fetched before the write so both
				// AppointmentReminderTexts collections get notified.
				var oldParent = this.DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), this._staffMemberId);
				// The null-conditional call leaves both parents null on a detached entity, so no
				// parent notifications are raised.
				var newParent = this.DomainContext?.FindEntityByKey(typeof(StaffMemberEntity), value);
				// Changing notifications precede the write; changed ones follow it.
				this.RaisePropertyChanging("StaffMemberId");
				this.RaisePropertyChanging("StaffMember");
                oldParent?.RaisePropertyChanging("AppointmentReminderTexts");
                newParent?.RaisePropertyChanging("AppointmentReminderTexts");
                this._staffMemberId = value;
				this.RaisePropertyChanged("StaffMemberId");
				this.RaisePropertyChanged("StaffMember");
                oldParent?.RaisePropertyChanged("AppointmentReminderTexts");
                newParent?.RaisePropertyChanged("AppointmentReminderTexts");
            }
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string LastCreatedText
		{
			get
			{
				return this._lastCreatedText;
			}
			set
			{
				if ((this._lastCreatedText == value)) return;
				this.RaisePropertyChanging("LastCreatedText");
				this._lastCreatedText = value;
				this.RaisePropertyChanged("LastCreatedText");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string LastUpdatedText
		{
			get
			{
				return this._lastUpdatedText;
			}
			set
			{
				if ((this._lastUpdatedText == value)) return;
				this.RaisePropertyChanging("LastUpdatedText");
				this._lastUpdatedText = value;
				this.RaisePropertyChanged("LastUpdatedText");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string LastDeletedText
		{
			get
			{
				return this._lastDeletedText;
			}
			set
			{
				if ((this._lastDeletedText == value)) return;
				this.RaisePropertyChanging("LastDeletedText");
				this._lastDeletedText = value;
				this.RaisePropertyChanged("LastDeletedText");
			}
		}
        #endregion Primitive Properties

        #region Navigation Properties
        public StaffMemberEntity StaffMember
		{
			get
			{
				// An empty StaffMemberId or a detached entity gives no staff member.
				if (((this.DomainContext == null) 
							|| (this.StaffMemberId == default(System.Guid))))
				{
					return null;
				}
				// Reached only for a non-empty id on an attached entity.
				return this.DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), this.StaffMemberId));
			}
			set
			{
				// Assigning null when the id is already Guid.Empty resolves to null here and
				// returns without raising anything.
				if ((this.StaffMember == value)) return;
				if ((value != null))
				{
					// The staff member must share this entity's context, else it throws.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext))))
					{
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// Uses Id rather than Key; only the id is stored.
					this.StaffMemberId = ((System.Guid)(value.Id));
				}
				else
				{
					// Guid.Empty is the "none" marker that the getter checks for.
					this.StaffMemberId = default(System.Guid);
				}
				// Raised after the StaffMemberId setter has already raised its own StaffMember
				// notifications.
				this.RaisePropertyChanged("StaffMember");
			}
		}
        #endregion Navigation Properties
    }
}
