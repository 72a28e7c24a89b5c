/*
 * Represents a filled-in form attached to a job, as a change-tracked entity holding its template,
 * serial number, creator, versions, serialized data, status and email state. Setters skip
 * unchanged values and bracket each write with changing and changed notifications. JobId also
 * notifies the derived Job property and the Forms property on both the old and the new JobEntity
 * found in the DomainContext. Job and JobId stay in step: reading Job resolves JobId through the
 * context, and setting Job writes JobId. Status gates editing: only Draft forms can be updated or
 * approved, and only Approved ones can be reset to draft.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneTia;

namespace JalneTia
{
	/// <summary>
	/// Names the nested FormEntityMetadata class as this type's metadata, which carries the
	/// SerialNumber attributes.
	/// </summary>
	[Metadata(typeof(FormEntity.FormEntityMetadata))]
	public class FormEntity : Entity
    {
		private System.Guid _id;
		private System.Guid _jobId;
		private System.Guid _formTemplateId;
		private string _serialNumber;
		private System.Guid _createdBy;
		private System.DateTime _createdOn;
		private int _schemaVersion;
		private int _formTemplateVersion;
		private string _data;
		private FormStatus _status;
		private System.Nullable<EntityEventType> _lastEmailStatus;
		private bool _isSentToCustomer;
		private bool _published;
			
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
				if ((this._id == value)) return;
				// Once attached to a DomainContext the key is frozen, and a real change throws.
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
        public System.Guid JobId
		{
			get
			{
				return this._jobId;
			}
			set
			{
				if ((this._jobId == value)) return;
				// Both parents are looked up before the write, because afterwards the old job id
				// is gone. Without a DomainContext both are null and only this entity is notified.
				var oldParent = this.DomainContext?.FindEntityByKey(typeof(JobEntity), this._jobId);
				var newParent = this.DomainContext?.FindEntityByKey(typeof(JobEntity), value);
                var formsPropertyName = "Forms";
                // Every changing notification fires before the field write and every changed
                // notification after it. For example, moving a form from job A to job B tells both
                // A and B that Forms is about to change and then that it did.
                this.RaisePropertyChanging("JobId");
				this.RaisePropertyChanging("Job");
                oldParent?.RaisePropertyChanging(formsPropertyName);
                newParent?.RaisePropertyChanging(formsPropertyName);
                this._jobId = value;
				this.RaisePropertyChanged("JobId");
				this.RaisePropertyChanged("Job");
                oldParent?.RaisePropertyChanged(formsPropertyName);
                newParent?.RaisePropertyChanged(formsPropertyName);
            }
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid FormTemplateId
		{
			get
			{
				return this._formTemplateId;
			}
			set
			{
				if ((this._formTemplateId == value)) return;
				this.RaisePropertyChanging("FormTemplateId");
				this._formTemplateId = value;
				this.RaisePropertyChanged("FormTemplateId");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string SerialNumber
		{
			get
			{
				return this._serialNumber;
			}
			set
			{
				if ((this._serialNumber == value)) return;
				this.RaisePropertyChanging("SerialNumber");
				this._serialNumber = value;
				this.RaisePropertyChanged("SerialNumber");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Guid CreatedBy
		{
			get
			{
				return this._createdBy;
			}
			set
			{
				if ((this._createdBy == value)) return;
				this.RaisePropertyChanging("CreatedBy");
				this._createdBy = value;
				this.RaisePropertyChanged("CreatedBy");
                // CreatedByName is computed from CreatedBy, so it needs its own changed
                // notification.
                OnCreatedByChanged();
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.DateTime CreatedOn
		{
			get
			{
				return this._createdOn;
			}
			set
			{
				if ((this._createdOn == value)) return;
				this.RaisePropertyChanging("CreatedOn");
				this._createdOn = value;
				this.RaisePropertyChanged("CreatedOn");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public int SchemaVersion
		{
			get
			{
				return this._schemaVersion;
			}
			set
			{
				if ((this._schemaVersion == value)) return;
				this.RaisePropertyChanging("SchemaVersion");
				this._schemaVersion = value;
				this.RaisePropertyChanged("SchemaVersion");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public int FormTemplateVersion
		{
			get
			{
				return this._formTemplateVersion;
			}
			set
			{
				if ((this._formTemplateVersion == value)) return;
				this.RaisePropertyChanging("FormTemplateVersion");
				this._formTemplateVersion = value;
				this.RaisePropertyChanged("FormTemplateVersion");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public string Data
		{
			get
			{
				return this._data;
			}
			set
			{
				if ((this._data == value)) return;
				this.RaisePropertyChanging("Data");
				this._data = value;
				this.RaisePropertyChanged("Data");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public FormStatus Status
		{
			get
			{
				return this._status;
			}
			set
			{
				if ((this._status == value)) return;
				this.RaisePropertyChanging("Status");
				this._status = value;
				this.RaisePropertyChanged("Status");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public System.Nullable<EntityEventType> LastEmailStatus
		{
			get
			{
				return this._lastEmailStatus;
			}
			set
			{
				// Value and presence are compared separately, so null and the enum's default count
				// as different, and going from null to the default still notifies.
				if ((this._lastEmailStatus.GetValueOrDefault() == value.GetValueOrDefault()) && (this._lastEmailStatus.HasValue == value.HasValue)) return;
				this.RaisePropertyChanging("LastEmailStatus");
				this._lastEmailStatus = value;
				this.RaisePropertyChanged("LastEmailStatus");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool IsSentToCustomer
		{
			get
			{
				return this._isSentToCustomer;
			}
			set
			{
				if ((this._isSentToCustomer == value)) return;
				this.RaisePropertyChanging("IsSentToCustomer");
				this._isSentToCustomer = value;
				this.RaisePropertyChanged("IsSentToCustomer");
			}
		}

        [Newtonsoft.Json.JsonProperty]
        [System.Runtime.Serialization.DataMember]
        public bool Published
		{
			get
			{
				return this._published;
			}
			set
			{
				if ((this._published == value)) return;
				this.RaisePropertyChanging("Published");
				this._published = value;
				this.RaisePropertyChanged("Published");
			}
		}
        #endregion Primitive Properties

        #region Navigation Properties
        public JobEntity Job
		{
			get
			{
				// An empty Guid means no job, so this returns null without consulting the context.
				if ((this.JobId == default(System.Guid))) return null;
				// Null when there is no DomainContext or when the context holds no JobEntity with
				// this key.
				return this.DomainContext?.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
			}
			set
			{
				// Compares against the currently resolved job, so assigning the same job again
				// does nothing.
				if ((this.Job == value)) return;
				if ((value != null))
				{
					// Assignment requires both entities to be attached to the same DomainContext;
					// otherwise it throws.
					if (((value.DomainContext == null) 
								|| ((this.DomainContext == null) 
								|| (value.DomainContext != this.DomainContext))))
					{
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					}
					// Setting JobId raises the JobId, Job and both parents' Forms notifications.
					this.JobId = ((System.Guid)(value.Key));
				}
				else
				{
					// Null clears the link by storing the empty Guid, which the getter maps back
					// to null.
					this.JobId = default(System.Guid);
				}
				this.RaisePropertyChanged("Job");
			}
		}
        #endregion Navigation Properties

        #region Custom Methods

        void OnCreatedByChanged()
        {
            RaisePropertyChanged("CreatedByName");
        }

        /// <summary>
        /// Serialized by Json.NET but not marked as a data member, and its setter raises no
        /// notifications.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public FormStateManager FormStateManager { get; set; }

        public string CreatedByName
        {
            get
            {
                // Searches MellatraDomainContext.Default on every read, not this entity's own
                // context, and yields null when no staff member has the CreatedBy id.
                var staff = MellatraDomainContext.Default.StaffMembers.FirstOrDefault(sm => sm.Id == this.CreatedBy);
                return staff?.FullName;
            }
        }

        public DateTime DisplayCreatedOnTime
        {
            get
            {
                // Returns CreatedOn as is, with no conversion.
                return this.CreatedOn;
            }
        }
		
		public string FormTemplateName
        {
            get
            {
				// Resolved from startup data on each read; null when the template id isn't listed.
				return FormTemplate.GetFormTemplateName(this.FormTemplateId);
            }
        }

        public override bool CanUpdate { 
            
            get 
            { 
                // Any status other than Draft makes the form read-only.
                return this.Status == FormStatus.Draft; 
            } 
        }

        public bool CanApprove
        {
            get
            {
                return this.Status == FormStatus.Draft;
            }
        }

        public bool CanResetToDraft
        {
            get
            {
                // Only Approved qualifies; Draft and every other status return false.
                return this.Status == FormStatus.Approved;
            }
        }

        #endregion Custom Methods

		#region Metadata 

		public class FormEntityMetadata
		{
			public FormEntityMetadata()
			{
			}

			/// <summary>
			/// Limits SerialNumber to 100 characters, requires a value and takes its display
			/// description from AppStrings.
			/// </summary>
			[Length(100)]
			[ValueRequired]
			[Description(typeof(AppStrings), "SerialNumber")]
			public string SerialNumber { get; set; }
		}
		#endregion Metadata
    }
}
