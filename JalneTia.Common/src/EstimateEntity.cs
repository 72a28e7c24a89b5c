/*
 * Models a sales estimate. It holds persisted header fields that raise change notifications, and
 * parent entities that are resolved from foreign-key ids through the owning DomainContext. Child
 * collections are rebuilt on every read by scanning the context's entity sets for rows whose
 * EstimateId matches this Key. Totals flow from CalcTotals into CalcTaxTotals and CalcGroupTotals,
 * then into the header amounts, and finally into the TotalItems list. The shared
 * _suspendCalcTotalCount counter lets bulk line updates skip recalculation: callers pair
 * SuspendCalcTotals with ResumeCalcTotals in a finally block and then call CalcTotals once.
 * Setting the customer, price group, document format or tax method id triggers handlers that
 * cascade defaults and recalculate.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using Mellatra.Core.Application.FeatureAccess.Interfaces;

namespace JalneTia {
  [Metadata(typeof(EstimateEntity.EstimateEntityMetadata))]
  [CustomValidator(typeof(EstimateEntityValidator), "Validate")]
  public partial class EstimateEntity : Entity {
    #region Metadata

    /// <summary>
    /// Carries the validation and caption attributes for the entity's properties. The Metadata
    /// attribute on the class points to this type, and its properties mirror the entity's
    /// properties of the same name.
    /// </summary>
    public class EstimateEntityMetadata {
      [Description(typeof(AppStrings), "Customer")]
      public CustomerEntity Customer { get; set; }

      /// <summary>
      /// Limits the customer reference to 100 characters during validation.
      /// </summary>
      [Length(100)]
      [Description(typeof(AppStrings), "CustomerReference")]
      public string CustomerRef { get; set; }

      [ValueRequired]
      [Description(typeof(AppStrings), "EstimateDate")]
      public DateTime EstimateDate { get; set; }

      [ValueRequired]
      [Description(typeof(AppStrings), "ExpiryDate")]
      public DateTime ExpiryDate { get; set; }

      [ValueRequired]
      [Description(typeof(AppStrings), "PriceGroup")]
      public PriceGroupEntity PriceGroup { get; set; }

      [ValueRequired]
      [Description(typeof(AppStrings), "DocumentFormat")]
      public DocumentFormatEntity DocumentFormat { get; set; }

      [ValueRequired]
      [Description(typeof(AppStrings), "TaxCalculationMethodId")]
      public TaxCalculationMethod TaxCalculationMethod { get; set; }
    }

    #endregion

    #region Notifications

    /// <summary>
    /// Raised by RefreshPrices after every line's unit price has been refreshed. Totals are still
    /// suspended at that point, so handlers run before the single CalcTotals that follows.
    /// </summary>
    public event System.Action PricesUpdated;

    #endregion    

    #region Shortcuts

    /// <summary>
    /// These shortcuts read through Customer and yield null when no customer is set or the estimate
    /// is detached.
    /// </summary>
    public string CustomerContact {
      get { return Customer?.Contact; }
    }

    public string CustomerEmail {
      get { return Customer?.Email; }
    }

    public string CustomerCallingPhoneNumber {
      get { return Customer?.CallingPhoneNumber; }
    }

    public string CustomerMobileNumber {
      get { return Customer?.MobileNumber; }
    }

    /// <summary>
    /// The site address comes from the selected CustomerLocation rather than the customer record.
    /// </summary>
    public string CustomerSiteAddress {
      get { return CustomerLocation?.FormattedAddress; }
    }

    /// <summary>
    /// True only while the entity is in the Added state, that is, before it has been committed.
    /// </summary>
    public bool IsNewEstimate {
      get { return EntityState == EntityState.Added; }
    }

    public bool HasCustomer {
      get { return Customer is not null; }
    }

    #endregion

    /// <summary>
    /// These values are compared against TaxCalculationMethodId in HasNoTax, GetDefaultTaxRate,
    /// CalcTotals and UpdateTotalItems, and they select the tax behaviour and the total captions.
    /// </summary>
    private const int TaxExclusiveCalculationMethodId = 1;
    private const int TaxInclusiveCalculationMethodId = 2;
    private const int NoTaxCalculationMethodId = 3;

    /// <summary>
    /// Nesting depth of SuspendCalcTotals calls. CalcTotals, CalcTaxTotals and CalcGroupTotals
    /// return immediately while it is nonzero. Any nonzero value blocks them, negative ones
    /// included, so every Suspend must be matched by exactly one Resume.
    /// </summary>
    private int _suspendCalcTotalCount = 0;

    /// <summary>
    /// Plain field with no change notification and no serialization attributes.
    /// </summary>
    private InvoiceType? _invoiceTypeId;
    public InvoiceType? InvoiceTypeId {
      get { return _invoiceTypeId; }
      set { _invoiceTypeId = value; }
    }

    #region Composite Properties

    /// <summary>
    /// True when any line group is optional. A single optional group blocks every edit permission
    /// below.
    /// </summary>
    public bool HasOptionalSections {
      get { return EstimateLineGroups.Any(e => e.IsOptional); }
    }

    /// <summary>
    /// Editing is allowed only for a Draft estimate with no optional sections. For example, an
    /// Approved estimate or a Draft with one optional group returns false.
    /// </summary>
    public override bool CanUpdate {
      get { return Status == (int)EstimateStatus.Draft && !HasOptionalSections; }
    }

    /// <summary>
    /// Notes stay editable in every status except Cancelled, still subject to the optional-sections
    /// rule.
    /// </summary>
    public bool CanUpdateNotes {
      get { return Status != (int)EstimateStatus.Cancelled && !HasOptionalSections; }
    }

    /// <summary>
    /// Reminders can be changed in Draft or Approved status only.
    /// </summary>
    public bool CanUpdateReminder {
      get { return (Status == (int)EstimateStatus.Draft || Status == (int)EstimateStatus.Approved) && !HasOptionalSections; }
    }

    /// <summary>
    /// Reads the stored id rather than the TaxCalculationMethod object, so it is correct even
    /// before OnLoaded rebuilds that object.
    /// </summary>
    public bool HasNoTax {
      get { return TaxCalculationMethodId == NoTaxCalculationMethodId; }
    }

    private TaxCalculationMethod _taxCalculationMethod;
    /// <summary>
    /// Keeps the method object and its id in step; assigning null stores id 0. Setting the id runs
    /// OnTaxCalculationMethodIdChanged, which assigns a looked-up method back to this property.
    /// That round trip stops at the equality check here or at the id setter's own check, because
    /// the id does not change again.
    /// </summary>
    public TaxCalculationMethod TaxCalculationMethod {
      get { return _taxCalculationMethod; }
      set {
        if (_taxCalculationMethod == value) return;
        _taxCalculationMethod = value;
        TaxCalculationMethodId = value?.Id ?? 0;
        RaisePropertyChanged("TaxCalculationMethod");
      }
    }


    public bool IsAccepted {
      get { return Status == (int)EstimateStatus.Accepted; }
    }

    /// <summary>
    /// Distinguishes a cancelled estimate that had been accepted, using AcceptedOn having a value,
    /// from one that was never accepted.
    /// </summary>
    public bool IsCancelledButWasAcceptedPreviously {
      get { return (Status == (int)EstimateStatus.Cancelled) ? AcceptedOn.HasValue : false; }
    }

    public bool IsAcceptedOrCancelledButWasAcceptedPreviously {
      get { return IsAccepted || IsCancelledButWasAcceptedPreviously; }
    }

    #region StatusCaption
    /// <summary>
    /// Any status outside the five listed values yields an empty caption.
    /// </summary>
    public string StatusCaption {
      get {
        switch (Status) {
          case (int)EstimateStatus.Draft: return AppStrings.Draft;
          case (int)EstimateStatus.Approved: return AppStrings.Approved;
          case (int)EstimateStatus.Accepted: return AppStrings.Accepted;
          case (int)EstimateStatus.Cancelled: return AppStrings.Cancelled;
          case (int)EstimateStatus.Declined: return AppStrings.Declined;
        }
        return string.Empty;
      }
    }
    #endregion

    /// <summary>
    /// OnStatusChanged and SetEstimateNumber raise change notifications for this composite caption
    /// because neither underlying setter does.
    /// </summary>
    public string EstimateNumberAndStatusCaption {
      get { return EstimateNumber + " " + StatusCaption; }
    }

    /// <summary>
    /// Returns the ungrouped lines ordered by SortOrder. Where and OrderBy are deferred, so this
    /// handler catches only exceptions raised while building the query, such as from the
    /// EstimateLines getter scanning DomainContext. It attaches context diagnostics to the
    /// exception's Data and rethrows with the original stack.
    /// </summary>
    public IEnumerable<EstimateLineEntity> EstimateLinesWithNoGroup {
      get {
        try {
          return EstimateLines.Where(el => el.EstimateLineGroup == null).OrderBy(el => el.SortOrder);
        } catch (Exception ex) {
          ex.Data.Add("MellatraDomainContext.HasEntities", $"{MellatraDomainContext.Default.HasEntities}");
          ex.Data.Add("MellatraDomainContext.HasNullEntities", $"{MellatraDomainContext.Default.HasNullEntities}");
          ex.Data.Add("MellatraDomainContext.Contains(estimate)", $"{MellatraDomainContext.Default.Estimates.ContainsEntityWithEntityKey(EntityKey)}");
          ex.Data.Add("EstimateEntity.EntityState", $"{EntityState}");
          ex.Data.Add("EstimateEntity.DomainContext", $"{((DomainContext == null) ? "null" : "not null")}");
          ex.Data.Add("EstimateEntity.PropertyChanged", $"{(HasPossibleBindings ? "bound" : "not bound")}");

          throw;
        }
      }
    }

    /// <summary>
    /// Built lazily on first read; CalcTotals keeps it current afterwards through UpdateTotalItems.
    /// </summary>
    public IEnumerable<TotalItem> TotalItems {
      get {
        if (_totalItems == null) {
          UpdateTotalItems();
        }
        return _totalItems;
      }
    }

    /// <summary>
    /// Null until first built. UpdateTotalItems either replaces this list or updates its amounts in
    /// place.
    /// </summary>
    private List<TotalItem> _totalItems;

    /// <summary>
    /// Setting the signature also keeps a Base64 copy in the serialized property, and null clears
    /// both.
    /// </summary>
    private byte[] _customerSignature;
    public byte[] CustomerSignature {
      get { return _customerSignature; }
      set {
        _customerSignature = value;
        CustomerSignatureBase64String = value is null ? null : Convert.ToBase64String(value);
        RaisePropertyChanged("CustomerSignature");
      }
    }

    /// <summary>
    /// The serialized form of the signature. OnCommitted clears it after a commit, while the byte
    /// array is left as it is.
    /// </summary>
    [JsonProperty]
    [DataMember]
    public string CustomerSignatureBase64String { get; set; }

    #region CustomerAndCustomerLocationCaption

    /// <summary>
    /// Yields the customer name alone when there is no location, otherwise the two joined with a
    /// dash. For example, customer "CustomerA" with location "Site1" gives "CustomerA - Site1".
    /// </summary>
    public string CustomerAndCustomerLocationCaption {
      get {
        if (Customer == null) return null;
        if (CustomerLocation == null) return Customer.CustomerName;
        return Customer.CustomerName + " - " + CustomerLocation.LocationName;
      }
    }

    #endregion

    #region InvoicesCount
    /// <summary>
    /// Counts the Invoices sequence, so each read rescans the invoice set.
    /// </summary>
    public string InvoicesCount {
      get { return Invoices.Count().ToString(); }
    }
    #endregion

    private decimal? _toBeInvoiced;

    /// <summary>
    /// Remaining amount to invoice, clamped at zero. Total 1000 with 400 invoiced gives 600; Total
    /// 1000 with 1200 invoiced gives 0. The field only caches the last unclamped result.
    /// </summary>
    public decimal? ToBeInvoiced {
      get {
        _toBeInvoiced = Total - Invoiced;
        return _toBeInvoiced < 0m ? 0m : _toBeInvoiced;
      }
    }

    /// <summary>
    /// The Guid Id doubles as the entity key; the collection getters cast Key back to Guid when
    /// matching child rows.
    /// </summary>
    public override object Key { get { return Id; } }

    /// <summary>
    /// Sums AmountCopiedFromEstimate across invoices, and invoices with no copied amount add
    /// nothing. For example, invoices of 300, null and 200 give 500.
    /// </summary>
    public decimal Invoiced {
      get {
        decimal invoiced = 0m;

        foreach(var invoice in Invoices) {
          // BUG#3013 - amount from cancelled invoices should not count to the amount invoiced 
          if (invoice.Status != (int)InvoiceStatus.Cancelled) {
            if(invoice.AmountCopiedFromEstimate.HasValue) {
              invoiced += invoice.AmountCopiedFromEstimate.GetValueOrDefault();
            }
          }
        }
        return invoiced; 
      }
    }

    /// <summary>
    /// Scans every InvoiceEntity in the context for this estimate's id and excludes cancelled ones,
    /// then orders them by InvoiceDate through OnInvoicesChanged. Requires a DomainContext.
    /// </summary>
    public IEnumerable<InvoiceEntity> Invoices {
      get {
        List<InvoiceEntity> invoices = new List<InvoiceEntity>();

        IEnumerable<InvoiceEntity> sortedInvoices = invoices;
        foreach (var invoice in DomainContext.GetEntitySet<InvoiceEntity>()) {
          if (invoice.EstimateId == (Guid)Key && invoice.Status != (int)InvoiceStatus.Cancelled) {
            invoices.Add(invoice);
          }
        }
        OnInvoicesChanged(invoices, ref sortedInvoices);
        return sortedInvoices;
      }
    }

    /// <summary>
    /// Collects invoice lines whose EstimateLineId matches the key of any line of this estimate.
    /// The result is empty when the estimate has no lines. Each Any call reads EstimateLines again,
    /// which rescans the estimate line set.
    /// </summary>
    public IEnumerable<InvoiceLineEntity> InvoiceLines {
      get {
        List<InvoiceLineEntity> invoiceLines = new List<InvoiceLineEntity>();
        if (EstimateLines != null && EstimateLines.Any()) {
          foreach (var entity in DomainContext.GetEntitySet<InvoiceLineEntity>()) {
            if (EstimateLines.Any(e => (Guid)e.Key == entity.EstimateLineId)) {
              invoiceLines.Add(entity);
            }
          }
        }
        return invoiceLines;
      }
    }
    #endregion

    /// <summary>
    /// Drops the Base64 signature copy once the changes have been committed.
    /// </summary>
    protected override void OnCommitted(DomainContext context) {
      CustomerSignatureBase64String = null;
    }

    /// <summary>
    /// Rebuilds tax totals in two stages. It first accumulates line amounts into unattached scratch
    /// totals keyed by description and rate, always seeded with the default rate, and computes each
    /// scratch Total. It then removes stored totals that no longer have a scratch match and copies
    /// amounts into stored totals, creating missing ones in the context.
    /// </summary>
    public void CalcTaxTotals() {
      if (_suspendCalcTotalCount != 0) return;
      List<EstimateTaxTotalEntity> newTaxTotals = new List<EstimateTaxTotalEntity>();

      // Passing null means the system default rate is used, or the no-tax default when the tax
      // method is no-tax.
      TaxRateEntity taxRate = GetDefaultTaxRate(preferredTaxRate: null);

      // The default-rate entry is always in the scratch list, so a stored default tax total exists
      // after every run even when its amount is zero.
      EstimateTaxTotalEntity defaultTaxTotal = CreateTaxTotal(taxRate.Description, taxRate.Rate);

      newTaxTotals.Add(defaultTaxTotal);

      foreach (EstimateLineEntity estimateLine in EstimateLines) {
        if (estimateLine.CostType != EstimateLineCostType.BOM) {
          // Non-BOM lines with no tax description contribute to no tax total.
          if (String.IsNullOrEmpty(estimateLine.TaxRateDescription)) {
            continue;
          }
          // Because newTaxTotals is a List, the List overload is chosen, which adds only to the
          // scratch list.
          EstimateTaxTotalEntity taxTotal = FindOrAddEstimateTaxTotal(newTaxTotals, estimateLine.TaxRateDescription, estimateLine.TaxRatePercentage);
          taxTotal.Amount += estimateLine.Amount;
        } else { // BOM line treat as separate line items
          // BOM lines can span several tax rates, so they are split per BOM component rather than
          // added whole.
          UpdateEstimateBOMLineTaxTotal(estimateLine, newTaxTotals);
        }
      }

      //for bug#658 - to calculate taxes, based off amount inclusive of tax, not on post-tax value
      foreach (var taxTotal in newTaxTotals) {
        // Totals are computed only after every amount has been summed, because
        // CalcTotalForTaxTotal can compute tax from the accumulated Amount.
        taxTotal.Total = CalcTotalForTaxTotal(taxTotal);
      }

      // to remove redundant tax totals for deleted lines
      List<EstimateTaxTotalEntity> deleteTaxTotals = EstimateTaxTotals.Where(tt => FindEstimateTaxTotal(newTaxTotals, tt.Description, tt.Rate) == null).ToList();
      foreach (EstimateTaxTotalEntity deleteTaxTotal in deleteTaxTotals) {
        if (deleteTaxTotal != defaultTaxTotal) {
          MellatraDomainContext.Default.EstimateTaxTotals.Remove(deleteTaxTotal);
        }
      }

      foreach (EstimateTaxTotalEntity taxTotal in newTaxTotals) {
        // EstimateTaxTotals is typed IEnumerable, so this call resolves to the overload that adds
        // missing totals to the context and links them to this estimate.
        EstimateTaxTotalEntity estimateTaxTotal = FindOrAddEstimateTaxTotal(EstimateTaxTotals, taxTotal.Description, taxTotal.Rate);
        estimateTaxTotal.Amount = taxTotal.Amount;
        estimateTaxTotal.Total = taxTotal.Total;  // Total is based of Amount 
        // UpdateTotalItems reads TotalCaption, so the caption is refreshed after Total changes.
        estimateTaxTotal.UpdateTotalCaption();
      }
      RaisePropertyChanged("EstimateTaxTotals");
    }

    /// <summary>
    /// Scratch-list variant: new totals go only into the given list and are never attached to a
    /// context or estimate.
    /// </summary>
    private EstimateTaxTotalEntity FindOrAddEstimateTaxTotal(List<EstimateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage) {

      EstimateTaxTotalEntity taxTotal = FindEstimateTaxTotal(taxTotals, taxDescription, taxRatePercentage);
      if (taxTotal == null) {
        taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
        taxTotals.Add(taxTotal);
      }
      return taxTotal;
    }

    /// <summary>
    /// Two modes apply. With tax calculated on line items, it sums each matching line's own Tax;
    /// for BOM lines it sums each matching component's Tax times the parent quantity, rounded per
    /// component before adding. Otherwise it applies TaxHelper to the accumulated Amount at the
    /// total's rate, using the estimate's tax method.
    /// </summary>
    private decimal CalcTotalForTaxTotal(EstimateTaxTotalEntity taxTotal) {

      decimal totalTaxAmount = 0;

      // for the with line items, the calculation wants to always calculate total 
      // for each of the lines with this tax description/rate 
      // rather than summing the lines first, then calculating the cumulative tax
      if (AppContext.Current.SystemOptions.CalcaulteTaxOnLineItems) {

        foreach (EstimateLineEntity estimateLine in EstimateLines) {
          if (estimateLine.CostType != EstimateLineCostType.BOM) {
            if (estimateLine.TaxRateDescription != taxTotal.Description)
              continue;
            if (estimateLine.TaxRatePercentage != taxTotal.Rate)
              continue;

            totalTaxAmount += estimateLine.Tax;

          } else { // BOM line treat as separate line items
            foreach (EstimateBOMLineEntity estimateBOMLine in estimateLine.EstimateBOMLines) {
              if (estimateBOMLine.TaxRateDescription != taxTotal.Description)
                continue;
              if (estimateBOMLine.TaxRatePercentage != taxTotal.Rate)
                continue;

              // For example, a parent quantity of 3 and component tax of 0.335 gives 1.005 before
              // CurrencyHelper rounding.
              decimal fullAmount = CurrencyHelper.Round(estimateLine.Quantity * estimateBOMLine.Tax);
              totalTaxAmount += fullAmount;
            }
          }
        }
      } else {
        totalTaxAmount = TaxHelper.CalculateTax(taxTotal.Amount, taxTotal.Rate, TaxCalculationMethodId);
      }

      return totalTaxAmount;
    }

    /// <summary>
    /// Context variant: a missing total is created, added to the default context's
    /// EstimateTaxTotals and linked to this estimate.
    /// </summary>
    private EstimateTaxTotalEntity FindOrAddEstimateTaxTotal(IEnumerable<EstimateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage) {
      EstimateTaxTotalEntity taxTotal = FindEstimateTaxTotal(taxTotals, taxDescription, taxRatePercentage);
      if (taxTotal == null) {
        taxTotal = CreateTaxTotal(taxDescription, taxRatePercentage);
        MellatraDomainContext.Default.EstimateTaxTotals.Add(taxTotal);
        taxTotal.Estimate = this;
      }
      return taxTotal;
    }

    /// <summary>
    /// Creates a detached total with a fresh Id; the caller decides whether it is attached.
    /// </summary>
    private EstimateTaxTotalEntity CreateTaxTotal(string taxDescription, decimal taxRatePercentage) {
      return new EstimateTaxTotalEntity {
        Id = Guid.NewGuid(),
        Description = taxDescription,
        Rate = taxRatePercentage
      };
    }

    /// <summary>
    /// A match needs both the same description and the exact same rate, so "Standard" at 10 and
    /// "Standard" at 15 remain two separate totals.
    /// </summary>
    private EstimateTaxTotalEntity FindEstimateTaxTotal(IEnumerable<EstimateTaxTotalEntity> taxTotals, string taxDescription, decimal taxRatePercentage) {
      return taxTotals.FirstOrDefault(tt => tt.Description == taxDescription && tt.Rate == taxRatePercentage);
    }

    /// <summary>
    /// Each group's cost, gross profit and total are the sums over the lines with that group id.
    /// Groups with no lines get 0, and ungrouped lines are ignored.
    /// </summary>
    public void CalcGroupTotals() {
      if (_suspendCalcTotalCount != 0) return;

      foreach (var group in EstimateLineGroups) {
        group.Cost = EstimateLines.Where(e => e.EstimateLineGroupId == group.Id).Select(e => e.CostAmount).Sum();
        group.GrossProfit = EstimateLines.Where(e => e.EstimateLineGroupId == group.Id).Select(e => e.GrossProfit).Sum();
        group.Total = EstimateLines.Where(e => e.EstimateLineGroupId == group.Id).Select(e => e.Amount).Sum();
      }
    }

    /// <summary>
    /// Finds the distinct scratch totals touched by the BOM components. A single rate receives the
    /// parent line's whole Amount; otherwise each component's Amount times the parent quantity goes
    /// to its own total. For example, with quantity 2 and components of 50 at rate A and 30 at rate
    /// B, A gets 100 and B gets 60. A BOM line with no components adds nothing.
    /// </summary>
    private void UpdateEstimateBOMLineTaxTotal(EstimateLineEntity estimateLine, List<EstimateTaxTotalEntity> taxTotals) {
      EstimateTaxTotalEntity taxTotal;

      List<EstimateTaxTotalEntity> bomTaxTotals = new List<EstimateTaxTotalEntity>();
      foreach (EstimateBOMLineEntity estimateBOMLine in estimateLine.EstimateBOMLines) {
        taxTotal = FindOrAddEstimateTaxTotal(taxTotals, estimateBOMLine.TaxRateDescription, estimateBOMLine.TaxRatePercentage);
        // Reference comparison works as a distinct check because FindOrAdd returns the same
        // scratch instance for the same description and rate.
        if (!bomTaxTotals.Contains(taxTotal)) { // new tax rate for this bom
          bomTaxTotals.Add(taxTotal);
        }
      }

      if (bomTaxTotals.Count == 1) {  // just one tax rate for the whole BOM line 
        bomTaxTotals[0].Amount += estimateLine.Amount;
      } else {
        foreach (EstimateBOMLineEntity estimateBOMLine in estimateLine.EstimateBOMLines) {
          decimal bomAmount = estimateBOMLine.Amount * estimateLine.Quantity;

          taxTotal = FindOrAddEstimateTaxTotal(taxTotals, estimateBOMLine.TaxRateDescription, estimateBOMLine.TaxRatePercentage);
          taxTotal.Amount += bomAmount;
        }
      }
    }

    /// <summary>
    /// Suspends totals so that any CalcTotals reached while lines change returns early. The finally
    /// block resumes and recalculates once, even if a line throws.
    /// </summary>
    private void SetToNoTax() {
      SuspendCalcTotals();
      try {
        foreach (var estimateLine in EstimateLines) {
          estimateLine.SetToNoTax();
        }
      } finally {
        ResumeCalcTotals();
        CalcTotals();
      }
    }

    private void SetToDefaultTax() {
      SuspendCalcTotals();
      try {
        foreach (var estimateLine in EstimateLines) {
          estimateLine.SetToDefaultTax();
        }
      } finally {
        ResumeCalcTotals();
        CalcTotals();
      }
    }

    /// <summary>
    /// Tax totals must be computed first, because Tax sums their Totals. For tax-inclusive
    /// estimates Total equals SubTotal and gross profit subtracts the embedded tax. For example, an
    /// inclusive estimate with subtotal 110, tax 10 and cost 60 gives total 110 and profit 40. An
    /// exclusive estimate with subtotal 100 and tax 10 gives total 110 and profit 40.
    /// </summary>
    public void CalcTotals() {
      if (_suspendCalcTotalCount != 0) return;

      CalcTaxTotals();
      CalcGroupTotals();

      Cost = EstimateLines.Select(e => e.CostAmount).Sum();
      Discount = EstimateLines.Sum(e => e.DiscountAmount);
      SubTotal = EstimateLines.Select(e => e.Amount).Sum();
      Tax = EstimateTaxTotals.Sum(tt => tt.Total);
      Total = TaxCalculationMethodId == TaxInclusiveCalculationMethodId ? SubTotal : SubTotal + Tax;

      decimal subTotal = SubTotal;
      if (TaxCalculationMethodId == TaxInclusiveCalculationMethodId) { subTotal -= Tax; }

      GrossProfit = subTotal - Cost;
      UpdateTotalItems();
      // ToBeInvoiced is computed on read and has no setter, so bindings are told explicitly after
      // Total may have changed.
      RaisePropertyChanged("ToBeInvoiced");
    }

    /// <summary>
    /// Refreshes every line's unit price under one suspension and raises PricesUpdated. A single
    /// recalculation then runs in the finally block.
    /// </summary>
    public void RefreshPrices() {
      SuspendCalcTotals();
      try {
        foreach (var estimateLine in EstimateLines) {
          estimateLine.RefreshUnitPrice();
        }
        PricesUpdated?.Invoke();
      } finally {
        ResumeCalcTotals();
        CalcTotals();
      }
    }

    /// <summary>
    /// Same pattern as RefreshPrices, for unit costs, without raising an event.
    /// </summary>
    public void RefreshCosts() {
      SuspendCalcTotals();
      try {
        foreach (var estimateLine in EstimateLines) {
          estimateLine.RefreshUnitCost();
        }
      } finally {
        ResumeCalcTotals();
        CalcTotals();
      }
    }

    /// <summary>
    /// For no-tax estimates the preferred rate is ignored. Otherwise the preferred rate wins when
    /// given, else the system default rate applies.
    /// </summary>
    public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferredTaxRate) {
      if (TaxCalculationMethodId == NoTaxCalculationMethodId) {
        return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
      }
      return preferredTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
    }

    /// <summary>
    /// Must be called in pairs, normally with Resume in a finally block followed by CalcTotals,
    /// because Resume alone does not recalculate.
    /// </summary>
    public void SuspendCalcTotals() { _suspendCalcTotalCount++; }
    public void ResumeCalcTotals() { _suspendCalcTotalCount--; }

    /// <summary>
    /// Copies sequence, version and formatted number from the allocated value.
    /// </summary>
    public void SetEstimateNumber(VersionedSequencedNumber versionedSequencedNumber) {
      EstimateSequence = versionedSequencedNumber.Sequence;
      EstimateVersion = versionedSequencedNumber.Version;
      EstimateNumber = versionedSequencedNumber.Number;
      RaisePropertyChanged("EstimateNumberAndStatusCaption");
    }

    /// <summary>
    /// Builds the display rows in order: cost and gross profit (omitted in customer mode),
    /// discount, subtotal, one row per non-zero-rate tax total, then total. If the row count or any
    /// caption differs, the list is replaced and TotalItems is raised. Otherwise the existing
    /// TotalItem instances only get new amounts, and no list change is raised.
    /// </summary>
    public void UpdateTotalItems() {
      // Ensures a list exists so the count comparison below works on the first call.
      if (_totalItems == null) {
        _totalItems = new List<TotalItem>();
      }
      List<TotalItem> newTotalItems = new List<TotalItem>();

      if (!AppContext.Current.UserSettings.IsCustomerMode) {
        newTotalItems.Add(new TotalItem(AppStrings.TotalCost, Cost));
        newTotalItems.Add(new TotalItem(AppStrings.TotalGrossProfit, GrossProfit));
      }
      newTotalItems.Add(new TotalItem(AppStrings.Discount, Discount));
      string subtotalCaption = AppStrings.Subtotal;
      string totalCaption = AppStrings.Total;
      // Captions depend on the tax method. An unrecognised id, such as 0, keeps the plain Subtotal
      // and Total captions.
      switch (_taxCalculationMethodId) {
        case NoTaxCalculationMethodId:
          subtotalCaption = AppStrings.SubtotalNoTax;
          totalCaption = AppStrings.TotalNoTax;
          break;
        case TaxExclusiveCalculationMethodId:
          subtotalCaption = AppStrings.SubtotalTaxExclusive;
          totalCaption = AppStrings.TotalTaxExclusive;
          break;
        case TaxInclusiveCalculationMethodId:
          subtotalCaption = AppStrings.SubtotalTaxInclusive;
          totalCaption = AppStrings.TotalTaxInclusive;
          break;
      }
      newTotalItems.Add(new TotalItem(subtotalCaption, SubTotal));

      foreach (var taxTotal in EstimateTaxTotals) {
        if (!taxTotal.IsZeroRate) {
          newTotalItems.Add(new TotalItem(taxTotal.TotalCaption, taxTotal.Total));
        }
      }

      newTotalItems.Add(new TotalItem(totalCaption, Total));

      // For example, leaving customer mode adds the cost and profit rows, so the counts differ and
      // the list is replaced.
      bool isTotalItemsDirty = _totalItems.Count != newTotalItems.Count;
      if (!isTotalItemsDirty) {
        for (int i = 0; i < _totalItems.Count; i++) {
          if (_totalItems[i].Caption != newTotalItems[i].Caption) {
            isTotalItemsDirty = true;
            break;
          }
        }
      }
      if (isTotalItemsDirty) {
        _totalItems = newTotalItems;
        RaisePropertyChanged("TotalItems");
      } else {
        for (int i = 0; i < _totalItems.Count; i++) {
          _totalItems[i].Amount = newTotalItems[i].Amount;
        }
      }
    }

    /// <summary>
    /// Only the id is serialized, so the method object is rebuilt after load. If no method matches,
    /// the lookup returns null, which equals the unset field, so the setter returns early and the
    /// stored id is kept. Raising the collection notifications makes bindings re-read the child
    /// sets.
    /// </summary>
    protected override void OnLoaded(DomainContext context) {
      TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);
      RaisePropertyChanged("EstimateLines");
      RaisePropertyChanged("EstimateTaxTotals");
      RaisePropertyChanged("EstimateLineGroups");
    }

    /// <summary>
    /// Returns null when no entry in TaxCalculationMethod.All has the given id.
    /// </summary>
    private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId) {
      return TaxCalculationMethod.All.FirstOrDefault((tcm) => tcm.Id == taxCalculationMethodId);
    }
  }

  public partial class EstimateEntity {
    #region Properties

    /// <summary>
    /// Foreign-key setters follow this pattern: look up the old and new parent entities before the
    /// change, raise Changing on the id, the navigation property and both parents' Estimates, then
    /// store the value. After that the matching Changed notifications are raised and the change
    /// handler runs.
    /// </summary>
    private Guid _documentFormatId;
    [JsonProperty]
    [DataMember]
    public Guid DocumentFormatId {
      get { return _documentFormatId; }
      set {
        if (_documentFormatId == value) return;
        Entity oldDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), _documentFormatId);
        Entity newDocumentFormat = DomainContext?.FindEntityByKey(typeof(DocumentFormatEntity), value);
        RaisePropertyChanging("DocumentFormatId");
        RaisePropertyChanging("DocumentFormat");
        oldDocumentFormat?.RaisePropertyChanging("Estimates");
        newDocumentFormat?.RaisePropertyChanging("Estimates");
        _documentFormatId = value;
        RaisePropertyChanged("DocumentFormatId");
        RaisePropertyChanged("DocumentFormat");
        oldDocumentFormat?.RaisePropertyChanged("Estimates");
        newDocumentFormat?.RaisePropertyChanged("Estimates");
        OnDocumentFormatChanged();
      }
    }

    /// <summary>
    /// The key can change only while the entity is detached; once a DomainContext owns it, any
    /// change throws.
    /// </summary>
    private Guid _id;
    [JsonProperty]
    [DataMember]
    public Guid Id {
      get { return _id; }
      set {
        if (_id == value) return;
        if (DomainContext != null) {
          throw new Exception(Entity.KeyPropertyChangeError);
        }
        RaisePropertyChanging("Id");
        _id = value;
        RaisePropertyChanged("Id");
      }
    }

    private string _estimateNumber;
    [JsonProperty]
    [DataMember]
    public string EstimateNumber {
      get { return _estimateNumber; }
      set {
        if (_estimateNumber == value) return;
        RaisePropertyChanging("EstimateNumber");
        _estimateNumber = value;
        RaisePropertyChanged("EstimateNumber");
      }
    }

    private int _estimateSequence;
    [JsonProperty]
    [DataMember]
    public int EstimateSequence {
      get { return _estimateSequence; }
      set {
        if (_estimateSequence == value) return;
        RaisePropertyChanging("EstimateSequence");
        _estimateSequence = value;
        RaisePropertyChanged("EstimateSequence");
      }
    }

    private int _estimateVersion;
    [JsonProperty]
    [DataMember]
    public int EstimateVersion {
      get { return _estimateVersion; }
      set {
        if (_estimateVersion == value) return;
        RaisePropertyChanging("EstimateVersion");
        _estimateVersion = value;
        RaisePropertyChanged("EstimateVersion");
      }
    }

    private string _customerRef;
    [JsonProperty]
    [DataMember]
    public string CustomerRef {
      get { return _customerRef; }
      set {
        if (_customerRef == value) return;
        RaisePropertyChanging("CustomerRef");
        _customerRef = value;
        RaisePropertyChanged("CustomerRef");
      }
    }

    private string _description;
    [JsonProperty]
    [DataMember]
    public string Description {
      get { return _description; }
      set {
        if (_description == value) return;
        RaisePropertyChanging("Description");
        _description = value;
        RaisePropertyChanged("Description");
      }
    }

    private string _formattedDescription;
    [JsonProperty]
    [DataMember]
    public string FormattedDescription {
      get { return _formattedDescription; }
      set {
        if (_formattedDescription == value) return;
        RaisePropertyChanging("FormattedDescription");
        _formattedDescription = value;
        RaisePropertyChanged("FormattedDescription");
        // Description is regenerated as plain text from the formatted text, so a direct
        // Description assignment is overwritten by the next formatted change.
        OnFormattedDescriptionChanged();
      }
    }

    /// <summary>
    /// Unlike the other setters, this one has no equality check, so it raises both notifications on
    /// every assignment.
    /// </summary>
    private bool _hasOptions;
    [JsonProperty]
    [DataMember]
    public bool HasOptions {
      get { return _hasOptions; }
      set {
        RaisePropertyChanging("HasOptions");
        _hasOptions = value;
        RaisePropertyChanged("HasOptions");
      }
    }

    private DateTime _createdOn;
    [JsonProperty]
    [DataMember]
    public DateTime CreatedOn {
      get { return _createdOn; }
      set {
        if (_createdOn == value) return;
        RaisePropertyChanging("CreatedOn");
        _createdOn = value;
        RaisePropertyChanged("CreatedOn");
      }
    }

    private string _createdBy;
    [JsonProperty]
    [DataMember]
    public string CreatedBy {
      get { return _createdBy; }
      set {
        if (_createdBy == value) return;
        RaisePropertyChanging("CreatedBy");
        _createdBy = value;
        RaisePropertyChanged("CreatedBy");
      }
    }

    /// <summary>
    /// Cost, Discount, SubTotal, Tax, Total and GrossProfit are written by CalcTotals from the
    /// lines and tax totals, and any direct value is overwritten on the next recalculation.
    /// </summary>
    private decimal _cost;
    [JsonProperty]
    [DataMember]
    public decimal Cost {
      get { return _cost; }
      set {
        if (_cost == value) return;
        RaisePropertyChanging("Cost");
        _cost = value;
        RaisePropertyChanged("Cost");
      }
    }

    private decimal _discount;
    [JsonProperty]
    [DataMember]
    public decimal Discount {
      get { return _discount; }
      set {
        if (_discount == value) return;
        RaisePropertyChanging("Discount");
        _discount = value;
        RaisePropertyChanged("Discount");
      }
    }

    private decimal _subTotal;
    [JsonProperty]
    [DataMember]
    public decimal SubTotal {
      get { return _subTotal; }
      set {
        if (_subTotal == value) return;
        RaisePropertyChanging("SubTotal");
        _subTotal = value;
        RaisePropertyChanged("SubTotal");
      }
    }

    private decimal _tax;
    [JsonProperty]
    [DataMember]
    public decimal Tax {
      get { return _tax; }
      set {
        if (_tax == value) return;
        RaisePropertyChanging("Tax");
        _tax = value;
        RaisePropertyChanged("Tax");
      }
    }

    private decimal _total;
    [JsonProperty]
    [DataMember]
    public decimal Total {
      get { return _total; }
      set {
        if (_total == value) return;
        RaisePropertyChanging("Total");
        _total = value;
        RaisePropertyChanged("Total");
      }
    }

    private decimal _grossProfit;
    [JsonProperty]
    [DataMember]
    public decimal GrossProfit {
      get { return _grossProfit; }
      set {
        if (_grossProfit == value) return;
        RaisePropertyChanging("GrossProfit");
        _grossProfit = value;
        RaisePropertyChanged("GrossProfit");
      }
    }

    private DateTime _estimateDate;
    [JsonProperty]
    [DataMember]
    public DateTime EstimateDate {
      get { return _estimateDate; }
      set {
        if (_estimateDate == value) return;
        RaisePropertyChanging("EstimateDate");
        _estimateDate = value;
        RaisePropertyChanged("EstimateDate");
      }
    }

    private DateTime _expiryDate;
    [JsonProperty]
    [DataMember]
    public DateTime ExpiryDate {
      get { return _expiryDate; }
      set {
        if (_expiryDate == value) return;
        RaisePropertyChanging("ExpiryDate");
        _expiryDate = value;
        RaisePropertyChanged("ExpiryDate");
      }
    }

    private bool _isTaxExempt;
    [JsonProperty]
    [DataMember]
    public bool IsTaxExempt {
      get { return _isTaxExempt; }
      set {
        if (_isTaxExempt == value) return;
        RaisePropertyChanging("IsTaxExempt");
        _isTaxExempt = value;
        RaisePropertyChanged("IsTaxExempt");
      }
    }

    /// <summary>
    /// The handler runs only after the Changed notification, and it resets line taxes and
    /// recalculates totals.
    /// </summary>
    private int _taxCalculationMethodId;
    [JsonProperty]
    [DataMember]
    public int TaxCalculationMethodId {
      get { return _taxCalculationMethodId; }
      set {
        if (_taxCalculationMethodId == value) return;
        RaisePropertyChanging("TaxCalculationMethodId");
        _taxCalculationMethodId = value;
        RaisePropertyChanged("TaxCalculationMethodId");
        OnTaxCalculationMethodIdChanged();
      }
    }

    private bool _isSentToCustomer;
    [JsonProperty]
    [DataMember]
    [Obsolete]
    public bool IsSentToCustomer {
      get { return _isSentToCustomer; }
      set {
        if (_isSentToCustomer == value) return;
        RaisePropertyChanging("IsSentToCustomer");
        _isSentToCustomer = value;
        RaisePropertyChanged("IsSentToCustomer");
      }
    }

    private string _acceptedBy;
    [JsonProperty]
    [DataMember]
    public string AcceptedBy {
      get { return _acceptedBy; }
      set {
        if (_acceptedBy == value) return;
        RaisePropertyChanging("AcceptedBy");
        _acceptedBy = value;
        RaisePropertyChanged("AcceptedBy");
      }
    }

    /// <summary>
    /// Read by IsCancelledButWasAcceptedPreviously to tell whether a cancelled estimate had been
    /// accepted.
    /// </summary>
    private DateTime? _acceptedOn;
    [JsonProperty]
    [DataMember]
    public DateTime? AcceptedOn {
      get { return _acceptedOn; }
      set {
        if (_acceptedOn == value) return;
        RaisePropertyChanging("AcceptedOn");
        _acceptedOn = value;
        RaisePropertyChanged("AcceptedOn");
      }
    }

    /// <summary>
    /// Holds an EstimateStatus value as an int. OnStatusChanged then refreshes the captions and
    /// permissions that depend on it.
    /// </summary>
    private int _status;
    [JsonProperty]
    [DataMember]
    public int Status {
      get { return _status; }
      set {
        if (_status == value) return;
        RaisePropertyChanging("Status");
        _status = value;
        RaisePropertyChanged("Status");
        OnStatusChanged();
      }
    }

    /// <summary>
    /// A change can refresh every line's price through OnPriceGroupChanged.
    /// </summary>
    private Guid _priceGroupId;
    [JsonProperty]
    [DataMember]
    public Guid PriceGroupId {
      get { return _priceGroupId; }
      set {
        if (_priceGroupId == value) return;
        Entity oldPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), _priceGroupId);
        Entity newPriceGroup = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), value);
        RaisePropertyChanging("PriceGroupId");
        RaisePropertyChanging("PriceGroup");
        oldPriceGroup?.RaisePropertyChanging("Estimates");
        newPriceGroup?.RaisePropertyChanging("Estimates");
        _priceGroupId = value;
        RaisePropertyChanged("PriceGroupId");
        RaisePropertyChanged("PriceGroup");
        oldPriceGroup?.RaisePropertyChanged("Estimates");
        newPriceGroup?.RaisePropertyChanged("Estimates");
        OnPriceGroupChanged();
      }
    }

    /// <summary>
    /// The job link has no change handler, so it triggers no recalculation or defaults.
    /// </summary>
    private Guid? _jobId;
    [JsonProperty]
    [DataMember]
    public Guid? JobId {
      get { return _jobId; }
      set {
        if (_jobId == value) return;
        Entity oldJob = DomainContext?.FindEntityByKey(typeof(JobEntity), _jobId);
        Entity newJob = DomainContext?.FindEntityByKey(typeof(JobEntity), value);
        RaisePropertyChanging("JobId");
        RaisePropertyChanging("Job");
        oldJob?.RaisePropertyChanging("Estimates");
        newJob?.RaisePropertyChanging("Estimates");
        _jobId = value;
        RaisePropertyChanged("JobId");
        RaisePropertyChanged("Job");
        oldJob?.RaisePropertyChanged("Estimates");
        newJob?.RaisePropertyChanged("Estimates");
      }
    }

    /// <summary>
    /// The Customer getter treats both null and Guid.Empty as no customer, and clearing through the
    /// Customer setter writes Guid.Empty.
    /// </summary>
    private Guid? _customerId;
    [JsonProperty]
    [DataMember]
    public Guid? CustomerId {
      get { return _customerId; }
      set {
        if (_customerId == value) return;
        Entity oldCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), _customerId);
        Entity newCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), value);
        RaisePropertyChanging("CustomerId");
        RaisePropertyChanging("Customer");
        oldCustomer?.RaisePropertyChanging("Estimates");
        newCustomer?.RaisePropertyChanging("Estimates");
        _customerId = value;
        RaisePropertyChanged("CustomerId");
        RaisePropertyChanged("Customer");
        oldCustomer?.RaisePropertyChanged("Estimates");
        newCustomer?.RaisePropertyChanged("Estimates");
        OnCustomerChanged();
      }
    }

    private Guid? _customerLocationId;
    [JsonProperty]
    [DataMember]
    public Guid? CustomerLocationId {
      get { return _customerLocationId; }
      set {
        if (_customerLocationId == value) return;
        Entity oldCustomerLocation = DomainContext?.FindEntityByKey(typeof(CustomerLocationEntity), _customerLocationId);
        Entity newCustomerLocation = DomainContext?.FindEntityByKey(typeof(CustomerLocationEntity), value);
        RaisePropertyChanging("CustomerLocationId");
        RaisePropertyChanging("CustomerLocation");
        oldCustomerLocation?.RaisePropertyChanging("Estimates");
        newCustomerLocation?.RaisePropertyChanging("Estimates");
        _customerLocationId = value;
        RaisePropertyChanged("CustomerLocationId");
        RaisePropertyChanged("CustomerLocation");
        oldCustomerLocation?.RaisePropertyChanged("Estimates");
        newCustomerLocation?.RaisePropertyChanged("Estimates");
        OnCustomerLocationChanged();
      }
    }

    private int? _lastEmailStatus;
    [JsonProperty]
    [DataMember]
    public int? LastEmailStatus {
      get { return _lastEmailStatus; }
      set {
        if (_lastEmailStatus == value) return;
        RaisePropertyChanging("LastEmailStatus");
        _lastEmailStatus = value;
        RaisePropertyChanged("LastEmailStatus");
      }
    }

    /// <summary>
    /// OnDocumentFormatChanged resets this flag whenever the document format changes on an attached
    /// estimate.
    /// </summary>
    private bool _automaticReminderEnabled;
    [JsonProperty]
    [DataMember]
    public bool AutomaticReminderEnabled {
      get { return _automaticReminderEnabled; }
      set {
        if (_automaticReminderEnabled == value) return;
        RaisePropertyChanging("AutomaticReminderEnabled");
        _automaticReminderEnabled = value;
        RaisePropertyChanged("AutomaticReminderEnabled");
      }
    }

    private bool _customerSMSReminderEnabled;
    [JsonProperty]
    [DataMember]
    public bool CustomerSMSReminderEnabled {
      get { return _customerSMSReminderEnabled; }
      set {
        if (_customerSMSReminderEnabled == value) return;
        RaisePropertyChanging("CustomerSMSReminderEnabled");
        _customerSMSReminderEnabled = value;
        RaisePropertyChanged("CustomerSMSReminderEnabled");
      }
    }

    private string _terms;
    [JsonProperty]
    [DataMember]
    public string Terms {
      get { return _terms; }
      set {
        if (_terms == value) return;
        RaisePropertyChanging("Terms");
        _terms = value;
        RaisePropertyChanged("Terms");
      }
    }

    #endregion

    #region Navigation Properties

    /// <summary>
    /// Navigation getters resolve the parent by key through DomainContext and yield null when
    /// detached or when the id is empty. Setters require both entities to share the same non-null
    /// context, otherwise they throw. Null clears the id.
    /// </summary>
    public PriceGroupEntity PriceGroup {
      get {
        if (DomainContext == null || PriceGroupId == Guid.Empty) return null;
        return DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId));
      }
      set {
        // Compares against the resolved entity, so each assignment first performs a context
        // lookup.
        if (PriceGroup == value) return;
        if (value != null) {
          if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) {
            throw new Exception(Entity.NavigationPropertyDomainContextError);
          }
          PriceGroupId = (Guid)value.Key;
        } else {
          PriceGroupId = Guid.Empty;
        }
        RaisePropertyChanged("PriceGroup");
      }
    }

    public JobEntity Job {
      get {
        if (DomainContext == null || !JobId.HasValue) return null;
        return DomainContext.FindEntityByEntityKey<JobEntity>(new EntityKey(typeof(JobEntity), JobId));
      }
      set {
        if (Job == value) return;
        if (value != null) {
          if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) {
            throw new Exception(Entity.NavigationPropertyDomainContextError);
          }
          // JobId is nullable, so the key is cast to Guid? and clearing stores null rather than
          // Guid.Empty.
          JobId = (Guid?)value.Key;
        } else {
          JobId = null;
        }
        RaisePropertyChanged("Job");
      }
    }

    public CustomerEntity Customer {
      get {
        if (DomainContext == null || !CustomerId.HasValue || CustomerId == Guid.Empty) return null;
        return DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), CustomerId));
      }
      set {
        if (Customer == value) return;
        if (value != null) {
          if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) {
            throw new Exception(Entity.NavigationPropertyDomainContextError);
          }
          CustomerId = (Guid)value.Key;
        } else {
          // Clearing the customer stores Guid.Empty, not null; OnCustomerChanged then sees no
          // customer and clears the location.
          CustomerId = Guid.Empty;
        }
        RaisePropertyChanged("Customer");
      }
    }

    public DocumentFormatEntity DocumentFormat {
      get {
        if (DomainContext == null || DocumentFormatId == Guid.Empty) return null;
        return DomainContext.FindEntityByEntityKey<DocumentFormatEntity>(new EntityKey(typeof(DocumentFormatEntity), DocumentFormatId));
      }
      set {
        if (DocumentFormat == value) return;
        if (value != null) {
          if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) {
            throw new Exception(Entity.NavigationPropertyDomainContextError);
          }
          DocumentFormatId = (Guid)value.Key;
        } else {
          DocumentFormatId = Guid.Empty;
        }
        RaisePropertyChanged("DocumentFormat");
      }
    }

    /// <summary>
    /// Unlike Customer, clearing the location stores null.
    /// </summary>
    public CustomerLocationEntity CustomerLocation {
      get {
        if (DomainContext == null || !CustomerLocationId.HasValue) return null;
        return DomainContext.FindEntityByEntityKey<CustomerLocationEntity>(new EntityKey(typeof(CustomerLocationEntity), CustomerLocationId));
      }
      set {
        if (CustomerLocation == value) return;
        if (value != null) {
          if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext) {
            throw new Exception(Entity.NavigationPropertyDomainContextError);
          }
          CustomerLocationId = (Guid?)value.Key;
        } else {
          CustomerLocationId = null;
        }
        RaisePropertyChanged("CustomerLocation");
      }
    }

    #endregion

    #region Child Collections

    /// <summary>
    /// Every child collection getter scans the whole entity set and returns a new list on each
    /// read, so repeated reads, for example several in CalcTotals, rescan. These getters require a
    /// DomainContext. Tax totals are ordered by description.
    /// </summary>
    public IEnumerable<EstimateTaxTotalEntity> EstimateTaxTotals {
      get {
        List<EstimateTaxTotalEntity> estimateTaxTotals = new List<EstimateTaxTotalEntity>();
        IEnumerable<EstimateTaxTotalEntity> sortedEstimateTaxTotals = estimateTaxTotals;
        foreach (var entity in DomainContext.GetEntitySet<EstimateTaxTotalEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateTaxTotals.Add(entity);
          }
        }
        OnSortEstimateTaxTotals(estimateTaxTotals, ref sortedEstimateTaxTotals);
        return sortedEstimateTaxTotals;
      }
    }

    /// <summary>
    /// Returned in entity set order, unsorted.
    /// </summary>
    public IEnumerable<EstimateBOMLineEntity> EstimateBOMLines {
      get {
        List<EstimateBOMLineEntity> estimateBOMLines = new List<EstimateBOMLineEntity>();
        foreach (var entity in DomainContext.GetEntitySet<EstimateBOMLineEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateBOMLines.Add(entity);
          }
        }
        return estimateBOMLines;
      }
    }

    /// <summary>
    /// Ordered by SortOrder. CalcTaxTotals and CalcTotals enumerate this sequence several times,
    /// and each read rescans the line set.
    /// </summary>
    public IEnumerable<EstimateLineEntity> EstimateLines {
      get {
        List<EstimateLineEntity> estimateLines = new List<EstimateLineEntity>();
        IEnumerable<EstimateLineEntity> sortedEstimateLines = estimateLines;
        foreach (var entity in DomainContext.GetEntitySet<EstimateLineEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateLines.Add(entity);
          }
        }
        OnSortEstimateLines(estimateLines, ref sortedEstimateLines);
        return sortedEstimateLines;
      }
    }

    /// <summary>
    /// Notes are ordered by creation time, with ties broken by note text.
    /// </summary>
    public IEnumerable<EstimateNoteEntity> EstimateNotes {
      get {
        List<EstimateNoteEntity> estimateNotes = new List<EstimateNoteEntity>();
        IEnumerable<EstimateNoteEntity> sortedEstimateNotes = estimateNotes;
        foreach (var entity in DomainContext.GetEntitySet<EstimateNoteEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateNotes.Add(entity);
          }
        }
        OnSortEstimateNotes(estimateNotes, ref sortedEstimateNotes);
        return sortedEstimateNotes;
      }
    }

    public IEnumerable<EstimateNoteAttachmentEntity> EstimateNoteAttachments {
      get {
        List<EstimateNoteAttachmentEntity> estimateNoteAttachments = new List<EstimateNoteAttachmentEntity>();
        foreach (var entity in DomainContext.GetEntitySet<EstimateNoteAttachmentEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateNoteAttachments.Add(entity);
          }
        }
        return estimateNoteAttachments;
      }
    }

    /// <summary>
    /// Returns an empty list when detached, so HasOptionalSections and the CanUpdate family can be
    /// read before the estimate is attached.
    /// </summary>
    public IEnumerable<EstimateLineGroupEntity> EstimateLineGroups {
      get {
        List<EstimateLineGroupEntity> estimateLineGroups = new List<EstimateLineGroupEntity>();
        if (DomainContext == null) return estimateLineGroups;
        IEnumerable<EstimateLineGroupEntity> sortedEstimateLineGroups = estimateLineGroups;
        foreach (var entity in DomainContext.GetEntitySet<EstimateLineGroupEntity>()) {
          if (entity.EstimateId == (Guid)Key) {
            estimateLineGroups.Add(entity);
          }
        }
        OnSortEstimateLineGroups(estimateLineGroups, ref sortedEstimateLineGroups);
        return sortedEstimateLineGroups;
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Notifies all five parent types that their Estimates collections changed, keyed by the
    /// current foreign-key values.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
      RaiseParentCollectionChanged(context, _documentFormatId, typeof(DocumentFormatEntity), "Estimates");
      RaiseParentCollectionChanged(context, _priceGroupId, typeof(PriceGroupEntity), "Estimates");
      RaiseParentCollectionChanged(context, _jobId, typeof(JobEntity), "Estimates");
      RaiseParentCollectionChanged(context, _customerId, typeof(CustomerEntity), "Estimates");
      RaiseParentCollectionChanged(context, _customerLocationId, typeof(CustomerLocationEntity), "Estimates");
    }

    #endregion

    #region Event Handlers

    private void OnFormattedDescriptionChanged() {
      Description = HtmlConverter.ConvertToPlainText(FormattedDescription);
    }

    /// <summary>
    /// Skipped while detached or copying. Otherwise it rebuilds the method object and resets every
    /// line to no tax or the default tax, and each reset ends with one CalcTotals.
    /// </summary>
    private void OnTaxCalculationMethodIdChanged() {
      if (DomainContext == null || InCopyOperation) return;
      TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);
      if (TaxCalculationMethodId == NoTaxCalculationMethodId) {
        SetToNoTax();
      } else {
        SetToDefaultTax();
      }
      RaisePropertyChanged("HasNoTax");
    }


    /// <summary>
    /// Refreshes every computed property derived from Status.
    /// </summary>
    private void OnStatusChanged() {
      RaisePropertyChanged("StatusCaption");
      RaisePropertyChanged("EstimateNumberAndStatusCaption");
      RaisePropertyChanged("CanUpdate");
      RaisePropertyChanged("CanUpdateNotes");
      RaisePropertyChanged("CanUpdateReminder");
    }

    /// <summary>
    /// Acts only when attached, not copying, the new group exists and there are lines. The user is
    /// alerted before prices are refreshed and totals recalculated.
    /// </summary>
    private void OnPriceGroupChanged() {
      if (DomainContext == null || InCopyOperation) return;
      if (PriceGroup == null) return;
      if (!EstimateLines.Any()) return;

      string message = string.Format(AppStrings.PriceGroupChangeMessage, PriceGroup.Description);
      ServiceManager.UserInterfaceService.Alert(AppStrings.Information, message);

      RefreshPrices();
    }

    /// <summary>
    /// Refreshes the customer shortcuts, then either clears the location or copies the customer's
    /// price group, document format and tax method. Each assignment runs its own handler: price
    /// refresh, reminder and terms defaults, or line tax reset.
    /// </summary>
    private void OnCustomerChanged() {
      if (DomainContext == null || InCopyOperation) return;
      RaisePropertyChanged("CustomerAndCustomerLocationCaption");
      RaisePropertyChanged("CustomerContact");
      RaisePropertyChanged("CustomerEmail");
      RaisePropertyChanged("CustomerCallingPhoneNumber");
      RaisePropertyChanged("CustomerMobileNumber");
      RaisePropertyChanged("HasCustomer");
      if (Customer == null) {
        CustomerLocation = null;
        return;
      }
      // Goes through the navigation setter, which throws if the customer's price group belongs to
      // a different context.
      if (PriceGroup != Customer.PriceGroup) {
        PriceGroup = Customer.PriceGroup;
      }
      if (DocumentFormat != Customer.DocumentFormat) {
        DocumentFormat = Customer.DocumentFormat;
      }
      if (TaxCalculationMethodId != Customer.TaxCalculationMethodId) {
        TaxCalculationMethodId = Customer.TaxCalculationMethodId;
        // Recalculates again after the tax method handler has already reset the line taxes.
        CalcTotals();
      }
    }

    private void OnDocumentFormatChanged() {
      if (DomainContext == null || InCopyOperation) return;
      // Reminders are enabled only when the reminder feature is available and the format's default
      // is exactly true; a null format disables them.
      AutomaticReminderEnabled = AppContext.GetService<IFeatureAccessService>().IsQuoteEmailRemindersAvailable() && DocumentFormat?.EstimateRemindersDefault == true;
      // Terms are replaced only when the format has a non-empty footer; otherwise the existing
      // terms are kept.
      if (!string.IsNullOrEmpty(DocumentFormat?.EstimateFooter)) {//BUG#2872
        Terms = DocumentFormat.EstimateFooter;
      }
    }

    private void OnCustomerLocationChanged() {
      if (DomainContext == null || InCopyOperation) return;
      RaisePropertyChanged("CustomerAndCustomerLocationCaption");
      RaisePropertyChanged("CustomerSiteAddress");
    }

    #endregion

    #region Sorting Event Handlers

    /// <summary>
    /// OrderBy is deferred and stable, so two tax totals with the same description keep their
    /// entity set order.
    /// </summary>
    private void OnSortEstimateTaxTotals(IEnumerable<EstimateTaxTotalEntity> estimateTaxTotals, ref IEnumerable<EstimateTaxTotalEntity> sortedEstimateTaxTotals) {
      sortedEstimateTaxTotals = estimateTaxTotals.OrderBy(tt => tt.Description);
    }

    private void OnSortEstimateLines(IEnumerable<EstimateLineEntity> estimateLines, ref IEnumerable<EstimateLineEntity> sortedEstimateLines) {
      sortedEstimateLines = estimateLines.OrderBy(el => el.SortOrder);
    }

    private void OnSortEstimateNotes(IEnumerable<EstimateNoteEntity> estimateNotes, ref IEnumerable<EstimateNoteEntity> sortedEstimateNotes) {
      sortedEstimateNotes = estimateNotes.OrderBy(en => en.CreatedOn).ThenBy(en => en.Note);
    }

    private void OnSortEstimateLineGroups(IEnumerable<EstimateLineGroupEntity> estimateLineGroups, ref IEnumerable<EstimateLineGroupEntity> sortedEstimateLineGroups) {
      sortedEstimateLineGroups = estimateLineGroups.OrderBy(elg => elg.SortOrder);
    }

    /// <summary>
    /// Despite its name, this only supplies the invoice ordering, by InvoiceDate, used by the
    /// Invoices getter.
    /// </summary>
    private void OnInvoicesChanged(IEnumerable<InvoiceEntity> invoices, ref IEnumerable<InvoiceEntity> sortedInvoices) {
      sortedInvoices = invoices.OrderBy(invoice => invoice.InvoiceDate);
    }

    #endregion
  }
}
