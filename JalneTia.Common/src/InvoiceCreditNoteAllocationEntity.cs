/*
 * Represents one credit amount applied against an invoice: a credit note, prepayment or
 * overpayment with its number, date, amount and integration reference. Each setter compares the
 * new value with the stored field and, only when they differ, calls RaisePropertyChanging,
 * assigns, then calls RaisePropertyChanged with the property name. The Guid key can change only
 * while no DomainContext is attached. The Invoice navigation property resolves the parent invoice
 * through that context from InvoiceId rather than holding a reference. A companion change-set
 * class pairs the current and original versions of an allocation for IEntityChangeSet.
 */
using System;

namespace JalneTia
{
    public class InvoiceCreditNoteAllocationEntity : Entity
    {
        public InvoiceCreditNoteAllocationEntity()
        {
            
        }

        private Guid _id;
        private string _creditNoteNumber;
        private DateTime _creditNoteDate;
        private string _integrationReference;
        private decimal _amount;
        private DateTime _createdOn;
        private Guid _invoiceId;
        private CreditType _creditType;
        
        /// <summary>
        /// Gets the value of the key property of the entity
        /// </summary>
        public override object Key
        {
            // Key returns the Guid Id boxed as object, so code that needs the Guid back must unbox
            // it with a (Guid) cast, as the navigation setters do.
            get { return Id; }
        }

        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public Guid Id
        {
            get { return _id; }
            set
            {
                // Assigning the same Id again returns before the context check, so re-setting an
                // unchanged key on an attached entity does not throw.
                if (_id != value)
                {
                    // Once the entity has a DomainContext its key is frozen, and any different
                    // value throws with the KeyPropertyChangeError message.
                    if (DomainContext != null)
                    {
                        throw new System.Exception(KeyPropertyChangeError);
                    }
                    RaisePropertyChanging("Id");
                    _id = value;
                    RaisePropertyChanged("Id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public string CreditNoteNumber
        {
            get { return _creditNoteNumber; }
            set
            {
                if (_creditNoteNumber != value)
                {
                    RaisePropertyChanging("CreditNoteNumber");
                    _creditNoteNumber = value;
                    RaisePropertyChanged("CreditNoteNumber");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public DateTime CreditNoteDate
        {
            get { return _creditNoteDate; }
            set
            {
                if (_creditNoteDate != value)
                {
                    RaisePropertyChanging("CreditNoteDate");
                    _creditNoteDate = value;
                    RaisePropertyChanged("CreditNoteDate");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public string IntegrationReference
        {
            get { return _integrationReference; }
            set
            {
                if (_integrationReference != value)
                {
                    RaisePropertyChanging("IntegrationReference");
                    _integrationReference = value;
                    RaisePropertyChanged("IntegrationReference");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                if (_amount != value)
                {
                    RaisePropertyChanging("Amount");
                    _amount = value;
                    RaisePropertyChanged("Amount");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                if (_createdOn != value)
                {
                    RaisePropertyChanging("CreatedOn");
                    _createdOn = value;
                    RaisePropertyChanged("CreatedOn");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public Guid InvoiceId
        {
            get { return _invoiceId; }
            set
            {
                if (_invoiceId != value)
                {
                    RaisePropertyChanging("InvoiceId");
                    _invoiceId = value;
                    RaisePropertyChanged("InvoiceId");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMember]
        [Newtonsoft.Json.JsonProperty]
        public CreditType CreditType
        {
            get { return _creditType; }
            set
            {
                if (_creditType != value)
                {
                    RaisePropertyChanging("CreditType");
                    _creditType = value;
                    RaisePropertyChanged("CreditType");
                }
            }
        }

        /// <summary>
        /// Maps CreditType to its AppStrings caption, and any value outside the three listed cases
        /// yields an empty string. The caption is computed on each read, not stored.
        /// </summary>
        public string CreditTypeCaption
        {
            get
            {
                switch (CreditType)
                {
                    case CreditType.CreditNote:
                         return AppStrings.CreditNote;
                    case CreditType.PrePayment:
                        return AppStrings.Prepayment;
                    case CreditType.OverPayment:
                        return AppStrings.Overpayment;
                    default:
                        return string.Empty;
                }
            }
        }

       public InvoiceEntity Invoice
        {
            get
            {
		        // With no context, or with InvoiceId still Guid.Empty (new Guid()), there is
		        // nothing to look up, so the getter returns null without searching.
		        if (DomainContext == null || InvoiceId == new Guid())
		        {
			        return null;
		        }
		        // The invoice is found by an EntityKey built from the type and InvoiceId, so the
		        // link lives only as the Guid and this entity keeps no reference to the invoice
		        // object.
		        return DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), InvoiceId));
            }
            set
            {
			    // Compares against the currently resolved invoice, so assigning the invoice that
			    // is already linked does nothing and raises no notifications.
			    if (Invoice != value)
			    {
                    if (value != null)
				    {
					    // Linking requires both entities to be attached to the same non-null
					    // DomainContext; a detached side or a different context throws before
					    // InvoiceId changes.
					    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
					    {
						    throw new System.Exception(NavigationPropertyDomainContextError);
					    }
					    InvoiceId = (Guid)value.Key;
				    }
				    else
				    {
					    // Assigning null clears the link by storing Guid.Empty, which the getter
					    // then reports as null.
					    InvoiceId = new Guid();
				    }
				    // The InvoiceId setter only notifies for InvoiceId, so the navigation name is
				    // raised here separately.
				    RaisePropertyChanged("Invoice");
			    }
            }
        }
    }


	/// <summary>
	/// Typed pair of current and original allocations. The explicit IEntityChangeSet members expose
	/// them as Entity for code that works across entity types.
	/// </summary>
	public class InvoiceCreditNoteAllocationEntityChangeSet : global::JalneTia.IEntityChangeSet
	{
		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		public global::JalneTia.InvoiceCreditNoteAllocationEntity CurrentEntity { get; set; }

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		public global::JalneTia.InvoiceCreditNoteAllocationEntity OriginalEntity { get; set; }

		/// <summary>
		/// Gets or sets the entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.CurrentEntity
		{
			get { return CurrentEntity; }
			// The cast throws InvalidCastException if another entity type is passed through the
			// interface; null passes through unchanged.
			set { CurrentEntity = (global::JalneTia.InvoiceCreditNoteAllocationEntity)value; }
		}

		/// <summary>
		/// Gets or sets the original entity that has been modified.
		/// </summary>
		Entity IEntityChangeSet.OriginalEntity
		{
			get { return OriginalEntity; }
			set { OriginalEntity = (global::JalneTia.InvoiceCreditNoteAllocationEntity)value; }
		}
	}
}
