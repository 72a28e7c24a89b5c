/*
 * Represents one product line on a job: its quantity, prices and costs, and the keys that tie it
 * to a job, a product, an optional job task, an optional invoice and an optional supplier invoice
 * line. Each foreign key setter notifies this entity and the old and new parent's collection. Each
 * navigation property resolves its parent by key through the attached DomainContext. While the
 * entity is attached and not in a copy, changing the product, quantity, unit price or unit cost
 * recomputes Amount, CostAmount and GrossProfit in CalcTotals, which then signals the job and job
 * task that their materials totals changed. SuspendCalcTotals and ResumeCalcTotals share a counter
 * that lets several input changes end in one recalculation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// The nested metadata class gives Product, Description and Quantity their ValueRequired rules
    /// and localized descriptions.
    /// </summary>
    [Metadata(typeof(JobProductEntity.JobProductEntityMetadata))]
    public class JobProductEntity : Entity
    {
		/// <summary>
		/// Metadata Entity
		/// </summary>
		public class JobProductEntityMetadata
		{
			[ValueRequired]
			[Description(typeof(AppStrings), "Product")]
			public ProductEntity Product { get; set; }

			[ValueRequired]
			[Description(typeof(AppStrings), "Description")] // Description
			public string Description { get; set; }
		
			[ValueRequired]
			[Description(typeof(AppStrings), "Quantity")]
			public decimal Quantity { get; set; }
		}

		#region Primary Key
        
		private Guid _Id;
		[JsonProperty]
		[DataMember]			
		public Guid Id { 
            get { return _Id; }
            set
            {
                // Assigning the current value returns before the attachment check, so only a real
                // key change on an attached entity throws.
                if (_Id == value) { return; }
				
				// Once the entity belongs to a DomainContext its key is fixed, so any different Id
				// throws KeyPropertyChangeError.
				if (DomainContext != null)
				{
					throw new Exception(KeyPropertyChangeError);
				}
            
				RaisePropertyChanging(nameof(Id));
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        #endregion
		
		#region Key
		public override object Key
		{
			get { return this.Id; }
		}
		#endregion
		
		#region Fields

		private string _Description;
		private decimal _ProductUnitCost;
		private decimal _Quantity;
		private decimal _UnitPrice;
		private decimal _Amount;
		private decimal _CostAmount;
		private decimal _GrossProfit;
		private DateTime _CreatedOn;
		private string _CreatedBy;
		private int _SortOrder;
		private Guid _ProductId;
		private Guid _JobId;
		private Guid? _JobTaskId;
		private Guid? _InvoiceId;
		private Guid? _supplierInvoiceLineId;
		/// <summary>
		/// This is the nesting depth of SuspendCalcTotals calls, and CalcTotals does its work only
		/// while it is zero.
		/// </summary>
		private int _suspendCalcTotalCount;
		/// <summary>
		/// When this is null, CostIncurredDate reports CreatedOn instead.
		/// </summary>
		private DateTime? _costIncurredDate;
		#endregion


		#region Navigation Properties



		/// <summary>
		/// Resolved from InvoiceId on every read and never cached; it is null when the entity is
		/// detached or InvoiceId has no value.
		/// </summary>
		public InvoiceEntity Invoice
		{ 
			get 
			{
				if (DomainContext == null || !this.InvoiceId.HasValue)
					return null;
				return DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
			}
			set 
			{
				if (Invoice == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					// Both sides must share one DomainContext: a detached value, a detached line,
					// or a value from a different context all throw.
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						// Only the foreign key is stored; the InvoiceId setter raises the id,
						// navigation and parent collection notifications, and Invoice changed is
						// raised once more below.
						this.InvoiceId = (Guid?)entityKey;
					}
				}
				else
				{
					this.InvoiceId = null;
				}

                RaisePropertyChanged(nameof(Invoice));
				
			}
		}

		public JobEntity Job
		{ 
			get 
			{
				// An empty Guid JobId counts as no job, so a line that was never given a job reads
				// as null here.
				if (DomainContext == null || this.JobId == default(Guid))
					return null;
				return DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), this.JobId));
			}
			set 
			{
				if (Job == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.JobId = (Guid)entityKey;
					}
				}
				else
				{
					this.JobId = default(Guid);
				}

                RaisePropertyChanged(nameof(Job));
				
			}
		}

		public ProductEntity Product
		{ 
			get 
			{
				if (DomainContext == null || this.ProductId == default(Guid))
					return null;
				return DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), this.ProductId));
			}
			set 
			{
				if (Product == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.ProductId = (Guid)entityKey;
					}
				}
				else
				{
					this.ProductId = default(Guid);
				}

                RaisePropertyChanged(nameof(Product));
				
			}
		}

		public JobTaskEntity JobTask
		{ 
			get 
			{
				if (DomainContext == null || !this.JobTaskId.HasValue)
					return null;
				return DomainContext.FindEntityByEntityKey<JobTaskEntity>(new EntityKey(typeof(JobTaskEntity), this.JobTaskId));
			}
			set 
			{
				if (JobTask == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.JobTaskId = (Guid?)entityKey;
					}
				}
				else
				{
					this.JobTaskId = null;
				}

                RaisePropertyChanged(nameof(JobTask));
				
			}
		}
		
		#endregion

		#region Parent Collection Notifications

		/// <summary>
		/// Override to raise collection changed notifications for this entity's parent entities.
		/// </summary>
		/// <param name="context"></param>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			// Reads the backing fields directly and names the JobProducts collection for each of
			// the four parent types, including the nullable task and invoice keys.
			RaiseParentCollectionChanged(context, _ProductId, typeof(ProductEntity), "JobProducts");
			RaiseParentCollectionChanged(context, _JobId, typeof(JobEntity), "JobProducts");
			RaiseParentCollectionChanged(context, _JobTaskId, typeof(JobTaskEntity), "JobProducts");
			RaiseParentCollectionChanged(context, _InvoiceId, typeof(InvoiceEntity), "JobProducts");
		}
		#endregion
		
		#region Description property
		
		[JsonProperty]
		[DataMember]		
		public string Description { 
			get { return _Description; }
			set
			{
				if (_Description == value)
					return;
				
				RaisePropertyChanging(nameof(Description));
				_Description = value;
                RaisePropertyChanged(nameof(Description));
			}
		}
		#endregion
		
		#region ProductUnitCost property
		
		[JsonProperty]
		[DataMember]		
		public decimal ProductUnitCost { 
			get { return _ProductUnitCost; }
			set
			{
				if (_ProductUnitCost == value)
					return;
				
				RaisePropertyChanging(nameof(ProductUnitCost));
				_ProductUnitCost = value;
                RaisePropertyChanged(nameof(ProductUnitCost));
				// The hook runs after PropertyChanged, so listeners see the new cost before
				// Amount, CostAmount and GrossProfit follow.
				OnProductUnitCostChanged();
			}
		}
		
		private void OnProductUnitCostChanged()
		{
			// Detached entities and copy operations skip recalculation, so the computed amounts
			// keep whatever values were assigned to them.
			if (DomainContext == null)
				return;
			
			if (this.InCopyOperation)
				return;

			CalcTotals();
		}
		#endregion
		
		#region Quantity property
		
		[JsonProperty]
		[DataMember]		
		public decimal Quantity { 
			get { return _Quantity; }
			set
			{
				if (_Quantity == value)
					return;
				
				RaisePropertyChanging(nameof(Quantity));
				_Quantity = value;
                RaisePropertyChanged(nameof(Quantity));
				OnQuantityChanged();
			}
		}
		
		private void OnQuantityChanged()
		{
			// Uses the same guards as the unit cost hook; for example, Quantity going from 2 to 3
			// on an attached line reruns CalcTotals once.
			if (DomainContext == null)
				return;
			
			if (this.InCopyOperation)
				return;

			CalcTotals();
		}
		#endregion
		
		#region UnitPrice property
		
		[JsonProperty]
		[DataMember]		
		public decimal UnitPrice { 
			get { return _UnitPrice; }
			set
			{
				if (_UnitPrice == value)
					return;
				
				RaisePropertyChanging(nameof(UnitPrice));
				_UnitPrice = value;
                RaisePropertyChanged(nameof(UnitPrice));
				OnUnitPriceChanged();
			}
		}
		
		private void OnUnitPriceChanged()
		{
			if (DomainContext == null)
				return;
			
			if (this.InCopyOperation)
				return;

			CalcTotals();
		}
		#endregion
		
		#region Amount property
		
		/// <summary>
		/// This is a plain stored value: CalcTotals overwrites it whenever it runs, so a directly
		/// assigned Amount lasts only until the next recalculation.
		/// </summary>
		[JsonProperty]
		[DataMember]		
		public decimal Amount { 
			get { return _Amount; }
			set
			{
				if (_Amount == value)
					return;
				
				RaisePropertyChanging(nameof(Amount));
				_Amount = value;
                RaisePropertyChanged(nameof(Amount));
			}
		}
		#endregion
		
		#region CostAmount property
		
		[JsonProperty]
		[DataMember]		
		public decimal CostAmount { 
			get { return _CostAmount; }
			set
			{
				if (_CostAmount == value)
					return;
				
				RaisePropertyChanging(nameof(CostAmount));
				_CostAmount = value;
                RaisePropertyChanged(nameof(CostAmount));
			}
		}
		#endregion
		
		#region GrossProfit property
		
		[JsonProperty]
		[DataMember]		
		public decimal GrossProfit { 
			get { return _GrossProfit; }
			set
			{
				if (_GrossProfit == value)
					return;
				
				RaisePropertyChanging(nameof(GrossProfit));
				_GrossProfit = value;
                RaisePropertyChanged(nameof(GrossProfit));
			}
		}
		#endregion
		
		#region CreatedOn property
		
		[JsonProperty]
		[DataMember]		
		public DateTime CreatedOn { 
			get { return _CreatedOn; }
			set
			{
				if (_CreatedOn == value)
					return;
				
				RaisePropertyChanging(nameof(CreatedOn));
				_CreatedOn = value;
                RaisePropertyChanged(nameof(CreatedOn));
			}
		}
		#endregion
		
		#region CreatedBy property
		
		[JsonProperty]
		[DataMember]		
		public string CreatedBy { 
			get { return _CreatedBy; }
			set
			{
				if (_CreatedBy == value)
					return;
				
				RaisePropertyChanging(nameof(CreatedBy));
				_CreatedBy = value;
                RaisePropertyChanged(nameof(CreatedBy));
			}
		}
		#endregion
		
		#region SortOrder property
		
		[JsonProperty]
		[DataMember]		
		public int SortOrder { 
			get { return _SortOrder; }
			set
			{
				if (_SortOrder == value)
					return;
				
				RaisePropertyChanging(nameof(SortOrder));
				_SortOrder = value;
                RaisePropertyChanged(nameof(SortOrder));
			}
		}
		#endregion
		
		#region ProductId property

		[JsonProperty]
		[DataMember]		
        public Guid ProductId 
		{
			get { return _ProductId; }
			set
			{
				if (_ProductId == value)
					return;
				
				{
					// The old and new parents are looked up before the assignment, because the old
					// key is gone afterwards; when detached, both are null and only this entity's
					// notifications fire.
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(ProductEntity), this._ProductId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(ProductEntity), value);

					// Order matters: Changing is raised on this entity and both parents, the field
					// is assigned, and then Changed is raised in the same order.
					RaisePropertyChanging(nameof(ProductId));
					RaisePropertyChanging(nameof(Product));


					oldParentEntity?.RaisePropertyChanging(nameof(ProductEntity.JobProducts));
					newParentEntity?.RaisePropertyChanging(nameof(ProductEntity.JobProducts));

					_ProductId = value;

					RaisePropertyChanged(nameof(ProductId));
					RaisePropertyChanged(nameof(Product));

					oldParentEntity?.RaisePropertyChanged(nameof(ProductEntity.JobProducts));
					newParentEntity?.RaisePropertyChanged(nameof(ProductEntity.JobProducts));
				}
				// Runs for every real change, attached or not; OnProductChanged applies its own
				// guards.
				OnProductChanged();
			}
		}
		
        #endregion

		#region JobId property

		[JsonProperty]
		[DataMember]		
        public Guid JobId 
		{
			get { return _JobId; }
			// Unlike ProductId, changing the job neither reprices the line nor recalculates
			// totals.
			set
			{
				if (_JobId == value)
					return;
				
				{
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(JobEntity), this._JobId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(JobEntity), value);

					RaisePropertyChanging(nameof(JobId));
					RaisePropertyChanging(nameof(Job));


					oldParentEntity?.RaisePropertyChanging(nameof(JobEntity.JobProducts));
					newParentEntity?.RaisePropertyChanging(nameof(JobEntity.JobProducts));

					_JobId = value;

					RaisePropertyChanged(nameof(JobId));
					RaisePropertyChanged(nameof(Job));

					oldParentEntity?.RaisePropertyChanged(nameof(JobEntity.JobProducts));
					newParentEntity?.RaisePropertyChanged(nameof(JobEntity.JobProducts));
				}
			}
		}
		
        #endregion

		#region JobTaskId property

		[JsonProperty]
		[DataMember]		
        public Guid? JobTaskId 
		{
			get { return _JobTaskId; }
			set
			{
				if (_JobTaskId == value)
					return;
				
				{
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(JobTaskEntity), this._JobTaskId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(JobTaskEntity), value);

					RaisePropertyChanging(nameof(JobTaskId));
					RaisePropertyChanging(nameof(JobTask));


					oldParentEntity?.RaisePropertyChanging(nameof(JobTaskEntity.JobProducts));
					newParentEntity?.RaisePropertyChanging(nameof(JobTaskEntity.JobProducts));

					_JobTaskId = value;

					RaisePropertyChanged(nameof(JobTaskId));
					RaisePropertyChanged(nameof(JobTask));

					oldParentEntity?.RaisePropertyChanged(nameof(JobTaskEntity.JobProducts));
					newParentEntity?.RaisePropertyChanged(nameof(JobTaskEntity.JobProducts));
				}
			}
		}
		
        #endregion

		#region InvoiceId property

		[JsonProperty]
		[DataMember]		
        public Guid? InvoiceId 
		{
			get { return _InvoiceId; }
			set
			{
				if (_InvoiceId == value)
					return;
				
				{
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(InvoiceEntity), this._InvoiceId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(InvoiceEntity), value);

					RaisePropertyChanging(nameof(InvoiceId));
					RaisePropertyChanging(nameof(Invoice));


					oldParentEntity?.RaisePropertyChanging(nameof(InvoiceEntity.JobProducts));
					newParentEntity?.RaisePropertyChanging(nameof(InvoiceEntity.JobProducts));

					_InvoiceId = value;

					RaisePropertyChanged(nameof(InvoiceId));
					RaisePropertyChanged(nameof(Invoice));

					oldParentEntity?.RaisePropertyChanged(nameof(InvoiceEntity.JobProducts));
					newParentEntity?.RaisePropertyChanged(nameof(InvoiceEntity.JobProducts));
				}
				OnInvoiceIdChanged();
			}
		}
		
		private void OnInvoiceIdChanged()
		{
			if (DomainContext == null)
				return;
			
			if (this.InCopyOperation)
				return;

			// InvoicedStatus and InvoicedText are derived from InvoiceId and have no setters of
			// their own, so their change is announced here along with the job and job task totals.
			RaisePropertyChanged(nameof(InvoicedStatus));
			RaisePropertyChanged(nameof(InvoicedText));
			RaiseJobMaterialsTotalsChanged();
			RaiseJobTaskMaterialsTotalsChanged();
		}
        #endregion

		#region SupplierInvoiceLineId property

		[JsonProperty]
		[DataMember]		
        public Guid? SupplierInvoiceLineId 
		{
			get { return _supplierInvoiceLineId; }
			set
			{
				if (_supplierInvoiceLineId == value)
					return;
				
				{
					var oldParentEntity = DomainContext?.FindEntityByKey(typeof(SupplierInvoiceLineEntity), this._supplierInvoiceLineId);
					var newParentEntity = DomainContext?.FindEntityByKey(typeof(SupplierInvoiceLineEntity), value);

					RaisePropertyChanging(nameof(SupplierInvoiceLineId));
					RaisePropertyChanging(nameof(SupplierInvoiceLine));


					// The supplier invoice line exposes a single JobProduct rather than a
					// collection, so its one-to-one property is what gets notified.
					oldParentEntity?.RaisePropertyChanging(nameof(SupplierInvoiceLineEntity.JobProduct));
					newParentEntity?.RaisePropertyChanging(nameof(SupplierInvoiceLineEntity.JobProduct));

					_supplierInvoiceLineId = value;

					RaisePropertyChanged(nameof(SupplierInvoiceLineId));
					RaisePropertyChanged(nameof(SupplierInvoiceLine));

					oldParentEntity?.RaisePropertyChanged(nameof(SupplierInvoiceLineEntity.JobProduct));
					newParentEntity?.RaisePropertyChanged(nameof(SupplierInvoiceLineEntity.JobProduct));
				}
			}
		}

		public SupplierInvoiceLineEntity SupplierInvoiceLine
		{ 
			get 
			{
				if (DomainContext == null || !this.SupplierInvoiceLineId.HasValue)
					return null;
				return DomainContext.FindEntityByEntityKey<SupplierInvoiceLineEntity>(new EntityKey(typeof(SupplierInvoiceLineEntity), this.SupplierInvoiceLineId));
			}
			set 
			{
				if (SupplierInvoiceLine == value)
					return;
				
				if (value != null)
				{
					var entityKey = value.Key;
					if (value.DomainContext == null ||
						DomainContext == null ||
						value.DomainContext != DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}
					else
					{
						this.SupplierInvoiceLineId = (Guid?)entityKey;
					}
				}
				else
				{
					this.SupplierInvoiceLineId = null;
				}

                RaisePropertyChanged(nameof(SupplierInvoiceLine));
				
			}
		}
        #endregion

        /// <summary>
        /// After a product change on an attached line outside a copy, this copies the product's
        /// description and cost, reprices the line and recalculates once.
        /// </summary>
        private void OnProductChanged()
		{
			if (DomainContext == null)
				return;
			
			if (this.InCopyOperation)
				return;

			// If the new ProductId is empty or not found in the context, nothing is copied and the
			// previous description and prices stay.
			if (Product == null)
				return;

			// Any edited description is replaced by the product's own whenever the product
			// changes.
			Description = Product.Description;

			{
				// Suspending first stops the ProductUnitCost and UnitPrice setters from each
				// running CalcTotals, so two recalculations become one.
				SuspendCalcTotals();
				try
				{
					ProductUnitCost = Product.UnitCost;
					// The price comes from the product, the job's price group, the product's tax
					// rate and the job's tax calculation method, so Job must resolve here.
					UnitPrice = ProductPriceHelper.GetProductPrice(Product,
						Job.PriceGroup,
						Product.TaxRate.Rate,
						Job.TaxCalculationMethodId);
				}
				finally
				{
					// The finally block restores the counter even if pricing throws, and then runs
					// the single deferred recalculation.
					ResumeCalcTotals();
					CalcTotals();
				}
			} 
		}

		public InvoicedStatus InvoicedStatus
		{
			get
			{
				// Only the presence of an InvoiceId decides this; the invoice entity itself is not
				// looked up.
				if (!InvoiceId.HasValue)
					return InvoicedStatus.NotInvoiced;

				return InvoicedStatus.Invoiced;
			}
		}

		[JsonProperty]
		[DataMember]
		public DateTime? CostIncurredDate
		{
			// The getter falls back to CreatedOn, but the setter compares the backing field.
			// Assigning CreatedOn while the field is null therefore stores it explicitly, and
			// assigning null brings back the fallback.
			get { return _costIncurredDate ?? CreatedOn; }
			set
			{
				if (_costIncurredDate == value)
					return;

				RaisePropertyChanging(nameof(CostIncurredDate));
				_costIncurredDate = value;
				RaisePropertyChanged(nameof(CostIncurredDate));
			}
		}

		/// <summary>
		/// After a revert, restored quantities and prices may change the materials totals, so the
		/// job and job task are notified without recalculating.
		/// </summary>
		protected override void OnReverted(DomainContext context)
		{
			RaiseJobMaterialsTotalsChanged();
			RaiseJobTaskMaterialsTotalsChanged();
		}

		private void RaiseJobMaterialsTotalsChanged()
		{
			// Does nothing when the line is detached or its job is not in the context.
			if (this.Job != null)
			{
				this.Job.RaiseMaterialsTotalsChanged();
			}
		}

		private void RaiseJobTaskMaterialsTotalsChanged()
		{
			if (this.JobTask != null)
			{
				this.JobTask.RaiseMaterialsTotalsChanged();
			}
		}

		/// <summary>
		/// Calls nest: two suspends and one resume leave the count at 1, so CalcTotals still
		/// returns early until a second resume.
		/// </summary>
		public void SuspendCalcTotals()
		{
			this._suspendCalcTotalCount++;
		}

		public void ResumeCalcTotals()
		{
			this._suspendCalcTotalCount--;
		}

		public void CalcTotals()
		{
			// A suspended call is simply dropped, not queued, so callers must call CalcTotals
			// themselves after the last resume.
			if (_suspendCalcTotalCount != 0)
				return;

			if (Job == null)
				return;

			if (Product == null)
				return;

			// For example, UnitPrice 12.50 and Quantity 3 give an Amount of 37.50, and
			// ProductUnitCost 8 gives a CostAmount of 24.00.
			this.Amount = CurrencyHelper.Round(this.UnitPrice * this.Quantity);
			this.CostAmount = CurrencyHelper.Round(this.ProductUnitCost * this.Quantity);

			// Amount is reduced by the product's tax rate under the job's method, so GrossProfit
			// compares a tax-exclusive figure with cost.
			var amountNoTax = TaxHelper.RemoveTax(Amount,
				this.Product.TaxRate.Rate,
				Job.TaxCalculationMethodId);

			this.GrossProfit = amountNoTax - CostAmount;

			// Totals are signalled only after all three amounts are set, so the job and job task
			// read a consistent line.
			RaiseJobMaterialsTotalsChanged();
			RaiseJobTaskMaterialsTotalsChanged();
		}

		/// <summary>
		/// Reprices from the current product and job; both must resolve because both are
		/// dereferenced. A changed UnitPrice then triggers CalcTotals through its hook.
		/// </summary>
		public void RefreshUnitPrice()
		{
			UnitPrice = ProductPriceHelper.GetProductPrice(Product,
				this.Job.PriceGroup,
				Product.TaxRate.Rate,
				Job.TaxCalculationMethodId);
		}

		public string InvoicedText
		{
			get
			{
				// The text follows InvoicedStatus, so it changes only when InvoiceId gains or
				// loses a value.
				return this.InvoicedStatus != InvoicedStatus.Invoiced ? AppStrings.JobCostNotInvoiced : AppStrings.JobCostInvoiced;
			}
		}
    }

	/// <summary>
	/// Pairs the current and original state of one line; the untyped interface members cast, so any
	/// entity of another type throws InvalidCastException.
	/// </summary>
	public class JobProductEntityChangeSet : IEntityChangeSet
	{
		#region Strongly Typed Entities


		public JobProductEntity CurrentEntity { get; set; }

		public JobProductEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get { return this.CurrentEntity; }
			set { CurrentEntity = (JobProductEntity)value; }
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get { return this.OriginalEntity; }
			set { OriginalEntity = (JobProductEntity)value; }
		}
		#endregion
	}    
}
