/*
 * Holds one miscellaneous cost line of a job template as a change-tracked entity, plus a change
 * set that pairs its current and original copies. Each serialized property setter does nothing if
 * the value is unchanged, and otherwise raises changing and changed notifications around the
 * assignment. Changing Cost, Quantity or UnitPrice recalculates Amount, CostAmount and GrossProfit
 * from the unit figures and the tax rate, and then tells the parent template and task that their
 * totals changed. TaxRate is not serialized: only its description and percentage are stored, and
 * OnLoaded finds the matching rate again.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	// ChangeSet entity, cloned from the server domain model entity named "JobTemplateMiscCost"
	[Metadata(typeof(JobTemplateMiscCostEntityMetadata))]
	public class JobTemplateMiscCostEntity : Entity
	{
		private Guid _id;
		private string _description;
		private decimal _cost;
		private decimal _quantity;
		private decimal _unitPrice;
		private decimal _amount;
		private decimal _costAmount;
		private decimal _grossProfit;
		private decimal _taxRatePercentage;
		private string _taxRateDescription;
		private DateTime _createdOn;
		private string _createdBy;
		private int _sortOrder;
		private Guid _jobTemplateId;
		private Guid? _jobTemplateTaskId;

		/// <summary>
		/// The Id Guid is the key, so DomainContext lookups and change sets identify this line by
		/// it.
		/// </summary>
		public override object Key
		{
			get { return Id; }
		}

		[JsonProperty, DataMember]
		public Guid Id
		{
			get { return _id; }
			set
			{
				if (_id != value)
				{
					// Once the entity is attached to a DomainContext, its key can't be changed,
					// and trying to throws.
					if (DomainContext != null) throw new Exception(KeyPropertyChangeError);
					RaisePropertyChanging(nameof(Id));
					_id = value;
					RaisePropertyChanged(nameof(Id));
				}
			}
		}

		[JsonProperty, DataMember]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description != value)
				{
					RaisePropertyChanging(nameof(Description));
					_description = value;
					RaisePropertyChanged(nameof(Description));
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal Cost
		{
			get { return _cost; }
			set
			{
				if (_cost != value)
				{
					RaisePropertyChanging(nameof(Cost));
					_cost = value;
					RaisePropertyChanged(nameof(Cost));

					// The recalculation runs after the changed notification, so listeners see the
					// new Cost before the derived totals move.
					OnCostChanged();
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal Quantity
		{
			get { return _quantity; }
			set
			{
				if (_quantity != value)
				{
					RaisePropertyChanging(nameof(Quantity));
					_quantity = value;
					RaisePropertyChanged(nameof(Quantity));

					OnQuantityChanged();
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal UnitPrice
		{
			get { return _unitPrice; }
			set
			{
				if (_unitPrice != value)
				{
					RaisePropertyChanging(nameof(UnitPrice));
					_unitPrice = value;
					RaisePropertyChanged(nameof(UnitPrice));

					OnUnitPriceChanged();
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal Amount
		{
			get { return _amount; }
			set
			{
				if (_amount != value)
				{
					RaisePropertyChanging(nameof(Amount));
					_amount = value;
					RaisePropertyChanged(nameof(Amount));
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal CostAmount
		{
			get { return _costAmount; }
			set
			{
				if (_costAmount != value)
				{
					RaisePropertyChanging(nameof(CostAmount));
					_costAmount = value;
					RaisePropertyChanged(nameof(CostAmount));
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal GrossProfit
		{
			get { return _grossProfit; }
			set
			{
				if (_grossProfit != value)
				{
					RaisePropertyChanging(nameof(GrossProfit));
					_grossProfit = value;
					RaisePropertyChanged(nameof(GrossProfit));
				}
			}
		}

		[JsonProperty, DataMember]
		public decimal TaxRatePercentage
		{
			get { return _taxRatePercentage; }
			set
			{
				if (_taxRatePercentage != value)
				{
					RaisePropertyChanging(nameof(TaxRatePercentage));
					_taxRatePercentage = value;
					RaisePropertyChanged(nameof(TaxRatePercentage));
				}
			}
		}

		[JsonProperty, DataMember]
		public string TaxRateDescription
		{
			get { return _taxRateDescription; }
			set
			{
				if (_taxRateDescription != value)
				{
					RaisePropertyChanging(nameof(TaxRateDescription));
					_taxRateDescription = value;
					RaisePropertyChanged(nameof(TaxRateDescription));
				}
			}
		}

		[JsonProperty, DataMember]
		public DateTime CreatedOn
		{
			get { return _createdOn; }
			set
			{
				if (_createdOn != value)
				{
					RaisePropertyChanging(nameof(CreatedOn));
					_createdOn = value;
					RaisePropertyChanged(nameof(CreatedOn));
				}
			}
		}

		[JsonProperty, DataMember]
		public string CreatedBy
		{
			get { return _createdBy; }
			set
			{
				if (_createdBy != value)
				{
					RaisePropertyChanging(nameof(CreatedBy));
					_createdBy = value;
					RaisePropertyChanged(nameof(CreatedBy));
				}
			}
		}

		[JsonProperty, DataMember]
		public int SortOrder
		{
			get { return _sortOrder; }
			set
			{
				if (_sortOrder != value)
				{
					RaisePropertyChanging(nameof(SortOrder));
					_sortOrder = value;
					RaisePropertyChanged(nameof(SortOrder));
				}
			}
		}

		[JsonProperty, DataMember]
		public Guid JobTemplateId
		{
			get { return _jobTemplateId; }
			set
			{
				if (_jobTemplateId != value)
				{
					// Both parents are looked up before the assignment, because the old id is lost
					// once the field changes. This lets the collection of the template losing the
					// line and the collection of the template gaining it both be notified.
					var oldEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), _jobTemplateId);
					var newEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateEntity), value);
					RaisePropertyChanging(nameof(JobTemplateId));
					RaisePropertyChanging(nameof(JobTemplate));
					oldEntity?.RaisePropertyChanging("JobTemplateMiscCosts");
					newEntity?.RaisePropertyChanging("JobTemplateMiscCosts");
					_jobTemplateId = value;
					RaisePropertyChanged(nameof(JobTemplateId));
					RaisePropertyChanged(nameof(JobTemplate));
					oldEntity?.RaisePropertyChanged("JobTemplateMiscCosts");
					newEntity?.RaisePropertyChanged("JobTemplateMiscCosts");
				}
			}
		}

		[JsonProperty, DataMember]
		public Guid? JobTemplateTaskId
		{
			get { return _jobTemplateTaskId; }
			set
			{
				if (_jobTemplateTaskId != value)
				{
					var oldEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateTaskEntity), _jobTemplateTaskId);
					var newEntity = DomainContext?.FindEntityByKey(typeof(JobTemplateTaskEntity), value);
					RaisePropertyChanging(nameof(JobTemplateTaskId));
					RaisePropertyChanging(nameof(JobTemplateTask));
					oldEntity?.RaisePropertyChanging("JobTemplateMiscCosts");
					newEntity?.RaisePropertyChanging("JobTemplateMiscCosts");
					_jobTemplateTaskId = value;
					RaisePropertyChanged(nameof(JobTemplateTaskId));
					RaisePropertyChanged(nameof(JobTemplateTask));
					oldEntity?.RaisePropertyChanged("JobTemplateMiscCosts");
					newEntity?.RaisePropertyChanged("JobTemplateMiscCosts");
				}
			}
		}

		public JobTemplateEntity JobTemplate
		{
			get
			{
				// Guid.Empty counts as having no template. Null is also returned while the entity
				// is detached, even if an id is set.
				if (DomainContext == null || JobTemplateId == default(Guid)) return null;
				return DomainContext.FindEntityByEntityKey<JobTemplateEntity>(
					new EntityKey(typeof(JobTemplateEntity), JobTemplateId));
			}
			set
			{
				if (JobTemplate != value)
				{
					if (value != null)
					{
						// A parent can only be assigned when both entities are attached to the
						// same DomainContext, so a detached entity can't be linked this way.
						if (value.DomainContext == null || DomainContext == null
							|| value.DomainContext != DomainContext)
						{
							throw new Exception(NavigationPropertyDomainContextError);
						}
						// Assigning the id already raises the JobTemplate notifications, so the
						// changed notification below fires a second time.
						JobTemplateId = (Guid)value.Key;
					}
					else
					{
						JobTemplateId = default(Guid);
					}
					RaisePropertyChanged(nameof(JobTemplate));
				}
			}
		}

		public JobTemplateTaskEntity JobTemplateTask
		{
			get
			{
				// Unlike JobTemplateId, the task link is optional, and a null id means the line is
				// not tied to a task.
				if (DomainContext == null || JobTemplateTaskId == null) return null;
				return DomainContext.FindEntityByEntityKey<JobTemplateTaskEntity>(
					new EntityKey(typeof(JobTemplateTaskEntity), JobTemplateTaskId));
			}
			set
			{
				if (JobTemplateTask != value)
				{
					if (value != null)
					{
						if (value.DomainContext == null || DomainContext == null
							|| value.DomainContext != DomainContext)
						{
							throw new Exception(NavigationPropertyDomainContextError);
						}
						JobTemplateTaskId = (Guid?)value.Key;
					}
					else
					{
						JobTemplateTaskId = default(Guid?);
					}
					RaisePropertyChanged(nameof(JobTemplateTask));
				}
			}
		}


		/// <summary>
		/// Notifies both parent collections. The task id may be null when there is no task.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _jobTemplateId, typeof(JobTemplateEntity), "JobTemplateMiscCosts");
			RaiseParentCollectionChanged(context, _jobTemplateTaskId, typeof(JobTemplateTaskEntity), "JobTemplateMiscCosts");
		}

		private void OnCostChanged()
		{
			// Recalculation is skipped while the entity is detached or being copied, so copied
			// Amount, CostAmount and GrossProfit values are kept as they are.
			if (DomainContext == null || InCopyOperation) return;
			CalcTotals();
		}

		private void OnQuantityChanged()
		{
			if (DomainContext == null || InCopyOperation) return;
			CalcTotals();
		}

		private void OnUnitPriceChanged()
		{
			if (DomainContext == null || InCopyOperation) return;
			CalcTotals();
		}

		/// <summary>
		/// This field has no serialization attributes, so only TaxRateDescription and
		/// TaxRatePercentage are persisted.
		/// </summary>
		TaxRateEntity _taxRate = null;

		public TaxRateEntity TaxRate
		{
			get { return _taxRate; }
			set
			{
				if (_taxRate != value)
				{
					_taxRate = value;
					// A null rate clears the description and sets the percentage to zero. Each of
					// these assignments raises its own notifications before the recalculation
					// runs.
					if (_taxRate == null)
					{
						TaxRateDescription = null;
						TaxRatePercentage = Decimal.Zero;
					}
					else
					{
						TaxRateDescription = value.Description;
						TaxRatePercentage = value.Rate;
					}
					CalcTotals();
					RaisePropertyChanged(nameof(TaxRate));
				}
			}
		}

		protected override void OnLoaded(DomainContext context)
		{
			// The rate is matched on both description and percentage against the default context's
			// list, and the first match wins. If nothing matches, TaxRate stays null, and
			// CalcTotals then returns early.
			var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == TaxRateDescription && tr.Rate == TaxRatePercentage);
			if (taxRate == null) return;
			// The field is set directly rather than through the TaxRate setter, so loading doesn't
			// rewrite the stored tax fields or recalculate the totals.
			_taxRate = taxRate;
			RaisePropertyChanged(nameof(TaxRate));
		}

		protected override void OnReverted(DomainContext context)
		{
			// After a revert, the parent template and task are told to refresh their totals,
			// because this line's amounts may have gone back to earlier values.
			RaiseJobTemplateMaterialsTotalsChanged();
			RaiseJobTemplateTaskMaterialsTotalsChanged();
		}

		public void SetToDefaultTax()
		{
			// The setter only recalculates when the rate actually changes, so the explicit call
			// also refreshes the totals when the default rate was already set.
			TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
			CalcTotals();
		}

		public void SetToNoTax()
		{
			TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
			CalcTotals();
		}

		void RaiseJobTemplateMaterialsTotalsChanged()
		{
			JobTemplate?.RaiseMaterialsTotalsChanged();
		}

		void RaiseJobTemplateTaskMaterialsTotalsChanged()
		{
			JobTemplateTask?.RaiseMaterialsTotalsChanged();
		}

		/// <summary>
		/// Counter for nested suspensions: each SuspendCalcTotals needs a matching
		/// ResumeCalcTotals. Resuming does not recalculate by itself, so call CalcTotals after the
		/// last resume.
		/// </summary>
		int _suspendCalcTotalCount = 0;

		public void SuspendCalcTotals()
		{
			_suspendCalcTotalCount++;
		}

		public void ResumeCalcTotals()
		{
			_suspendCalcTotalCount--;
		}

		/// <summary>
		/// Example: UnitPrice 12.50, Quantity 3 and Cost 8 give Amount 37.50 and CostAmount 24.00.
		/// GrossProfit is then RemoveTax(37.50, rate, template method) minus 24.00.
		/// </summary>
		public void CalcTotals()
		{
			if (_suspendCalcTotalCount != 0) return;
			// The template supplies the tax calculation method, so without a template or a tax
			// rate the stored totals are left unchanged.
			if (JobTemplate == null) return;
			if (TaxRate == null) return;
			Amount = CurrencyHelper.Round(UnitPrice * Quantity);
			CostAmount = CurrencyHelper.Round(Cost * Quantity);
			// The amount here has tax removed by the template's
			// method; profit is that figure less CostAmount, so tax is never counted as profit.
			var totalWithoutTax = TaxHelper.RemoveTax(Amount, TaxRate.Rate, JobTemplate.TaxCalculationMethodId);
			GrossProfit = totalWithoutTax - CostAmount;
			RaiseJobTemplateMaterialsTotalsChanged();
			RaiseJobTemplateTaskMaterialsTotalsChanged();
		}

		// Validation metadata support class, cloned from the server domain model entity named "JobTemplateMiscCost"
		public class JobTemplateMiscCostEntityMetadata
		{
			/// <summary>
			/// Description is required and is limited to 1000 characters, and Quantity and TaxRate
			/// are required. The labels come from AppStrings.
			/// </summary>
			[Description(typeof(AppStrings), nameof(AppStrings.Description)), ValueRequired, Length(1000)]
			public string Description { get; set; }

			[Description(typeof(AppStrings), nameof(AppStrings.Quantity)), ValueRequired]
			public decimal Quantity { get; set; }

			[Description(typeof(AppStrings), nameof(AppStrings.TaxRate)), ValueRequired]
			public TaxRateEntity TaxRate { get; set; }
		}
	}

	// Change set entity, based on the server domain model entity named "JobTemplateMiscCost"
	public class JobTemplateMiscCostEntityChangeSet : IEntityChangeSet
	{
		/// <summary>
		/// The explicit interface setters cast the value, so assigning an entity of another type
		/// throws InvalidCastException.
		/// </summary>
		public JobTemplateMiscCostEntity CurrentEntity { get; set; }
		public JobTemplateMiscCostEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get { return CurrentEntity; }
			set { CurrentEntity = (JobTemplateMiscCostEntity) value; }
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get { return OriginalEntity; }
			set { OriginalEntity = (JobTemplateMiscCostEntity) value; }
		}
	}
}
