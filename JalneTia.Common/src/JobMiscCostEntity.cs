/*
 * Models one miscellaneous cost line of a job as a change-tracked entity, and pairs it with a
 * change-set type. The persisted setters return early on an equal value; otherwise they raise
 * PropertyChanging, store the value, then raise PropertyChanged. The foreign-key setters also
 * notify the old and new parent found in the DomainContext. Changes to Cost, Quantity and
 * UnitPrice start CalcTotals only while the entity is attached and not copying, and TaxRate starts
 * it directly. CalcTotals derives Amount, CostAmount and GrossProfit and tells the Job and JobTask
 * to refresh their totals. The chosen tax rate is not serialized itself: its description and
 * percentage are, and OnLoaded matches them back to a TaxRateEntity.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.Serialization;

namespace JalneTia
{
    /// <summary>
    /// Validation and display rules for this entity are declared on the nested metadata class named
    /// here, not on the properties below.
    /// </summary>
    [Metadata(typeof(JobMiscCostEntityMetadata))]
    public class JobMiscCostEntity : Entity
    {
        /// <summary>
        /// Mirror properties that carry the rules. Description is required and limited by
        /// Length(1000), and Quantity and TaxRate are required; Cost and UnitPrice carry no rules
        /// here.
        /// </summary>
        public class JobMiscCostEntityMetadata
        {
            #region Basic Details

            [ValueRequired]
            [Length(1000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

            [ValueRequired]
            [Description(typeof(AppStrings), "Quantity")]
            public decimal Quantity { get; set; }
            #endregion

            [ValueRequired]
            [Description(typeof(AppStrings), "TaxRate")]
            public TaxRateEntity TaxRate { get; set; }
        }

        /// <summary>
        /// The entity's key in the DomainContext is the Id Guid, the same value the EntityKey
        /// lookups in the navigation getters are built from.
        /// </summary>
        public override object Key
        {
            get { return Id; }
        }

        private Guid _Id;

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _Id; }
            set
            {
                // An equal value returns before the attached check, so reassigning the same Id
                // never throws.
                if (_Id == value) { return; }
                // The key is frozen once the entity is attached: any different Id throws while
                // DomainContext is set.
                if (DomainContext != null)
                {
                    throw new Exception(KeyPropertyChangeError);
                }
                RaisePropertyChanging(nameof(Id));
                _Id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        private string _Description;

        [JsonProperty]
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description == value) { return; }
                RaisePropertyChanging(nameof(Description));
                _Description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }
        private decimal _Cost;

        [JsonProperty]
        [DataMember]
        public decimal Cost
        {
            get { return _Cost; }
            set
            {
                if (_Cost == value) { return; }
                RaisePropertyChanging(nameof(Cost));
                _Cost = value;
                RaisePropertyChanged(nameof(Cost));
                // Recalculation runs after PropertyChanged, so listeners see the new Cost before
                // the derived totals change. The handler skips it when the entity is detached or
                // copying.
                OnCostChanged();
            }
        }

        private decimal _Quantity;

        [JsonProperty]
        [DataMember]
        public decimal Quantity
        {
            get { return _Quantity; }
            set
            {
                if (_Quantity == value) { return; }
                RaisePropertyChanging(nameof(Quantity));
                _Quantity = value;
                RaisePropertyChanged(nameof(Quantity));
                // Uses the same recalculation path as Cost, because both Amount and CostAmount
                // scale with Quantity.
                OnQuantityChanged();
            }
        }

        private decimal _UnitPrice;

        [JsonProperty]
        [DataMember]
        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set
            {
                if (_UnitPrice == value) { return; }
                RaisePropertyChanging(nameof(UnitPrice));
                _UnitPrice = value;
                RaisePropertyChanged(nameof(UnitPrice));
                // UnitPrice feeds only Amount and, through Amount, GrossProfit.
                OnUnitPriceChanged();
            }
        }

        /// <summary>
        /// Amount, CostAmount and GrossProfit are written by CalcTotals. Their setters trigger no
        /// recalculation, so writing them from CalcTotals cannot recurse.
        /// </summary>
        private decimal _Amount;

        [JsonProperty]
        [DataMember]
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                if (_Amount == value) { return; }
                RaisePropertyChanging(nameof(Amount));
                _Amount = value;
                RaisePropertyChanged(nameof(Amount));
            }
        }
        private decimal _CostAmount;

        [JsonProperty]
        [DataMember]
        public decimal CostAmount
        {
            get { return _CostAmount; }
            set
            {
                if (_CostAmount == value) { return; }
                RaisePropertyChanging(nameof(CostAmount));
                _CostAmount = value;
                RaisePropertyChanged(nameof(CostAmount));
            }
        }

        private decimal _GrossProfit;

        [JsonProperty]
        [DataMember]
        public decimal GrossProfit
        {
            get { return _GrossProfit; }
            set
            {
                if (_GrossProfit == value) { return; }
                RaisePropertyChanging(nameof(GrossProfit));
                _GrossProfit = value;
                RaisePropertyChanged(nameof(GrossProfit));
            }
        }

        /// <summary>
        /// Copied from the chosen TaxRate together with TaxRateDescription. This serialized pair is
        /// what OnLoaded uses to find the TaxRateEntity again.
        /// </summary>
        private decimal _TaxRatePercentage;

        [JsonProperty]
        [DataMember]
        public decimal TaxRatePercentage
        {
            get { return _TaxRatePercentage; }
            set
            {
                if (_TaxRatePercentage == value) { return; }
                RaisePropertyChanging(nameof(TaxRatePercentage));
                _TaxRatePercentage = value;
                RaisePropertyChanged(nameof(TaxRatePercentage));
            }
        }

        private string _TaxRateDescription;

        [JsonProperty]
        [DataMember]
        public string TaxRateDescription
        {
            get { return _TaxRateDescription; }
            set
            {
                if (_TaxRateDescription == value) { return; }
                RaisePropertyChanging(nameof(TaxRateDescription));
                _TaxRateDescription = value;
                RaisePropertyChanged(nameof(TaxRateDescription));
            }
        }
        private DateTime _CreatedOn;

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return _CreatedOn; }
            set
            {
                if (_CreatedOn == value) { return; }
                RaisePropertyChanging(nameof(CreatedOn));
                _CreatedOn = value;
                RaisePropertyChanged(nameof(CreatedOn));
            }
        }

        private string _CreatedBy;

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (_CreatedBy == value) { return; }
                RaisePropertyChanging(nameof(CreatedBy));
                _CreatedBy = value;
                RaisePropertyChanged(nameof(CreatedBy));
            }
        }

        private int _SortOrder;

        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get { return _SortOrder; }
            set
            {
                if (_SortOrder == value) { return; }
                RaisePropertyChanging(nameof(SortOrder));
                _SortOrder = value;
                RaisePropertyChanged(nameof(SortOrder));
            }
        }
        /// <summary>
        /// Guid.Empty means no job. The Job getter then returns null, and CalcTotals returns
        /// without computing anything.
        /// </summary>
        private Guid _JobId;

        [JsonProperty]
        [DataMember]
        public Guid JobId
        {
            get { return _JobId; }
            set
            {
                if (_JobId == value) { return; }
                // Both parents are looked up before the field changes, because afterwards the old
                // key is gone. Without a DomainContext both stay null and only this entity's own
                // events fire.
                JobEntity oldParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(JobEntity), _JobId) as JobEntity : null;
                JobEntity newParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(JobEntity), value) as JobEntity : null;
                // Changing events for this entity and for both parents' JobMiscCosts lists come
                // before the store, and the Changed events come after. This lets listeners bracket
                // a move from one job to another.
                RaisePropertyChanging(nameof(JobId));
                RaisePropertyChanging(nameof(Job));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("JobMiscCosts");
                }
                _JobId = value;
                RaisePropertyChanged(nameof(JobId));
                RaisePropertyChanged(nameof(Job));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("JobMiscCosts");
                }
            }
        }


        /// <summary>
        /// Nullable task key; null leaves the cost without a task, and JobTask then returns null.
        /// Its setter follows the same parent bracketing as JobId.
        /// </summary>
        private Guid? _JobTaskId;

        [JsonProperty]
        [DataMember]
        public Guid? JobTaskId
        {
            get { return _JobTaskId; }
            set
            {
                if (_JobTaskId == value) { return; }
                JobTaskEntity oldParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(JobTaskEntity), _JobTaskId) as JobTaskEntity : null;
                JobTaskEntity newParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(JobTaskEntity), value) as JobTaskEntity : null;
                RaisePropertyChanging(nameof(JobTaskId));
                RaisePropertyChanging(nameof(JobTask));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("JobMiscCosts");
                }
                _JobTaskId = value;
                RaisePropertyChanged(nameof(JobTaskId));
                RaisePropertyChanged(nameof(JobTask));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("JobMiscCosts");
                }
            }
        }

        /// <summary>
        /// A non-null value marks the cost as invoiced; InvoicedStatus and InvoicedText are derived
        /// from it.
        /// </summary>
        private Guid? _InvoiceId;

        [JsonProperty]
        [DataMember]
        public Guid? InvoiceId
        {
            get { return _InvoiceId; }
            set
            {
                if (_InvoiceId == value) { return; }
                InvoiceEntity oldParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(InvoiceEntity), _InvoiceId) as InvoiceEntity : null;
                InvoiceEntity newParent = (DomainContext != null) ?
                    DomainContext.FindEntityByKey(typeof(InvoiceEntity), value) as InvoiceEntity : null;
                RaisePropertyChanging(nameof(InvoiceId));
                RaisePropertyChanging(nameof(Invoice));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("JobMiscCosts");
                }
                _InvoiceId = value;
                RaisePropertyChanged(nameof(InvoiceId));
                RaisePropertyChanged(nameof(Invoice));
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("JobMiscCosts");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("JobMiscCosts");
                }
                // Runs after the parent notifications, so the invoiced flags and the job and task
                // totals are refreshed once the new link is in place.
                OnInvoiceIdChanged();
            }
        }
        private Guid? _supplierInvoiceLineId;

        [JsonProperty]
        [DataMember]
        public Guid? SupplierInvoiceLineId
        {
            get { return _supplierInvoiceLineId; }
            set
            {
                if (_supplierInvoiceLineId == value) { return; }
                SupplierInvoiceLineEntity oldParent =
                    DomainContext?.FindEntityByKey(typeof(SupplierInvoiceLineEntity), _supplierInvoiceLineId) as
                        SupplierInvoiceLineEntity;
                SupplierInvoiceLineEntity newParent =
                    DomainContext?.FindEntityByKey(typeof(SupplierInvoiceLineEntity), value) as
                        SupplierInvoiceLineEntity;
                // Same bracketing as JobId, written with null-conditional lookups. Here the old
                // and new supplier invoice lines are notified under the property name JobMiscCost.
                RaisePropertyChanging(nameof(SupplierInvoiceLineId));
                RaisePropertyChanging(nameof(SupplierInvoiceLine));
                oldParent?.RaisePropertyChanging("JobMiscCost");
                newParent?.RaisePropertyChanging("JobMiscCost");
                _supplierInvoiceLineId = value;
                RaisePropertyChanged(nameof(SupplierInvoiceLineId));
                RaisePropertyChanged(nameof(SupplierInvoiceLine));
                oldParent?.RaisePropertyChanged("JobMiscCost");
                newParent?.RaisePropertyChanged("JobMiscCost");
            }
        }

        public InvoiceEntity Invoice
        {
            // Resolved from InvoiceId on every read and never cached; it is null when the entity
            // is detached or not invoiced.
            get { return (DomainContext != null && InvoiceId != null) ? DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), InvoiceId)) : null; }
            set
            {
                if (Invoice == value) { return; }
                // Linking requires both entities to belong to the same DomainContext, otherwise it
                // throws. Only InvoiceId is stored, and its setter raises the notifications for
                // the link.
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    InvoiceId = (Guid?)value.Key;
                }
                else
                {
                    InvoiceId = null;
                }
                RaisePropertyChanged(nameof(Invoice));
            }
        }
        public JobEntity Job
        {
            get
            {
                // Guid.Empty stands for no job, so Job is null until JobId is set and the entity
                // is attached.
                return (DomainContext != null && JobId != default(Guid)) ?
                    DomainContext.FindEntityByEntityKey<JobEntity>(
                    new EntityKey(typeof(JobEntity), JobId)) : null;
            }
            set
            {
                if (Job == value) { return; }
                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    // The job's key is unboxed to Guid; this is the same value the getter looks up
                    // by.
                    JobId = (Guid)value.Key;
                }
                else
                {
                    // JobId cannot be null, so clearing the job writes Guid.Empty, which the
                    // getter reads back as null.
                    JobId = default(Guid);
                }
                RaisePropertyChanged(nameof(Job));
            }
        }

        public JobTaskEntity JobTask
        {
            get { return (DomainContext != null && JobTaskId != null) ? DomainContext.FindEntityByEntityKey<JobTaskEntity>(new EntityKey(typeof(JobTaskEntity), JobTaskId)) : null; }
            set
            {
                // The early return compares the resolved entity with the new one, so assigning the
                // task that is already linked raises nothing.
                if (JobTask == value) { return; }
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    JobTaskId = (Guid?)value.Key;
                }
                else
                {
                    JobTaskId = null;
                }
                RaisePropertyChanged(nameof(JobTask));
            }
        }

        public SupplierInvoiceLineEntity SupplierInvoiceLine
        {
            get { return (DomainContext != null && SupplierInvoiceLineId != null) ? DomainContext.FindEntityByEntityKey<SupplierInvoiceLineEntity>(new EntityKey(typeof(SupplierInvoiceLineEntity), SupplierInvoiceLineId)) : null; }
            set
            {
                // A null SupplierInvoiceLineId or a detached entity makes this navigation null, as
                // with Invoice and JobTask.
                if (SupplierInvoiceLine == value) { return; }
                if (value != null)
                {
                    if (value.DomainContext == null ||
                        DomainContext == null ||
                        value.DomainContext != DomainContext)
                    {
                        throw new Exception(NavigationPropertyDomainContextError);
                    }
                    SupplierInvoiceLineId = (Guid?)value.Key;
                }
                else
                {
                    SupplierInvoiceLineId = null;
                }
                RaisePropertyChanged(nameof(SupplierInvoiceLine));
            }
        }

        /// <summary>
        /// Override hook that re-raises the list change on the job, task and invoice named by the
        /// raw key fields in the given context. Nullable keys are passed as they are.
        /// </summary>
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            RaiseParentCollectionChanged(context, _JobId, typeof(JobEntity), "JobMiscCosts");
            RaiseParentCollectionChanged(context, _JobTaskId, typeof(JobTaskEntity), "JobMiscCosts");
            RaiseParentCollectionChanged(context, _InvoiceId, typeof(InvoiceEntity), "JobMiscCosts");
        }

        /// <summary>
        /// Each of the three change hooks skips recalculation when the entity is detached, where
        /// Job would be null anyway. They also skip it while InCopyOperation is set, so copied
        /// totals are kept as they are.
        /// </summary>
        private void OnCostChanged()
        {
            if (DomainContext == null || InCopyOperation) { return; }
            CalcTotals();
        }

        private void OnQuantityChanged()
        {
            if (DomainContext == null || InCopyOperation) { return; }
            CalcTotals();
        }

        private void OnUnitPriceChanged()
        {
            if (DomainContext == null || InCopyOperation) { return; }
            CalcTotals();
        }
        private void OnInvoiceIdChanged()
        {
            if (DomainContext == null || InCopyOperation) { return; }
            // InvoicedText depends on InvoicedStatus, so both are raised here, and the job and
            // task totals are told to refresh.
            RaisePropertyChanged(nameof(InvoicedStatus));
            RaisePropertyChanged(nameof(InvoicedText));
            RaiseJobMaterialsTotalsChanged();
            RaiseJobTaskMaterialsTotalsChanged();
        }
        /// <summary>
        /// Held only in memory: TaxRate has no JsonProperty or DataMember, so its description and
        /// rate are copied into the two serialized fields.
        /// </summary>
        private TaxRateEntity _taxRate;

        public TaxRateEntity TaxRate
        {
            get { return (_taxRate); }
            set
            {
                // Unlike the persisted setters, this raises no PropertyChanging, and it
                // recalculates before announcing TaxRate.
                if (_taxRate == value) { return; }
                _taxRate = value;
                // Clearing the rate sets the copies to null and 0. CalcTotals then returns early
                // because TaxRate is null, so the previous Amount, CostAmount and GrossProfit are
                // kept.
                if (_taxRate == null)
                {
                    TaxRateDescription = null;
                    TaxRatePercentage = 0M;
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

        /// <summary>
        /// Depends only on whether InvoiceId has a value.
        /// </summary>
        public InvoicedStatus InvoicedStatus => InvoiceId == null ? InvoicedStatus.NotInvoiced : InvoicedStatus.Invoiced;

        private DateTime? _costIncurredDate;
        [JsonProperty]
        [DataMember]
        public DateTime? CostIncurredDate
        {
            // Reads fall back to CreatedOn when no date is stored. The setter compares with the
            // stored field, though, so assigning a date equal to CreatedOn while the field is
            // unset still stores it and raises events.
            get { return _costIncurredDate ?? CreatedOn; }
            set
            {
                if (_costIncurredDate == value) { return; }
                RaisePropertyChanging(nameof(CostIncurredDate));
                _costIncurredDate = value;
                RaisePropertyChanged(nameof(CostIncurredDate));
            }
        }

        protected override void OnLoaded(DomainContext context)
        {
            // Matches on both description and rate in MellatraDomainContext.Default.TaxRates; when
            // several entries match, the first one wins.
            var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == TaxRateDescription && tr.Rate == TaxRatePercentage);
            if (taxRate == null)
            {
                // With no match, the previous _taxRate is kept, which is null on a freshly loaded
                // entity.
                return;
            }
            // The field is written directly so that loading neither rewrites the stored
            // description and percentage nor recalculates the totals.
            _taxRate = taxRate;
            RaisePropertyChanged(nameof(TaxRate));
        }

        protected override void OnReverted(DomainContext context)
        {
            // A revert can restore different amounts or links, so the job and task are both told
            // to refresh their totals.
            RaiseJobMaterialsTotalsChanged();
            RaiseJobTaskMaterialsTotalsChanged();
        }

        public void SetToDefaultTax()
        {
            // The TaxRate setter recalculates only when the rate actually changes. The explicit
            // CalcTotals below refreshes the totals even when this rate was already set.
            TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
            CalcTotals();
        }

        public void SetToNoTax()
        {
            TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            CalcTotals();
        }

        private void RaiseJobMaterialsTotalsChanged()
        {
            // Job is null while the entity is detached or while JobId is Guid.Empty; nothing is
            // notified in those cases.
            if (Job != null)
            {
                Job.RaiseMaterialsTotalsChanged();
            }
        }

        private void RaiseJobTaskMaterialsTotalsChanged()
        {
            if (JobTask != null)
            {
                JobTask.RaiseMaterialsTotalsChanged();
            }
        }

        /// <summary>
        /// Nesting counter: CalcTotals runs only when it is exactly zero. Suspend and Resume calls
        /// pair up, and the count is not clamped, so a surplus Resume makes it negative and keeps
        /// recalculation off.
        /// </summary>
        private int _suspendCalcTotalCount;

        public void SuspendCalcTotals()
        {
            _suspendCalcTotalCount++;
        }

        /// <summary>
        /// Resuming does not recalculate; callers run CalcTotals themselves once the count is back
        /// to zero.
        /// </summary>
        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }

        public void CalcTotals()
        {
            // Returns without touching any total while suspended, when no Job can be resolved, or
            // when no TaxRate is chosen. RemoveTax needs both the rate and the job's
            // TaxCalculationMethodId.
            if (_suspendCalcTotalCount != 0) { return; }
            if (Job == null) { return; }
            if (TaxRate == null) { return; }

            // Example: with UnitPrice 12.50, Cost 8 and Quantity 3, Round receives 37.50 for
            // Amount and 24 for CostAmount. GrossProfit is then RemoveTax(Amount, rate, method)
            // minus 24.
            Amount = CurrencyHelper.Round(UnitPrice * Quantity);
            CostAmount = CurrencyHelper.Round(Cost * Quantity);
            var totalWithoutTax = TaxHelper.RemoveTax(Amount, TaxRate.Rate, Job.TaxCalculationMethodId);
            GrossProfit = totalWithoutTax - CostAmount;

            // The parents are notified only after all three fields are written, so they read a
            // consistent set of values.
            RaiseJobMaterialsTotalsChanged();
            RaiseJobTaskMaterialsTotalsChanged();
        }

        #region CalculatedValueDependencies

        /// <summary>
        /// The text switches with InvoicedStatus; OnInvoiceIdChanged raises its change
        /// notification.
        /// </summary>
        public string InvoicedText => InvoicedStatus != InvoicedStatus.Invoiced ? AppStrings.JobCostNotInvoiced : AppStrings.JobCostInvoiced;

        #endregion
    }

    /// <summary>
    /// Typed pair of the current and original JobMiscCostEntity. The explicit Entity members cast
    /// on set, so assigning another entity type throws InvalidCastException.
    /// </summary>
    public class JobMiscCostEntityChangeSet : IEntityChangeSet
    {
        public JobMiscCostEntity CurrentEntity { get; set; }

        public JobMiscCostEntity OriginalEntity { get; set; }

        Entity IEntityChangeSet.CurrentEntity
        {
            get { return CurrentEntity; }
            set { CurrentEntity = (JobMiscCostEntity) value; }
        }

        Entity IEntityChangeSet.OriginalEntity
        {
            get { return OriginalEntity; }
            set { OriginalEntity = (JobMiscCostEntity) value; }
        }
    }
}
