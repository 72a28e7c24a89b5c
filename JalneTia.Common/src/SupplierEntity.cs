/*
 * Holds one supplier's details as a change-tracked entity: contact and address text, tax and
 * due-date settings, file column names, and links to related records. Each stored property's
 * setter ignores equal values, then raises a changing notification, writes the field and raises a
 * changed notification, all through the Entity base. Two integer ids are paired with looked-up
 * option objects and kept in step in both directions, and OnLoaded builds those objects from the
 * ids after loading. The document format link and the child collections are resolved through the
 * DomainContext the entity is attached to. Assigning a geocoded address starts an asynchronous
 * lookup whose result is later copied into the matching address fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Linq;
using System.Resources;
using Newtonsoft.Json;

namespace JalneTia
{
	/// <summary>
	/// Validation goes to the Validate method of SupplierEntityValidator, while the per-field
	/// attributes such as lengths and required flags sit on the nested SupplierEntityMetadata class
	/// rather than on the properties below.
	/// </summary>
	[CustomValidator(typeof(SupplierEntityValidator), "Validate")]
	[Metadata(typeof(SupplierEntity.SupplierEntityMetadata))]
		public class SupplierEntity : Entity, IContact
		{
			/// <summary>
			/// Key exposes Id, so the Guid Id is this entity's identity; the child collection
			/// getters further down cast Key back to Guid when matching each child's SupplierId.
			/// </summary>
			public override object Key
			{
				get
				{
					return this.Id;
				}
			}
			
			
			/// <summary>
			/// Backing field for Id; it holds Guid.Empty until a value is assigned.
			/// </summary>
			private Guid _Id;				
			[JsonProperty]
			[DataMember()]
			public Guid Id
			{
				get
				{
					return this._Id;
				}
				set
				{
					// The equality check runs first, so assigning the Guid already held is a
					// silent no-op even when the entity is attached.
					if (this._Id == value)
					{
						return;
					}
				
	                // Once the entity belongs to a DomainContext its key is fixed, and any
	                // different value throws with Entity.KeyPropertyChangeError, so Id must be
	                // assigned before the entity is attached.
	                if (this.DomainContext != null)
	                {
	                    throw new Exception(Entity.KeyPropertyChangeError);
	                }
				
					// Changing is raised before the field is written and Changed after it, so
					// listeners see the old value on the first event and the new value on the
					// second; every stored property in this class keeps that order.
					this.RaisePropertyChanging("Id");
					
					this._Id = value;
					
					this.RaisePropertyChanged("Id");
				}
			}
			
			
			private string _SupplierName;				
			[JsonProperty]
			[DataMember()]
			public string SupplierName
			{
				get
				{
					return this._SupplierName;
				}
				set
				{
					// For strings == compares contents, so assigning an equal string taken from
					// another source raises no notifications.
					if (this._SupplierName == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("SupplierName");
					
					this._SupplierName = value;
					
					this.RaisePropertyChanged("SupplierName");
				}
			}
			
			
			private string _PostalAddressStreet;				
			[JsonProperty]
			[DataMember()]
			public string PostalAddressStreet
			{
				get
				{
					return this._PostalAddressStreet;
				}
				set
				{
					if (this._PostalAddressStreet == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PostalAddressStreet");
					
					this._PostalAddressStreet = value;
					
					this.RaisePropertyChanged("PostalAddressStreet");
				}
			}
			
			
			private string _PostalAddressCity;				
			[JsonProperty]
			[DataMember()]
			public string PostalAddressCity
			{
				get
				{
					return this._PostalAddressCity;
				}
				set
				{
					if (this._PostalAddressCity == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PostalAddressCity");
					
					this._PostalAddressCity = value;
					
					this.RaisePropertyChanged("PostalAddressCity");
				}
			}
			

			/// <summary>
			/// Rebuilt on each read from the five postal parts; none of the postal setters raises a
			/// notification under this name, so it has no change event of its own.
			/// </summary>
			public string FormattedPostalAddress
	        {
	            get
	            {
	                return AddressHelper.GetFormattedPostalAddress(PostalAddressStreet, PostalAddressCity, PostalAddressRegion, PostalAddressPostalCode, PostalAddressCountry);
	            }
	        }

			private string _PostalAddressRegion;				
			[JsonProperty]
			[DataMember()]
			public string PostalAddressRegion
			{
				get
				{
					return this._PostalAddressRegion;
				}
				set
				{
					if (this._PostalAddressRegion == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PostalAddressRegion");
					
					this._PostalAddressRegion = value;
					
					this.RaisePropertyChanged("PostalAddressRegion");
				}
			}
			
			
			private string _PostalAddressPostalCode;				
			[JsonProperty]
			[DataMember()]
			public string PostalAddressPostalCode
			{
				get
				{
					return this._PostalAddressPostalCode;
				}
				set
				{
					if (this._PostalAddressPostalCode == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PostalAddressPostalCode");
					
					this._PostalAddressPostalCode = value;
					
					this.RaisePropertyChanged("PostalAddressPostalCode");
				}
			}
			
			
			private string _PostalAddressCountry;				
			[JsonProperty]
			[DataMember()]
			public string PostalAddressCountry
			{
				get
				{
					return this._PostalAddressCountry;
				}
				set
				{
					if (this._PostalAddressCountry == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PostalAddressCountry");
					
					this._PostalAddressCountry = value;
					
					this.RaisePropertyChanged("PostalAddressCountry");
				}
			}
			
			
			private string _PhysicalAddressStreet;				
			[JsonProperty]
			[DataMember()]
			public string PhysicalAddressStreet
			{
				get
				{
					return this._PhysicalAddressStreet;
				}
				set
				{
					if (this._PhysicalAddressStreet == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhysicalAddressStreet");
					
					this._PhysicalAddressStreet = value;
					
					this.RaisePropertyChanged("PhysicalAddressStreet");
				}
			}
			
			
			private string _PhysicalAddressCity;				
			[JsonProperty]
			[DataMember()]
			public string PhysicalAddressCity
			{
				get
				{
					return this._PhysicalAddressCity;
				}
				set
				{
					if (this._PhysicalAddressCity == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhysicalAddressCity");
					
					this._PhysicalAddressCity = value;
					
					this.RaisePropertyChanged("PhysicalAddressCity");
				}
			}
			

			/// <summary>
			/// Physical counterpart of FormattedPostalAddress, but it goes through
			/// AddressHelper.GetFormattedStreetAddress instead of the postal formatter; it is
			/// likewise recomputed on every read and never notified.
			/// </summary>
			public string FormattedPhysicalAddress
	        {
	            get
	            {
	                return AddressHelper.GetFormattedStreetAddress(PhysicalAddressStreet, PhysicalAddressCity, PhysicalAddressRegion, PhysicalAddressPostalCode, PhysicalAddressCountry);
	            }
	        }

			private string _PhysicalAddressRegion;				
			[JsonProperty]
			[DataMember()]
			public string PhysicalAddressRegion
			{
				get
				{
					return this._PhysicalAddressRegion;
				}
				set
				{
					if (this._PhysicalAddressRegion == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhysicalAddressRegion");
					
					this._PhysicalAddressRegion = value;
					
					this.RaisePropertyChanged("PhysicalAddressRegion");
				}
			}
			
			
			private string _PhysicalAddressPostalCode;				
			[JsonProperty]
			[DataMember()]
			public string PhysicalAddressPostalCode
			{
				get
				{
					return this._PhysicalAddressPostalCode;
				}
				set
				{
					if (this._PhysicalAddressPostalCode == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhysicalAddressPostalCode");
					
					this._PhysicalAddressPostalCode = value;
					
					this.RaisePropertyChanged("PhysicalAddressPostalCode");
				}
			}
			
			
			private string _PhysicalAddressCountry;				
			[JsonProperty]
			[DataMember()]
			public string PhysicalAddressCountry
			{
				get
				{
					return this._PhysicalAddressCountry;
				}
				set
				{
					if (this._PhysicalAddressCountry == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhysicalAddressCountry");
					
					this._PhysicalAddressCountry = value;
					
					this.RaisePropertyChanged("PhysicalAddressCountry");
				}
			}
			
			
			private string _Contact;				
			[JsonProperty]
			[DataMember()]
			public string Contact
			{
				get
				{
					return this._Contact;
				}
				set
				{
					if (this._Contact == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("Contact");
					
					this._Contact = value;
					
					this.RaisePropertyChanged("Contact");
				}
			}
			
			
			private string _PhoneNumber;				
			[JsonProperty]
			[DataMember()]
			public string PhoneNumber
			{
				get
				{
					return this._PhoneNumber;
				}
				set
				{
					if (this._PhoneNumber == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PhoneNumber");
					
					this._PhoneNumber = value;
					
					this.RaisePropertyChanged("PhoneNumber");
				}
			}
			
			
			private string _FaxNumber;				
			[JsonProperty]
			[DataMember()]
			public string FaxNumber
			{
				get
				{
					return this._FaxNumber;
				}
				set
				{
					if (this._FaxNumber == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("FaxNumber");
					
					this._FaxNumber = value;
					
					this.RaisePropertyChanged("FaxNumber");
				}
			}
			
			
			private string _MobileNumber;				
			[JsonProperty]
			[DataMember()]
			public string MobileNumber
			{
				get
				{
					return this._MobileNumber;
				}
				set
				{
					if (this._MobileNumber == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("MobileNumber");
					
					this._MobileNumber = value;
					
					this.RaisePropertyChanged("MobileNumber");
				}
			}
			
			
			private string _Email;				
			[JsonProperty]
			[DataMember()]
			public string Email
			{
				get
				{
					return this._Email;
				}
				set
				{
					if (this._Email == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("Email");
					
					this._Email = value;
					
					this.RaisePropertyChanged("Email");
				}
			}
			
			
			private bool _IsTaxExempt;				
			[JsonProperty]
			[DataMember()]
			public bool IsTaxExempt
			{
				get
				{
					return this._IsTaxExempt;
				}
				set
				{
					if (this._IsTaxExempt == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("IsTaxExempt");
					
					this._IsTaxExempt = value;
					
					this.RaisePropertyChanged("IsTaxExempt");
				}
			}
			
			
            /// <summary>
            /// Stored id of the tax calculation method; it becomes 0 when the TaxCalculationMethod
            /// navigation is set to null.
            /// </summary>
            private int _TaxCalculationMethodId;
			[JsonProperty]
			[DataMember()]
			public int TaxCalculationMethodId
			{
				get
				{
					return this._TaxCalculationMethodId;
				}
				set
				{
					if (this._TaxCalculationMethodId == value)
					{
						return;
					}
                
					this.RaisePropertyChanging("TaxCalculationMethodId");
					
					this._TaxCalculationMethodId = value;
					
					this.RaisePropertyChanged("TaxCalculationMethodId");
                    // Called after both notifications so that the navigation object is refreshed
                    // from the id that has just been stored.
                    this.OnTaxCalculationMethodIdChanged(); 
				}
			}
			
            /// <summary>
            /// Cached option object matching TaxCalculationMethodId; it is filled by the setter
            /// below, by OnTaxCalculationMethodIdChanged and by OnLoaded.
            /// </summary>
            private TaxCalculationMethod _taxCalculationMethod;

            /// <summary>
			/// Navigation property for enumeration type property TaxCalculationMethodId
			/// </summary>
			public TaxCalculationMethod TaxCalculationMethod
			{
				get
				{
					return this._taxCalculationMethod;
				}
				set
				{
					if (this._taxCalculationMethod == value)
					{
						return;
					}

					// The field is written before the Id, because setting the Id calls back into
					// OnTaxCalculationMethodIdChanged, which assigns this property again; that
					// nested call either meets the equality check or writes an unchanged Id, so
					// the recursion stops after one level.
					this._taxCalculationMethod = value;

					// A null object maps to id 0. Only a changed notification is raised for
					// TaxCalculationMethod itself, and the Id setter raises its own pair.
					if (value == null) {this.TaxCalculationMethodId = 0;} else {this.TaxCalculationMethodId = value.Id;}

					this.RaisePropertyChanged("TaxCalculationMethod");
				}
			}				
			
			
            /// <summary>
            /// Nullable id of the due date schedule type; null means that no schedule type is
            /// chosen.
            /// </summary>
            private Nullable<int> _DueDateScheduleTypeId;
			[JsonProperty]
			[DataMember()]
			public Nullable<int> DueDateScheduleTypeId
			{
				get
				{
					return this._DueDateScheduleTypeId;
				}
				set
				{
					if (this._DueDateScheduleTypeId == value)
					{
						return;
					}

					this.RaisePropertyChanging("DueDateScheduleTypeId");
					
					this._DueDateScheduleTypeId = value;
					
					this.RaisePropertyChanged("DueDateScheduleTypeId");
                    // Keeps the cached DueDateScheduleType in step and resets the ordinal-based
                    // fields whenever the schedule type changes.
                    this.OnDueDateScheduleTypeIdChanged(); 
				}
			}
			
            private DueDateScheduleType _dueDateScheduleType;

            /// <summary>
			/// Navigation property for enumeration type property DueDateScheduleTypeId
			/// </summary>
			public DueDateScheduleType DueDateScheduleType
			{
				get
				{
					return this._dueDateScheduleType;
				}
				set
				{
					if (this._dueDateScheduleType == value)
					{
						return;
					}

					// As with TaxCalculationMethod, the field is written before the Id so that the
					// callback from the Id setter finds the cache already matching and leaves it
					// alone.
					this._dueDateScheduleType = value;

					// Unlike the tax method, clearing this navigation stores null in the id rather
					// than 0.
					if (value == null) {this.DueDateScheduleTypeId = null;} else {this.DueDateScheduleTypeId = value.Id;}

					this.RaisePropertyChanged("DueDateScheduleType");
				}
			}				
			
			
            /// <summary>
            /// Its meaning depends on the schedule type: for the two month-date types it holds the
            /// Id of a RecurringDayOfMonth read by DueDateDayOfMonth, and for DaysAfterInvoiceDate
            /// it is set to 0 when the type changes.
            /// </summary>
            private Nullable<int> _DueDateOrdinal;
			[JsonProperty]
			[DataMember()]
			public Nullable<int> DueDateOrdinal
			{
				get
				{
					return this._DueDateOrdinal;
				}
				set
				{
					if (this._DueDateOrdinal == value)
					{
						return;
					}
                
					this.RaisePropertyChanging("DueDateOrdinal");
					
					this._DueDateOrdinal = value;
					
					this.RaisePropertyChanged("DueDateOrdinal");
				}
			}
			

			/// <summary>
			/// Not stored: this is a view over DueDateOrdinal that is valid only for the month-date
			/// schedule types.
			/// </summary>
			public RecurringDayOfMonth DueDateDayOfMonth
			{
				get
				{
					// Returns a match only when the schedule type is DateOfFollowingMonth or
					// DateOfCurrentMonth. For example, with DateOfCurrentMonth and an ordinal of
					// 15 it returns the entry in RecurringDayOfMonth.All whose Id is 15, or null
					// if there is none; any other type gives null.
					return this.DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DateOfFollowingMonth || this.DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DateOfCurrentMonth ? RecurringDayOfMonth.All.FirstOrDefault(r => r.Id == this.DueDateOrdinal) : null;
				}
				set
				{
					// The setter is ignored when no schedule type is set, under
					// DaysAfterInvoiceDate, or when the ordinal already equals the new Id; a null
					// value counts as 0. For example, with an ordinal of 0, assigning null returns
					// here with no events.
					if (this.DueDateScheduleTypeId == null || this.DueDateScheduleTypeId == JalneTia.DueDateScheduleTypeId.DaysAfterInvoiceDate || DueDateOrdinal == (value?.Id ?? 0))
					{
						return;
					}

					// The write goes through DueDateOrdinal so that its own pair of notifications
					// fires; a null value is stored as 0, not null, and then the derived name is
					// notified.
					this.DueDateOrdinal = value?.Id ?? 0;
					this.RaisePropertyChanged("DueDateDayOfMonth");
				}
			}

			private string _ExternalId;				
			[JsonProperty]
			[DataMember()]
			public string ExternalId
			{
				get
				{
					return this._ExternalId;
				}
				set
				{
					if (this._ExternalId == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("ExternalId");
					
					this._ExternalId = value;
					
					this.RaisePropertyChanged("ExternalId");
				}
			}
			
			
			/// <summary>
			/// The price list and invoice file column settings below are plain stored strings with
			/// the same equality guard and notification pattern, with no extra logic.
			/// </summary>
			private string _PriceListFileProductCodeColumn;				
			[JsonProperty]
			[DataMember()]
			public string PriceListFileProductCodeColumn
			{
				get
				{
					return this._PriceListFileProductCodeColumn;
				}
				set
				{
					if (this._PriceListFileProductCodeColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PriceListFileProductCodeColumn");
					
					this._PriceListFileProductCodeColumn = value;
					
					this.RaisePropertyChanged("PriceListFileProductCodeColumn");
				}
			}
			
			
			private string _PriceListFileDescriptionColumn;				
			[JsonProperty]
			[DataMember()]
			public string PriceListFileDescriptionColumn
			{
				get
				{
					return this._PriceListFileDescriptionColumn;
				}
				set
				{
					if (this._PriceListFileDescriptionColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PriceListFileDescriptionColumn");
					
					this._PriceListFileDescriptionColumn = value;
					
					this.RaisePropertyChanged("PriceListFileDescriptionColumn");
				}
			}
			
			
			private string _PriceListFileUnitOfMeasureColumn;				
			[JsonProperty]
			[DataMember()]
			public string PriceListFileUnitOfMeasureColumn
			{
				get
				{
					return this._PriceListFileUnitOfMeasureColumn;
				}
				set
				{
					if (this._PriceListFileUnitOfMeasureColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PriceListFileUnitOfMeasureColumn");
					
					this._PriceListFileUnitOfMeasureColumn = value;
					
					this.RaisePropertyChanged("PriceListFileUnitOfMeasureColumn");
				}
			}
			
			
			private string _PriceListFileUnitCostColumn;				
			[JsonProperty]
			[DataMember()]
			public string PriceListFileUnitCostColumn
			{
				get
				{
					return this._PriceListFileUnitCostColumn;
				}
				set
				{
					if (this._PriceListFileUnitCostColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PriceListFileUnitCostColumn");
					
					this._PriceListFileUnitCostColumn = value;
					
					this.RaisePropertyChanged("PriceListFileUnitCostColumn");
				}
			}
			
			
			private string _PriceListFileProductGroupColumn;				
			[JsonProperty]
			[DataMember()]
			public string PriceListFileProductGroupColumn
			{
				get
				{
					return this._PriceListFileProductGroupColumn;
				}
				set
				{
					if (this._PriceListFileProductGroupColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("PriceListFileProductGroupColumn");
					
					this._PriceListFileProductGroupColumn = value;
					
					this.RaisePropertyChanged("PriceListFileProductGroupColumn");
				}
			}
			
			
			private string _InvoiceFileInvoiceNumberColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileInvoiceNumberColumn
			{
				get
				{
					return this._InvoiceFileInvoiceNumberColumn;
				}
				set
				{
					if (this._InvoiceFileInvoiceNumberColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileInvoiceNumberColumn");
					
					this._InvoiceFileInvoiceNumberColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileInvoiceNumberColumn");
				}
			}
			
			
			private string _InvoiceFileInvoiceDateColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileInvoiceDateColumn
			{
				get
				{
					return this._InvoiceFileInvoiceDateColumn;
				}
				set
				{
					if (this._InvoiceFileInvoiceDateColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileInvoiceDateColumn");
					
					this._InvoiceFileInvoiceDateColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileInvoiceDateColumn");
				}
			}
			
			
			private string _InvoiceFileInvoiceDueDateColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileInvoiceDueDateColumn
			{
				get
				{
					return this._InvoiceFileInvoiceDueDateColumn;
				}
				set
				{
					if (this._InvoiceFileInvoiceDueDateColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileInvoiceDueDateColumn");
					
					this._InvoiceFileInvoiceDueDateColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileInvoiceDueDateColumn");
				}
			}
			
			
			private string _InvoiceFileProductCodeColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileProductCodeColumn
			{
				get
				{
					return this._InvoiceFileProductCodeColumn;
				}
				set
				{
					if (this._InvoiceFileProductCodeColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileProductCodeColumn");
					
					this._InvoiceFileProductCodeColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileProductCodeColumn");
				}
			}
			
			
			private string _InvoiceFileDescriptionColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileDescriptionColumn
			{
				get
				{
					return this._InvoiceFileDescriptionColumn;
				}
				set
				{
					if (this._InvoiceFileDescriptionColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileDescriptionColumn");
					
					this._InvoiceFileDescriptionColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileDescriptionColumn");
				}
			}
			
			
			private string _InvoiceFileUnitCostColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileUnitCostColumn
			{
				get
				{
					return this._InvoiceFileUnitCostColumn;
				}
				set
				{
					if (this._InvoiceFileUnitCostColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileUnitCostColumn");
					
					this._InvoiceFileUnitCostColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileUnitCostColumn");
				}
			}
			
			
			private string _InvoiceFileQuantityColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileQuantityColumn
			{
				get
				{
					return this._InvoiceFileQuantityColumn;
				}
				set
				{
					if (this._InvoiceFileQuantityColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileQuantityColumn");
					
					this._InvoiceFileQuantityColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileQuantityColumn");
				}
			}
			
			
			private string _InvoiceFileAmountColumn;				
			[JsonProperty]
			[DataMember()]
			public string InvoiceFileAmountColumn
			{
				get
				{
					return this._InvoiceFileAmountColumn;
				}
				set
				{
					if (this._InvoiceFileAmountColumn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("InvoiceFileAmountColumn");
					
					this._InvoiceFileAmountColumn = value;
					
					this.RaisePropertyChanged("InvoiceFileAmountColumn");
				}
			}
			
			
			/// <summary>
			/// The DateTime equality used by the guard compares ticks only, so values that differ
			/// only in DateTimeKind count as equal and are not stored.
			/// </summary>
			private DateTime _CreatedOn;				
			[JsonProperty]
			[DataMember()]
			public DateTime CreatedOn
			{
				get
				{
					return this._CreatedOn;
				}
				set
				{
					if (this._CreatedOn == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("CreatedOn");
					
					this._CreatedOn = value;
					
					this.RaisePropertyChanged("CreatedOn");
				}
			}
			
			
			private string _CreatedBy;				
			[JsonProperty]
			[DataMember()]
			public string CreatedBy
			{
				get
				{
					return this._CreatedBy;
				}
				set
				{
					if (this._CreatedBy == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("CreatedBy");
					
					this._CreatedBy = value;
					
					this.RaisePropertyChanged("CreatedBy");
				}
			}
			
			
			private bool _IsArchived;				
			[JsonProperty]
			[DataMember()]
			public bool IsArchived
			{
				get
				{
					return this._IsArchived;
				}
				set
				{
					if (this._IsArchived == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("IsArchived");
					
					this._IsArchived = value;
					
					this.RaisePropertyChanged("IsArchived");
				}
			}
			
			
            /// <summary>
            /// Foreign key to DocumentFormatEntity; Guid.Empty means that no format is set, and the
            /// DocumentFormat getter then returns null.
            /// </summary>
            private Guid _DocumentFormatId;
			[JsonProperty]
			[DataMember()]
			public Guid DocumentFormatId
			{
				get
				{
					return this._DocumentFormatId;
				}
				set
				{
					if (this._DocumentFormatId == value)
					{
						return;
					}
                
                    // Both the old and the new format entities are found before the field changes,
                    // since the old id is lost afterwards; on a detached entity both lookups are
                    // skipped and stay null.
                    var oldValue = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), this._DocumentFormatId) : null;
                    var newValue = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(DocumentFormatEntity), value) : null;
                
					// Changing events go to this entity's id and derived DocumentFormat names
					// first, then to the Suppliers collection of each affected format.
					this.RaisePropertyChanging("DocumentFormatId");
					this.RaisePropertyChanging("DocumentFormat");
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanging("Suppliers");
                    }

                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanging("Suppliers");
                    }

					
					this._DocumentFormatId = value;
					
					// The changed events mirror the changing order. For example, moving from
					// format A to format B makes both A and B raise Changing and then Changed for
					// Suppliers around the single field write.
					this.RaisePropertyChanged("DocumentFormatId");
					this.RaisePropertyChanged("DocumentFormat");
                   
                    if (oldValue != null)
                    {
                        oldValue.RaisePropertyChanged("Suppliers");
                    }

                    if (newValue != null)
                    {
                        newValue.RaisePropertyChanged("Suppliers");
                    }
				}
			}
			
			
			/// <summary>
			/// Three-state flag: null, true or false. Checks elsewhere in this class treat only
			/// true as enabled.
			/// </summary>
			private bool? _cisEnabled;				
			[JsonProperty]
			[DataMember()]
			public bool? CISEnabled
			{
				get
				{
					return this._cisEnabled;
				}
				set
				{
					if (this._cisEnabled == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("CISEnabled");
					
					this._cisEnabled = value;
					
					this.RaisePropertyChanged("CISEnabled");
				}
			}
			
			
			private bool? _drcEnabled;				
			[JsonProperty]
			[DataMember()]
			public bool? DRCEnabled
			{
				get
				{
					return this._drcEnabled;
				}
				set
				{
					if (this._drcEnabled == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("DRCEnabled");
					
					this._drcEnabled = value;
					
					this.RaisePropertyChanged("DRCEnabled");
				}
			}
			
			
			/// <summary>
			/// Nullable rate with no range check in this class; any limits would have to come from
			/// the validator.
			/// </summary>
			private decimal? _cisRate;				
			[JsonProperty]
			[DataMember()]
			public decimal? CISRate
			{
				get
				{
					return this._cisRate;
				}
				set
				{
					if (this._cisRate == value)
					{
						return;
					}
				
					this.RaisePropertyChanging("CISRate");
					
					this._cisRate = value;
					
					this.RaisePropertyChanged("CISRate");
				}
			}
			
			
			/// <summary>
			/// Navigation property for the association named FK_Supplier_To_DocumentFormat
			/// </summary>
			public DocumentFormatEntity DocumentFormat
			{
				// The getter reads through the context on every access instead of caching, so it
				// follows whatever the DomainContext currently holds for the key.
				get
				{
                    // If the FK is null, don't attempt to fetch the entity
                    if (this.DomainContext == null || this.DocumentFormatId == default(Guid))
                    {
                        return null;
                    }

					return this.DomainContext
						.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), this.DocumentFormatId));
					
				}
				set
				{
                    // The comparison goes through the getter, so on a detached entity the current
                    // value reads as null and only a non-null assignment gets past it.
                    if (this.DocumentFormat == value)
					{
						return;
					}
				
                    if (value != null)
			        {
                        // The new value and this entity must both be attached to the same
                        // DomainContext, otherwise Entity.NavigationPropertyDomainContextError is
                        // thrown; attach both before linking them.
                        if ((value.DomainContext == null) || (this.DomainContext == null) || (value.DomainContext != this.DomainContext))
                        {
				            throw new Exception(Entity.NavigationPropertyDomainContextError);
				        }
				        
						// Only the key is kept: setting DocumentFormatId raises the id,
						// DocumentFormat and Suppliers notifications, and then DocumentFormat is
						// notified once more below.
						this.DocumentFormatId = (Guid)value.Key;
					}
                    else
                    {
                        // Clearing the link stores Guid.Empty, which the getter turns back into
                        // null.
                        this.DocumentFormatId = default(Guid);
                    }
				
					this.RaisePropertyChanged("DocumentFormat");
				}
			}

            /// <summary>
		    /// Navigation property for the association named FK_Supplier_To_Product
		    /// </summary>
		    public IEnumerable<ProductEntity> Products
		    {
		        get
		        {
	                // Built afresh on each read by scanning every loaded ProductEntity and keeping
	                // those whose SupplierId equals Key. The returned list is a copy, so changing
	                // it leaves the context untouched. DomainContext is dereferenced without a
	                // check, so this getter needs an attached entity.
	                List<ProductEntity> l = new List<ProductEntity>();
		
					// Iterate over all of the Products loaded in this DomainContext
	                foreach (ProductEntity e in this.DomainContext.GetEntitySet<ProductEntity>())
	                {
						// Filter out the results
	                    if (e.SupplierId != (System.Guid)this.Key)
	                    {
	                        continue;
	                    }
				
	                    l.Add(e);
	                }
				
	                return l;
		        }
		    }
		
            /// <summary>
		    /// Navigation property for the association named FK_Supplier_To_SupplierNote
		    /// </summary>
		    public IEnumerable<SupplierNoteEntity> SupplierNotes
		    {
		        get
		        {
	                // Same scan as Products over loaded SupplierNoteEntity items: a fresh list on
	                // each read, only entities already in the context, and cost growing with the
	                // size of that set.
	                List<SupplierNoteEntity> l = new List<SupplierNoteEntity>();
		
					// Iterate over all of the SupplierNotes loaded in this DomainContext
	                foreach (SupplierNoteEntity e in this.DomainContext.GetEntitySet<SupplierNoteEntity>())
	                {
						// Filter out the results
	                    if (e.SupplierId != (System.Guid)this.Key)
	                    {
	                        continue;
	                    }
				
	                    l.Add(e);
	                }
				
	                return l;
		        }
		    }
		
            /// <summary>
		    /// Navigation property for the association named FK_Supplier_To_SupplierNoteAttachment
		    /// </summary>
		    public IEnumerable<SupplierNoteAttachmentEntity> SupplierNoteAttachments
		    {
		        get
		        {
	                // Same scan over loaded SupplierNoteAttachmentEntity items, matched on their
	                // own SupplierId, not through the notes.
	                List<SupplierNoteAttachmentEntity> l = new List<SupplierNoteAttachmentEntity>();
		
					// Iterate over all of the SupplierNoteAttachments loaded in this DomainContext
	                foreach (SupplierNoteAttachmentEntity e in this.DomainContext.GetEntitySet<SupplierNoteAttachmentEntity>())
	                {
						// Filter out the results
	                    if (e.SupplierId != (System.Guid)this.Key)
	                    {
	                        continue;
	                    }
				
	                    l.Add(e);
	                }
				
	                return l;
		        }
		    }
		
            /// <summary>
		    /// Navigation property for the association named FK_Supplier_To_PurchaseOrder
		    /// </summary>
		    public IEnumerable<PurchaseOrderEntity> PurchaseOrders
		    {
		        get
		        {
	                // Same scan over loaded PurchaseOrderEntity items; orders not yet loaded into
	                // the context are absent.
	                List<PurchaseOrderEntity> l = new List<PurchaseOrderEntity>();
		
					// Iterate over all of the PurchaseOrders loaded in this DomainContext
	                foreach (PurchaseOrderEntity e in this.DomainContext.GetEntitySet<PurchaseOrderEntity>())
	                {
						// Filter out the results
	                    if (e.SupplierId != (System.Guid)this.Key)
	                    {
	                        continue;
	                    }
				
	                    l.Add(e);
	                }
				
	                return l;
		        }
		    }
		
            /// <summary>
		    /// Navigation property for the association named FK_Supplier_To_SupplierInvoice
		    /// </summary>
		    public IEnumerable<SupplierInvoiceEntity> SupplierInvoices
		    {
		        get
		        {
	                // Same scan over loaded SupplierInvoiceEntity items, returning a new list on
	                // each read.
	                List<SupplierInvoiceEntity> l = new List<SupplierInvoiceEntity>();
		
					// Iterate over all of the SupplierInvoices loaded in this DomainContext
	                foreach (SupplierInvoiceEntity e in this.DomainContext.GetEntitySet<SupplierInvoiceEntity>())
	                {
						// Filter out the results
	                    if (e.SupplierId != (System.Guid)this.Key)
	                    {
	                        continue;
	                    }
				
	                    l.Add(e);
	                }
				
	                return l;
		        }
		    }

            /// <summary>
			/// This property indicates if the supplier is new.
			/// </summary>
			public bool IsNewSupplier
			{
				get {
					// True only in the Added state; every other EntityState reads as false.
					return this.EntityState == EntityState.Added;
				}
			}

			/// <summary>
			/// Gets the phone number to use for calling the supplier.
			/// </summary>
            public string CallingPhoneNumber
            {
                get
                {
                    // Mobile is preferred, then the main phone, then null; empty strings count as
                    // missing. For example, an empty mobile and a phone of "555" give "555".
                    // FaxNumber is never considered.
                    if (!string.IsNullOrEmpty(MobileNumber))
                    {
                        return MobileNumber;
                    }
                    if (!string.IsNullOrEmpty(PhoneNumber))
                    {
                        return PhoneNumber;
                    }
                    return null;
                }
            }

			/// <summary>
            /// Navigation property for CISEnabled that provides YesNoOptions to indicate whether the
            /// supplier has chosen to use CIS or not.
            /// </summary>
            public YesNoOptions CISEnabledOption
            {
                get
                {
                    // Maps the three-state CISEnabled to a YesNoOptions item using the Basic
                    // option set.
                    return YesNoOptions.ConvertToOption(this.CISEnabled, YesNoOptions.YesNoOptionsEnum.Basic);
                }
                set
                {
                    // Writes through CISEnabled so that its notifications fire; nothing is raised
                    // under the CISEnabledOption name itself.
                    this.CISEnabled = YesNoOptions.ConvertToBoolean(value, YesNoOptions.YesNoOptionsEnum.Basic);
                }
            }

            /// <summary>
            /// Navigation property for DRCEnabled that provides YesNoOptions to indicate whether the
            /// supplier has chosen to use Domestic Reverse Charge or not.
            /// </summary>
            public YesNoOptions DRCEnabledOption
            {
                get
                {
                    // Same mapping as CISEnabledOption, applied to DRCEnabled.
                    return YesNoOptions.ConvertToOption(this.DRCEnabled, YesNoOptions.YesNoOptionsEnum.Basic);
                }
                set
                {
                    // Writes through DRCEnabled, which raises that property's notifications only.
                    this.DRCEnabled = YesNoOptions.ConvertToBoolean(value, YesNoOptions.YesNoOptionsEnum.Basic);
                }
            }

			/// <summary>
			/// Cached physical geocode; it is replaced only after the asynchronous lookup in
			/// UpdatePhysicalGeoAddressAsync completes.
			/// </summary>
			private GeoAddress _physicalGeoAddress;

			/// <summary>
			/// Gets or sets the supplier physical geocode address.
			/// </summary>
			/// <value>The supplier physical geocode address.</value>
			public GeoAddress PhysicalGeoAddress
			{
			    get { return _physicalGeoAddress; }
			    set
			    {
			        if (_physicalGeoAddress == value) return;
                     // The value is not stored here: until the awaited lookup finishes, the getter
                     // still returns the previous address.
                     UpdatePhysicalGeoAddressAsync(value);
                }
			}

            private GeoAddress _postalGeoAddress;

            /// <summary>
            /// Gets or sets the supplier postal geocode address.
            /// </summary>
            /// <value>The supplier postal geocode address.</value>
            public GeoAddress PostalGeoAddress
            {
                get { return _postalGeoAddress; }
                set
                {
                    // Like PhysicalGeoAddress, the setter hands off to an asynchronous update, so
                    // the stored value and the postal fields change later.
                    if (_postalGeoAddress == value) return;
                    UpdatePostalGeoAddressAsync(value);
                }
            }
			/// <summary>
		    /// Handles changes to the TaxCalculationMethodId property and updates the TaxCalculationMethod property
			/// </summary>
			private void OnTaxCalculationMethodIdChanged()
		    {
                // make sure the domain context exists and that we're not performing a copy operation
			    if (this.DomainContext == null || this.InCopyOperation)
                {
			        // On a detached entity the navigation object is not refreshed here; OnLoaded
			        // fills it in later.
			        return;
			    }

                // An id with no entry in TaxCalculationMethod.All gives null, which is then
                // assigned through the navigation setter.
                this.TaxCalculationMethod = CreateTaxCalculationMethod(this.TaxCalculationMethodId);
		    }

		    /// <summary>
		    /// Handles changes to the DueDateScheduleTypeId and performs any required actions
		    /// </summary>
		    private void OnDueDateScheduleTypeIdChanged()
		    {
		        // make sure the domain context exists and that we're not performing a copy operation
		        if (this.DomainContext == null || this.InCopyOperation)
		        {
		            return;
		        }

		        // The cached navigation value in _dueDateScheduleType is brought in line with the
		        // new Id before it is read.
		        if (this._dueDateScheduleType == null ? this.DueDateScheduleTypeId != null : this._dueDateScheduleType.Id != this.DueDateScheduleTypeId)
		        {
		            // The field is written directly, not through the setter, so the id is not
		            // written back and this handler is not entered again. When the change started
		            // from the DueDateScheduleType setter the cache already matches and this block
		            // is skipped.
		            this._dueDateScheduleType = CreateDueDateScheduleType(this.DueDateScheduleTypeId);
		            this.RaisePropertyChanged("DueDateScheduleType");
		        }

		        if (this.DueDateScheduleType != null)
		        {
		            // Clearing goes through the DueDateDayOfMonth setter, which stores 0 unless it
		            // returns early. For example, switching from DateOfCurrentMonth with an
		            // ordinal of 15 to DateOfFollowingMonth stores 0. When the id becomes null,
		            // nothing here runs and the ordinal keeps its value.
		            this.DueDateDayOfMonth = null;
		            if (this.DueDateScheduleType.Id == JalneTia.DueDateScheduleTypeId.DaysAfterInvoiceDate)
		            {
		                // Under DaysAfterInvoiceDate the DueDateDayOfMonth setter returns early,
		                // so the ordinal is zeroed directly here.
		                this.DueDateOrdinal = 0;
		            }
		        }
		    }

			public bool ShowCISBadge
			{
				get
				{
					// Both conditions must be exactly true: the supplier's CISEnabled, with null
					// counting as false, and the CISMainContractor system option read from
					// AppContext.Current.
					return CISEnabled == true && AppContext.Current.SystemOptions.CISMainContractor == true;
				}
			}

            public bool ShowDomesticReverseChargedEntry
			{
				get
				{
					// Keyed to CISEnabled, not DRCEnabled, together with whether
					// AccountingSoftwareManager supports domestic reverse charge; the second call
					// is made only when the first condition holds.
					return CISEnabled == true &&
						AccountingSoftwareManager.SupportDomesticReverseCharge();
				}
			}

            public bool CanEditDomesticReverseChargedEntry
			{
				get
				{
					// Evaluated left to right with short-circuiting, so the
					// AccountingSoftwareManager edit check runs only when the entity can be
					// updated and the entry is shown.
					return this.CanUpdate &&
						this.ShowDomesticReverseChargedEntry &&
						AccountingSoftwareManager.CanEditContactDomesticReverseCharge();
				}
			}

		    protected override void OnLoaded(DomainContext context)
			{
                // The id change handlers skip their lookups while the entity is detached, so the
                // option objects are built here instead. When a match is found the id setters see
                // equal values and return early, so only the navigation names are notified.
                this.DueDateScheduleType = CreateDueDateScheduleType(this.DueDateScheduleTypeId);
			    this.TaxCalculationMethod = CreateTaxCalculationMethod(this.TaxCalculationMethodId);
			}

		    private DueDateScheduleType CreateDueDateScheduleType(int? dueDateScheduleTypeId)
		    {
		        // A null id gives null, and an id with no entry in DueDateScheduleType.All also
		        // gives null through FirstOrDefault.
		        if (!dueDateScheduleTypeId.HasValue)
		        {
		            return null;
		        }

		        return DueDateScheduleType.All.FirstOrDefault(ddst => ddst.Id == dueDateScheduleTypeId.Value);
		    }

		    private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
		    {
                // Returns null for any id, including 0, that has no entry in
                // TaxCalculationMethod.All.
                return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
            }

            /// <summary>
            /// Sets the postal geocode addresses
            /// </summary>
            /// <param name="geoAddress"></param>
            private async void UpdatePostalGeoAddressAsync(GeoAddress geoAddress)
            {
                // Because the method is async void, the setter that starts it cannot await it, and
                // the copy below runs after the await completes. With a null argument no lookup
                // runs and any address already cached is copied again.
                if (geoAddress != null)
                {
                    _postalGeoAddress = await geoAddress.GetUpdatedGeoAddress();
                }
                if (_postalGeoAddress != null)
                {
                    // Each part goes through its property setter, so street, city, region, postal
                    // code and country each raise their own notifications in that order.
                    this.PostalAddressStreet = _postalGeoAddress.Street;
                    this.PostalAddressCity = _postalGeoAddress.City;
                    this.PostalAddressRegion = _postalGeoAddress.Region;
                    this.PostalAddressPostalCode = _postalGeoAddress.PostalCode;
                    this.PostalAddressCountry = _postalGeoAddress.Country;
                }

                // Raised whether or not anything was copied, so listeners read the getter after
                // the update has settled.
                this.RaisePropertyChanged("PostalGeoAddress");
            }

            /// <summary>
            /// Sets the physical geocode addresses
            /// </summary>
            /// <param name="geoAddress"></param>
            private async void UpdatePhysicalGeoAddressAsync(GeoAddress geoAddress)
            {
                if (geoAddress != null)
                {
                    // Same flow as the postal update: the cached field is replaced only after
                    // GetUpdatedGeoAddress returns, and a null argument skips the lookup.
                    _physicalGeoAddress = await geoAddress.GetUpdatedGeoAddress();
                }

                if (_physicalGeoAddress != null)
                {
                    // The copy goes through the physical setters, so each changed part raises its
                    // own notifications; parts equal to the current values stay silent.
                    this.PhysicalAddressStreet = _physicalGeoAddress.Street;
                    this.PhysicalAddressCity = _physicalGeoAddress.City;
                    this.PhysicalAddressRegion = _physicalGeoAddress.Region;
                    this.PhysicalAddressPostalCode = _physicalGeoAddress.PostalCode;
                    this.PhysicalAddressCountry = _physicalGeoAddress.Country;
                }

                // Raised after the copy, even when nothing was copied.
                this.RaisePropertyChanged("PhysicalGeoAddress");
            }

            protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
			{
                // Notifies the DocumentFormatEntity keyed by the stored format id that its
                // Suppliers collection has changed; the field is read directly, so an empty Guid
                // is passed through as it stands.
                RaiseParentCollectionChanged(context, _DocumentFormatId, typeof(DocumentFormatEntity), "Suppliers");
			}

            /// <summary>
            /// Each property here shadows the entity property of the same name only to carry
            /// attributes. String caps are 100 for the name and street lines, 50 for city, region,
            /// postal code, country and contact, and 30 for the phone numbers.
            /// </summary>
            public class SupplierEntityMetadata
			{
			
				/// <summary>
				/// SupplierName is the only text field marked ValueRequired.
				/// </summary>
				[ValueRequired]
				[Length(100)]
                [Description(typeof(AppStrings), "SupplierName")]
				public string SupplierName { get; set; }
				
				[Length(100)]
                [Description(typeof(AppStrings), "StreetAddress")]
				public string PostalAddressStreet { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "City")]
                public string PostalAddressCity { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "Region")]
                public string PostalAddressRegion { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "PostalCode")]
                public string PostalAddressPostalCode { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "Country")]
                public string PostalAddressCountry { get; set; }
				
				[Length(100)]
                [Description(typeof(AppStrings), "StreetAddress")]
				public string PhysicalAddressStreet { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "City")]
                public string PhysicalAddressCity { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "Region")]
                public string PhysicalAddressRegion { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "PostalCode")]
                public string PhysicalAddressPostalCode { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "Country")]
                public string PhysicalAddressCountry { get; set; }
				
				[Length(50)]
                [Description(typeof(AppStrings), "Contact")]
                public string Contact { get; set; }
				
				[Length(30)]
                [Description(typeof(AppStrings), "PhoneNumber")]
                public string PhoneNumber { get; set; }
				
				[Length(30)]
                [Description(typeof(AppStrings), "FaxNumber")]
                public string FaxNumber { get; set; }
				
				[Length(30)]
                [Description(typeof(AppStrings), "Mobile")]
                public string MobileNumber { get; set; }
				
                [MultipleEmails(10, 70)]
                [Description(typeof(AppStrings), "Email")]
                public string Email { get; set; }

                /// <summary>
                /// Required flags are placed on the DocumentFormat and TaxCalculationMethod
                /// navigation properties rather than on their ids; DocumentFormat reads null both
                /// when DocumentFormatId is Guid.Empty and when the entity is detached.
                /// </summary>
                [ValueRequired]
                [Description(typeof(AppStrings), "DocumentFormat")]
                public DocumentFormatEntity DocumentFormat { get; set; }

                [ValueRequired]
                [Description(typeof(AppStrings), "TaxCalculationMethodId")]
                public TaxCalculationMethod TaxCalculationMethod { get; set; }
            }
        }
	}
