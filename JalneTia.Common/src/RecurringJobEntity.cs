/*
 * Keeps one recurring job record as an entity that reports every change and can be attached to a
 * DomainContext. Each setter compares the new value with the stored one and does nothing when they
 * are equal. Otherwise it raises a changing notice, stores the value, then raises a changed
 * notice. The foreign-key setters also look up the old and new parent entities in the context and
 * notify both through their "RecurringJobs" property. The navigation properties turn the stored
 * keys into parent entities through the context, and write keys back through those same setters.
 * The child collections scan whole entity sets for rows that carry this job's Id.
 */
namespace JalneTia
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A recurring job entity whose identity is its Guid Id. Its links to parents and children work
    /// only while it and the related entities share one DomainContext; with no context, the
    /// navigation getters return null.
    /// </summary>
    public class RecurringJobEntity :	
		Entity
    {
		/// <summary>
		/// Null means no recurring invoice is linked. In that case the RecurringInvoice getter
		/// returns null without asking the context.
		/// </summary>
		private Nullable<Guid> _RecurringInvoiceId;

		/// <summary>
		/// Backing value for Id, which Key returns. The child collections compare against it, and
		/// the Id setter refuses to change it once a context is set.
		/// </summary>
		private Guid _Id;

		private string _JobName;

		/// <summary>
		/// A plain int with no navigation property in this class, so its setter raises only its own
		/// notices and never touches other entities.
		/// </summary>
		private int _RecurringJobTypeId;

		private int _RecurringScheduleTypeId;

		private int _ScheduleInterval;

		private int _ScheduleOrdinal;

		private Nullable<DateTime> _StartTime;

		private Nullable<DateTime> _EndTime;

		/// <summary>
		/// This class stores the number as given. It applies no range check and does not use it to
		/// compute CreateNextOccurrenceOn or NextOccurrenceOn; any such calculation happens outside
		/// this class.
		/// </summary>
		private int _CreateNextOccurrenceOnDaysBefore;

		/// <summary>
		/// Non-nullable, so until it is assigned it holds default(DateTime), which is
		/// DateTime.MinValue, rather than null.
		/// </summary>
		private DateTime _CreateNextOccurrenceOn;

		private DateTime _NextOccurrenceOn;

		/// <summary>
		/// Nullable, unlike the two fields above, so null can be told apart from a real date.
		/// </summary>
		private Nullable<DateTime> _LastOccurrenceOn;

		private Nullable<DateTime> _StopOn;

		private string _JobContact;

		private string _JobContactPhoneNumber;

		private string _JobContactMobileNumber;

		private string _SiteContact;

		private string _SiteContactPhoneNumber;

		private string _SiteContactMobileNumber;

		private string _SiteAddress;

		private Nullable<double> _SiteAddressLatitude;

		private Nullable<double> _SiteAddressLongitude;

		/// <summary>
		/// The lower-case field backs the SiteAddressPlaceId property. The notices use the
		/// property's name, not the field's.
		/// </summary>
		private string _siteAddressPlaceId;

		private string _CustomerRef;

		private string _Description;

		private string _FormattedDescription;

		private string _Custom1;

		private string _Custom2;

		private string _Custom3;

		private string _Custom4;

		private DateTime _CreatedOn;

		private string _CreatedBy;

		/// <summary>
		/// Zero stands for no status. The JobStatus getter returns null for it, and the JobStatus
		/// setter writes 0 when given null.
		/// </summary>
		private int _JobStatusId;

		/// <summary>
		/// Null means no job type. The JobType getter checks HasValue and returns null before any
		/// lookup.
		/// </summary>
		private Nullable<Guid> _JobTypeId;

		private Nullable<Guid> _JobType2Id;

		/// <summary>
		/// Guid is not nullable here, so default(Guid) stands for no customer. Both the Customer
		/// getter and the Customer setter use it that way.
		/// </summary>
		private Guid _CustomerId;

		private Nullable<Guid> _CustomerLocationId;

		/// <summary>
		/// Same rule as the customer key: default(Guid) means no price group, as PriceGroup shows.
		/// </summary>
		private Guid _PriceGroupId;

		/// <summary>
		/// Returns Id boxed as an object. Code that reads Key must unbox it as a Guid, as the child
		/// collections below do with (Guid)this.Key.
		/// </summary>
		public override object Key
		{
			get
			{
				return this.Id;
			}
		}

        /// <summary>
        /// Every public scalar property carries both the Newtonsoft.Json and DataContract member
        /// attributes. The navigation and collection properties further down carry neither.
        /// </summary>
        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<Guid> RecurringInvoiceId
        	{
        		get
        		{
        			return this._RecurringInvoiceId;
        		}
        		set
        		{
        			// The lifted != on Nullable<Guid> treats null and null as equal, and null and
        			// any Guid as different. Setting null twice therefore raises nothing the
        			// second time.
        			if (this._RecurringInvoiceId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _RecurringInvoice1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), this._RecurringInvoiceId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _RecurringInvoice1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(RecurringInvoiceEntity), value) : null;

        				// Changing notices go out before the field is written, for this entity and
        				// for both parents. The old parent was found from the field's current
        				// value, so that lookup must stay above the assignment. Example: moving
        				// from invoice A to invoice B gives A and B each a changing and a changed
        				// notice for "RecurringJobs".
        				RaisePropertyChanging("RecurringInvoiceId");
						// "RecurringInvoice" is raised with the key because that navigation getter
						// reads RecurringInvoiceId. Any listener bound to the entity needs to hear
						// that it now resolves differently.
						RaisePropertyChanging("RecurringInvoice");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_RecurringInvoice1TempPKEntity != null) { _RecurringInvoice1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_RecurringInvoice1TempFKEntity != null) { _RecurringInvoice1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				// Stored between the two batches of notices, so changing listeners see the
        				// old value and changed listeners see the new one.
        				this._RecurringInvoiceId = value;
        				// These changed notices mirror the changing notices above in the same
        				// order: key, then navigation property, then old parent, then new parent.
        				this.RaisePropertyChanged("RecurringInvoiceId");
						this.RaisePropertyChanged("RecurringInvoice");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_RecurringInvoice1TempPKEntity != null) { _RecurringInvoice1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_RecurringInvoice1TempFKEntity != null) { _RecurringInvoice1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Guid Id
        	{
        		get
        		{
        			return this._Id;
        		}
        		set
        		{
        			// The value is compared first, so assigning the current Id is allowed even
        			// while a context is set.
        			if (this._Id != value)
        			{
						// If the context is not null we don't allow keys to be changed
						if (this.DomainContext != null)
						{
							// A different Id is refused while a context is set. A detached
							// instance can be given any Id before it is attached.
							throw new Exception(KeyPropertyChangeError);
						}
						
						// A plain scalar setter. Unlike the foreign-key setters it touches no
						// other entity.
						this.RaisePropertyChanging("Id");

        				this._Id = value;
        				this.RaisePropertyChanged("Id");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string JobName
        	{
        		get
        		{
        			return this._JobName;
        		}
        		set
        		{
        			// C# string != compares contents, so assigning an equal string raises nothing.
        			// Null and "" count as different values.
        			if (this._JobName != value)
        			{
						this.RaisePropertyChanging("JobName");

        				this._JobName = value;
        				this.RaisePropertyChanged("JobName");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int RecurringJobTypeId
        	{
        		get
        		{
        			return this._RecurringJobTypeId;
        		}
        		set
        		{
        			if (this._RecurringJobTypeId != value)
        			{
						this.RaisePropertyChanging("RecurringJobTypeId");

        				this._RecurringJobTypeId = value;
        				this.RaisePropertyChanged("RecurringJobTypeId");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int RecurringScheduleTypeId
        	{
        		get
        		{
        			return this._RecurringScheduleTypeId;
        		}
        		set
        		{
        			// Schedule numbers are stored without validation. Any int, including zero and
        			// negatives, is accepted here.
        			if (this._RecurringScheduleTypeId != value)
        			{
						this.RaisePropertyChanging("RecurringScheduleTypeId");

        				this._RecurringScheduleTypeId = value;
        				this.RaisePropertyChanged("RecurringScheduleTypeId");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int ScheduleInterval
        	{
        		get
        		{
        			return this._ScheduleInterval;
        		}
        		set
        		{
        			if (this._ScheduleInterval != value)
        			{
						this.RaisePropertyChanging("ScheduleInterval");

        				this._ScheduleInterval = value;
        				this.RaisePropertyChanged("ScheduleInterval");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int ScheduleOrdinal
        	{
        		get
        		{
        			return this._ScheduleOrdinal;
        		}
        		set
        		{
        			if (this._ScheduleOrdinal != value)
        			{
						this.RaisePropertyChanging("ScheduleOrdinal");

        				this._ScheduleOrdinal = value;
        				this.RaisePropertyChanged("ScheduleOrdinal");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<DateTime> StartTime
        	{
        		get
        		{
        			return this._StartTime;
        		}
        		set
        		{
        			// Lifted comparison of DateTime?. Clearing to null from a value raises
        			// notices, and null to null does not.
        			if (this._StartTime != value)
        			{
						this.RaisePropertyChanging("StartTime");

        				this._StartTime = value;
        				this.RaisePropertyChanged("StartTime");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<DateTime> EndTime
        	{
        		get
        		{
        			return this._EndTime;
        		}
        		set
        		{
        			if (this._EndTime != value)
        			{
						this.RaisePropertyChanging("EndTime");

        				this._EndTime = value;
        				this.RaisePropertyChanged("EndTime");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int CreateNextOccurrenceOnDaysBefore
        	{
        		get
        		{
        			return this._CreateNextOccurrenceOnDaysBefore;
        		}
        		set
        		{
        			if (this._CreateNextOccurrenceOnDaysBefore != value)
        			{
						this.RaisePropertyChanging("CreateNextOccurrenceOnDaysBefore");

        				this._CreateNextOccurrenceOnDaysBefore = value;
        				this.RaisePropertyChanged("CreateNextOccurrenceOnDaysBefore");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public DateTime CreateNextOccurrenceOn
        	{
        		get
        		{
        			return this._CreateNextOccurrenceOn;
        		}
        		set
        		{
        			// DateTime != compares only Ticks and ignores Kind. A value with the same
        			// ticks but another Kind is treated as unchanged and is not stored.
        			if (this._CreateNextOccurrenceOn != value)
        			{
						this.RaisePropertyChanging("CreateNextOccurrenceOn");

        				this._CreateNextOccurrenceOn = value;
        				this.RaisePropertyChanged("CreateNextOccurrenceOn");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public DateTime NextOccurrenceOn
        	{
        		get
        		{
        			return this._NextOccurrenceOn;
        		}
        		set
        		{
        			if (this._NextOccurrenceOn != value)
        			{
						this.RaisePropertyChanging("NextOccurrenceOn");

        				this._NextOccurrenceOn = value;
        				this.RaisePropertyChanged("NextOccurrenceOn");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<DateTime> LastOccurrenceOn
        	{
        		get
        		{
        			return this._LastOccurrenceOn;
        		}
        		set
        		{
        			if (this._LastOccurrenceOn != value)
        			{
						this.RaisePropertyChanging("LastOccurrenceOn");

        				this._LastOccurrenceOn = value;
        				this.RaisePropertyChanged("LastOccurrenceOn");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<DateTime> StopOn
        	{
        		get
        		{
        			return this._StopOn;
        		}
        		set
        		{
        			if (this._StopOn != value)
        			{
						this.RaisePropertyChanging("StopOn");

        				this._StopOn = value;
        				this.RaisePropertyChanged("StopOn");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string JobContact
        	{
        		get
        		{
        			return this._JobContact;
        		}
        		set
        		{
        			if (this._JobContact != value)
        			{
						this.RaisePropertyChanging("JobContact");

        				this._JobContact = value;
        				this.RaisePropertyChanged("JobContact");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string JobContactPhoneNumber
        	{
        		get
        		{
        			return this._JobContactPhoneNumber;
        		}
        		set
        		{
        			if (this._JobContactPhoneNumber != value)
        			{
						this.RaisePropertyChanging("JobContactPhoneNumber");

        				this._JobContactPhoneNumber = value;
        				this.RaisePropertyChanged("JobContactPhoneNumber");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string JobContactMobileNumber
        	{
        		get
        		{
        			return this._JobContactMobileNumber;
        		}
        		set
        		{
        			if (this._JobContactMobileNumber != value)
        			{
						this.RaisePropertyChanging("JobContactMobileNumber");

        				this._JobContactMobileNumber = value;
        				this.RaisePropertyChanged("JobContactMobileNumber");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string SiteContact
        	{
        		get
        		{
        			return this._SiteContact;
        		}
        		set
        		{
        			if (this._SiteContact != value)
        			{
						this.RaisePropertyChanging("SiteContact");

        				this._SiteContact = value;
        				this.RaisePropertyChanged("SiteContact");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string SiteContactPhoneNumber
        	{
        		get
        		{
        			return this._SiteContactPhoneNumber;
        		}
        		set
        		{
        			if (this._SiteContactPhoneNumber != value)
        			{
						this.RaisePropertyChanging("SiteContactPhoneNumber");

        				this._SiteContactPhoneNumber = value;
        				this.RaisePropertyChanged("SiteContactPhoneNumber");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string SiteContactMobileNumber
        	{
        		get
        		{
        			return this._SiteContactMobileNumber;
        		}
        		set
        		{
        			if (this._SiteContactMobileNumber != value)
        			{
						this.RaisePropertyChanging("SiteContactMobileNumber");

        				this._SiteContactMobileNumber = value;
        				this.RaisePropertyChanged("SiteContactMobileNumber");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string SiteAddress
        	{
        		get
        		{
        			return this._SiteAddress;
        		}
        		set
        		{
        			if (this._SiteAddress != value)
        			{
						this.RaisePropertyChanging("SiteAddress");

        				this._SiteAddress = value;
        				this.RaisePropertyChanged("SiteAddress");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<double> SiteAddressLatitude
        	{
        		get
        		{
        			return this._SiteAddressLatitude;
        		}
        		set
        		{
        			// Nullable<double> comparison. Null and a number differ, and two equal doubles
        			// suppress the notices.
        			if (this._SiteAddressLatitude != value)
        			{
						this.RaisePropertyChanging("SiteAddressLatitude");

        				this._SiteAddressLatitude = value;
        				this.RaisePropertyChanged("SiteAddressLatitude");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<double> SiteAddressLongitude
        	{
        		get
        		{
        			return this._SiteAddressLongitude;
        		}
        		set
        		{
        			if (this._SiteAddressLongitude != value)
        			{
						this.RaisePropertyChanging("SiteAddressLongitude");

        				this._SiteAddressLongitude = value;
        				this.RaisePropertyChanged("SiteAddressLongitude");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string SiteAddressPlaceId
        	{
        		get
        		{
        			return this._siteAddressPlaceId;
        		}
        		set
        		{
        			// Reads and writes the lower-case field declared earlier, while the notices
        			// carry the property name "SiteAddressPlaceId".
        			if (this._siteAddressPlaceId != value)
        			{
						this.RaisePropertyChanging("SiteAddressPlaceId");

        				this._siteAddressPlaceId = value;
        				this.RaisePropertyChanged("SiteAddressPlaceId");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string CustomerRef
        	{
        		get
        		{
        			return this._CustomerRef;
        		}
        		set
        		{
        			if (this._CustomerRef != value)
        			{
						this.RaisePropertyChanging("CustomerRef");

        				this._CustomerRef = value;
        				this.RaisePropertyChanged("CustomerRef");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string Description
        	{
        		get
        		{
        			return this._Description;
        		}
        		set
        		{
        			if (this._Description != value)
        			{
						this.RaisePropertyChanging("Description");

        				this._Description = value;
        				this.RaisePropertyChanged("Description");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string FormattedDescription
        	{
        		get
        		{
        			return this._FormattedDescription;
        		}
        		set
        		{
        			if (this._FormattedDescription != value)
        			{
						this.RaisePropertyChanging("FormattedDescription");

        				this._FormattedDescription = value;
        				this.RaisePropertyChanged("FormattedDescription");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string Custom1
        	{
        		get
        		{
        			return this._Custom1;
        		}
        		set
        		{
        			if (this._Custom1 != value)
        			{
						this.RaisePropertyChanging("Custom1");

        				this._Custom1 = value;
        				this.RaisePropertyChanged("Custom1");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string Custom2
        	{
        		get
        		{
        			return this._Custom2;
        		}
        		set
        		{
        			if (this._Custom2 != value)
        			{
						this.RaisePropertyChanging("Custom2");

        				this._Custom2 = value;
        				this.RaisePropertyChanged("Custom2");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string Custom3
        	{
        		get
        		{
        			return this._Custom3;
        		}
        		set
        		{
        			if (this._Custom3 != value)
        			{
						this.RaisePropertyChanging("Custom3");

        				this._Custom3 = value;
        				this.RaisePropertyChanged("Custom3");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string Custom4
        	{
        		get
        		{
        			return this._Custom4;
        		}
        		set
        		{
        			if (this._Custom4 != value)
        			{
						this.RaisePropertyChanging("Custom4");

        				this._Custom4 = value;
        				this.RaisePropertyChanged("Custom4");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public DateTime CreatedOn
        	{
        		get
        		{
        			return this._CreatedOn;
        		}
        		set
        		{
        			// CreatedOn uses the same Ticks-only DateTime comparison as the other
        			// non-nullable dates.
        			if (this._CreatedOn != value)
        			{
						this.RaisePropertyChanging("CreatedOn");

        				this._CreatedOn = value;
        				this.RaisePropertyChanged("CreatedOn");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public string CreatedBy
        	{
        		get
        		{
        			return this._CreatedBy;
        		}
        		set
        		{
        			if (this._CreatedBy != value)
        			{
						this.RaisePropertyChanging("CreatedBy");

        				this._CreatedBy = value;
        				this.RaisePropertyChanged("CreatedBy");
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public int JobStatusId
        	{
        		get
        		{
        			return this._JobStatusId;
        		}
        		set
        		{
        			// Same pattern as RecurringInvoiceId, with an int key. Both the old and the
        			// new status id are boxed and passed to FindEntityByKey, including 0, which
        			// this class uses for no status.
        			if (this._JobStatusId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _JobStatus1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobStatusEntity), this._JobStatusId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _JobStatus1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobStatusEntity), value) : null;

        				// "JobStatus" is raised together with "JobStatusId" because the JobStatus
        				// getter is derived from this key.
        				RaisePropertyChanging("JobStatusId");
						RaisePropertyChanging("JobStatus");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobStatus1TempPKEntity != null) { _JobStatus1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_JobStatus1TempFKEntity != null) { _JobStatus1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				// Assigned after the old parent lookup above, which needs the previous id.
        				this._JobStatusId = value;
        				this.RaisePropertyChanged("JobStatusId");
						this.RaisePropertyChanged("JobStatus");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobStatus1TempPKEntity != null) { _JobStatus1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_JobStatus1TempFKEntity != null) { _JobStatus1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<Guid> JobTypeId
        	{
        		get
        		{
        			return this._JobTypeId;
        		}
        		set
        		{
        			// Nullable key. Moving from null to a type means the old-parent lookup is
        			// called with a null key; what it returns for that case is up to the context.
        			if (this._JobTypeId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _JobType1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobTypeEntity), this._JobTypeId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _JobType1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobTypeEntity), value) : null;

        				RaisePropertyChanging("JobTypeId");
						RaisePropertyChanging("JobType");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobType1TempPKEntity != null) { _JobType1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_JobType1TempFKEntity != null) { _JobType1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				this._JobTypeId = value;
        				this.RaisePropertyChanged("JobTypeId");
						this.RaisePropertyChanged("JobType");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobType1TempPKEntity != null) { _JobType1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_JobType1TempFKEntity != null) { _JobType1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<Guid> JobType2Id
        	{
        		get
        		{
        			return this._JobType2Id;
        		}
        		set
        		{
        			// Same parent notification pattern, for the second job type reference and its
        			// own navigation property JobType2.
        			if (this._JobType2Id != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _JobType2_1_1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobType2Entity), this._JobType2Id) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _JobType2_1_1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(JobType2Entity), value) : null;

        				RaisePropertyChanging("JobType2Id");
						RaisePropertyChanging("JobType2");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobType2_1_1TempPKEntity != null) { _JobType2_1_1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_JobType2_1_1TempFKEntity != null) { _JobType2_1_1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				this._JobType2Id = value;
        				this.RaisePropertyChanged("JobType2Id");
						this.RaisePropertyChanged("JobType2");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_JobType2_1_1TempPKEntity != null) { _JobType2_1_1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_JobType2_1_1TempFKEntity != null) { _JobType2_1_1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Guid CustomerId
        	{
        		get
        		{
        			return this._CustomerId;
        		}
        		set
        		{
        			// Customer key. The old and new CustomerEntity, when found, are both told that
        			// their "RecurringJobs" changed.
        			if (this._CustomerId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _Customer1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), this._CustomerId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _Customer1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), value) : null;

        				RaisePropertyChanging("CustomerId");
						RaisePropertyChanging("Customer");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_Customer1TempPKEntity != null) { _Customer1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_Customer1TempFKEntity != null) { _Customer1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				this._CustomerId = value;
        				this.RaisePropertyChanged("CustomerId");
						this.RaisePropertyChanged("Customer");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_Customer1TempPKEntity != null) { _Customer1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_Customer1TempFKEntity != null) { _Customer1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Nullable<Guid> CustomerLocationId
        	{
        		get
        		{
        			return this._CustomerLocationId;
        		}
        		set
        		{
        			// Optional location key. Null is a legal value and is what the
        			// CustomerLocation setter writes when given null.
        			if (this._CustomerLocationId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _CustomerLocation1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), this._CustomerLocationId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _CustomerLocation1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), value) : null;

        				RaisePropertyChanging("CustomerLocationId");
						RaisePropertyChanging("CustomerLocation");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_CustomerLocation1TempPKEntity != null) { _CustomerLocation1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_CustomerLocation1TempFKEntity != null) { _CustomerLocation1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				this._CustomerLocationId = value;
        				this.RaisePropertyChanged("CustomerLocationId");
						this.RaisePropertyChanged("CustomerLocation");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_CustomerLocation1TempPKEntity != null) { _CustomerLocation1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_CustomerLocation1TempFKEntity != null) { _CustomerLocation1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

        [global::Newtonsoft.Json.JsonProperty()]
        [global::System.Runtime.Serialization.DataMember()]
        	public Guid PriceGroupId
        	{
        		get
        		{
        			return this._PriceGroupId;
        		}
        		set
        		{
        			// Non-nullable price group key. Its notices follow the same order as the other
        			// foreign keys.
        			if (this._PriceGroupId != value)
        			{
						// Get existing foreign EntityRef entity
						Entity _PriceGroup1TempPKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), this._PriceGroupId) : null;
 						// We MUST set the child's ID in order for navigation properties to function
						// so we get the entity it was pointing to if there is any
						Entity _PriceGroup1TempFKEntity = (this.DomainContext != null) ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value) : null;

        				RaisePropertyChanging("PriceGroupId");
						RaisePropertyChanging("PriceGroup");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_PriceGroup1TempPKEntity != null) { _PriceGroup1TempPKEntity.RaisePropertyChanging("RecurringJobs"); }
						if (_PriceGroup1TempFKEntity != null) { _PriceGroup1TempFKEntity.RaisePropertyChanging("RecurringJobs"); }

        				this._PriceGroupId = value;
        				this.RaisePropertyChanged("PriceGroupId");
						this.RaisePropertyChanged("PriceGroup");
						// If the entity was found, trigger RecurringJobs collection changed on all of them
						if (_PriceGroup1TempPKEntity != null) { _PriceGroup1TempPKEntity.RaisePropertyChanged("RecurringJobs"); }
						if (_PriceGroup1TempFKEntity != null) { _PriceGroup1TempFKEntity.RaisePropertyChanged("RecurringJobs"); }
        			}
        		}
        	}

		public JobStatusEntity JobStatus
		{
            get
            {
                // With no context or the zero sentinel, this returns null without a lookup.
                if (this.DomainContext == null || this.JobStatusId == 0)
                {
					return null;
				}

                // Resolved fresh on each read through the context, so the result tracks
                // JobStatusId and is never cached here.
                return this.DomainContext.FindEntityByEntityKey<JobStatusEntity>(new EntityKey(typeof(JobStatusEntity), this.JobStatusId));
			}
			set
			{
				// Compares with the currently resolved parent and leaves early if it is the same.
				// Repeated assignments raise nothing.
				if (this.JobStatus == value)
				{
					return;
				}
					
				if (value != null)
				{
					// A non-null parent is accepted only when both entities are attached to the
					// very same context. Assigning null skips this check.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// Unboxes the parent's Key as an int. This works only if JobStatusEntity's Key
					// is a boxed int. The assignment goes through the JobStatusId setter, which
					// raises the key and parent notices.
					this.JobStatusId = (int)value.Key;
				}
				else
				{
					// Null maps to the zero sentinel, which the getter reads back as null.
					this.JobStatusId = 0;
				} 

				// Raised after the key setter has already raised "JobStatus". Listeners therefore
				// get that changed notice twice when the key moves.
				this.RaisePropertyChanged("JobStatus");
			}
		}

		public JobTypeEntity JobType
		{
            get
            {
                // Checks HasValue rather than a sentinel, because the key is nullable.
                if (this.DomainContext == null || !this.JobTypeId.HasValue)
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<JobTypeEntity>(new EntityKey(typeof(JobTypeEntity), this.JobTypeId));
			}
			set
			{
				if (this.JobType == value)
				{
					return;
				}
					
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// Unboxing a boxed Guid to Nullable<Guid> is allowed, so the parent's Key must
					// be a boxed Guid.
					this.JobTypeId = (Nullable<Guid>)value.Key;
				}
				else
				{
					// Clearing writes null through the key setter, so the old parent still
					// receives its "RecurringJobs" notices.
					this.JobTypeId = null;
				} 

				this.RaisePropertyChanged("JobType");
			}
		}

		public JobType2Entity JobType2
		{
            get
            {
                // Same rules as JobType, applied to the second job type key.
                if (this.DomainContext == null || !this.JobType2Id.HasValue)
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<JobType2Entity>(new EntityKey(typeof(JobType2Entity), this.JobType2Id));
			}
			set
			{
				if (this.JobType2 == value)
				{
					return;
				}
					
				if (value != null)
				{
					// The context check is identical to the other navigation setters. An entity
					// from another context, or a detached one, raises an exception.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					this.JobType2Id = (Nullable<Guid>)value.Key;
				}
				else
				{
					this.JobType2Id = null;
				} 

				this.RaisePropertyChanged("JobType2");
			}
		}

		public RecurringInvoiceEntity RecurringInvoice
		{
            get
            {
                // No lookup runs when no invoice id is stored or the entity is detached.
                if (this.DomainContext == null || !this.RecurringInvoiceId.HasValue)
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<RecurringInvoiceEntity>(new EntityKey(typeof(RecurringInvoiceEntity), this.RecurringInvoiceId));
			}
			set
			{
				if (this.RecurringInvoice == value)
				{
					return;
				}
					
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// Goes through the RecurringInvoiceId setter, so the old and new invoices both
					// get their "RecurringJobs" notices.
					this.RecurringInvoiceId = (Nullable<Guid>)value.Key;
				}
				else
				{
					this.RecurringInvoiceId = null;
				} 

				this.RaisePropertyChanged("RecurringInvoice");
			}
		}

		public CustomerEntity Customer
		{
            get
            {
                // Because the key is not nullable, default(Guid) plays the role of null here.
                if (this.DomainContext == null || this.CustomerId == default(Guid))
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), this.CustomerId));
			}
			set
			{
				if (this.Customer == value)
				{
					return;
				}
					
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// A plain Guid cast unboxes the parent's Key. The CustomerId setter then
					// raises the notices.
					this.CustomerId = (Guid)value.Key;
				}
				else
				{
					// Clearing stores default(Guid), the same value the getter treats as no
					// customer.
					this.CustomerId = default(Guid);
				} 

				this.RaisePropertyChanged("Customer");
			}
		}

		public CustomerLocationEntity CustomerLocation
		{
            get
            {
                // An optional link, so the getter tests HasValue like the other nullable keys.
                if (this.DomainContext == null || !this.CustomerLocationId.HasValue)
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<CustomerLocationEntity>(new EntityKey(typeof(CustomerLocationEntity), this.CustomerLocationId));
			}
			set
			{
				if (this.CustomerLocation == value)
				{
					return;
				}
					
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// Writes the parent's key through CustomerLocationId, so the location entities
					// are notified.
					this.CustomerLocationId = (Nullable<Guid>)value.Key;
				}
				else
				{
					this.CustomerLocationId = null;
				} 

				this.RaisePropertyChanged("CustomerLocation");
			}
		}

		public PriceGroupEntity PriceGroup
		{
            get
            {
                // Same default(Guid) rule as Customer.
                if (this.DomainContext == null || this.PriceGroupId == default(Guid))
                {
					return null;
				}

                return this.DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), this.PriceGroupId));
			}
			set
			{
				if (this.PriceGroup == value)
				{
					return;
				}
					
				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// Unboxes the price group's Key as a Guid and stores it through PriceGroupId.
					this.PriceGroupId = (Guid)value.Key;
				}
				else
				{
					this.PriceGroupId = default(Guid);
				} 

				this.RaisePropertyChanged("PriceGroup");
			}
		}

		/// <summary>
		/// This collection, and the three after it, need an attached DomainContext. They read
		/// this.DomainContext with no null check.
		/// </summary>
		public IEnumerable<RecurringJobStaffMemberEntity> RecurringJobStaffMembers
		{
			get
			{
				// A new list is built on every read. Callers get a snapshot that later changes to
				// the entity set do not update.
				List<RecurringJobStaffMemberEntity> temp = new List<RecurringJobStaffMemberEntity>();
				// Walks every entity of this type in the context, so the cost grows with the whole
				// set and not with this job's children.
				foreach (RecurringJobStaffMemberEntity entity in this.DomainContext.GetEntitySet<RecurringJobStaffMemberEntity>())
				{
					// A child belongs to this job when its RecurringJobId equals this entity's Id,
					// which comes from unboxing Key.
					if (entity.RecurringJobId == (Guid)this.Key)
					{
						temp.Add(entity);
				    }
				}
				// Returns an empty list, never null, when no child matches.
				return temp;
			}
		}

		public IEnumerable<JobEntity> Jobs
		{
			get
			{
				// Same full scan, over the JobEntity set, matching each job's RecurringJobId
				// against this Id.
				List<JobEntity> temp = new List<JobEntity>();
				foreach (JobEntity entity in this.DomainContext.GetEntitySet<JobEntity>())
				{
					if (entity.RecurringJobId == (Guid)this.Key)
					{
						temp.Add(entity);
				    }
				}
				return temp;
			}
		}

		public IEnumerable<RecurringJobTaskEntity> RecurringJobTasks
		{
			get
			{
				// Task children are found the same way, by scanning the whole task set on each
				// read.
				List<RecurringJobTaskEntity> temp = new List<RecurringJobTaskEntity>();
				foreach (RecurringJobTaskEntity entity in this.DomainContext.GetEntitySet<RecurringJobTaskEntity>())
				{
					if (entity.RecurringJobId == (Guid)this.Key)
					{
						temp.Add(entity);
				    }
				}
				return temp;
			}
		}

		public IEnumerable<RecurringJobTaskStaffMemberEntity> RecurringJobTaskStaffMembers
		{
			get
			{
				// Task staff rows also carry RecurringJobId directly, so they are matched against
				// this job without going through the task entities.
				List<RecurringJobTaskStaffMemberEntity> temp = new List<RecurringJobTaskStaffMemberEntity>();
				foreach (RecurringJobTaskStaffMemberEntity entity in this.DomainContext.GetEntitySet<RecurringJobTaskStaffMemberEntity>())
				{
					if (entity.RecurringJobId == (Guid)this.Key)
					{
						temp.Add(entity);
				    }
				}
				return temp;
			}
		}

		/// <summary>
		/// Sends a "RecurringJobs" notice to each of the seven parent types through the given
		/// context. It reads the backing fields directly, so it raises no notices on this entity
		/// itself.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
            // Nullable keys may be null and the int and Guid keys may hold their sentinels. How
            // RaiseParentCollectionChanged handles those values is up to the base class.
            RaiseParentCollectionChanged(context, this._RecurringInvoiceId, typeof(RecurringInvoiceEntity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._JobStatusId, typeof(JobStatusEntity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._JobTypeId, typeof(JobTypeEntity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._JobType2Id, typeof(JobType2Entity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._CustomerId, typeof(CustomerEntity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._CustomerLocationId, typeof(CustomerLocationEntity), "RecurringJobs"); 
			RaiseParentCollectionChanged(context, this._PriceGroupId, typeof(PriceGroupEntity), "RecurringJobs"); 
		}

		/// <summary>
		/// Builds a display label from the resolved customer and location, each looked up through
		/// the context.
		/// </summary>
		public string CustomerAndCustomerLocationCaption
		{
			get
			{
				// Returns null when detached, when CustomerId is default(Guid), or when the
				// customer is not in the context.
				if (this.Customer == null)
				{
					return null;
				}

				// Example: CustomerName "Main" with LocationName "Rear yard" gives "Main - Rear
				// yard". With no location it gives just "Main". Each property read here repeats
				// its context lookup.
				return this.CustomerLocation == null ? this.Customer.CustomerName : this.Customer.CustomerName + " - " + this.CustomerLocation.LocationName;
			}
		}
    }
}
