/*
 * Models a payment recorded against an invoice, with amount, dates, accounting code and payment
 * method, held in a DomainContext and validated through metadata attributes and
 * InvoicePaymentEntityValidator. The key setters for InvoiceId and InvoicePaymentMethodId notify
 * this entity and the InvoicePayments collections of the old and new parents. Changing Amount asks
 * the linked invoice to recalculate its totals, and changing the payment method fills
 * AccountingCode and AccountCode from that method or from the system default. New builds a payment
 * in a fixed order: key first, then attachment to the default context, then links and amount.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia;

namespace JalneTia
{
	[Metadata(typeof(InvoicePaymentEntity.InvoicePaymentEntityMetadata))]
	[CustomValidator(typeof(InvoicePaymentEntityValidator), "Validate")]
	public class InvoicePaymentEntity : Entity
	{
		public override object Key { get { return this.Id; } }

		private System.Guid _Id;

		[JsonProperty]
		[DataMember]
		public System.Guid Id
		{
			get { return this._Id; }
			set
			{
				if (this._Id == value) return;
				// Id may only change while the entity is detached; New assigns it in the object
				// initializer, before Add, for this reason.
				if (this.DomainContext != null)
					throw new System.Exception(Entity.KeyPropertyChangeError);
				this.RaisePropertyChanging("Id");
				this._Id = value;
				this.RaisePropertyChanged("Id");
			}
		}

		private Decimal _Amount;

		[JsonProperty]
		[DataMember]
		public Decimal Amount
		{
			get { return this._Amount; }
			set
			{
				if (this._Amount == value) return;
				this.RaisePropertyChanging("Amount");
				this._Amount = value;
				this.RaisePropertyChanged("Amount");
				// Runs after the changed notices, so the invoice recalculates from the new amount.
				this.OnAmountChanged();
			}
		}

		private System.DateTime _PaymentDate;

		[JsonProperty]
		[DataMember]
		public System.DateTime PaymentDate
		{
			get { return this._PaymentDate; }
			set
			{
				if (this._PaymentDate == value) return;
				this.RaisePropertyChanging("PaymentDate");
				this._PaymentDate = value;
				this.RaisePropertyChanged("PaymentDate");
			}
		}

		private string _AccountingCode;

		[JsonProperty]
		[DataMember]
		public string AccountingCode
		{
			get { return this._AccountingCode; }
			set
			{
				if (this._AccountingCode == value) return;
				this.RaisePropertyChanging("AccountingCode");
				this._AccountingCode = value;
				this.RaisePropertyChanged("AccountingCode");
			}
		}

		private string _PaymentRef;

		[JsonProperty]
		[DataMember]
		public string PaymentRef
		{
			get { return this._PaymentRef; }
			set
			{
				if (this._PaymentRef == value) return;
				this.RaisePropertyChanging("PaymentRef");
				this._PaymentRef = value;
				this.RaisePropertyChanged("PaymentRef");
			}
		}

		private System.DateTime _CreatedOn;

		[JsonProperty]
		[DataMember]
		public System.DateTime CreatedOn
		{
			get { return this._CreatedOn; }
			set
			{
				if (this._CreatedOn == value) return;
				this.RaisePropertyChanging("CreatedOn");
				this._CreatedOn = value;
				this.RaisePropertyChanged("CreatedOn");
			}
		}

		private string _CreatedBy;

		[JsonProperty]
		[DataMember]
		public string CreatedBy
		{
			get { return this._CreatedBy; }
			set
			{
				if (this._CreatedBy == value) return;
				this.RaisePropertyChanging("CreatedBy");
				this._CreatedBy = value;
				this.RaisePropertyChanged("CreatedBy");
			}
		}

		private System.Guid _InvoiceId;

		[JsonProperty]
		[DataMember]
		public System.Guid InvoiceId
		{
			get { return this._InvoiceId; }
			set
			{
				if (this._InvoiceId == value) return;
				// Parents are looked up while the old key is still in the field, since it cannot
				// be recovered after the write.
				var oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), this._InvoiceId) : null;
				var newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoiceEntity), value) : null;
				this.RaisePropertyChanging("InvoiceId");
				this.RaisePropertyChanging("Invoice");
				if (oldParent != null) oldParent.RaisePropertyChanging("InvoicePayments");
				if (newParent != null) newParent.RaisePropertyChanging("InvoicePayments");
				this._InvoiceId = value;
				this.RaisePropertyChanged("InvoiceId");
				this.RaisePropertyChanged("Invoice");
				if (oldParent != null) oldParent.RaisePropertyChanged("InvoicePayments");
				if (newParent != null) newParent.RaisePropertyChanged("InvoicePayments");
			}
		}

		private System.Guid _InvoicePaymentMethodId;

		[JsonProperty]
		[DataMember]
		public System.Guid InvoicePaymentMethodId
		{
			get { return this._InvoicePaymentMethodId; }
			set
			{
				if (this._InvoicePaymentMethodId == value) return;
				var oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoicePaymentMethodEntity), this._InvoicePaymentMethodId) : null;
				var newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(InvoicePaymentMethodEntity), value) : null;
				this.RaisePropertyChanging("InvoicePaymentMethodId");
				this.RaisePropertyChanging("InvoicePaymentMethod");
				if (oldParent != null) oldParent.RaisePropertyChanging("InvoicePayments");
				if (newParent != null) newParent.RaisePropertyChanging("InvoicePayments");
				this._InvoicePaymentMethodId = value;
				this.RaisePropertyChanged("InvoicePaymentMethodId");
				this.RaisePropertyChanged("InvoicePaymentMethod");
				if (oldParent != null) oldParent.RaisePropertyChanged("InvoicePayments");
				if (newParent != null) newParent.RaisePropertyChanged("InvoicePayments");
				// The method-specific follow-up runs only after the key and every notification are
				// done, so InvoicePaymentMethod already resolves to the new method.
				this.OnInvoicePaymentMethodChanged();
			}
		}

		private string _accountCodeIntegrationReference;

		[JsonProperty]
		[DataMember]
		public string AccountCodeIntegrationReference
		{
			get { return this._accountCodeIntegrationReference; }
			set
			{
				if (this._accountCodeIntegrationReference == value) return;
				this.RaisePropertyChanging("AccountCodeIntegrationReference");
				this._accountCodeIntegrationReference = value;
				this.RaisePropertyChanged("AccountCodeIntegrationReference");
			}
		}
		public InvoicePaymentMethodEntity InvoicePaymentMethod
		{
			get
			{
				if (this.DomainContext == null || this.InvoicePaymentMethodId == default(System.Guid)) return null;
				return this.DomainContext.FindEntityByEntityKey<InvoicePaymentMethodEntity>(new EntityKey(typeof(InvoicePaymentMethodEntity), this.InvoicePaymentMethodId));
			}
			set
			{
				if (this.InvoicePaymentMethod == value) return;
				if (value != null)
				{
					// Both sides need the same DomainContext, and null clears the key to
					// Guid.Empty. The key write goes through InvoicePaymentMethodId, which in turn
					// runs OnInvoicePaymentMethodChanged.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					this.InvoicePaymentMethodId = (System.Guid)value.Key;
				}
				else
					this.InvoicePaymentMethodId = default(System.Guid);
				this.RaisePropertyChanged("InvoicePaymentMethod");
			}
		}

		public InvoiceEntity Invoice
		{
			get
			{
				if (this.DomainContext == null || this.InvoiceId == default(System.Guid)) return null;
				return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
			}
			set
			{
				if (this.Invoice == value) return;
				if (value != null)
				{
					// Same context rule; the write goes through InvoiceId so InvoicePayments on
					// both the old and new invoice is notified.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new System.Exception(Entity.NavigationPropertyDomainContextError);
					this.InvoiceId = (System.Guid)value.Key;
				}
				else
					this.InvoiceId = default(System.Guid);
				this.RaisePropertyChanged("Invoice");
			}
		}
		/// <summary>
		/// Tells the invoice and the payment method, each found by its current key, that its
		/// InvoicePayments collection changed.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{

			RaiseParentCollectionChanged(context, this._InvoiceId, typeof(InvoiceEntity), "InvoicePayments");
			RaiseParentCollectionChanged(context, this._InvoicePaymentMethodId, typeof(InvoicePaymentMethodEntity), "InvoicePayments");
		}

		private void OnAmountChanged()
		{
			// Skipped when detached or while InCopyOperation is set, so copying values does not
			// trigger a recalculation.
			if (this.DomainContext == null || this.InCopyOperation) return;

			this.Invoice.CalcTotals();
		}

		private void OnInvoicePaymentMethodChanged()
		{
			if (this.DomainContext == null || this.InCopyOperation) return;

			if (this.InvoicePaymentMethod == null)
				return;

			// Uses the method's own AccountingCode when it is non-empty, otherwise
			// SystemOptions.DefaultPaymentAccountingCode.
			this.AccountingCode = !string.IsNullOrEmpty(this.InvoicePaymentMethod.AccountingCode) ? this.InvoicePaymentMethod.AccountingCode : AppContext.Current.SystemOptions.DefaultPaymentAccountingCode;

			if (!string.IsNullOrEmpty(this.AccountingCode))
			{
				// Assigning AccountCode runs its setter, which rewrites AccountingCode from the
				// chosen entity and sets AccountCodeIntegrationReference to its ExternalId.
				this.AccountCode = AccountingHelper.GetSelectedAccountCodeEntity(this.AccountingCode);
			}
		}

		public static InvoicePaymentEntity New(InvoiceEntity invoice, bool useUnknownPaymentMethod = false)
		{
			// A null invoice is rejected up front because the payment is linked to it and takes
			// its Due as the amount.
			if (invoice == null)
				throw new ArgumentNullException("invoice");

			var payment = new InvoicePaymentEntity
			{
				Id = Guid.NewGuid(),
				PaymentDate = AppContext.Current.GetToday(),
				CreatedOn = AppContext.Current.GetNow(),
				CreatedBy = AppContext.Current.StaffMember.FullName
			};

			// Add must come before the Invoice assignment, since the navigation setter throws
			// unless the payment already has a DomainContext; setting Invoice before Amount lets
			// OnAmountChanged reach the invoice to recalculate totals.
			MellatraDomainContext.Default.InvoicePayments.Add(payment);
			payment.Invoice = invoice;
			payment.Amount = invoice.Due;

			// If the lookup finds no method, the value is null and the link stays at Guid.Empty;
			// otherwise the setter also fills the accounting code.
			payment.InvoicePaymentMethod = (useUnknownPaymentMethod)
				? InvoicePaymentMethodEntity.GetUnknownInvoicePaymentMethod()
				: InvoicePaymentMethodEntity.GetDefaultInvoicePaymentMethod();

			return payment;
		}

		/// <summary>
		/// Amount, PaymentDate and InvoicePaymentMethod are marked as required for validation.
		/// </summary>
		public class InvoicePaymentEntityMetadata
		{
			[Description(typeof(AppStrings), nameof(AppStrings.Amount))]
			[ValueRequired]
			public Decimal Amount { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), nameof(AppStrings.PaymentDate))]
            public DateTime PaymentDate { get; set; }

			[ValueRequired]
			[Description(typeof(AppStrings), nameof(AppStrings.PaymentMethod))]
			public InvoicePaymentMethodEntity InvoicePaymentMethod { get; set; }
		}

		public override bool CanUpdate
		{
			get
			{
				// For a two-way sync compliant invoice only a payment still in the Added state can
				// be edited; in every other case the invoice's CanUpdatePayments decides.
				if (this.Invoice?.IsTwoWaySyncCompliantInvoice() == true)
					return this.Invoice.CanUpdatePayments && this.EntityState == EntityState.Added;

				return this.Invoice.CanUpdatePayments;
			}
		}
		public bool CanDelete
		{
			get
			{
				// With a two-way sync compliant invoice only Unchanged payments can be deleted;
				// otherwise any payment except a newly Added one can, provided the invoice allows
				// payment updates.
				if (this.Invoice?.IsTwoWaySyncCompliantInvoice() == true)
					return this.Invoice.CanUpdatePayments && this.EntityState == EntityState.Unchanged && this.EntityState != EntityState.Added;

				return this.Invoice.CanUpdatePayments && this.EntityState != EntityState.Added;
			}
		}

		private AccountCodeEntity _accountCode;

		public AccountCodeEntity AccountCode
		{
			get => _accountCode;
			set
			{
				if (_accountCode == value)
					return;

				_accountCode = value;
				// AccountingCode takes the helper's value for the entity and falls back to its
				// Description when that value is null; a null entity clears AccountingCode and,
				// through the next line, the integration reference as well.
				this.AccountingCode = value != null ? AccountingHelper.GetValueFromAccountCode(value) ?? value.Description : null;
				this.AccountCodeIntegrationReference = _accountCode?.ExternalId;
				this.RaisePropertyChanged(nameof(this.AccountCode));
			}
		}

		public bool ApproveAfterPaymentAdded
        {
            get
            {
                // Only a payment in the Added state follows the invoice's
                // ApproveAfterPaymentAdded; without an invoice, or in any other state, the answer
                // is false.
                if (this.EntityState == EntityState.Added)
                    return this.Invoice?.ApproveAfterPaymentAdded ?? false;
                return false;
            }
        }

		protected override void OnLoaded(DomainContext context)
        {
			SetAccountCodeOnLoad();
        }

		private void SetAccountCodeOnLoad()
        {
			// A payment with no stored code keeps AccountCode null.
			if (this.AccountingCode == null) return;

			// Writes the backing field rather than using the AccountCode setter, so loading
			// resolves the entity without rewriting AccountingCode or
			// AccountCodeIntegrationReference; only the AccountCode notice is raised.
			_accountCode = AccountingHelper.GetSelectedAccountCodeEntity(this.AccountingCode);
			this.RaisePropertyChanged(nameof(this.AccountCode));
        }
    }

/// <summary>
/// Typed change set for payments; the interface setters cast, so a different Entity type throws
/// InvalidCastException.
/// </summary>
public class InvoicePaymentEntityChangeSet : IEntityChangeSet
{
	public InvoicePaymentEntity CurrentEntity { get; set; }
	public InvoicePaymentEntity OriginalEntity { get; set; }

	Entity IEntityChangeSet.CurrentEntity
	{
		get { return this.CurrentEntity; }
		set { this.CurrentEntity = (InvoicePaymentEntity)value; }
	}

	Entity IEntityChangeSet.OriginalEntity
	{
		get { return this.OriginalEntity; }
		set { this.OriginalEntity = (InvoicePaymentEntity)value; }
	}
}

}
