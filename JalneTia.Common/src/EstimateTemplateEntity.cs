/*
 * Holds an estimate template's header values and rolls its lines up into cost, discount, subtotal,
 * tax, total and gross profit. Child collections are not stored in fields: each collection getter
 * scans the DomainContext entity set for rows whose EstimateTemplateId equals this template's Key.
 * CalcTotals does the full recompute: it rebuilds the per-rate tax totals, then the group totals,
 * then the header sums, and finally the TotalItems display list. Bulk operations wrap their
 * per-line changes in SuspendCalcTotals/ResumeCalcTotals so the counter blocks recalculation while
 * lines change, then recompute once in a finally block. Persisted properties use change-guarded
 * setters, and foreign-key setters also notify the old and new parent entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    [Metadata(typeof(EstimateTemplateEntityMetadata))]
    public class EstimateTemplateEntity : Entity, IItemTemplate
    {
        /// <summary>
        /// The attributes on this descriptor's property are applied to EstimateTemplateName through
        /// the class-level Metadata attribute. This class never reads or writes the nested property
        /// itself.
        /// </summary>
        public class EstimateTemplateEntityMetadata
        {
            [ValueRequired]
            [Description(typeof(AppStrings), "TemplateName")]
            public string EstimateTemplateName { get; set; }
        }

        /// <summary>
        /// Nesting counter for suspended recalculation. Any nonzero value makes CalcTotals,
        /// CalcTaxTotals and CalcGroupTotals return immediately. Nothing clamps it, so an unpaired
        /// ResumeCalcTotals leaves it negative, which also counts as suspended.
        /// </summary>
        private int _suspendCalcTotalCount;
        /// <summary>
        /// Object form of TaxCalculationMethodId. This field is not serialized; OnLoaded and
        /// OnTaxCalculationMethodIdChanged rebuild it from the id.
        /// </summary>
        private TaxCalculationMethod _taxCalculationMethod;
        /// <summary>
        /// Stays null until TotalItems is first read or UpdateTotalItems runs. After that,
        /// UpdateTotalItems either replaces the list or updates it in place.
        /// </summary>
        private List<TotalItem> _totalItems;
        private Guid _documentFormatId;
        private Guid _id;
        private string _estimateTemplateName;
        private string _description;
        private string _formattedDescription;
        private DateTime _createdOn;
        private string _createdBy;
        private decimal _cost;
        private decimal _discount;
        private decimal _subTotal;
        private decimal _tax;
        private decimal _total;
        private decimal _grossProfit;
        private bool _isTaxExempt;
        private int _taxCalculationMethodId;
        private Guid _priceGroupId;

        /// <summary>
        /// Alias for EstimateTemplateName. Its change notification is raised from
        /// OnEstimateTemplateNameChanged.
        /// </summary>
        public string TemplateName
        {
            get { return EstimateTemplateName; }
            set { EstimateTemplateName = value; }
        }

        public bool HasNoTax
        {
            // Tests the stored id rather than the TaxCalculationMethod object, so the result is
            // correct even before OnLoaded has rebuilt that object.
            get { return TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax; }
        }

        public TaxCalculationMethod TaxCalculationMethod
        {
            get { return _taxCalculationMethod; }
            set
            {
                if (_taxCalculationMethod == value)
                    return;

                _taxCalculationMethod = value;
                // A null method is stored as id 0. Writing the id runs
                // OnTaxCalculationMethodIdChanged, which assigns this property again from a
                // lookup; when the lookup returns the same instance, the equality guard above ends
                // that re-entry.
                TaxCalculationMethodId = value?.Id ?? 0;

                RaisePropertyChanged("TaxCalculationMethod");
            }
        }

        public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLinesWithNoGroup
        {
            // Selects lines whose group navigation is null. CalcGroupTotals matches on
            // EstimateTemplateLineGroupId instead.
            get { return EstimateTemplateLines.Where(el => el.EstimateTemplateLineGroup == null).OrderBy(el => el.SortOrder); }
        }

        public IEnumerable<TotalItem> TotalItems
        {
            get
            {
                // The list is built on first read, so the getter never returns null.
                if (_totalItems == null)
                    UpdateTotalItems();

                return _totalItems;
            }
        }

        /// <summary>
        /// Builds a scratch list of tax buckets keyed by (description, rate) and collects each
        /// line's taxable amount into them. It then computes each bucket's tax and syncs the
        /// persisted tax-total entities in the context to match: stale ones are removed, and the
        /// rest are added or overwritten. It returns early while recalculation is suspended.
        /// </summary>
        public void CalcTaxTotals()
        {
            if (_suspendCalcTotalCount != 0)
                return;

            var newTaxTotals = new List<EstimateTemplateTaxTotalEntity>();

            TaxRateEntity defaultTaxRate = GetDefaultTaxRate(null);
            // The default-rate bucket is seeded first, so it is present even when the template has
            // no lines or no line uses that rate.
            EstimateTemplateTaxTotalEntity defaultEstimateTemplateTaxTotalEntity = CreateTaxTotal(defaultTaxRate.Description, defaultTaxRate.Rate);

            newTaxTotals.Add(defaultEstimateTemplateTaxTotalEntity);

            foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
            {
                // A BOM line can spread its amount across several rates through its components;
                // see UpdateEstimateTemplateBOMLineTaxTotal.
                if (estimateLine.CostType == (int)EstimateLineCostType.BOM)
                {
                    UpdateEstimateTemplateBOMLineTaxTotal(estimateLine, newTaxTotals);
                }
                else if (!string.IsNullOrEmpty(estimateLine.TaxRateDescription))
                {
                    // A non-BOM line with a null or empty TaxRateDescription adds to no bucket.
                    // Buckets match on both description and rate, so "VAT" at 10 and "VAT" at 20
                    // become two separate buckets.
                    EstimateTemplateTaxTotalEntity estimateTaxTotal = FindOrAddEstimateTaxTotal(newTaxTotals, estimateLine.TaxRateDescription, estimateLine.TaxRatePercentage);
                    estimateTaxTotal.Amount += estimateLine.Amount;
                }
            }

            // Totals are computed only after every amount has been collected, because the
            // non-line-item mode taxes each bucket's accumulated Amount.
            foreach (EstimateTemplateTaxTotalEntity taxTotal in newTaxTotals)
                taxTotal.Total = CalcTotalForTaxTotal(taxTotal);

            // A stored total is stale when its description/rate pair has no bucket in the scratch
            // list. The query is materialized with ToList before any entity is removed from the
            // context.
            foreach (EstimateTemplateTaxTotalEntity taxTotalItem in EstimateTemplateTaxTotals.Where(ttt => FindEstimateTaxTotal(newTaxTotals, ttt.Description, ttt.Rate) == null).ToList())
            {
                if (taxTotalItem != defaultEstimateTemplateTaxTotalEntity)
                    MellatraDomainContext.Default.EstimateTemplateTaxTotals.Remove(taxTotalItem);
            }

            foreach (EstimateTemplateTaxTotalEntity taxTotal in newTaxTotals)
            {
                // The argument here is an IEnumerable, so overload resolution picks the version
                // that adds missing entities to the domain context. The scratch List calls above
                // pick the list-only overload instead.
                EstimateTemplateTaxTotalEntity estimateTaxTotalEntity = FindOrAddEstimateTaxTotal(EstimateTemplateTaxTotals, taxTotal.Description, taxTotal.Rate);

                estimateTaxTotalEntity.Amount = taxTotal.Amount;
                estimateTaxTotalEntity.Total = taxTotal.Total;
                estimateTaxTotalEntity.UpdateTotalCaption();
            }

            // Tax-total entities were added, removed or changed in place, so the collection is
            // announced as changed.
            RaisePropertyChanged("EstimateTemplateTaxTotals");
        }

        /// <summary>
        /// This overload adds a newly created bucket only to the given in-memory list; nothing is
        /// attached to a context.
        /// </summary>
        private EstimateTemplateTaxTotalEntity FindOrAddEstimateTaxTotal(List<EstimateTemplateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            EstimateTemplateTaxTotalEntity taxTotal = FindEstimateTaxTotal(taxTotals, taxDescription, taxRatePercentage);

            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
                taxTotals.Add(taxTotal);
            }

            return taxTotal;
        }

        /// <summary>
        /// Uses one of two modes. When the CalcaulteTaxOnLineItems option is on, it sums the tax
        /// already stored on matching lines: for BOM lines, each matching component's Tax times the
        /// parent line's Quantity; for other lines, their Tax. Otherwise it applies
        /// TaxHelper.CalculateTax to the bucket's accumulated Amount using the template's
        /// calculation method.
        /// </summary>
        private decimal CalcTotalForTaxTotal(EstimateTemplateTaxTotalEntity taxTotal)
        {
            decimal result = decimal.Zero;

            if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems)
            {
                foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
                {
                    if (estimateLine.CostType == (int)EstimateLineCostType.BOM)
                    {
                        foreach (EstimateTemplateBOMLineEntity estimateBOMLine in estimateLine.EstimateTemplateBOMLines)
                        {
                            if (estimateBOMLine.TaxRateDescription == taxTotal.Description && estimateBOMLine.TaxRatePercentage == taxTotal.Rate)
                            {
                                // Each component's product is rounded before it is added, so
                                // rounding happens per component rather than once on the bucket
                                // sum.
                                decimal lineTax = CurrencyHelper.Round(estimateLine.Quantity * estimateBOMLine.Tax);
                                result += lineTax;
                            }
                        }
                    }
                    else if (estimateLine.TaxRateDescription == taxTotal.Description && estimateLine.TaxRatePercentage == taxTotal.Rate)
                    {
                        result += estimateLine.Tax;
                    }
                }
            }
            else
            {
                result = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, TaxCalculationMethodId);
            }

            return result;
        }

        /// <summary>
        /// This overload creates a missing total in MellatraDomainContext.Default rather than in
        /// this entity's DomainContext, and links it back to this template.
        /// </summary>
        private EstimateTemplateTaxTotalEntity FindOrAddEstimateTaxTotal(IEnumerable<EstimateTemplateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            EstimateTemplateTaxTotalEntity taxTotal;

            taxTotal = FindEstimateTaxTotal(taxTotals, taxDescription, taxRatePercentage);
            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
                MellatraDomainContext.Default.EstimateTemplateTaxTotals.Add(taxTotal);
                taxTotal.EstimateTemplate = this;
            }

            return taxTotal;
        }

        /// <summary>
        /// The returned entity has a fresh Guid and is not attached to any context.
        /// </summary>
        private EstimateTemplateTaxTotalEntity CreateTaxTotal(string taxDescription, decimal taxRatePercentage)
        {
            return new EstimateTemplateTaxTotalEntity
            {
                Id = Guid.NewGuid(),
                Description = taxDescription,
                Rate = taxRatePercentage
            };
        }

        private EstimateTemplateTaxTotalEntity FindEstimateTaxTotal(IEnumerable<EstimateTemplateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            // Matches on exact string equality and on decimal equality. Decimal equality ignores
            // scale, so a rate of 10 matches 10.0.
            return taxTotals.FirstOrDefault(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage);
        }
        
        /// <summary>
        /// Sets each group's Cost, GrossProfit and Total by summing the lines whose
        /// EstimateTemplateLineGroupId equals the group's Id. A group with no lines gets 0.
        /// Ungrouped lines count toward no group. It returns early while recalculation is
        /// suspended.
        /// </summary>
        public void CalcGroupTotals()
        {
            if (_suspendCalcTotalCount != 0)
                return;

            foreach (EstimateTemplateLineGroupEntity group in EstimateTemplateLineGroups)
            {
                group.Cost = EstimateTemplateLines.Where(e => e.EstimateTemplateLineGroupId == group.Id).Select(e => e.CostAmount).Sum();
                group.GrossProfit = EstimateTemplateLines.Where(e => e.EstimateTemplateLineGroupId == group.Id).Select(e => e.GrossProfit).Sum();
                group.Total = EstimateTemplateLines.Where(e => e.EstimateTemplateLineGroupId == group.Id).Select(e => e.Amount).Sum();
            }
        }

        /// <summary>
        /// If all of a BOM line's components fall into one bucket, the whole line Amount goes to
        /// that bucket. Otherwise each component adds its own Amount times the line Quantity to its
        /// bucket. Example: components A (Amount 20) and B (Amount 10) at different rates with
        /// Quantity 3 add 60 and 30. A BOM line with no components adds nothing.
        /// </summary>
        private void UpdateEstimateTemplateBOMLineTaxTotal(EstimateTemplateLineEntity estimateLine, List<EstimateTemplateTaxTotalEntity> taxTotals)
        {
            EstimateTemplateTaxTotalEntity estimateTaxTotal = null;
            var newEstimateTaxTotals = new List<EstimateTemplateTaxTotalEntity>();

            foreach (EstimateTemplateBOMLineEntity estimateBOMLine in estimateLine.EstimateTemplateBOMLines)
            {
                estimateTaxTotal = FindOrAddEstimateTaxTotal(taxTotals, estimateBOMLine.TaxRateDescription, estimateBOMLine.TaxRatePercentage);

                // Duplicates are skipped so that Count reflects the number of distinct buckets the
                // components touch.
                if (!newEstimateTaxTotals.Contains(estimateTaxTotal))
                    newEstimateTaxTotals.Add(estimateTaxTotal);
            }

            if (newEstimateTaxTotals.Count == 1)
            {
                newEstimateTaxTotals[0].Amount += estimateLine.Amount;
            }
            else
            {
                foreach (EstimateTemplateBOMLineEntity estimateBOMLine in estimateLine.EstimateTemplateBOMLines)
                {
                    decimal taxableAmount = estimateBOMLine.Amount * estimateLine.Quantity;
                    estimateTaxTotal = FindOrAddEstimateTaxTotal(taxTotals, estimateBOMLine.TaxRateDescription, estimateBOMLine.TaxRatePercentage);

                    estimateTaxTotal.Amount += taxableAmount;
                }
            }
        }

        /// <summary>
        /// Marks every line as no-tax while recalculation is suspended. The finally block restores
        /// the counter and recomputes once, even if a line throws.
        /// </summary>
        private void SetToNoTax()
        {
            SuspendCalcTotals();
            try
            {
                foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
                    estimateLine.SetToNoTax();
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        /// <summary>
        /// Same pattern as SetToNoTax, but resets every line to the default tax.
        /// </summary>
        private void SetToDefaultTax()
        {
            SuspendCalcTotals();
            try
            {
                foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
                    estimateLine.SetToDefaultTax();
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        /// <summary>
        /// The order of steps matters. Tax totals must be current before Tax sums them, and
        /// UpdateTotalItems must run last because it reads the header values set here. It does
        /// nothing while recalculation is suspended.
        /// </summary>
        public void CalcTotals()
        {
            if (_suspendCalcTotalCount != 0)
                return;

            CalcTaxTotals();
            CalcGroupTotals();

            Cost = EstimateTemplateLines.Select(et => et.CostAmount).Sum();
            Discount = EstimateTemplateLines.Sum(et => et.DiscountAmount);
            SubTotal = EstimateTemplateLines.Select(et => et.Amount).Sum();
            Tax = EstimateTemplateTaxTotals.Sum(ttt => ttt.Total);
            
            // With the tax-inclusive method, line amounts already contain tax. Example: SubTotal
            // 110 with Tax 10 gives Total 110 when inclusive; SubTotal 100 with Tax 10 gives Total
            // 110 otherwise.
            Total = (TaxCalculationMethodId == (int)TaxCalculationMethod.TaxIdInclusive) ? SubTotal : (SubTotal + Tax);

            // Gross profit is measured on the pre-tax amount. Inclusive: 110 - 10 = 100. Otherwise
            // SubTotal is already pre-tax, so a Cost of 60 gives a GrossProfit of 40 in both
            // examples.
            decimal aux = SubTotal;
            if (TaxCalculationMethodId == (int)TaxCalculationMethod.TaxIdInclusive)
                aux -= Tax;

            GrossProfit = aux - Cost;

            UpdateTotalItems();
        }

        /// <summary>
        /// Refreshes every line's unit price with recalculation suspended, then recomputes the
        /// totals once.
        /// </summary>
        public void RefreshPrices()
        {
            SuspendCalcTotals();
            try
            {
                foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
                    estimateLine.RefreshUnitPrice();
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        /// <summary>
        /// Same pattern as RefreshPrices, applied to unit costs.
        /// </summary>
        public void RefreshCosts()
        {
            SuspendCalcTotals();
            try
            {
                foreach (EstimateTemplateLineEntity estimateLine in EstimateTemplateLines)
                    estimateLine.RefreshUnitCost();
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        /// <summary>
        /// The preferred rate wins only when the method is not the no-tax method. Under the no-tax
        /// method it is ignored, and the system no-tax rate is returned. When preferred is null,
        /// the system default rate is used.
        /// </summary>
        public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
        {

            if (TaxCalculationMethodId != (int)TaxCalculationMethod.NoTaxIdNoTax)
            {
                return preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
            }
            else
            {
                return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            }
        }

        /// <summary>
        /// Calls nest, so two suspends need two resumes before recalculation runs again.
        /// </summary>
        public void SuspendCalcTotals()
        {
            _suspendCalcTotalCount = _suspendCalcTotalCount + 1;
        }

        /// <summary>
        /// Does not recompute by itself. Callers here follow it with CalcTotals.
        /// </summary>
        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount = _suspendCalcTotalCount - 1;
        }

        /// <summary>
        /// Builds the rows that should be displayed. Cost and gross profit appear only outside
        /// customer mode, and zero-rate tax totals are skipped. If the row count or any caption
        /// differs by position, the list is replaced and TotalItems is raised. Otherwise the
        /// existing items keep their identity and only their amounts change. Example: toggling
        /// customer mode changes the count by two, so the list is replaced.
        /// </summary>
        public void UpdateTotalItems()
        {
            if (_totalItems == null)
                _totalItems = new List<TotalItem>();

            List<TotalItem> newTotalItems = new List<TotalItem>();
            if (!AppContext.Current.UserSettings.IsCustomerMode)
            {
                newTotalItems.Add(new TotalItem(AppStrings.TotalCost, Cost));
                newTotalItems.Add(new TotalItem(AppStrings.TotalGrossProfit, GrossProfit));
            }
            newTotalItems.Add(new TotalItem(AppStrings.Discount, Discount));
            newTotalItems.Add(new TotalItem(AppStrings.Subtotal, SubTotal));
            foreach (EstimateTemplateTaxTotalEntity estimateTaxTotalEntity in this.EstimateTemplateTaxTotals)
            {
                if (!estimateTaxTotalEntity.IsZeroRate)
                {
                    newTotalItems.Add(new TotalItem(estimateTaxTotalEntity.TotalCaption, estimateTaxTotalEntity.Total));
                }
            }
            newTotalItems.Add(new TotalItem(AppStrings.Total, Total));

            bool changed = _totalItems.Count != newTotalItems.Count;

            if (!changed)
            {
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    if (_totalItems[i].Caption != newTotalItems[i].Caption)
                    {
                        changed = true;
                        break;
                    }
                }
            }

            if (changed)
            {
                _totalItems = newTotalItems;

                RaisePropertyChanged("TotalItems");
            }
            else
            {
                // Captions match by position, so each amount is copied onto the existing
                // TotalItem; no TotalItems notification is raised.
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    _totalItems[i].Amount = newTotalItems[i].Amount;
                }
            }
        }

        /// <summary>
        /// Rebuilds the method object from the loaded id. When the lookup returns a method, writing
        /// back its id equals the stored id, so the id setter's guard returns and no lines are
        /// re-taxed during load.
        /// </summary>
        protected override void OnLoaded(DomainContext context)
        {
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            RaisePropertyChanged("EstimateTemplateLines");
            RaisePropertyChanged("EstimateTemplateTaxTotals");
            RaisePropertyChanged("EstimateTemplateLineGroups");
        }

        private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
        {
            // Returns null when no known method has the given id.
            return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
        }

        public override object Key
        {
            get { return Id; }
        }

        [JsonProperty]
        [DataMember]
        public Guid DocumentFormatId
        {
            get { return _documentFormatId; }
            // Looks up the old and new parent formats before the field changes, so both can be
            // told that their EstimateTemplates collection changed. Changing events fire before
            // the assignment and Changed events after it. With no DomainContext, only this
            // entity's own events fire.
            set
            {
                if (_documentFormatId == value)
                    return;

                Entity oldDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), _documentFormatId);
                Entity newDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), value);

                RaisePropertyChanging("DocumentFormatId");
                RaisePropertyChanging("DocumentFormat");
                oldDocumentFormat?.RaisePropertyChanging("EstimateTemplates");
                newDocumentFormat?.RaisePropertyChanging("EstimateTemplates");

                _documentFormatId = value;

                RaisePropertyChanged("DocumentFormatId");
                RaisePropertyChanged("DocumentFormat");
                oldDocumentFormat?.RaisePropertyChanged("EstimateTemplates");
                newDocumentFormat?.RaisePropertyChanged("EstimateTemplates");
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid Id
        {
            get { return _id; }
            // The key cannot change once the entity is attached to a DomainContext, because child
            // collections find their rows by this key. Changing it then throws.
            set
            {
                if (_id == value)
                    return;

                if (DomainContext != null)
                    throw new Exception(Entity.KeyPropertyChangeError);

                RaisePropertyChanging("Id");
                _id = value;
                RaisePropertyChanged("Id");
            }
        }

        [JsonProperty]
        [DataMember]
        public string EstimateTemplateName
        {
            get { return _estimateTemplateName; }
            set
            {
                if (_estimateTemplateName == value)
                    return;

                RaisePropertyChanging("EstimateTemplateName");
                _estimateTemplateName = value;
                RaisePropertyChanged("EstimateTemplateName");
                // Keeps the TemplateName alias in step for listeners.
                OnEstimateTemplateNameChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value)
                    return;

                RaisePropertyChanging("Description");
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        [JsonProperty]
        [DataMember]
        public string FormattedDescription
        {
            get { return _formattedDescription; }
            set
            {
                if (_formattedDescription == value)
                    return;

                RaisePropertyChanging("FormattedDescription");
                _formattedDescription = value;
                RaisePropertyChanged("FormattedDescription");
                // Overwrites Description with a plain-text conversion, so a Description set
                // directly is replaced whenever FormattedDescription changes.
                OnFormattedDescriptionChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set
            {
                if (_createdOn == value)
                    return;

                RaisePropertyChanging("CreatedOn");
                _createdOn = value;
                RaisePropertyChanged("CreatedOn");
            }
        }

        [JsonProperty]
        [DataMember]
        public string CreatedBy
        {
            get { return _createdBy; }
            set
            {
                if (_createdBy == value)
                    return;

                RaisePropertyChanging("CreatedBy");
                _createdBy = value;
                RaisePropertyChanged("CreatedBy");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Cost
        {
            get { return _cost; }
            set
            {
                if (_cost == value)
                    return;

                RaisePropertyChanging("Cost");
                _cost = value;
                RaisePropertyChanged("Cost");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Discount
        {
            get { return _discount; }
            set
            {
                if (_discount == value)
                    return;

                RaisePropertyChanging("Discount");
                _discount = value;
                RaisePropertyChanged("Discount");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal SubTotal
        {
            get { return _subTotal; }
            set
            {
                if (_subTotal == value)
                    return;

                RaisePropertyChanging("SubTotal");
                _subTotal = value;
                RaisePropertyChanged("SubTotal");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get { return _tax; }
            set
            {
                if (_tax == value)
                    return;

                RaisePropertyChanging("Tax");
                _tax = value;
                RaisePropertyChanged("Tax");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal Total
        {
            get { return _total; }
            set
            {
                if (_total == value)
                    return;

                RaisePropertyChanging("Total");
                _total = value;
                RaisePropertyChanged("Total");
            }
        }

        [JsonProperty]
        [DataMember]
        public decimal GrossProfit
        {
            get { return _grossProfit; }
            set
            {
                if (_grossProfit == value)
                    return;

                RaisePropertyChanging("GrossProfit");
                _grossProfit = value;
                RaisePropertyChanged("GrossProfit");
            }
        }

        [JsonProperty]
        [DataMember]
        public bool IsTaxExempt
        {
            get { return _isTaxExempt; }
            set
            {
                if (_isTaxExempt == value)
                    return;

                RaisePropertyChanging("IsTaxExempt");
                _isTaxExempt = value;
                RaisePropertyChanged("IsTaxExempt");
            }
        }

        [JsonProperty]
        [DataMember]
        public int TaxCalculationMethodId
        {
            get { return _taxCalculationMethodId; }
            set
            {
                if (_taxCalculationMethodId == value)
                    return;

                RaisePropertyChanging("TaxCalculationMethodId");
                _taxCalculationMethodId = value;
                RaisePropertyChanged("TaxCalculationMethodId");
                // Re-taxes all lines and recomputes the totals; see
                // OnTaxCalculationMethodIdChanged.
                OnTaxCalculationMethodIdChanged();
            }
        }

        [JsonProperty]
        [DataMember]
        public Guid PriceGroupId
        {
            get { return _priceGroupId; }
            set
            {
                if (_priceGroupId == value)
                    return;

                // Same old/new parent notification scheme as DocumentFormatId, applied to price
                // groups.
                Entity oldPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), _priceGroupId);
                Entity newPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), value);

                RaisePropertyChanging("PriceGroupId");
                RaisePropertyChanging("PriceGroup");
                oldPriceGroup?.RaisePropertyChanging("EstimateTemplates");
                newPriceGroup?.RaisePropertyChanging("EstimateTemplates");

                _priceGroupId = value;

                RaisePropertyChanged("PriceGroupId");
                RaisePropertyChanged("PriceGroup");
                oldPriceGroup?.RaisePropertyChanged("EstimateTemplates");
                newPriceGroup?.RaisePropertyChanged("EstimateTemplates");
            }
        }

        public PriceGroupEntity PriceGroup
        {
            get
            {
                // An empty Guid means no price group. The entity is resolved through the context
                // on every read, not cached.
                if (DomainContext == null || PriceGroupId == default(Guid))
                    return null;

                return DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId));
            }
            set
            {
                if (PriceGroup == value)
                    return;

                if (value != null)
                {
                    // The assigned entity must belong to this entity's DomainContext; a detached
                    // entity or one from another context throws.
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    PriceGroupId = (Guid)value.Key;
                }
                else
                {
                    PriceGroupId = default(Guid);
                }

                // The PriceGroupId setter has already raised PriceGroup changing and changed; this
                // raises Changed once more.
                RaisePropertyChanged("PriceGroup");
            }
        }

        public DocumentFormatEntity DocumentFormat
        {
            get
            {
                if (DomainContext == null || DocumentFormatId == default(Guid))
                    return null;

                return DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DocumentFormatId));
            }
            // Same rules as the PriceGroup setter: the entity must share this DomainContext, and
            // null clears the id to an empty Guid.
            set
            {
                if (DocumentFormat == value)
                    return;

                if (value != null)
                {
                    if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                        throw new Exception(Entity.NavigationPropertyDomainContextError);

                    DocumentFormatId = (Guid)value.Key;
                }
                else
                {
                    DocumentFormatId = default(Guid);
                }

                RaisePropertyChanged("DocumentFormat");
            }
        }

        /// <summary>
        /// Each read scans the whole tax-total entity set and returns the matches ordered by
        /// Description. DomainContext is dereferenced directly, so reading this while detached
        /// throws NullReferenceException.
        /// </summary>
        public IEnumerable<EstimateTemplateTaxTotalEntity> EstimateTemplateTaxTotals
        {
            get
            {
                var taxTotals = new List<EstimateTemplateTaxTotalEntity>();
                foreach (EstimateTemplateTaxTotalEntity taxTotal in DomainContext.GetEntitySet<EstimateTemplateTaxTotalEntity>())
                {
                    // Key boxes Id, so this unboxes it for comparison.
                    if (taxTotal.EstimateTemplateId == (Guid)Key)
                        taxTotals.Add(taxTotal);
                }

                IEnumerable<EstimateTemplateTaxTotalEntity> sortedTaxTotals = taxTotals;
                OnSortEstimateTemplateTaxTotals(taxTotals, ref sortedTaxTotals);
                return sortedTaxTotals;
            }
        }

        /// <summary>
        /// Returns all BOM component rows of this template in entity-set order, without sorting.
        /// </summary>
        public IEnumerable<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines
        {
            get
            {
                var bomLines = new List<EstimateTemplateBOMLineEntity>();
                foreach (EstimateTemplateBOMLineEntity bomLine in DomainContext.GetEntitySet<EstimateTemplateBOMLineEntity>())
                {
                    if (bomLine.EstimateTemplateId == (Guid)Key)
                        bomLines.Add(bomLine);
                }

                return bomLines;
            }
        }

        /// <summary>
        /// Each read is a full scan, and CalcTotals and CalcGroupTotals call it many times per
        /// recompute. The result is ordered by SortOrder.
        /// </summary>
        public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLines
        {
            get
            {
                var lines = new List<EstimateTemplateLineEntity>();
                foreach (EstimateTemplateLineEntity line in DomainContext.GetEntitySet<EstimateTemplateLineEntity>())
                {
                    if (line.EstimateTemplateId == (Guid)Key)
                        lines.Add(line);
                }

                IEnumerable<EstimateTemplateLineEntity> sortedLines = lines;
                OnSortEstimateTemplateLines(lines, ref sortedLines);
                return sortedLines;
            }
        }

        /// <summary>
        /// Notes are returned in CreatedOn order.
        /// </summary>
        public IEnumerable<EstimateTemplateNoteEntity> EstimateTemplateNotes
        {
            get
            {
                var notes = new List<EstimateTemplateNoteEntity>();
                foreach (EstimateTemplateNoteEntity note in DomainContext.GetEntitySet<EstimateTemplateNoteEntity>())
                {
                    if (note.EstimateTemplateId == (Guid)Key)
                        notes.Add(note);
                }

                IEnumerable<EstimateTemplateNoteEntity> sortedNotes = notes;
                OnSortEstimateTemplateNotes(notes, ref sortedNotes);
                return sortedNotes;
            }
        }

        /// <summary>
        /// Attachments are returned in entity-set order, without sorting.
        /// </summary>
        public IEnumerable<EstimateTemplateNoteAttachmentEntity> EstimateTemplateNoteAttachments
        {
            get
            {
                var attachments = new List<EstimateTemplateNoteAttachmentEntity>();
                foreach (EstimateTemplateNoteAttachmentEntity attachment in DomainContext.GetEntitySet<EstimateTemplateNoteAttachmentEntity>())
                {
                    if (attachment.EstimateTemplateId == (Guid)Key)
                        attachments.Add(attachment);
                }

                return attachments;
            }
        }

        /// <summary>
        /// Groups are returned in SortOrder order.
        /// </summary>
        public IEnumerable<EstimateTemplateLineGroupEntity> EstimateTemplateLineGroups
        {
            get
            {
                var groups = new List<EstimateTemplateLineGroupEntity>();
                foreach (EstimateTemplateLineGroupEntity group in DomainContext.GetEntitySet<EstimateTemplateLineGroupEntity>())
                {
                    if (group.EstimateTemplateId == (Guid)Key)
                        groups.Add(group);
                }

                IEnumerable<EstimateTemplateLineGroupEntity> sortedGroups = groups;
                OnSortEstimateTemplateLineGroups(groups, ref sortedGroups);
                return sortedGroups;
            }
        }

        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Uses the backing ids directly, so each parent is notified for whatever the current
            // keys are.
            RaiseParentCollectionChanged(context, _documentFormatId, typeof(DocumentFormatEntity), "EstimateTemplates");
            RaiseParentCollectionChanged(context, _priceGroupId, typeof(PriceGroupEntity), "EstimateTemplates");
        }

        private void OnFormattedDescriptionChanged()
        {
            // The conversion runs on each FormattedDescription change, so Description always
            // follows it.
            Description = HtmlConverter.ConvertToPlainText(FormattedDescription);
        }

        private void OnTaxCalculationMethodIdChanged()
        {
            // Does nothing while detached or during a copy, so loading or copying never rewrites
            // line tax settings.
            if (DomainContext == null || InCopyOperation)
                return;

            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            // Every line is switched to no-tax or to the default tax, and totals are recomputed
            // once inside SetToNoTax/SetToDefaultTax.
            if (TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax)
                SetToNoTax();
            else
                SetToDefaultTax();

            RaisePropertyChanged("HasNoTax");
        }

        private void OnEstimateTemplateNameChanged()
        {
            RaisePropertyChanged("TemplateName");
        }

        private void OnSortEstimateTemplateTaxTotals(IEnumerable<EstimateTemplateTaxTotalEntity> estimateTemplateTaxTotals, ref IEnumerable<EstimateTemplateTaxTotalEntity> sortedEstimateTemplateTaxTotals)
        {
            // Each sort hook replaces the ref output with a deferred ordering over the list that
            // was just built.
            sortedEstimateTemplateTaxTotals = estimateTemplateTaxTotals.OrderBy(ttt => ttt.Description);
        }

        private void OnSortEstimateTemplateLines(IEnumerable<EstimateTemplateLineEntity> estimateTemplateLines, ref IEnumerable<EstimateTemplateLineEntity> sortedEstimateTemplateLines)
        {
            sortedEstimateTemplateLines = estimateTemplateLines.OrderBy(etl => etl.SortOrder);
        }

        private void OnSortEstimateTemplateNotes(IEnumerable<EstimateTemplateNoteEntity> estimateTemplateNotes, ref IEnumerable<EstimateTemplateNoteEntity> sortedEstimateTemplateNotes)
        {
            sortedEstimateTemplateNotes = estimateTemplateNotes.OrderBy(etn => etn.CreatedOn);
        }

        private void OnSortEstimateTemplateLineGroups(IEnumerable<EstimateTemplateLineGroupEntity> estimateTemplateLineGroups, ref IEnumerable<EstimateTemplateLineGroupEntity> sortedEstimateTemplateLineGroups)
        {
            sortedEstimateTemplateLineGroups = estimateTemplateLineGroups.OrderBy(etlg => etlg.SortOrder);
        }
    }
}
