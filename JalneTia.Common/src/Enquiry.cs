/*
 * Models a customer enquiry as an entity whose setters raise changing and changed notifications
 * and whose fields serialize through JsonProperty and DataMember. CreatedBy and StateId are
 * foreign keys. StaffMember and EnquiryState resolve them through the entity's DomainContext, and
 * setting either navigation property writes the key back through that key's own setter.
 * Attachments are found by scanning the context's attachment set. Nested metadata supplies
 * validation, and EnquirySummaryData is a separate pair of totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Plain counts of enquiries still to do and already done.
    /// </summary>
    public class EnquirySummaryData
    {
        public int ToDoEnquiriesTotal { get; set; }
        public int DoneEnquiriesTotal { get; set; }
    }

    [Metadata(typeof(EnquiryEntityMetadata))]
    public class EnquiryEntity : Entity
    {
        /// <summary>
        /// Both values come from one SequencedNumber, so the sequence and the number stay paired.
        /// Each setter raises its own notifications.
        /// </summary>
        public void SetEnquiryNumber(SequencedNumber sequencedNumber)
        {
            EnquirySequence = sequencedNumber.Sequence;
            EnquiryNumber = sequencedNumber.Number;
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool IsEditable
        { 
            get { return true; }
        }

        /// <summary>
        /// Created on the first read of Source and then reused, bound to this entity.
        /// </summary>
        private EnquirySourceTypeToStringConverter _converter;

        /// <summary>
        /// Converts SourceTypeId on every read. The SourceTypeId setter raises no notification for
        /// Source, so a binding shows a new value only when it reads again.
        /// </summary>
        public string Source
        {
            get 
            {
                if (_converter == null)
                    _converter = new EnquirySourceTypeToStringConverter(this);

                return (string)_converter.Convert(SourceTypeId);
            }
        }

        public class EnquiryEntityMetadata
        {
            [Description(typeof(AppStrings), "Name")]
            [ValueRequired]
            public string Name { get; set; }

            /// <summary>
            /// nameof resolves to the outer SendEmailToCustomer property and gives the validator
            /// the string "SendEmailToCustomer". EmailAddress checks only the format of a non-null
            /// value.
            /// </summary>
            [BooleanDependencyValidator(nameof(SendEmailToCustomer))]
            [Description(typeof(AppStrings), "Email")]
            [EmailAddress]
            public string Email { get; set; }
        }

        public override object Key => Id;

        private System.Guid _Id;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid Id
        {
            get { return _Id; }
    	    // Same key rule as other entities: once DomainContext is set, changing Id throws.
    	    set
    	    {
                if (_Id != value)
                {
                    if (DomainContext != null)
                        throw new System.Exception(KeyPropertyChangeError);

                    RaisePropertyChanging("Id");
                    _Id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }

        private string _Name;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Name
        {
            get { return _Name; }
    	    set
    	    {
                if (_Name != value)
                {
                    RaisePropertyChanging("Name");
                    _Name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        private string _Email;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Email
        {
            get { return _Email; }
    	    set
    	    {
                if (_Email != value)
                {
                    RaisePropertyChanging("Email");
                    _Email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }
        		
        private string _Phone;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Phone
        {
            get { return _Phone; }
    	    set
    	    {
                if (_Phone != value)
                {
                    RaisePropertyChanging("Phone");
                    _Phone = value;
                    RaisePropertyChanged("Phone");
                }
            }
        }

        private string _Location;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Location
        {
            get { return _Location; }
    	    set
    	    {
                if (_Location != value)
                {
                    RaisePropertyChanging("Location");
                    _Location = value;
                    RaisePropertyChanged("Location");
                }
            }
        }

        private string _Description;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string Description
        {
            get { return _Description; }
    	    set
    	    {
                if (_Description != value)
                {
                    RaisePropertyChanging("Description");
                    _Description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        private System.Guid? _CreatedBy;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid? CreatedBy
        {
            get { return _CreatedBy; }
    	    set
    	    {
                // Notifications fire for both CreatedBy and StaffMember, so bindings on the
                // navigation property refresh even when only the key is assigned.
                if (_CreatedBy != value)
                {
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(StaffMemberEntity), _CreatedBy);
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(StaffMemberEntity), value);

                    RaisePropertyChanging("CreatedBy");
                    RaisePropertyChanging("StaffMember");
                    _CreatedBy = value;
                    RaisePropertyChanged("CreatedBy");
                    RaisePropertyChanged("StaffMember");
                }
            }
        }
		
        /// <summary>
        /// Requires DomainContext to be set. Each read builds a new list by scanning every
        /// EnquiryAttachmentEntity in the context, so the cost grows with the whole set, not just
        /// this enquiry's attachments. An attachment with a null EnquiryId never matches.
        /// </summary>
        public IEnumerable<EnquiryAttachmentEntity> EnquiryAttachments
        {
            get
            {
                var result = new List<EnquiryAttachmentEntity>();

                foreach (var enquiryAttachment in DomainContext.GetEntitySet<EnquiryAttachmentEntity>())
                {
                    // The double negative keeps an attachment when its EnquiryId equals this
                    // entity's Key.
                    if (!(enquiryAttachment.EnquiryId != (System.Guid)Key))
                        result.Add(enquiryAttachment);
                }

                return result;
            }
        }

        private int _SourceTypeId;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int SourceTypeId
        {
            get { return _SourceTypeId; }
    	    set
    	    {
                if (_SourceTypeId != value)
                {
                    RaisePropertyChanging("SourceTypeId");
                    _SourceTypeId = value;
                    RaisePropertyChanged("SourceTypeId");
                }
            }
        }

        /// <summary>
        /// Returns null when the entity is detached or CreatedBy is null; otherwise looks the staff
        /// member up by EntityKey.
        /// </summary>
        public StaffMemberEntity StaffMember
        {
            get
            {
                if (DomainContext == null || !CreatedBy.HasValue)
                    return null;
                else
                    return DomainContext.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), CreatedBy));
            }
            // A non-null value must belong to the same non-null DomainContext as this entity, or
            // it throws NavigationPropertyDomainContextError. Null clears CreatedBy. The
            // assignment goes through CreatedBy, so that setter's notifications fire.
            set
            {
                if (StaffMember != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new System.Exception(NavigationPropertyDomainContextError);

                        CreatedBy = (System.Guid?)value.Key;
                    }
                    else
                        CreatedBy = null;

                    RaisePropertyChanged("StaffMember");
                }
            }
        }

        private DateTime _CreatedOn;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.DateTime CreatedOn
        {
            get { return _CreatedOn; }
    	    set
    	    {
                if (_CreatedOn != value)
                {
                    RaisePropertyChanging("CreatedOn");
                    _CreatedOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }

        private System.Guid _StateId;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public System.Guid StateId
        {
            get { return _StateId; }
    	    set
    	    {
                if (_StateId != value)
                {
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(EnquiryStateEntity), _StateId);
                    if (DomainContext != null)
                         DomainContext.FindEntityByKey(typeof(EnquiryStateEntity), value);

                    RaisePropertyChanging("StateId");
                    RaisePropertyChanging("EnquiryState");
                    _StateId = value;
                    RaisePropertyChanged("StateId");
                    RaisePropertyChanged("EnquiryState");
                }
            }
        }

        /// <summary>
        /// StateId is not nullable, so unlike StaffMember the lookup always runs, even when StateId
        /// is an empty Guid.
        /// </summary>
        public EnquiryStateEntity EnquiryState
        {
            get
            {
                if (DomainContext == null)
                    return null;

                return DomainContext.FindEntityByEntityKey<EnquiryStateEntity>(new EntityKey(typeof(EnquiryStateEntity), StateId));
            }
            // The same context rule applies as for StaffMember. Assigning null stores Guid.Empty
            // in StateId, not a null.
            set
            {
                if (EnquiryState != value)
                {
                    if (value != null)
                    {
                        if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                            throw new System.Exception(NavigationPropertyDomainContextError);

                        StateId = (System.Guid)value.Key;
                    }
                    else
                        StateId = default(System.Guid);

                    RaisePropertyChanged("EnquiryState");
                }
            }
        }

        /// <summary>
        /// Normally set together with EnquirySequence through SetEnquiryNumber.
        /// </summary>
        private string _EnquiryNumber;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public string EnquiryNumber
        {
            get { return _EnquiryNumber; }
    	    set
    	    {
                if (_EnquiryNumber != value)
                {
                    RaisePropertyChanging("EnquiryNumber");
                    _EnquiryNumber = value;
                    RaisePropertyChanged("EnquiryNumber");
                }
            }
        }

        private int _EnquirySequence;
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public int EnquirySequence
        {
            get { return _EnquirySequence; }
    	    set
    	    {
                if (_EnquirySequence != value)
                {
                    RaisePropertyChanging("EnquirySequence");
                    _EnquirySequence = value;
                    RaisePropertyChanged("EnquirySequence");
                }
            }
        }

        private bool _SendEmailToCustomer;
		/// <summary>
		/// Indicates whether or not an email will be sent to the customer when saving the enquiry.
		/// </summary>
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		public bool SendEmailToCustomer
        {
            get { return _SendEmailToCustomer; }
    	    set
    	    {
                if (_SendEmailToCustomer != value)
                {
                    RaisePropertyChanging("SendEmailToCustomer");
                    _SendEmailToCustomer = value;
                    RaisePropertyChanged("SendEmailToCustomer");
                }
            }
        }
    }
}
