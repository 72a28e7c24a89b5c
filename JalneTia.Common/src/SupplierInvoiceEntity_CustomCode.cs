/*
 * Adds the invoice's derived behaviour: display captions, edit permissions, syncing between the
 * tax calculation method object and its id, and recalculation of totals. Generated setters call
 * the On…Changed hooks here, and these raise change events for derived properties or recompute
 * values. CalcTotals runs in a fixed order: tax totals, subtotal, discount, tax, total, CIS
 * deduction, then the display rows in TotalItems. A suspend counter lets bulk line edits defer
 * that work until a single recalculation at the end. Due dates for new invoices come from the
 * supplier's schedule, and SetCopiedToCost summarises the lines' copied-to-cost flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JalneTia
{
    public partial class SupplierInvoiceEntity: IInvoice
    {
        /// <summary>
        /// Any nonzero value makes CalcTotals and CalcTaxTotals return at once. Every
        /// SuspendCalcTotals must be matched by ResumeCalcTotals; the callers here pair them in
        /// try/finally.
        /// </summary>
        private int _suspendCalcTotalCount;
        /// <summary>
        /// Object form of TaxCalculationMethodId. The setter and OnLoaded keep the two in step.
        /// </summary>
        private TaxCalculationMethod _taxCalculationMethod;
        /// <summary>
        /// Created on first read of StatusBadge and then reused.
        /// </summary>
        private SupplierInvoiceStatusToBadgePropertiesConverter _converter;
        /// <summary>
        /// Null until first needed. UpdateTotalItems either replaces this list or updates its
        /// amounts in place.
        /// </summary>
        private List<TotalItem> _totalItems;
        private TaxCalculationMethod _selectedTaxCalculationMethod;

        /// <summary>
        /// Raised with null EventArgs by OnSupplierChanged, and only when the new supplier resolves
        /// to an entity.
        /// </summary>
        public event EventHandler ContactChanged;

        public IContact Contact
        {
            get { return Supplier; }

            // The as cast turns any contact that is not a SupplierEntity into null, which clears
            // the supplier.
            set { Supplier = value as SupplierEntity; }
        }

        public IEnumerable<IInvoiceLineItem> LineItems
        {
            // Returns the lines already ordered by SortOrder.
            get { return SupplierInvoiceLines; }
        }

        public override bool CanUpdate
        {
            get
            {
                // Editing needs both Draft status and an invoice not yet sent. Notes stay editable
                // after approval until the invoice is sent.
                return Status == InvoiceStatus.Draft && IsSentToAccountingSoftware == false;
            }
        }

        public bool CanUpdateNotes => IsSentToAccountingSoftware == false;

        public bool HasNoTax
        {
            get
            {
                // True only for the no-tax method id.
                return TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax;
            }
        }

        public TaxCalculationMethod TaxCalculationMethod
        {
            get
            {
                return _taxCalculationMethod;
            }
            set
            {
                // Reference comparison: a different instance with the same Id still counts as a
                // change.
                if (object.ReferenceEquals(_taxCalculationMethod, value) == false)
                {
                    // The field is assigned before the id. When the id setter's hook looks up the
                    // method in TaxCalculationMethod.All and assigns it back, the same instance
                    // then stops at the check above.
                    _taxCalculationMethod = value;


                    // Null maps to id 0. This setter raises no PropertyChanging for itself.
                    TaxCalculationMethodId = value == null ? 0 : value.Id;
                    RaisePropertyChanged(nameof(TaxCalculationMethod));
                }
            }
        }

        public string StatusCaption
        {
            get
            {
                // Being sent to accounting software overrides the status. Statuses other than
                // Draft and Approved yield an empty caption.
                if (IsSentToAccountingSoftware)
                {
                    return String.Format(AppStrings.SentToAccountingSoftware, AccountingSoftwareManager.GetAccountingSoftwareName());
                }
                else if (Status == InvoiceStatus.Draft)
                {
                    return AppStrings.Draft;
                }
                else if (Status == InvoiceStatus.Approved)
                {
                    return AppStrings.Approved;
                }

                return string.Empty;
            }
        }

        public StatusBadgeProperties StatusBadge {
            get {
                if (_converter == null) {
                    // The converter gets a callback to this invoice rather than a copy of its
                    // values.
                    _converter = new SupplierInvoiceStatusToBadgePropertiesConverter(() => this);
                }

                return (StatusBadgeProperties)_converter.Convert(Status);
            }
        }

        public string InvoiceNumberFallbackCaption
        {
            get
            {
                // An invoice numbered INV-7 shows "INV-7". With no number and a supplier named
                // Acme it shows "for Acme", and with neither it shows an empty string.
                if (string.IsNullOrEmpty(InvoiceNumber) == false)
                {
                    return InvoiceNumber;
                }
                else if (Supplier != null)
                {
                    return "for " + Supplier.SupplierName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string FullInvoiceNumberFallbackCaption
        {
            get
            {
                if (string.IsNullOrEmpty(InvoiceNumber) == false)
                {
                    return InvoiceNumber;
                }
                else if (Supplier != null)
                {
                    // Same fallback order as above, but the supplier text comes from a localized
                    // format string instead of the literal "for " prefix.
                    return string.Format(AppStrings.SupplierInvoiceForSupplier, Supplier.SupplierName);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string FullInvoiceNumberFallbackAndStatusCaption
        {
            get
            {
                // The separating space is always added, so an empty StatusCaption leaves a
                // trailing space.
                return FullInvoiceNumberFallbackCaption + " " + StatusCaption;
            }
        }

        public IEnumerable<TotalItem> TotalItems
        {
            get
            {
                if (_totalItems == null)
                {
                    // The list is built on first read, so reading this property needs an attached
                    // entity for the tax-total query.
                    UpdateTotalItems();
                }

                return _totalItems;
            }
        }

        public TaxCalculationMethod SelectedTaxCalculationMethod
        {
            get { return _selectedTaxCalculationMethod; }
            set
            {
                if (object.ReferenceEquals(_selectedTaxCalculationMethod, value) == false)
                {
                    RaisePropertyChanging(nameof(SelectedTaxCalculationMethod));
                    _selectedTaxCalculationMethod = value;
                    // The helper runs between the Changing and Changed events and receives the
                    // invoice with the new selection already stored.
                    TaxCalculationMethodHelper.OnSelectedTaxCalculationIdChanged(this);
                    RaisePropertyChanged(nameof(SelectedTaxCalculationMethod));
                }
            }
        }

        public bool IsInvoiceDRCEnabled
        {
            get {
                // Reverse charge applies when either the supplier or this invoice enables it, and
                // only if the accounting software supports it.
                return (Supplier?.DRCEnabled == true || DRCEnabled) && AccountingSoftwareManager.SupportDomesticReverseCharge();
            }
        }

        public bool ShowScannedFromDocumentWarning {
            get {
                return Status == InvoiceStatus.Draft && HasOriginalDocument == true;
            }
        }

        private void OnInvoiceNumberChanged()
        {
            RaisePropertyChanged(nameof(InvoiceNumberFallbackCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackAndStatusCaption));
        }

        private void OnInvoiceDateChanged()
        {
            // Only invoices that are still Added get a recomputed due date. Saved invoices keep
            // theirs when the date is edited.
            if (this.EntityState == EntityState.Added)
            {
                SetDueDateForNewSupplierInvoice();
            }
        }

        private void OnTaxCalculationMethodIdChanged()
        {
            // Skipped while detached, since re-taxing reads lines from the context, and during
            // copy operations.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // Refreshes the object form first, so line re-taxing and the helper below see the new
            // method.
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            // All lines switch to no tax or back to default tax. Both paths end with one
            // CalcTotals.
            if (TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            {
                SetToNoTax();
            }
            else
            {
                SetToDefaultTax();
            }

            // The selection is recomputed after the lines and totals reflect the new method.
            SelectedTaxCalculationMethod = TaxCalculationMethodHelper.GetSelectedTaxCalculation(this);
            RaisePropertyChanged(nameof(HasNoTax));
        }

        private void OnIsSentToAccountingSoftwareChanged()
        {
            RaisePropertyChanged(nameof(StatusCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackAndStatusCaption));
            RaisePropertyChanged(nameof(CanUpdate));
            RaisePropertyChanged(nameof(CanUpdateNotes));
        }

        private void OnStatusChanged()
        {
            RaisePropertyChanged(nameof(StatusCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackAndStatusCaption));
            RaisePropertyChanged(nameof(CanUpdate));
            RaisePropertyChanged(nameof(CanUpdateNotes));
            RaisePropertyChanged(nameof(StatusBadge));
            RaisePropertyChanged(nameof(ShowScannedFromDocumentWarning));

            // UpdateTotalItems reads SupplierInvoiceTaxTotals, which needs a context.
            if (this.DomainContext != null)
            {
                UpdateTotalItems();
            }
        }

        private void OnSupplierChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The supplier-derived captions are refreshed even when the supplier was cleared, so
            // the UI shows the empty values.
            RaisePropertyChanged(nameof(InvoiceNumberFallbackCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackCaption));
            RaisePropertyChanged(nameof(FullInvoiceNumberFallbackAndStatusCaption));
            RaisePropertyChanged(nameof(SupplierAddress));
            RaisePropertyChanged(nameof(SupplierContact));
            RaisePropertyChanged(nameof(SupplierCallingPhoneNumber));
            RaisePropertyChanged(nameof(SupplierMobileNumber));
            RaisePropertyChanged(nameof(SupplierEmail));
            RaisePropertyChanged(nameof(SupplierName));

            // With no supplier to read, the due date and ContactChanged are skipped.
            if (Supplier == null)
            {
                return;
            }

            // A new invoice takes its due date from the newly chosen supplier's schedule.
            if (this.EntityState == EntityState.Added)
            {
                SetDueDateForNewSupplierInvoice();
            }

            ContactChanged?.Invoke(this, null);
        }

        private void OnDRCEnabledChanged()
        {
            // Enabling or disabling reverse charge changes which tax calculation is selected.
            RaisePropertyChanged(nameof(SelectedTaxCalculationMethod));
        }

        private void OnHasOriginalDocumentChanged()
        {
            RaisePropertyChanged(nameof(ShowScannedFromDocumentWarning));
        }

        private void OnSortSupplierInvoiceLines(IEnumerable<SupplierInvoiceLineEntity> supplierInvoiceLines, ref IEnumerable<SupplierInvoiceLineEntity> sortedSupplierInvoiceLines)
        {
            // OrderBy is lazy and stable: lines with equal SortOrder keep their entity-set order.
            sortedSupplierInvoiceLines = supplierInvoiceLines.OrderBy(sil => sil.SortOrder);
        }

        private void OnSortSupplierInvoiceNotes(IEnumerable<SupplierInvoiceNoteEntity> supplierInvoiceNotes, ref IEnumerable<SupplierInvoiceNoteEntity> sortedSupplierInvoiceNotes)
        {
            sortedSupplierInvoiceNotes = supplierInvoiceNotes.OrderBy(sin => sin.CreatedOn);
        }

        private void OnSortSupplierInvoiceTaxTotals(IEnumerable<SupplierInvoiceTaxTotalEntity> supplierInvoiceTaxTotals, ref IEnumerable<SupplierInvoiceTaxTotalEntity> sortedSupplierInvoiceTaxTotals)
        {
            sortedSupplierInvoiceTaxTotals = supplierInvoiceTaxTotals.OrderBy(tt => tt.Description);
        }

        /// <summary>
        /// Rebuilds the tax buckets in memory, then merges them into the invoice's persisted
        /// tax-total entities.
        /// </summary>
        public void CalcTaxTotals()
        {
            // While suspended nothing happens. The caller's CalcTotals after ResumeCalcTotals
            // performs the work.
            if (_suspendCalcTotalCount != 0)
            {
                return;
            }

            var newTaxTotals = new List<SupplierInvoiceTaxTotalEntity>();

            // With no preferred rate this is the no-tax default for no-tax invoices, or the system
            // default rate otherwise.
            var defaultTaxRate = GetDefaultTaxRate(null);
            var defaultTaxTotal = CreateTaxTotal(defaultTaxRate.Description, defaultTaxRate.Rate);

            // The default bucket is always present, even when no line uses it and its amount stays
            // 0.
            newTaxTotals.Add(defaultTaxTotal);

            foreach (var sil in this.SupplierInvoiceLines)
            {
                // Lines with no tax description contribute to no bucket.
                if (string.IsNullOrEmpty(sil.TaxRateDescription) == false)
                {
                    // Lines are grouped by description and rate together. Two "Standard" 20 lines
                    // for 100 and 50 give one bucket with Amount 150.
                    SupplierInvoiceTaxTotalEntity taxTotal = FindOrAddSupplierInvoiceTaxTotal(newTaxTotals, sil.TaxRateDescription, sil.TaxRatePercentage);
                    taxTotal.Amount += sil.Amount;
                }
            }

            foreach(var tt in newTaxTotals)
            {
                // Each bucket's Total is its tax amount, worked out from its lines or from its
                // Amount by CalcTotalForTaxTotal.
                tt.Total = CalcTotalForTaxTotal(tt);
            }


            // The reverse-charge bucket is added after the other totals are set, so it is not
            // taxed itself.
            if (DRCEnabled)
            {
                string taxDescription = AppStrings.DomesticReverseChargeTaxRateDescription;
                // Rate -1 is the bucket key for reverse charge.
                var taxTotal = FindOrAddSupplierInvoiceTaxTotal(newTaxTotals, taxDescription, -1);

                // With buckets carrying tax of 30 and 5, the reverse-charge bucket gets Amount 35
                // and Total -35, so the tax totals sum to 0.
                var taxTotalSum = newTaxTotals.Where(tt => tt.IsDomesticReverseChargeTaxTotal == false).Sum(tt => tt.Total);
                taxTotal.IsDomesticReverseChargeTaxTotal = true;
                taxTotal.Amount = taxTotalSum;
                taxTotal.Total = -taxTotalSum;
            }




            //remove old
            var oldTaxTotals = this.SupplierInvoiceTaxTotals.Where(tt => FindSupplierInvoiceTaxTotal(newTaxTotals, tt.Description, tt.Rate) == null).ToList();
            // Stored totals whose description and rate appear in no new bucket are removed. ToList
            // copies the matches first, so removal does not disturb the query.
            foreach (var tt in oldTaxTotals)
            {
                if (object.ReferenceEquals(tt, defaultTaxTotal)) continue;
                // Removal goes through MellatraDomainContext.Default rather than
                // this.DomainContext.
                MellatraDomainContext.Default.SupplierInvoiceTaxTotals.Remove(tt);
            }


            //add new
            foreach (var tt in newTaxTotals)
            {
                // Overload resolution picks the IEnumerable version here, which creates missing
                // totals in the context and links them to this invoice. Existing entities are
                // updated in place and keep their Ids.
                var currentTaxTotal = FindOrAddSupplierInvoiceTaxTotal(this.SupplierInvoiceTaxTotals, tt.Description, tt.Rate);
                currentTaxTotal.Amount = tt.Amount;
                currentTaxTotal.Total = tt.Total;
                // The caption is refreshed after Amount and Total are set, since TotalItems shows
                // it.
                currentTaxTotal.UpdateTotalCaption();
            }

            this.RaisePropertyChanged(nameof(SupplierInvoiceTaxTotals));
        }

        private decimal CalcTotalForTaxTotal(SupplierInvoiceTaxTotalEntity taxTotal)
        {
            decimal sum = 0;

            // There are two modes. Summing the Tax of lines whose description and rate match the
            // bucket exactly, or applying the rate to the bucket's Amount through TaxHelper with
            // the current method id.
            if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems)
            {
                foreach (var iil in this.SupplierInvoiceLines)
                {
                    if (iil.TaxRateDescription == taxTotal.Description && iil.TaxRatePercentage == taxTotal.Rate)
                    {
                        sum += iil.Tax;
                    }
                }
            }
            else
            {
                sum = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, this.TaxCalculationMethodId);
            }

            return sum;
        }

        /// <summary>
        /// List overload: new buckets stay in memory only and are not added to any context.
        /// </summary>
        private SupplierInvoiceTaxTotalEntity FindOrAddSupplierInvoiceTaxTotal(List<SupplierInvoiceTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            SupplierInvoiceTaxTotalEntity taxTotal = FindSupplierInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);

            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
                taxTotals.Add(taxTotal);
            }

            return taxTotal;
        }

        /// <summary>
        /// Enumerable overload: a missing total is added to the default context and then linked to
        /// this invoice.
        /// </summary>
        private SupplierInvoiceTaxTotalEntity FindOrAddSupplierInvoiceTaxTotal(IEnumerable<SupplierInvoiceTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            SupplierInvoiceTaxTotalEntity taxTotal = FindSupplierInvoiceTaxTotal(taxTotals, taxDescription, taxRatePercentage);

            if (taxTotal == null)
            {
                taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);

                MellatraDomainContext.Default.SupplierInvoiceTaxTotals.Add(taxTotal);

                taxTotal.SupplierInvoice = this;
            }

            return taxTotal;
        }

        private SupplierInvoiceTaxTotalEntity CreateTaxTotal(string taxDescription, decimal taxRatePercentage)
        {
            // Each call creates an entity with a fresh Id, so matching by description and rate is
            // what ties new buckets to stored ones.
            return new SupplierInvoiceTaxTotalEntity
            {
                Id = Guid.NewGuid(),
                Description = taxDescription,
                Rate = taxRatePercentage
            };
        }

        private SupplierInvoiceTaxTotalEntity FindSupplierInvoiceTaxTotal(IEnumerable<SupplierInvoiceTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage)
        {
            // Needs an exact match on both description and rate. The first match wins if there are
            // duplicates.
            return taxTotals.Where(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage).FirstOrDefault();
        }

        private void SetToNoTax()
        {
            // Counting up suspends recalculation, so any CalcTotals triggered while each line
            // changes returns early.
            SuspendCalcTotals();

            try
            {
                foreach (SupplierInvoiceLineEntity item in this.SupplierInvoiceLines)
                {
                    item.SetToNoTax();
                }
            }
            finally
            {
                // Resume and recalculation run even if a line throws, so the counter is restored
                // and the totals are rebuilt once.
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        private void SetToDefaultTax()
        {
            SuspendCalcTotals();

            try
            {
                foreach (SupplierInvoiceLineEntity item in this.SupplierInvoiceLines)
                {
                    item.SetToDefaultTax();
                }
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        public void CalcTotals()
        {
            if (_suspendCalcTotalCount != 0)
            {
                return;
            }


            // Tax totals come first because CalcSubtotal and Tax below read them.
            CalcTaxTotals();
            SubTotal = CalcSubtotal();
            // Discount is the sum of the lines' discount amounts.
            Discount = this.SupplierInvoiceLines.Select(sil => sil.DiscountAmount).Sum();
            Tax = this.SupplierInvoiceTaxTotals.Select(tt => tt.Total).Sum();

            // For tax-inclusive invoices the line amounts already contain tax. Subtotal 120 with
            // tax 20 gives a total of 120 when inclusive, and 140 otherwise.
            Total = TaxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive ? 
            SubTotal : 
            SubTotal + Tax;


            // Computed after Total and the other amounts are set, since the helper receives the
            // whole invoice.
            CISTotalDeductionAmount = CISHelper.CalculateCISTotalDeduction(this);


            // Display rows are rebuilt last, from the final amounts.
            UpdateTotalItems();
        }

        private decimal CalcSubtotal()
        {
            var subtotal = this.SupplierInvoiceLines.Select(sil => sil.Amount).Sum();


            // For reverse-charge inclusive, the negative reverse-charge total is added. Lines
            // totalling 1000 with a reverse-charge total of -200 give a subtotal of 800.
            if (SelectedTaxCalculationMethod?.Id == TaxCalculationMethod.DomesticReverseChargeIdInclusive)
            {
                subtotal += SupplierInvoiceTaxTotals.Where(tt => tt.IsDomesticReverseChargeTaxTotal).Select(tt => tt.Total).Sum();
            }

            return subtotal;
        }

        /// <summary>
        /// Every line re-reads its unit price under one suspension, then totals are recalculated
        /// once.
        /// </summary>
        public void RefreshPrices()
        {
            SuspendCalcTotals();

            try
            {
                foreach (var ii in this.SupplierInvoiceLines)
                {
                    ii.RefreshUnitPrice();
                }
            }
            finally
            {
                ResumeCalcTotals();
                CalcTotals();
            }
        }

        public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
        {
            // A no-tax invoice always uses the no-tax rate and ignores the preferred one.
            if (TaxCalculationMethodId == TaxCalculationMethod.NoTaxIdNoTax)
            {
                return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            }

            return preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
        }

        public void SuspendCalcTotals()
        {
            // Nestable: totals recalculate only after every suspend has been resumed.
            _suspendCalcTotalCount++;
        }

        public void ResumeCalcTotals()
        {
            _suspendCalcTotalCount--;
        }

        public void UpdateTotalItems()
        {
            // Converts the stored rate fraction to a percentage for the caption. A rate of 0.2
            // formats with "0.##" as "20%", and 0.125 as "12.5%".
            int percentage = 100;

            if (_totalItems == null)
            {
                _totalItems = new List<TotalItem>();
            }

            var newTotalItems = new List<TotalItem>();

            // Rows follow a fixed order: discount, subtotal, non-zero-rate tax totals, total, then
            // the CIS deduction when present.
            newTotalItems.Add(new TotalItem(AppStrings.Discount, this.Discount));
            newTotalItems.Add(new TotalItem(AppStrings.Subtotal, this.SubTotal));

            foreach (var tt in this.SupplierInvoiceTaxTotals)
            {
                if (tt.IsZeroRate == false)
                {
                    newTotalItems.Add(new TotalItem(tt.TotalCaption, tt.Total));
                }

            }

            newTotalItems.Add(new TotalItem(AppStrings.Total, Total));

            // The CIS row appears only when a deduction amount exists; the rate is added to its
            // caption only when known.
            if (CISTotalDeductionAmount != null)
            {
                string caption = AppStrings.WithholdCISDeduction;
                if (CISDeductionRate != null)
                {
                    var deductionPercentage = String.Format("{0:0.##}", CISDeductionRate * percentage);
                    caption += " " + deductionPercentage + "%";
                }

                newTotalItems.Add(new TotalItem(caption, CISTotalDeductionAmount.Value));
            }

            // Only the count and captions are compared, not the amounts.
            bool areSame = _totalItems.Count == newTotalItems.Count;

            if (areSame)
            {
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    if (_totalItems[i].Caption != newTotalItems[i].Caption)
                    {
                        areSame = false;
                        break;
                    }
                }
            }

            // A different row set replaces the list and announces TotalItems. Otherwise the
            // existing TotalItem objects keep their identity and only their Amount is overwritten.
            if (areSame == false)
            {
                _totalItems = newTotalItems;
                RaisePropertyChanged(nameof(TotalItems));
            }
            else
            {
                for (int i = 0; i < _totalItems.Count; i++)
                {
                    _totalItems[i].Amount = newTotalItems[i].Amount;
                }
            }
        }

        private void SetDueDateForNewSupplierInvoice()
        {
            var supplier = this.Supplier;

            // The supplier's schedule type and ordinal must both be set. Otherwise the due date
            // falls back to the invoice date.
            if (supplier != null && 
                supplier.DueDateScheduleTypeId != null && 
                supplier.DueDateOrdinal != null)
            {
                DueDate = DueDateHelper.CalculateDueDate(
                    supplier.DueDateScheduleTypeId.Value,
                    supplier.DueDateOrdinal.Value,
                    this.InvoiceDate
                );

                return;
            }

            DueDate = InvoiceDate;
        }

        protected override void OnLoaded(DomainContext context)
        {
            // Rebuilds the object form from the loaded id. Its setter writes back the same id, so
            // the id hook does not fire.
            TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

            RaisePropertyChanged(nameof(SupplierInvoiceLines));
            RaisePropertyChanged(nameof(SupplierInvoiceTaxTotals));
        }

        protected override void OnReverted(DomainContext context)
        {
            // Added entities are skipped here.
            if (this.EntityState != EntityState.Added)
            {
                UpdateTotalItems();
            }
        }

        private TaxCalculationMethod CreateTaxCalculationMethod( int taxCalculationMethodId)
        {
            // Returns null when no method in TaxCalculationMethod.All has the id.
            return TaxCalculationMethod.All.Where(tcm => tcm.Id == taxCalculationMethodId).FirstOrDefault();
        }

        public string SupplierAddress {
            get {
                return this.Supplier?.FormattedPhysicalAddress;
            }
        }

        public string SupplierContact {
            get {
                return this.Supplier?.Contact;
            }
        }

        public string SupplierCallingPhoneNumber {
        get {
                // The mobile number is preferred; the landline is used only when the mobile is
                // null.
                return this.Supplier?.MobileNumber ?? this.Supplier?.PhoneNumber;
            }
        }

        public string SupplierMobileNumber {
            get {
                return this.Supplier?.MobileNumber;
            }
        }

        public string SupplierEmail {
            get {
                return this.Supplier?.Email;
            }
        }

        public string SupplierName {
            get { return this.Supplier?.SupplierName; }
        }

        public void SetCopiedToCost()
        {
            // Takes one snapshot so both checks below see the same lines.
            SupplierInvoiceLineEntity[] lines = this.SupplierInvoiceLines.ToArray();
        
            // An invoice with no lines falls through to NotCopied, because Any on an empty array
            // is false.
            if (lines.Any())
            {
                if (lines.All(l => l.CopiedToCost))
                {
                    CopiedToCost = SupplierInvoiceCopiedToCostsState.FullyCopied;
                    return;
                }
            }

            // Some lines copied gives PartiallyCopied, and none copied gives NotCopied.
            CopiedToCost = lines.Any(l => l.CopiedToCost) ? SupplierInvoiceCopiedToCostsState.PartiallyCopied : SupplierInvoiceCopiedToCostsState.NotCopied;
        }
    }
}
