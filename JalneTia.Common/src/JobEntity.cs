/*
 * Holds one job record: stored fields and foreign keys that raise change notifications, links to
 * parent records looked up through the attached DomainContext, child lists built by scanning the
 * context's entity sets for a matching JobId, and derived captions and money totals. Several
 * setters call private On...Changed handlers that cascade further. Picking a customer copies its
 * price group, tax method, contacts and address, and changing the tax method recalculates line
 * totals. The materials totals read the cached _jobProducts and _jobMiscCosts fields, so the
 * JobProducts or JobMiscCosts getter must run first to refresh them. Most cascades are skipped
 * while the job has no DomainContext or while InCopyOperation is set. Site addresses are geocoded
 * after a 100 ms delay, and may wait on a mapping lookup.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia
{
	// Schema element: Jobs

	[Metadata(typeof(JobEntityMetadata))]
	public class JobEntity : Entity
	{
		/// <summary>
		/// Supplies the validation and display attributes for the properties of the same names.
		/// Customer, PriceGroup and TaxCalculationMethod carry ValueRequired, and the text fields
		/// carry length limits, for example at most 50 characters for JobContact and 300 for
		/// SiteAddress.
		/// </summary>
		public class JobEntityMetadata
		{
			[ValueRequired, Description(typeof(AppStrings), "Customer")]
			public CustomerEntity Customer { get; set; }

			[ValueRequired, Description(typeof(AppStrings), "PriceGroup")]
			public PriceGroupEntity PriceGroup { get; set; }

			[ValueRequired, Description(typeof(AppStrings), "TaxCalculationMethodId")]
			public TaxCalculationMethod TaxCalculationMethod { get; set; }

			[Length(50), Description(typeof(AppStrings), "JobContact")]
			public string JobContact { get; set; }

			[Length(30), Description(typeof(AppStrings), "JobContactPhoneNumber")]
			public string JobContactPhoneNumber { get; set; }

			[Length(30), Description(typeof(AppStrings), "JobContactMobileNumber")]
			public string JobContactMobileNumber { get; set; }

			[Length(50), Description(typeof(AppStrings), "SiteContact")]
			public string SiteContact { get; set; }

			[Length(30), Description(typeof(AppStrings), "SiteContactPhoneNumber")]
			public string SiteContactPhoneNumber { get; set; }

			[Length(30), Description(typeof(AppStrings), "SiteContactMobileNumber")]
			public string SiteContactMobileNumber { get; set; }

			[Length(300), Description(typeof(AppStrings), "SiteAddress")]
			public string SiteAddress { get; set; }

			/// <summary>
			/// The label key CustomerReference differs from the property name CustomerRef, so only
			/// the label is looked up under the longer key.
			/// </summary>
			[Length(100), Description(typeof(AppStrings), "CustomerReference")]
			public string CustomerRef { get; set; }

			[Length(100), Description(typeof(AppStrings), "Custom1")]
			public string Custom1 { get; set; }

			[Length(100), Description(typeof(AppStrings), "Custom2")]
			public string Custom2 { get; set; }

			[Length(100), Description(typeof(AppStrings), "Custom3")]
			public string Custom3 { get; set; }

			[Length(100), Description(typeof(AppStrings), "Custom4")]
			public string Custom4 { get; set; }
		}

		/// <summary>
		/// Backing field for the primary key; Key exposes it boxed, and every child collection
		/// getter compares its items' JobId against a cast of Key.
		/// </summary>
		private System.Guid _Id;
		public override object Key => Id;
		[JsonProperty, DataMember]
		public global::System.Guid Id
		{
			get { return this._Id; }
			set
			{
				// Assigning the same key is a no-op even when attached, so the exception below
				// only fires for a real change.
				if (this._Id == value)
					return;

				// Once the entity belongs to a DomainContext its key is fixed, because the context
				// and every child's JobId refer to it.
				if (this.DomainContext != null)
					throw new System.Exception(Entity.KeyPropertyChangeError);

				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		private string _JobNumber;
		[JsonProperty, DataMember]
		public string JobNumber
		{
			get { return this._JobNumber; }
			set
			{
				if (this._JobNumber == value)
					return;

				// Each plain setter follows the same order: skip when equal, raise Changing,
				// store, raise Changed. A listener therefore sees the old value in Changing and
				// the new one in Changed.
				this.RaisePropertyChanging("JobNumber");
				this._JobNumber = value;
				this.RaisePropertyChanged("JobNumber");
			}
		}

		private int _JobSequence;
		[JsonProperty, DataMember]
		public int JobSequence
		{
			get { return this._JobSequence; }
			set
			{
				if (this._JobSequence == value)
					return;

				this.RaisePropertyChanging("JobSequence");
				this._JobSequence = value;
				this.RaisePropertyChanged("JobSequence");
			}
		}

		private string _JobContact;
		[JsonProperty, DataMember]
		public string JobContact
		{
			get { return this._JobContact; }
			set
			{
				if (this._JobContact == value)
					return;

				this.RaisePropertyChanging("JobContact");
				this._JobContact = value;
				this.RaisePropertyChanged("JobContact");
			}
		}

		private string _JobContactPhoneNumber;
		[JsonProperty, DataMember]
		public string JobContactPhoneNumber
		{
			get { return this._JobContactPhoneNumber; }
			set
			{
				if (this._JobContactPhoneNumber == value)
					return;

				this.RaisePropertyChanging("JobContactPhoneNumber");
				this._JobContactPhoneNumber = value;
				this.RaisePropertyChanged("JobContactPhoneNumber");
				// PrimaryPhoneNumber is derived from this number, so its listeners are told too.
				OnJobContactPhoneNumberChanged();
			}
		}

		private string _JobContactMobileNumber;
		[JsonProperty, DataMember]
		public string JobContactMobileNumber
		{
			get { return this._JobContactMobileNumber; }
			set
			{
				if (this._JobContactMobileNumber == value)
					return;

				this.RaisePropertyChanging("JobContactMobileNumber");
				this._JobContactMobileNumber = value;
				this.RaisePropertyChanged("JobContactMobileNumber");
				// A mobile number feeds both PrimaryPhoneNumber and PrimaryMobileNumber, so the
				// handler raises both.
				OnJobContactMobileNumberChanged();
			}
		}

		private string _SiteContact;
		[JsonProperty, DataMember]
		public string SiteContact
		{
			get { return this._SiteContact; }
			set
			{
				if (this._SiteContact == value)
					return;

				this.RaisePropertyChanging("SiteContact");
				this._SiteContact = value;
				this.RaisePropertyChanged("SiteContact");
			}
		}

		private string _SiteContactPhoneNumber;
		[JsonProperty, DataMember]
		public string SiteContactPhoneNumber
		{
			get { return this._SiteContactPhoneNumber; }
			set
			{
				if (this._SiteContactPhoneNumber == value)
					return;

				this.RaisePropertyChanging("SiteContactPhoneNumber");
				this._SiteContactPhoneNumber = value;
				this.RaisePropertyChanged("SiteContactPhoneNumber");
				OnSiteContactPhoneNumberChanged();
			}
		}

		private string _SiteContactMobileNumber;
		[JsonProperty, DataMember]
		public string SiteContactMobileNumber
		{
			get { return this._SiteContactMobileNumber; }
			set
			{
				if (this._SiteContactMobileNumber == value)
					return;

				this.RaisePropertyChanging("SiteContactMobileNumber");
				this._SiteContactMobileNumber = value;
				this.RaisePropertyChanged("SiteContactMobileNumber");
				OnSiteContactMobileNumberChanged();
			}
		}

		private string _SiteAddress;
		[JsonProperty, DataMember]
		public string SiteAddress
		{
			get { return this._SiteAddress; }
			set
			{
				if (this._SiteAddress == value)
					return;

				this.RaisePropertyChanging("SiteAddress");
				this._SiteAddress = value;
				this.RaisePropertyChanged("SiteAddress");
				// DetailCaption includes the site address, so it has to be refreshed.
				OnSiteAddressChanged();
			}
		}

		/// <summary>
		/// Latitude and longitude are set in pairs by UpdateLatLonFromLocation; HasLocation needs
		/// both to have values.
		/// </summary>
		private double? _SiteAddressLatitude;
		[JsonProperty, DataMember]
		public double? SiteAddressLatitude
		{
			get { return this._SiteAddressLatitude; }
			set
			{
				if (this._SiteAddressLatitude == value)
					return;

				this.RaisePropertyChanging("SiteAddressLatitude");
				this._SiteAddressLatitude = value;
				this.RaisePropertyChanged("SiteAddressLatitude");
			}
		}

		private double? _SiteAddressLongitude;
		[JsonProperty, DataMember]
		public double? SiteAddressLongitude
		{
			get { return this._SiteAddressLongitude; }
			set
			{
				if (this._SiteAddressLongitude == value)
					return;

				this.RaisePropertyChanging("SiteAddressLongitude");
				this._SiteAddressLongitude = value;
				this.RaisePropertyChanged("SiteAddressLongitude");
			}
		}

		private string _siteAddressPlaceId;
		[JsonProperty, DataMember]
		public string SiteAddressPlaceId
		{
			get { return this._siteAddressPlaceId; }
			set
			{
				if (this._siteAddressPlaceId == value)
					return;

				this.RaisePropertyChanging("SiteAddressPlaceId");
				this._siteAddressPlaceId = value;
				this.RaisePropertyChanged("SiteAddressPlaceId");
			}
		}

		private string _CustomerRef;
		[JsonProperty, DataMember]
		public string CustomerRef
		{
			get { return this._CustomerRef; }
			set
			{
				if (this._CustomerRef == value)
					return;

				this.RaisePropertyChanging("CustomerRef");
				this._CustomerRef = value;
				this.RaisePropertyChanged("CustomerRef");
				// CustomerRef is the first line of DetailCaption.
				OnCustomerRefChanged();
			}
		}

		private string _Description;
		[JsonProperty, DataMember]
		public string Description
		{
			get { return this._Description; }
			set
			{
				if (this._Description == value)
					return;

				this.RaisePropertyChanging("Description");
				this._Description = value;
				this.RaisePropertyChanged("Description");
				// Setting Description from FormattedDescription also passes through here, so a
				// formatted edit refreshes DetailCaption as well.
				OnDescriptionChanged();
			}
		}

		private string _FormattedDescription;
		[JsonProperty, DataMember]
		public string FormattedDescription
		{
			get { return this._FormattedDescription; }
			set
			{
				if (this._FormattedDescription == value)
					return;

				this.RaisePropertyChanging("FormattedDescription");
				this._FormattedDescription = value;
				this.RaisePropertyChanged("FormattedDescription");
				// Writing FormattedDescription rewrites Description as plain text, and that in
				// turn notifies DetailCaption.
				OnFormattedDescriptionChanged();
			}
		}

		private global::System.DateTime? _RecurringJobOccurrence;
		[JsonProperty, DataMember]
		public global::System.DateTime? RecurringJobOccurrence
		{
			get { return this._RecurringJobOccurrence; }
			set
			{
				if (this._RecurringJobOccurrence == value)
					return;

				this.RaisePropertyChanging("RecurringJobOccurrence");
				this._RecurringJobOccurrence = value;
				this.RaisePropertyChanged("RecurringJobOccurrence");
			}
		}

		private string _SignedOffBy;
		[JsonProperty, DataMember]
		public string SignedOffBy
		{
			get { return this._SignedOffBy; }
			set
			{
				if (this._SignedOffBy == value)
					return;

				this.RaisePropertyChanging("SignedOffBy");
				this._SignedOffBy = value;
				this.RaisePropertyChanged("SignedOffBy");
			}
		}

		private global::System.DateTime? _SignedOffOn;
		[JsonProperty, DataMember]
		public global::System.DateTime? SignedOffOn
		{
			get { return this._SignedOffOn; }
			set
			{
				if (this._SignedOffOn == value)
					return;

				this.RaisePropertyChanging("SignedOffOn");
				this._SignedOffOn = value;
				this.RaisePropertyChanged("SignedOffOn");
			}
		}

		private string _Custom1;
		[JsonProperty, DataMember]
		public string Custom1
		{
			get { return this._Custom1; }
			set
			{
				if (this._Custom1 == value)
					return;

				this.RaisePropertyChanging("Custom1");
				this._Custom1 = value;
				this.RaisePropertyChanged("Custom1");
			}
		}

		private string _Custom2;
		[JsonProperty, DataMember]
		public string Custom2
		{
			get { return this._Custom2; }
			set
			{
				if (this._Custom2 == value)
					return;

				this.RaisePropertyChanging("Custom2");
				this._Custom2 = value;
				this.RaisePropertyChanged("Custom2");
			}
		}

		private string _Custom3;
		[JsonProperty, DataMember]
		public string Custom3
		{
			get { return this._Custom3; }
			set
			{
				if (this._Custom3 == value)
					return;

				this.RaisePropertyChanging("Custom3");
				this._Custom3 = value;
				this.RaisePropertyChanged("Custom3");
			}
		}

		private string _Custom4;
		[JsonProperty, DataMember]
		public string Custom4
		{
			get { return this._Custom4; }
			set
			{
				if (this._Custom4 == value)
					return;

				this.RaisePropertyChanging("Custom4");
				this._Custom4 = value;
				this.RaisePropertyChanged("Custom4");
			}
		}

		private global::System.DateTime _CreatedOn;
		[JsonProperty, DataMember]
		public global::System.DateTime CreatedOn
		{
			get { return this._CreatedOn; }
			set
			{
				if (this._CreatedOn == value)
					return;

				this.RaisePropertyChanging("CreatedOn");
				this._CreatedOn = value;
				this.RaisePropertyChanged("CreatedOn");
			}
		}

		private string _CreatedBy;
		[JsonProperty, DataMember]
		public string CreatedBy
		{
			get { return this._CreatedBy; }
			set
			{
				if (this._CreatedBy == value)
					return;

				this.RaisePropertyChanging("CreatedBy");
				this._CreatedBy = value;
				this.RaisePropertyChanged("CreatedBy");
			}
		}

		private int _TaxCalculationMethodId;
		[JsonProperty, DataMember]
		public int TaxCalculationMethodId
		{
			get { return this._TaxCalculationMethodId; }
			set
			{
				if (this._TaxCalculationMethodId == value)
					return;

				this.RaisePropertyChanging("TaxCalculationMethodId");
				this._TaxCalculationMethodId = value;
				this.RaisePropertyChanged("TaxCalculationMethodId");
				// Runs after the new id is stored, so the handler sees the new tax method id.
				OnTaxCalculationMethodIdChanged();
			}
		}

		private int _JobStatusId;
		[JsonProperty, DataMember]
		public int JobStatusId
		{
			get { return this._JobStatusId; }
			set
			{
				if (this._JobStatusId == value)
					return;

				// Both parents are looked up before the id changes; after the change the old
				// parent could no longer be found from this job. With no DomainContext both are
				// null and only this job's own notifications are raised.
				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobStatusEntity), this._JobStatusId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobStatusEntity), value) : null;

				this.RaisePropertyChanging("JobStatusId");
				// The navigation property JobStatus is derived from the id, so it is announced
				// together with it.
				this.RaisePropertyChanging("JobStatus");

				// Both the parent losing the job and the parent gaining it get Changing and then
				// Changed on "Jobs". For example, moving from status 1 to status 2 notifies both
				// statuses' Jobs lists.
				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._JobStatusId = value;
				this.RaisePropertyChanged("JobStatusId");
				this.RaisePropertyChanged("JobStatus");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
				// Refreshes CanUpdate, CanUpdateTasks and the status caption, which all depend on
				// the status id.
				OnJobStatusChanged();
			}
		}

		private global::System.Guid? _JobTypeId;
		[JsonProperty, DataMember]
		public global::System.Guid? JobTypeId
		{
			get { return this._JobTypeId; }
			set
			{
				if (this._JobTypeId == value)
					return;

				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobTypeEntity), this._JobTypeId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobTypeEntity), value) : null;

				this.RaisePropertyChanging("JobTypeId");
				this.RaisePropertyChanging("JobType");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._JobTypeId = value;
				this.RaisePropertyChanged("JobTypeId");
				this.RaisePropertyChanged("JobType");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
				// Raises JobTypeIcon after the parent notifications.
				OnJobTypeChanged();
			}
		}

		private global::System.Guid? _JobType2Id;
		[JsonProperty, DataMember]
		public global::System.Guid? JobType2Id
		{
			get { return this._JobType2Id; }
			set
			{
				if (this._JobType2Id == value)
					return;

				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobType2Entity), this._JobType2Id) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(JobType2Entity), value) : null;

				this.RaisePropertyChanging("JobType2Id");
				this.RaisePropertyChanging("JobType2");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._JobType2Id = value;
				this.RaisePropertyChanged("JobType2Id");
				this.RaisePropertyChanged("JobType2");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
			}
		}

		private global::System.Guid _CustomerId;
		[JsonProperty, DataMember]
		public global::System.Guid CustomerId
		{
			get { return this._CustomerId; }
			set
			{
				if (this._CustomerId == value)
					return;

				// Same pattern as JobStatusId: the old and new CustomerEntity parents are notified
				// around the change. OnCustomerChanged then copies customer defaults onto the job.
				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), this._CustomerId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerEntity), value) : null;

				this.RaisePropertyChanging("CustomerId");
				this.RaisePropertyChanging("Customer");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._CustomerId = value;
				this.RaisePropertyChanged("CustomerId");
				this.RaisePropertyChanged("Customer");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
				// Runs last, after all notifications, so the cascade in OnCustomerChanged reads
				// the new Customer.
				OnCustomerChanged();
			}
		}

		private global::System.Guid? _CustomerLocationId;
		[JsonProperty, DataMember]
		public global::System.Guid? CustomerLocationId
		{
			get { return this._CustomerLocationId; }
			set
			{
				if (this._CustomerLocationId == value)
					return;

				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), this._CustomerLocationId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(CustomerLocationEntity), value) : null;

				this.RaisePropertyChanging("CustomerLocationId");
				this.RaisePropertyChanging("CustomerLocation");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._CustomerLocationId = value;
				this.RaisePropertyChanged("CustomerLocationId");
				this.RaisePropertyChanged("CustomerLocation");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
				// Copies site contact, custom values and address from the new location, as long as
				// the job is attached and not being copied.
				OnCustomerLocationChanged();
			}
		}

		private global::System.Guid _PriceGroupId;
		[JsonProperty, DataMember]
		public global::System.Guid PriceGroupId
		{
			get { return this._PriceGroupId; }
			set
			{
				if (this._PriceGroupId == value)
					return;

				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), this._PriceGroupId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(PriceGroupEntity), value) : null;

				this.RaisePropertyChanging("PriceGroupId");
				this.RaisePropertyChanging("PriceGroup");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._PriceGroupId = value;
				this.RaisePropertyChanged("PriceGroupId");
				this.RaisePropertyChanged("PriceGroup");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
				// May alert the user and reprice job products.
				OnPriceGroupChanged();
			}
		}

		private global::System.Guid? _RecurringJobId;
		[JsonProperty, DataMember]
		public global::System.Guid? RecurringJobId
		{
			get { return this._RecurringJobId; }
			set
			{
				if (this._RecurringJobId == value)
					return;

				var _oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), this._RecurringJobId) : null;
				var _newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(RecurringJobEntity), value) : null;

				this.RaisePropertyChanging("RecurringJobId");
				this.RaisePropertyChanging("RecurringJob");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanging("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanging("Jobs");

				this._RecurringJobId = value;
				this.RaisePropertyChanged("RecurringJobId");
				this.RaisePropertyChanged("RecurringJob");

				if (_oldParent != null)
					_oldParent.RaisePropertyChanged("Jobs");

				if (_newParent != null)
					_newParent.RaisePropertyChanged("Jobs");
			}
		}
		/// <summary>
		/// Resolves the status from the context's cache by key. The result is null when the job is
		/// detached or when JobStatusId is 0, the default int.
		/// </summary>
		public JobStatusEntity JobStatus
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				if (this.JobStatusId == default(int))
					return null;

				return this.DomainContext.FindEntityByEntityKey<JobStatusEntity>(new EntityKey(typeof(JobStatusEntity), this.JobStatusId));
			}
			// Assigning goes through JobStatusId, so the parent notifications and
			// OnJobStatusChanged run from that setter. The extra JobStatus notification follows
			// it.
			set
			{
				if (this.JobStatus == value)
					return;

				if (value != null)
				{
					// The status must come from the same non-null DomainContext as this job,
					// otherwise its key would point into a different cache.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.JobStatusId = (int)value.Key;
				}
				else
					this.JobStatusId = default(int);

				this.RaisePropertyChanged("JobStatus");
			}
		}
		public JobTypeEntity JobType
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				// For the nullable key the default is null, so a job with no type returns null
				// without a lookup.
				if (this.JobTypeId == default(global::System.Guid?))
					return null;

				return this.DomainContext.FindEntityByEntityKey<JobTypeEntity>(new EntityKey(typeof(JobTypeEntity), this.JobTypeId));
			}
			set
			{
				if (this.JobType == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.JobTypeId = (global::System.Guid?)value.Key;
				}
				else
					this.JobTypeId = default(global::System.Guid?);

				this.RaisePropertyChanged("JobType");
			}
		}
		public JobType2Entity JobType2
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				if (this.JobType2Id == default(global::System.Guid?))
					return null;

				return this.DomainContext.FindEntityByEntityKey<JobType2Entity>(new EntityKey(typeof(JobType2Entity), this.JobType2Id));
			}
			set
			{
				if (this.JobType2 == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.JobType2Id = (global::System.Guid?)value.Key;
				}
				else
					this.JobType2Id = default(global::System.Guid?);

				this.RaisePropertyChanged("JobType2");
			}
		}
		/// <summary>
		/// The optional link to the recurring job this job was made from; the lookup is the same as
		/// JobType's.
		/// </summary>
		public RecurringJobEntity RecurringJob
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				if (this.RecurringJobId == default(global::System.Guid?))
					return null;

				return this.DomainContext.FindEntityByEntityKey<RecurringJobEntity>(new EntityKey(typeof(RecurringJobEntity), this.RecurringJobId));
			}
			set
			{
				if (this.RecurringJob == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.RecurringJobId = (global::System.Guid?)value.Key;
				}
				else
					this.RecurringJobId = default(global::System.Guid?);

				this.RaisePropertyChanged("RecurringJob");
			}
		}
		public CustomerEntity Customer
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				// CustomerId is a non-nullable Guid, so an unset customer is Guid.Empty rather
				// than null.
				if (this.CustomerId == default(global::System.Guid))
					return null;

				return this.DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), this.CustomerId));
			}
			set
			{
				if (this.Customer == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					// The cast to Guid assumes the customer's Key is a Guid; the setter of
					// CustomerId then runs the customer cascade.
					this.CustomerId = (global::System.Guid)value.Key;
				}
				else
					this.CustomerId = default(global::System.Guid);

				this.RaisePropertyChanged("Customer");
			}
		}
		public CustomerLocationEntity CustomerLocation
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				if (this.CustomerLocationId == default(global::System.Guid?))
					return null;

				return this.DomainContext.FindEntityByEntityKey<CustomerLocationEntity>(new EntityKey(typeof(CustomerLocationEntity), this.CustomerLocationId));
			}
			set
			{
				if (this.CustomerLocation == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.CustomerLocationId = (global::System.Guid?)value.Key;
				}
				else
					this.CustomerLocationId = default(global::System.Guid?);

				this.RaisePropertyChanged("CustomerLocation");
			}
		}
		public PriceGroupEntity PriceGroup
		{
			get
			{
				if (this.DomainContext == null)
					return null;

				if (this.PriceGroupId == default(global::System.Guid))
					return null;

				return this.DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), this.PriceGroupId));
			}
			set
			{
				if (this.PriceGroup == value)
					return;

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);

					this.PriceGroupId = (global::System.Guid)value.Key;
				}
				else
					this.PriceGroupId = default(global::System.Guid);

				this.RaisePropertyChanged("PriceGroup");
			}
		}
		/// <summary>
		/// Gathers every estimate in the attached context whose JobId equals this job's key. A null
		/// JobId never matches. It reads DomainContext directly, so the job must be attached.
		/// </summary>
		public global::System.Collections.Generic.IEnumerable<EstimateEntity> Estimates
		{

			get
			{
				var items = new List<EstimateEntity>();
				foreach (EstimateEntity item in this.DomainContext.GetEntitySet<EstimateEntity>())
				{
					// The doubled negation is the same as item.JobId == Key.
					if (!(item.JobId != (global::System.Guid?)this.Key))
						items.Add(item);
				}
				IEnumerable<EstimateEntity> sortedVales = items;
				// The hook receives a plain list and replaces sortedVales with its sorted copy,
				// which is what callers get.
				OnSortEstimates(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		/// <summary>
		/// Returns the link rows in context order. The Invoices property maps them to invoices and
		/// sorts by InvoiceSequence.
		/// </summary>
		public global::System.Collections.Generic.IEnumerable<InvoiceJobEntity> InvoiceJobs
		{
			get
			{
				var items = new List<InvoiceJobEntity>();
				foreach (InvoiceJobEntity item in this.DomainContext.GetEntitySet<InvoiceJobEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				return items;
			}
		}
		
		/// <summary>
		/// Cached collection that the getter keeps and refills, so views bound to it and the
		/// materials totals share one instance.
		/// </summary>
		private IEnumerable<JobMiscCostEntity> _jobMiscCosts = new FastObservableCollection<JobMiscCostEntity>();
		public global::System.Collections.Generic.IEnumerable<JobMiscCostEntity> JobMiscCosts
		{

			get
			{
				// A fresh match is built on every call but only used to refill the cache when
				// membership changed.
				var items = new FastObservableCollection<JobMiscCostEntity>();
				foreach (JobMiscCostEntity item in this.DomainContext.GetEntitySet<JobMiscCostEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				// Refills when the count differs or any matching item is missing from the cache. A
				// reorder alone, with the same members, keeps the old order. For example, three
				// cached costs plus one newly added gives counts 4 vs 3, so the cache is refilled
				// sorted by SortOrder.
				if (items.Count != _jobMiscCosts.Count() || items.Any(jobMiscCost => !_jobMiscCosts.Contains(jobMiscCost)))
					OnSortJobMiscCosts(items, ref _jobMiscCosts);
				return _jobMiscCosts;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobNoteEntity> JobNotes
		{

			get
			{
				var items = new List<JobNoteEntity>();
				foreach (JobNoteEntity item in this.DomainContext.GetEntitySet<JobNoteEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				IEnumerable<JobNoteEntity> sortedVales = items;
				// Notes come back ordered by CreatedOn, with ties broken by Description.
				OnSortJobNotes(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobNoteAttachmentEntity> JobNoteAttachments
		{
			get
			{
				var items = new List<JobNoteAttachmentEntity>();
				foreach (JobNoteAttachmentEntity item in this.DomainContext.GetEntitySet<JobNoteAttachmentEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				return items;
			}
		}
		
		private IEnumerable<JobProductEntity> _jobProducts = new FastObservableCollection<JobProductEntity>();
		public global::System.Collections.Generic.IEnumerable<JobProductEntity> JobProducts
		{

			get
			{
				var items = new FastObservableCollection<JobProductEntity>();
				foreach (JobProductEntity item in this.DomainContext.GetEntitySet<JobProductEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				// Same refresh rule as JobMiscCosts; products are refilled in SortOrder when
				// membership changes.
				if (items.Count != _jobProducts.Count() || items.Any(jobProduct => !_jobProducts.Contains(jobProduct)))
					OnSortJobProducts(items, ref _jobProducts);
				return _jobProducts;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobStaffMemberEntity> JobStaffMembers
		{
			get
			{
				var items = new List<JobStaffMemberEntity>();

				// Unlike most collection getters here, a detached job yields an empty list instead
				// of touching DomainContext.
				if (this.DomainContext != null)
					items.AddRange(from entity in this.DomainContext.GetEntitySet<JobStaffMemberEntity>() where entity.JobId == (global::System.Guid)this.Key select entity);
				return items;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobTimerEntity> JobTimers
		{
			get
			{
				var items = new List<JobTimerEntity>();
				// The entity set is copied with ToList before filtering, and a null context yields
				// an empty sequence.
				foreach (JobTimerEntity item in this.DomainContext?.GetEntitySet<JobTimerEntity>().ToList() ?? new List<JobTimerEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				return items;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<TimesheetEntryEntity> TimesheetEntries
		{

			get
			{
				var items = new List<TimesheetEntryEntity>();
				foreach (TimesheetEntryEntity item in this.DomainContext.GetEntitySet<TimesheetEntryEntity>())
				{
					// JobId is nullable here, so entries with no job are skipped.
					if (!(item.JobId != (global::System.Guid?)this.Key))
						items.Add(item);
				}
				IEnumerable<TimesheetEntryEntity> sortedVales = items;
				OnSortTimesheetEntries(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<PurchaseOrderEntity> PurchaseOrders
		{

			get
			{
				var items = new List<PurchaseOrderEntity>();
				foreach (PurchaseOrderEntity item in this.DomainContext.GetEntitySet<PurchaseOrderEntity>())
				{
					if (!(item.JobId != (global::System.Guid?)this.Key))
						items.Add(item);
				}
				IEnumerable<PurchaseOrderEntity> sortedVales = items;
				OnSortPurchaseOrders(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<SupplierInvoiceEntity> SupplierInvoices
		{
			get
			{
				var items = new List<SupplierInvoiceEntity>();
				foreach (SupplierInvoiceEntity item in this.DomainContext.GetEntitySet<SupplierInvoiceEntity>())
				{
					if (!(item.JobId != (global::System.Guid?)this.Key))
						items.Add(item);
				}
				IEnumerable<SupplierInvoiceEntity> sortedVales = items;
				OnSortSupplierInvoices(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<ScheduleItemEntity> ScheduleItems
		{
			get
			{
				var items = new List<ScheduleItemEntity>();
				foreach (ScheduleItemEntity item in this.DomainContext.GetEntitySet<ScheduleItemEntity>())
				{
					if (!(item.JobId != (global::System.Guid?)this.Key))
						items.Add(item);
				}
				IEnumerable<ScheduleItemEntity> sortedVales = items;
				OnSortScheduleItems(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobTaskEntity> JobTasks
		{

			get
			{
				var items = new List<JobTaskEntity>();
				foreach (JobTaskEntity item in this.DomainContext.GetEntitySet<JobTaskEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				IEnumerable<JobTaskEntity> sortedVales = items;
				OnSortJobTasks(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<JobTaskStaffMemberEntity> JobTaskStaffMembers
		{
			get
			{
				var items = new List<JobTaskStaffMemberEntity>();
				foreach (JobTaskStaffMemberEntity item in this.DomainContext.GetEntitySet<JobTaskStaffMemberEntity>())
				{
					if (!(item.JobId != (global::System.Guid)this.Key))
						items.Add(item);
				}
				return items;
			}
		}
		
		/// <summary>
		/// Detached jobs get an empty list; the result is ordered by NotificationAddress,
		/// descending.
		/// </summary>
		public global::System.Collections.Generic.IEnumerable<JobSubcontractorEntity> JobSubcontractors
		{
			get
			{
				var items = new List<JobSubcontractorEntity>();
				if (this.DomainContext != null)
				{
					foreach (JobSubcontractorEntity item in this.DomainContext.GetEntitySet<JobSubcontractorEntity>())
					{
						if (item.JobId == (global::System.Guid)this.Key)
							items.Add(item);
					}
				}
				IEnumerable<JobSubcontractorEntity> sortedVales = items;
				OnSortJobSubContractors(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		public global::System.Collections.Generic.IEnumerable<FormEntity> Forms
		{
			get
			{
				var items = new List<FormEntity>();
				foreach (FormEntity item in this.DomainContext.GetEntitySet<FormEntity>())
				{
					if (item.JobId == (global::System.Guid)this.Key)
						items.Add(item);
				}
				IEnumerable<FormEntity> sortedVales = items;
				OnSortForms(items, ref sortedVales);
				return sortedVales;
			}
		}
		
		/// <summary>
		/// Service reports come back newest first, ordered by CreatedOn.
		/// </summary>
		public IEnumerable<JobServiceReportEntity> JobServiceReports
		{
			get
			{
				var items = new List<JobServiceReportEntity>();
				foreach (JobServiceReportEntity item in this.DomainContext.GetEntitySet<JobServiceReportEntity>())
					if(item.JobId == (global::System.Guid)this.Key)
						items.Add(item);
				IEnumerable<JobServiceReportEntity> sortedValues = items;
				OnSortJobServiceReport(items, ref sortedValues);
				return sortedValues;
			}
		}
		/// <summary>
		/// Tells each parent type's "Jobs" collection about this job, using the stored ids. Unset
		/// optional ids are passed on as null.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			this.RaiseParentCollectionChanged(context, this._JobStatusId, typeof(JobStatusEntity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._JobTypeId, typeof(JobTypeEntity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._JobType2Id, typeof(JobType2Entity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._CustomerId, typeof(CustomerEntity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._CustomerLocationId, typeof(CustomerLocationEntity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._PriceGroupId, typeof(PriceGroupEntity), "Jobs");
			this.RaiseParentCollectionChanged(context, this._RecurringJobId, typeof(RecurringJobEntity), "Jobs");
		}

		/// <summary>
		/// PrimaryMobileNumber never reads the landline numbers, so only PrimaryPhoneNumber is
		/// raised.
		/// </summary>
		private void OnJobContactPhoneNumberChanged()
		{
			RaisePropertyChanged(nameof(PrimaryPhoneNumber));
		}

		private void OnJobContactMobileNumberChanged()
		{
			RaisePropertyChanged(nameof(PrimaryPhoneNumber));
            RaisePropertyChanged(nameof(PrimaryMobileNumber));
        }

		private void OnSiteContactPhoneNumberChanged()
		{
			RaisePropertyChanged(nameof(PrimaryPhoneNumber));
		}

		private void OnSiteContactMobileNumberChanged()
		{
			RaisePropertyChanged(nameof(PrimaryPhoneNumber));
            RaisePropertyChanged(nameof(PrimaryMobileNumber));
        }

		private void OnSiteAddressChanged()
		{
			RaisePropertyChanged(nameof(DetailCaption));
		}

		private void OnCustomerRefChanged()
		{
			RaisePropertyChanged(nameof(DetailCaption));
		}

		/// <summary>
		/// While detached or copying, DetailCaption is not raised for description edits.
		/// </summary>
		private void OnDescriptionChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
				return;

			RaisePropertyChanged(nameof(DetailCaption));
		}

		private void OnFormattedDescriptionChanged()
		{
			// Keeps Description as the plain-text form of the rich text, so captions and searches
			// can use it. The Description setter then runs its own handler.
			Description = HtmlConverter.ConvertToPlainText(FormattedDescription);
		}

		/// <summary>
		/// While detached or during a copy, the tax method object, line totals and HasNoTax are
		/// left untouched.
		/// </summary>
		private void OnTaxCalculationMethodIdChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
				return;

			// Resolves the method object for the new id. Its setter writes back the same id, which
			// the id setter skips as unchanged. An id with no match in TaxCalculationMethod.All
			// gives null, and the setter turns that into id 0.
			TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

			// The no-tax method switches misc costs to no tax; any other method restores their
			// default tax.
			if (TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax)
				this.SetToNoTax();
			else
				this.SetToDefaultTax();

			// Iterates the cached fields rather than the properties, so lines added since the last
			// JobProducts or JobMiscCosts read are not recalculated here.
			foreach (var jobProduct in _jobProducts)
				jobProduct.CalcTotals();

			foreach (var jobMiscCost in _jobMiscCosts)
				jobMiscCost.CalcTotals();

			this.RaiseMaterialsTotalsChanged();
			this.RaiseTimesheetTotalsChanged();
			RaisePropertyChanged(nameof(HasNoTax));
		}

		private void OnJobStatusChanged()
		{
			RaisePropertyChanged(nameof(CanUpdate));
			RaisePropertyChanged(nameof(CanUpdateTasks));
			RaisePropertyChanged(nameof(JobNumberAndStatusCaption));
		}

		private void OnJobTypeChanged()
		{
			RaisePropertyChanged("JobTypeIcon");
		}

		private void OnCustomerChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
				return;

			RaisePropertyChanged(nameof(CustomerAndCustomerLocationCaption));
			RaisePropertyChanged(nameof(CustomerName));
			RaisePropertyChanged(nameof(CustomerEmail));
			RaisePropertyChanged(nameof(CanUpdateAddress));

			// Clearing the customer also clears the location, which must belong to a customer.
			if (this.Customer == null)
				this.CustomerLocation = null;
			else
			{
				// The customer's price group replaces the job's, and OnPriceGroupChanged may then
				// reprice the products.
				if (this.PriceGroup != this.Customer.PriceGroup)
					this.PriceGroup = this.Customer.PriceGroup;

				if (this.TaxCalculationMethodId != this.Customer.TaxCalculationMethodId)
				{
					// Assigning the id runs OnTaxCalculationMethodIdChanged, which recalculates
					// line totals before the totals are raised here.
					this.TaxCalculationMethodId = this.Customer.TaxCalculationMethodId;
					this.RaiseMaterialsTotalsChanged();
					this.RaiseTimesheetTotalsChanged();
				}

				// Contact fields are only overwritten when the customer has a value, so a blank
				// customer field keeps what the job already had.
				if (!string.IsNullOrEmpty(this.Customer.Contact))
					this.JobContact = this.Customer.Contact;

				if (!string.IsNullOrEmpty(this.Customer.PhoneNumber))
					this.JobContactPhoneNumber = this.Customer.PhoneNumber;

				if (!string.IsNullOrEmpty(this.Customer.MobileNumber))
					this.JobContactMobileNumber = this.Customer.MobileNumber;

				// The four custom values are copied from the customer only when the feature-access
				// service reports custom job values as available.
				if (AppContext.GetService<IFeatureAccessService>().IsCustomJobValuesAvailable())
				{
					if (!string.IsNullOrEmpty(this.Customer.Custom1))
						this.Custom1 = this.Customer.Custom1;

					if (!string.IsNullOrEmpty(this.Customer.Custom2))
						this.Custom2 = this.Customer.Custom2;

					if (!string.IsNullOrEmpty(this.Customer.Custom3))
						this.Custom3 = this.Customer.Custom3;

					if (!string.IsNullOrEmpty(this.Customer.Custom4))
						this.Custom4 = this.Customer.Custom4;
				}

				// When the customer has a street, the address is reloaded unless the job already
				// has a GeoAddress and IsCreatedFromAddress is set. Without a street, the address
				// is cleared unless IsCreatedFromAddress is set.
				if (!string.IsNullOrEmpty(this.Customer.PhysicalAddressStreet) && (this.GeoAddress == null || !this.IsCreatedFromAddress))
					this.BeginUpdateAddressFromCustomerOrLocation();
				else if(!this.IsCreatedFromAddress)
					this.GeoAddress = null;
				
				// IsCreatedFromAddress protects the existing address for this one customer change
				// only.
				this.IsCreatedFromAddress = false;
			}
		}

		private void OnCustomerLocationChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
				return;

			RaisePropertyChanged(nameof(CustomerAndCustomerLocationCaption));

			// After the caption update, removing the location leaves site contact and address as
			// they were.
			if (this.CustomerLocation == null)
				return;
			
			// Site contact fields are always replaced, even with empty values, unlike the custom
			// fields below.
			this.SiteContact = this.CustomerLocation.Contact;
			this.SiteContactPhoneNumber = this.CustomerLocation.PhoneNumber;
			this.SiteContactMobileNumber = this.CustomerLocation.MobileNumber;

			// Location custom values overwrite the job's only when non-empty. Unlike the customer
			// path, this is not gated by the feature-access check.
			if (!string.IsNullOrEmpty(this.CustomerLocation.Custom1))
				this.Custom1 = this.CustomerLocation.Custom1;

			if (!string.IsNullOrEmpty(this.CustomerLocation.Custom2))
				this.Custom2 = this.CustomerLocation.Custom2;

			if (!string.IsNullOrEmpty(this.CustomerLocation.Custom3))
				this.Custom3 = this.CustomerLocation.Custom3;
			if (!string.IsNullOrEmpty(this.CustomerLocation.Custom4))
				this.Custom4 = this.CustomerLocation.Custom4;

			// A location with a GeoAddress starts the delayed address update. Otherwise the
			// address is cleared and the location name is used as the site address text.
			if (this.CustomerLocation.GeoAddress != null)
				this.BeginUpdateAddressFromCustomerOrLocation();
			else
			{
				this.GeoAddress = null;
				this.SiteAddress = this.CustomerLocation.LocationName;
			}
		}

		private void OnPriceGroupChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation)
				return;

			// Nothing to reprice when the group is cleared or the job has no products. Reading
			// JobProducts also refreshes the cached product list.
			if(this.PriceGroup == null)
				return;

			if(this.JobProducts.Count() == 0)
				return;

			// The message format gets the new group's description, and the user is alerted before
			// the unit prices are refreshed.
			string msg = string.Format(AppStrings.JobPriceGroupChangeMessage + ".", this.PriceGroup.Description);
			ServiceManager.UserInterfaceService.Alert(msg);
			this.RefreshJobProductPrices();
		}
		

		private void OnSortEstimates(IEnumerable<EstimateEntity> estimates, ref IEnumerable<EstimateEntity> sortedEstimates)
		{
			var list = estimates.ToList();
			// Orders by EstimateSequence, then by EstimateVersion. For example (2,1), (1,3), (1,2)
			// becomes (1,2), (1,3), (2,1). List.Sort is not stable, so fully equal keys may come
			// out in any order.
			list.Sort((estimate1, estimate2) => estimate1.EstimateSequence != estimate2.EstimateSequence ?
				estimate1.EstimateSequence.CompareTo(estimate2.EstimateSequence) : estimate1.EstimateVersion.CompareTo(estimate2.EstimateVersion));
			sortedEstimates = list;
		}

		/// <summary>
		/// Refills the cached collection in SortOrder instead of assigning a new sequence; if the
		/// cache is not a FastObservableCollection, nothing happens.
		/// </summary>
		private void OnSortJobMiscCosts(IEnumerable<JobMiscCostEntity> jobMiscCosts, ref IEnumerable<JobMiscCostEntity> sortedJobMiscCosts)
		{
			(sortedJobMiscCosts as FastObservableCollection<JobMiscCostEntity>)?.Fill(jobMiscCosts.OrderBy(jt => jt.SortOrder));
		}
		
		private void OnSortJobNotes(IEnumerable<JobNoteEntity> jobNotes, ref IEnumerable<JobNoteEntity> sortedJobNotes)
		{
			// The OrderBy chain is deferred, so the sort runs again on each enumeration of the
			// returned sequence.
			sortedJobNotes = jobNotes
				.OrderBy(jn => jn.CreatedOn)
				.ThenBy(jn => jn.Description)
				;
		}
		
		private void OnSortJobProducts(IEnumerable<JobProductEntity> jobProducts, ref IEnumerable<JobProductEntity> sortedJobProducts)
		{
			(sortedJobProducts as FastObservableCollection<JobProductEntity>)?.Fill(jobProducts.OrderBy(jt => jt.SortOrder));
		}

		private void OnSortTimesheetEntries(IEnumerable<TimesheetEntryEntity> timesheetEntries, ref IEnumerable<TimesheetEntryEntity> sortedTimesheetEntries)
		{
			// Entries sharing a StartTime are ordered by the staff member's FullName.
			sortedTimesheetEntries = timesheetEntries
				.OrderBy(tse => tse.StartTime)
				.ThenBy(tse => tse.StaffMember.FullName)
				;
		}
		
		private void OnSortPurchaseOrders(IEnumerable<PurchaseOrderEntity> purchaseOrders, ref IEnumerable<PurchaseOrderEntity> sortedPurchaseOrders)
		{
			sortedPurchaseOrders = purchaseOrders
				.OrderBy(po => po.PurchaseOrderSequence)
				;
		}
		
		private void OnSortSupplierInvoices(IEnumerable<SupplierInvoiceEntity> supplierInvoices, ref IEnumerable<SupplierInvoiceEntity> sortedSupplierInvoices)
		{
			sortedSupplierInvoices = supplierInvoices
				.OrderBy(si => si.CreatedOn)
				;
		}
		
		private void OnSortScheduleItems(IEnumerable<ScheduleItemEntity> scheduleItems, ref IEnumerable<ScheduleItemEntity> sortedScheduleItems)
		{
			sortedScheduleItems = scheduleItems
				.OrderBy(si => si.StartTime)
				;
		}
		
		private void OnSortJobTasks(IEnumerable<JobTaskEntity> jobTasks, ref IEnumerable<JobTaskEntity> sortedJobTasks)
		{
			sortedJobTasks = jobTasks
				.OrderBy(jt => jt.SortOrder)
				;
		}

        private void OnSortJobSubContractors(IEnumerable<JobSubcontractorEntity> subcontractors, ref IEnumerable<JobSubcontractorEntity> sortedSubcontractors)
        {
			// Subcontractors are listed by NotificationAddress in descending order.
			sortedSubcontractors = subcontractors.OrderByDescending(s=>s.NotificationAddress);
        }

		private void OnSortForms(IEnumerable<FormEntity> forms, ref IEnumerable<FormEntity> sortedForms)
		{
			sortedForms = forms.OrderByDescending(f => f.CreatedOn);
		}

		private void OnSortJobServiceReport(IEnumerable<JobServiceReportEntity> jobServiceReports, ref IEnumerable<JobServiceReportEntity> sortedJobServiceReports)
		{
			sortedJobServiceReports = jobServiceReports.OrderByDescending(s => s.CreatedOn);
		}

		/// <summary>
		/// Cancelled and deleted jobs cannot be edited; every other status can.
		/// </summary>
		public override bool CanUpdate => JobStatusId != (int)JobStatusEnum.Cancelled && JobStatusId != (int)JobStatusEnum.Deleted;
		/// <summary>
		/// Changing the address also needs a customer, since addresses are copied from the customer
		/// or its location.
		/// </summary>
		public bool CanUpdateAddress => CanUpdate && CustomerId != default(global::System.Guid);
		public bool CanUpdateTasks
		{
			get
			{
				try
				{
					// Staff who can dispatch jobs may edit tasks on any updatable job. Staff who
					// can only access jobs may edit tasks only on a job not yet saved (EntityState
					// Added).
					return CanUpdate && (AppContext.Current.StaffMember.Role.CanDispatchJobs || (AppContext.Current.StaffMember.Role.CanAccessJobs &&
						this.EntityState == EntityState.Added));
				}
				catch
				{
					// Any exception while reading the current staff member or role counts as no
					// permission.
					return false;
				}
			}
		}
		
		public bool IsNew
		{
			get
			{
				try
				{
					// True when the current staff member is linked to this job by a JobStaffMember
					// flagged IsNew; any exception gives false.
					return JobStaffMembers.Any(jsm => jsm.StaffMember == AppContext.Current.StaffMember && jsm.IsNew);
				}
				catch
				{
					return false;
				}
			}
		}
		/// <summary>
		/// For a new job the caption is JobNumber, then " - ", then AppStrings.New; otherwise it is
		/// just JobNumber.
		/// </summary>
		public string IsNewCaption => IsNew ? JobNumber + " - " + AppStrings.New : JobNumber;

		public string JobNumberAndStatusCaption
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(this.JobNumber);
				if (this.JobStatus != null)
				{
					// The status description follows the job number after one space; with no
					// resolvable status only the number is shown.
					sb.Append(" " + this.JobStatus.Description);
				}
				return sb.ToString();
			}
		}

		/// <summary>
		/// The time window for AppointmentCaption. It is not marked for serialization, and each
		/// bound change re-raises the caption.
		/// </summary>
		private global::System.DateTime? _appointmentCaptionDateFrom;
		public global::System.DateTime? AppointmentCaptionDateFrom
		{
			get { return this._appointmentCaptionDateFrom; }
			set
			{
				if (this._appointmentCaptionDateFrom == value)
					return;

				_appointmentCaptionDateFrom = value;
				RaisePropertyChanged(nameof(AppointmentCaptionDateFrom));
				RaisePropertyChanged(nameof(AppointmentCaption));
			}
		}


		private global::System.DateTime? _appointmentCaptionDateTo;
		public global::System.DateTime? AppointmentCaptionDateTo
		{
			get { return this._appointmentCaptionDateTo; }
			set
			{
				if (this._appointmentCaptionDateTo == value)
					return;

				_appointmentCaptionDateTo = value;
				RaisePropertyChanged(nameof(AppointmentCaptionDateTo));
				RaisePropertyChanged(nameof(AppointmentCaption));
			}
		}

		public string AppointmentCaption
		{
			get
			{
				// Both bounds are required; with either missing the caption is empty.
				if (!_appointmentCaptionDateFrom.HasValue || !_appointmentCaptionDateTo.HasValue)
					return "";

				// Picks the earliest active schedule item starting inside the window, with both
				// ends included.
				ScheduleItemEntity scheduleItem = this.ActiveScheduleItems.OrderBy(si => si.StartTime).FirstOrDefault(si => si.StartTime >= _appointmentCaptionDateFrom.Value && si.StartTime <= _appointmentCaptionDateTo.Value);

				if (scheduleItem == null)
					return "";
				// If the window starts and ends on the same calendar date, only the time is shown,
				// otherwise date and time. For example, 09:00 to 17:00 on one day shows just the
				// start time.
				return DateTimeHelper.Format(scheduleItem.StartTime, _appointmentCaptionDateFrom.Value.Date == _appointmentCaptionDateTo.Value.Date ? DateTimeFormat.Time : DateTimeFormat.DateTime);
			}
		}

		public string StaffCaption
		{
			get
			{
				// A detached job or one with no staff shows AppStrings.None.
				if(this.DomainContext == null || this.JobStaffMembers.Count() == 0 )
					return AppStrings.None;
				else
				{
					var staffList = this.JobStaffMembers.Select(jsm => jsm.StaffMember);
					if(AppContext.GetService<IFeatureAccessService>().IsConnectionSchedulingAvailable())
						return staffList.Any(s => s.Type == StaffMemberType.PendingConnection) ? string.Join(", \n", staffList.Select(s => s.FullName)) : StringHelper.GetCommaSeparatedString(staffList.Select(s => s.FullName));
					return StringHelper.GetCommaSeparatedString(staffList.Select(s => s.FullName));
				}

			}
		}

		public string DetailCaption
		{
			get
			{
				// Customer reference, site address and description each go on their own line, in
				// that order, and blank parts are skipped along with their separators.
				var sb = new StringBuilder();
				if (!string.IsNullOrWhiteSpace(this.CustomerRef))
				{
					if (sb.Length != 0)
						sb.Append(Environment.NewLine);
					sb.Append(CustomerRef);
				}
				if (!string.IsNullOrWhiteSpace(this.SiteAddress))
				{
					if (sb.Length != 0)
						sb.Append(Environment.NewLine);
					sb.Append(SiteAddress);
				}
				if (!string.IsNullOrWhiteSpace(this.Description))
				{
					if (sb.Length != 0)
						sb.Append(Environment.NewLine);
					// Collapses each run of CRLF plus following whitespace into one newline. For
					// example "a\r\n  \r\nb" becomes "a", a newline, then "b". Lone LF characters
					// are not matched.
					sb.Append(Regex.Replace(Description, @"(\r\n[\s]*)+", Environment.NewLine));
				}
				return sb.ToString();
			}
		}

		private GeoAddress _geoAddress;
		public GeoAddress GeoAddress
		{
			get
			{
				// The cached GeoAddress is dropped when it no longer matches the four site fields.
				// This happens when those fields were edited directly, not through this setter.
				if (_geoAddress != null && !_geoAddress.Equals(SiteAddress, SiteAddressLatitude, SiteAddressLongitude, SiteAddressPlaceId))
					_geoAddress = null;
				// Rebuilds lazily from the current site fields and caches the result.
				return _geoAddress ?? (_geoAddress = GeoAddress.CreateNewOrDefault(SiteAddress, SiteAddressLatitude, SiteAddressLongitude, SiteAddressPlaceId));
			}
			set
			{
				_geoAddress = value;
				if (value != null)
				{
					// An address with no formatted text falls back to the customer location's
					// name, which may be null.
					this.SiteAddress = !string.IsNullOrEmpty(value.FormattedAddress) ? value.FormattedAddress : this.CustomerLocation?.LocationName;
					this.UpdateLatLonFromLocation(value.Location);
					this.SiteAddressPlaceId = value.PlaceId;
				}
				else
				{
					// Assigning null clears the site address text, the coordinates and the place
					// id.
					this.SiteAddress = null;
					this.UpdateLatLonFromLocation(null);
					this.SiteAddressPlaceId = null;
				}
				RaisePropertyChanged(nameof(GeoAddress));
			}
		}

		public bool HasLocation => this.SiteAddressLatitude.HasValue && this.SiteAddressLongitude.HasValue;

		public GeoLocation Location
		{
			get
			{
				if (!HasLocation)
					return null;
				// Built fresh from the two stored coordinates on every read; it is null unless
				// both are present.
				return new GeoLocation(this.SiteAddressLatitude.Value, this.SiteAddressLongitude.Value);
			}
		}

		
		/// <summary>
		/// Only the byte array's Base64 mirror is serialized; the setter keeps the two in step.
		/// </summary>
		private byte[] _customerSignature;

		[JsonProperty, DataMember]
		public string CustomerSignatureBase64String { get; set; }

		public byte[] CustomerSignature
		{
			get { return this._customerSignature; }
			set
			{
				_customerSignature = value;
				if (value == null)
					CustomerSignatureBase64String = null;
				else
					CustomerSignatureBase64String = Convert.ToBase64String(value);
				RaisePropertyChanged(nameof(CustomerSignature));
			}
		}
		public string CustomerAndCustomerLocationCaption
		{
			get
			{
				if(Customer == null)
					return null;
				// With a location the caption reads CustomerName, " - ", LocationName; without one
				// it is just the customer name.
				return CustomerLocation == null ? Customer.CustomerName : Customer.CustomerName + " - " + CustomerLocation.LocationName;
			
			}
		}

		/// <summary>
		/// Sums cost across products and misc costs, using the cached collections as of the last
		/// getter refresh.
		/// </summary>
		public decimal MaterialsTotalCost
		{
			get
			{
				decimal totalCost = decimal.Zero;
				foreach (var jobProduct in _jobProducts)
					totalCost += jobProduct.CostAmount;
				foreach (var jobMiscCost in _jobMiscCosts)
					totalCost += jobMiscCost.CostAmount;
				return totalCost;
			}
		}

		public decimal MaterialsTotalAmount
		{
			get
			{
				decimal totalAmount = decimal.Zero;
				foreach (var jobProduct in _jobProducts)
					totalAmount += jobProduct.Amount;
				foreach (var jobMiscCost in _jobMiscCosts)
					totalAmount += jobMiscCost.Amount;
				return totalAmount;
			}
		}

		public decimal MaterialsToInvoice
		{
			get
			{
				decimal materialsToInvoice = decimal.Zero;
				// Only lines with no InvoiceId are counted as still to invoice.
				foreach (var jobProduct in _jobProducts.Where(jp => jp.InvoiceId == null))
					materialsToInvoice += jobProduct.Amount;
				foreach (var jobMiscCost in _jobMiscCosts.Where(jmc => jmc.InvoiceId == null))
					materialsToInvoice += jobMiscCost.Amount;

				return materialsToInvoice;
			}
		}

		public decimal MaterialsGrossProfit
		{
			get
			{
				decimal grossProfit = decimal.Zero;
				foreach (var jobProduct in _jobProducts)
					grossProfit += jobProduct.GrossProfit;
				foreach (var jobMiscCost in _jobMiscCosts)
					grossProfit += jobMiscCost.GrossProfit;
				return grossProfit;
			}
		}

		/// <summary>
		/// Timers on this job that belong to the current staff member and are not paused.
		/// </summary>
		public IEnumerable<JobTimerEntity> JobTimersRunningForCurrentStaffMember => this.JobTimers?.Where(jt => jt.StaffMember == AppContext.Current.StaffMember && !jt.IsPaused);

		public double TimesheetEntriesTotalHours
		{
			get
			{
				var totalHours = 0d;
				// Duration is summed as a double; the other timesheet totals convert it to
				// decimal.
				foreach (var timesheetEntry in this.TimesheetEntries)
					totalHours += timesheetEntry.Duration;
				return totalHours;
			}
		}

		public decimal TimesheetEntriesTotalCost
		{
			get
			{
				decimal totalCost = decimal.Zero;

				foreach (var timesheetEntry in this.TimesheetEntries)
					totalCost += Convert.ToDecimal(timesheetEntry.Duration) * timesheetEntry.StaffMemberUnitCost;
				totalCost = CurrencyHelper.Round(totalCost);


				return totalCost;
			}
		}

		public decimal TimesheetEntriesTotalAmount
		{
			get
			{
				decimal totalAmount = decimal.Zero;
				// Entries without a work type are left out of the billable amount.
				var timesheetEntriesWithWorkType = this.TimesheetEntries.Where(tse => tse.WorkType != null);

				foreach (var workType in timesheetEntriesWithWorkType.Select(tse => tse.WorkType).Distinct())
				{
					// Hours are pooled per work type before the rounding and minimum-period rules
					// apply. So two entries of 1.0 and 0.75 go in as one 1.75 rather than being
					// rounded separately.
					decimal hoursWorked = Convert.ToDecimal(timesheetEntriesWithWorkType.Where(tse => tse.WorkType == workType).Sum(tse => tse.Duration));
					hoursWorked = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, hoursWorked);
					// The rate depends on the work type, the job's price group, the work type's
					// tax rate and the job's tax method.
					decimal rateToUse = WorkTypeRateHelper.GetWorkTypeRate(workType, this.PriceGroup, workType.TaxRate.Rate, TaxCalculationMethodId);

					decimal amountForWorkType = hoursWorked * rateToUse;
					totalAmount += amountForWorkType;
				}
				// Rounded once for the whole total, not per work type.
				totalAmount = CurrencyHelper.Round(totalAmount);
		
				return totalAmount;
			}
		}

		public decimal TimesheetEntriesToInvoice
		{
			get
			{
				decimal toInvoice = decimal.Zero;
				// Same as TimesheetEntriesTotalAmount but limited to entries not yet on an
				// invoice.
				var timesheetEntriesWithWorkType = this.TimesheetEntries.Where(tse => tse.WorkType != null && tse.InvoiceId == null);

				foreach (var workType in timesheetEntriesWithWorkType.Select(tse => tse.WorkType).Distinct())
				{
					decimal hoursWorked = Convert.ToDecimal(timesheetEntriesWithWorkType.Where(tse => tse.WorkType == workType).Sum(tse => tse.Duration));
					hoursWorked = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, hoursWorked);
					decimal rateToUse = WorkTypeRateHelper.GetWorkTypeRate(workType, this.PriceGroup, workType.TaxRate.Rate, TaxCalculationMethodId);

					decimal amountForWorkType = hoursWorked * rateToUse;
					toInvoice += amountForWorkType;
				}
				toInvoice = CurrencyHelper.Round(toInvoice);
				return toInvoice;
			}
		}

		public decimal TimesheetEntriesGrossProfit
		{
			get
			{
				decimal totalStaffMemberCost = decimal.Zero;
				decimal totalWorkTypeAmount = decimal.Zero;

				foreach (var timesheetEntry in this.TimesheetEntries)
					totalStaffMemberCost += Convert.ToDecimal(timesheetEntry.Duration) * timesheetEntry.StaffMemberUnitCost;

				var timesheetEntriesWithWorkType = this.TimesheetEntries.Where(tse => tse.WorkType != null);

				foreach (var workType in timesheetEntriesWithWorkType.Select(tse => tse.WorkType).Distinct())
				{
					decimal hoursWorked = Convert.ToDecimal(timesheetEntriesWithWorkType.Where(tse => tse.WorkType == workType).Sum(tse => tse.Duration));
					hoursWorked = WorkTypeHelper.ApplyRoundingAndMinimumPeriodRules(workType, hoursWorked);
					// Revenue here is priced with the tax-inclusive method whatever the job's own
					// setting, so it can differ from TimesheetEntriesTotalAmount.
					decimal rateToUse = WorkTypeRateHelper.GetWorkTypeRate(workType, this.PriceGroup, workType.TaxRate.Rate, (int)TaxCalculationMethod.TaxIdInclusive);

					decimal amountForWorkType = hoursWorked * rateToUse;
					totalWorkTypeAmount += amountForWorkType;
				}

				totalWorkTypeAmount = CurrencyHelper.Round(totalWorkTypeAmount);
				totalStaffMemberCost = CurrencyHelper.Round(totalStaffMemberCost);

				// Both sides are rounded separately before the subtraction.
				return totalWorkTypeAmount - totalStaffMemberCost;
			}
		}

		public bool HasNoTax => this.TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax;

		private TaxCalculationMethod _taxCalculationMethod;

		public TaxCalculationMethod TaxCalculationMethod
		{
			get
			{
				return _taxCalculationMethod;
			}
			// The guard compares by reference; a new object is stored and its Id is written to
			// TaxCalculationMethodId, while null writes 0.
			set
			{
				if (_taxCalculationMethod == value)
					return;

				_taxCalculationMethod = value;
				if (value == null)
					this.TaxCalculationMethodId = 0;
				else
					this.TaxCalculationMethodId = value.Id;
				RaisePropertyChanged(nameof(TaxCalculationMethod));
			}
		}

		/// <summary>
		/// Set by callers; OnCustomerChanged reads it to decide whether to keep the current
		/// address, then resets it to false.
		/// </summary>
		public bool IsCreatedFromAddress { get; set; }
		public bool HasTasks => this.JobTasks.Any();

		protected override void OnRaisePropertyChanged(string propertyName)
		{
			// Reading both getters first refreshes the cached collections, so the materials totals
			// raised next sum current lines. The local variables are otherwise unused.
			if (propertyName == nameof(JobProducts) || propertyName == nameof(JobMiscCosts))
			{
				var jobMiscCosts = this.JobMiscCosts;
				var jobProducts = this.JobProducts;
				this.RaiseMaterialsTotalsChanged();
			}
			else if (propertyName == nameof(TimesheetEntries))
			{
				this.RaiseTimesheetTotalsChanged();
			}
			else if (propertyName == nameof(InvoiceJobs))
			{
				// Invoices is derived from InvoiceJobs.
				RaisePropertyChanged(nameof(Invoices));
			}
			else if (propertyName == nameof(EntityState))
			{
				// CanUpdateTasks depends on EntityState being Added.
				RaisePropertyChanged(nameof(CanUpdateTasks));
			}
		}

		protected override void OnCommitted(DomainContext context)
		{
			// After a commit only the Base64 copy of the signature is cleared; the byte array
			// stays set.
			CustomerSignatureBase64String = null;
		}

		public IEnumerable<InvoiceEntity> Invoices => InvoiceJobs.Select(iv => iv.Invoice).OrderBy(i=>i.InvoiceSequence);
		public IEnumerable<ScheduleItemEntity> BillableAppointments => ScheduleItems.Where(si => si.IsBillable);
		public IEnumerable<ScheduleItemEntity> ActiveScheduleItems => ScheduleItems.Where(si => si.IsActive);
		public IEnumerable<ScheduleItemEntity> VisibleScheduleItems => ScheduleItems.Where(si => si.Visible);

		public void RefreshJobProductPrices()
		{
			// Enumerating JobProducts also refreshes the cached product list before each unit
			// price is refreshed.
			foreach (var jobProduct in JobProducts)
				jobProduct.RefreshUnitPrice();
		}

		public void SetAddressToCustomerPhysicalAddress()
		{
			// Clearing the location runs OnCustomerLocationChanged, which stops after the caption
			// because the location is null. The site contact and address are then reset here.
			CustomerLocation = null;

			SiteContact = null;
			SiteContactMobileNumber = null;
			SiteContactPhoneNumber = null;

			BeginUpdateAddressFromCustomerOrLocation();
		}

		private void BeginUpdateAddressFromCustomerOrLocation()
		{
			// Setting null clears the site fields first; the lookup runs only if GeoAddress is
			// still null after the 100 ms delay.
			GeoAddress = null;
			DelayedTask.StartNew(task => { if (this.GeoAddress == null) UpdateAddressFromCustomerOrLocation(); }, TimeSpan.FromMilliseconds(100), true);
		}

		private async void UpdateAddressFromCustomerOrLocation()
		{
			// Exit if there is no job location or customer
			if (this.CustomerLocation == null && this.Customer == null)
				return;

			// If there is a job location but no geo address, just set the job name
			if (this.CustomerLocation != null && this.CustomerLocation.GeoAddress == null)
			{
				this.GeoAddress = null;
				this.SiteAddress = this.CustomerLocation.LocationName;
				return;
			}

			// A location address takes precedence over the customer's physical address.
			var geoAddress = this.CustomerLocation?.GeoAddress ?? this.Customer.PhysicalGeoAddress;
			if (geoAddress == null)
				return;

			if (geoAddress.Location != null)
			{
				// An address that already has coordinates is used as is, without a lookup.
				this.GeoAddress = geoAddress;
				return;
			}

			if (string.IsNullOrWhiteSpace(geoAddress.FormattedAddress))
				return;

			// The busy indicator surrounds the awaited lookup. A lookup that throws is reported
			// and counts as one that found nothing, since this async void method has no caller
			// to observe it.
			ServiceManager.UserInterfaceService.ShowBusyIndicator();
			GeoLocation location = null;
			try
			{
				location = await MappingRequests.GetAddressLocationAsync(geoAddress.FormattedAddress);
			}
			catch (Exception ex)
			{
				ex.HandleException();
			}
			finally
			{
				ServiceManager.UserInterfaceService.HideBusyIndicator();
			}

			// When the lookup failed or found nothing, the job still gets the formatted address,
			// but with no coordinates or place id.
			this.GeoAddress = new GeoAddress
			{
				FormattedAddress = geoAddress.FormattedAddress,
				Location = location,
				PlaceId = location?.PlaceId
			};
		}

		public void SetJobNumber(SequencedNumber sequencedNumber)
		{
			// Sequence and number are taken together from the allocated SequencedNumber.
			this.JobSequence = sequencedNumber.Sequence;
			this.JobNumber = sequencedNumber.Number;
		}

		public JobStatusEntity GetResetJobStatus()
		{
			
			// Scheduled if any active schedule item exists, else Assigned if staff are linked,
			// else Unscheduled.
			int jobStatusId = (int)JobStatusEnum.Unscheduled;

			if (this.ActiveScheduleItems.Any())
				jobStatusId = (int)JobStatusEnum.Scheduled;
			else if (this.JobStaffMembers.Any())
				jobStatusId = (int)JobStatusEnum.Assigned;

			// Looks the status up in MellatraDomainContext.Default rather than this job's context;
			// First throws if that id is not loaded.
			return MellatraDomainContext.Default.JobStatuses.First(js => js.Id == jobStatusId);
		}

		public void UpdateJobStatusForAssignedOrScheduled()
		{
			// Statuses with an id greater than Scheduled are left unchanged.
			if (this.JobStatusId > (int)JobStatusEnum.Scheduled)
				return;
			this.JobStatus = GetResetJobStatus();
			// A null Description becomes a single space; an existing one is kept.
			Description = Description ?? " ";
			
		}

		public void RaiseStaffCaptionChanged()
		{
			RaisePropertyChanged(nameof(StaffCaption));
		}

		public void RaiseAppointmentCaptionChanged()
		{
			RaisePropertyChanged(nameof(AppointmentCaption));
		}

		public void RaiseScheduleItemsChanged()
		{
			RaisePropertyChanged(nameof(ScheduleItems));
		}

		public void RaiseTasksChanged()
		{
			RaisePropertyChanged(nameof(JobTasks));
			RaisePropertyChanged(nameof(HasTasks));
		}

		public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
		{
			// No-tax jobs always get the default no-tax rate and ignore the preferred rate. Other
			// jobs use the preferred rate, or the default rate when none is given.
			return this.TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax
				? AppContext.Current.SystemOptions.DefaultNoTaxTaxRate
				: preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
		}

		private void SetToNoTax()
		{
			// Only misc costs are switched here; job products are recalculated through CalcTotals
			// in OnTaxCalculationMethodIdChanged.
			foreach (var jobMiscCost in this.JobMiscCosts)
				jobMiscCost.SetToNoTax();
			this.RaiseMaterialsTotalsChanged();
		}

		private void SetToDefaultTax()
		{
			foreach (var jobMiscCost in this.JobMiscCosts)
				jobMiscCost.SetToDefaultTax();
			this.RaiseMaterialsTotalsChanged();
		}

		public void RaiseMaterialsTotalsChanged()
		{
			RaisePropertyChanged(nameof(MaterialsTotalCost));
			RaisePropertyChanged(nameof(MaterialsTotalAmount));
			RaisePropertyChanged(nameof(MaterialsToInvoice));
			RaisePropertyChanged(nameof(MaterialsGrossProfit));
		}

		public void RaiseTimesheetTotalsChanged()
		{
			RaisePropertyChanged(nameof(TimesheetEntriesTotalHours));
			RaisePropertyChanged(nameof(TimesheetEntriesTotalCost));
			RaisePropertyChanged(nameof(TimesheetEntriesTotalAmount));
			RaisePropertyChanged(nameof(TimesheetEntriesToInvoice));
			RaisePropertyChanged(nameof(TimesheetEntriesGrossProfit));
		}

		public void RaiseIsNewChanged()
		{
			RaisePropertyChanged(nameof(IsNew));
			RaisePropertyChanged(nameof(IsNewCaption));
		}

		public void RaiseTimesheetEntriesChanged()
		{
			RaisePropertyChanged(nameof(TimesheetEntries));
		}

		private void UpdateLatLonFromLocation(GeoLocation location)
		{
			// A null location clears both coordinates, which makes HasLocation false and Location
			// null.
			this.SiteAddressLatitude = location?.Latitude;
			this.SiteAddressLongitude = location?.Longitude;

			this.RaisePropertyChanged("HasLocation");
			this.RaisePropertyChanged("Location");
		}

		protected override void OnLoaded(DomainContext context)
		{
			// Rebuilds the method object from the stored id, because only the id is serialized.
			this.TaxCalculationMethod = CreateTaxCalculationMethod(this.TaxCalculationMethodId);
			// Announces the collection properties so bound views read them again, then raises both
			// groups of totals.
			RaisePropertyChanged(nameof(JobTasks));
			RaisePropertyChanged(nameof(JobNotes));
			RaisePropertyChanged(nameof(ScheduleItems));
			RaisePropertyChanged(nameof(TimesheetEntries));
			RaisePropertyChanged(nameof(JobProducts));
			RaisePropertyChanged(nameof(JobMiscCosts));
			RaisePropertyChanged(nameof(Estimates));
			RaisePropertyChanged(nameof(Invoices));

			this.RaiseTimesheetTotalsChanged();
			this.RaiseMaterialsTotalsChanged();
		}

		protected override void OnReverted(DomainContext context)
		{
			// After a revert, GeoAddress is re-read so its cache check compares against the
			// restored site fields.
			RaisePropertyChanged(nameof(GeoAddress));
			this.RaiseIsNewChanged();
			this.RaiseStaffCaptionChanged();
		}

		private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
		{
			// Returns null when no known method has that id.
			return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
		}

		public string PrimaryMobileNumber
		{
			get
			{
				// Site mobile is preferred, then job contact mobile; landlines are never used
				// here.
				if (!string.IsNullOrEmpty(SiteContactMobileNumber))
					return SiteContactMobileNumber;
				else if (!string.IsNullOrEmpty(JobContactMobileNumber))
					return JobContactMobileNumber;
				return null;
			}
		}

		public string PrimaryPhoneNumber
        {
			get
            {
				// Order: site mobile, site phone, job contact mobile, job contact phone. For
				// example, with only a site phone and a job mobile set, the site phone is
				// returned.
				if (!string.IsNullOrEmpty(SiteContactMobileNumber))
					return SiteContactMobileNumber;
				else if (!string.IsNullOrEmpty(SiteContactPhoneNumber))
					return SiteContactPhoneNumber;
				else if (!string.IsNullOrEmpty(JobContactMobileNumber))
					return JobContactMobileNumber;
				else if (!string.IsNullOrEmpty(JobContactPhoneNumber))
					return JobContactPhoneNumber;
				return null;
			}	
		}

		public string CustomerName =>  this.Customer?.CustomerName;

        public string CustomerEmail => this.Customer?.Email;

        /// <summary>
        /// True only while the job is newly added and not yet saved.
        /// </summary>
        public bool IsNewJob => this.EntityState == EntityState.Added;
	}
}
