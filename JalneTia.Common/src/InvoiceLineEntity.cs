/*
 * Represents one invoice line, a product, labour or miscellaneous charge with quantity, unit
 * price, discount and tax, and keeps its totals in step as inputs change. Setting Quantity,
 * UnitPrice, DiscountPercentage, TaxRatePercentage or TaxRateDescription while attached to a
 * DomainContext and not in a copy operation calls CalcTotals, which derives Amount,
 * DiscountAmount, UnitDiscount and Tax and then asks the parent invoice to recalculate. Choosing a
 * product or work type fills in tax rate, description, price and accounting code under a
 * suspension counter, so totals run once at the end. TaxRate and AccountCode are entity views of
 * the stored rate, description and code strings, restored from those strings by OnLoaded.
 */
#pragma warning disable 1591

using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JalneTia.Common;

namespace JalneTia
{
    /// <summary>
    /// Validation and display attributes come from the nested metadata class, and
    /// InvoiceLineEntityValidator.Validate runs as a custom validator.
    /// </summary>
    [Metadata(typeof(InvoiceLineEntityMetadata))]
    [CustomValidator(typeof(InvoiceLineEntityValidator), "Validate")]
    public class InvoiceLineEntity : Entity, IInvoiceLineItem
    {

        #region Metadata

        // Metadata classes are not meant to be instantiated. 
        public class InvoiceLineEntityMetadata
        {

            /// <summary>
            /// Description is required and capped at 4000 characters, with its display text taken
            /// from AppStrings.
            /// </summary>
            [ValueRequired]
            [Length(4000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

            /// <summary>
            /// AccountingCode is optional, with a 100 character limit.
            /// </summary>
            [Length(100)]
            [Description(typeof(AppStrings), "AccountingCode")]
            public string AccountingCode { get; set; }
        }

        #endregion
        /// <summary>
        /// Identity used by the DomainContext; it is the Id Guid, boxed as object.
        /// </summary>
        public override object Key
        {
            get { return this.Id; }
        }


        #region Id

        private System.Guid _Id;
        [JsonProperty]
        [DataMember]
        public System.Guid Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    // Once attached, the key identifies the line inside the DomainContext, so
                    // changing it throws; a detached line may take any Id.
                    if (this.DomainContext != null)
                    {
                        throw new Exception(KeyPropertyChangeError);
                    }
                    this.RaisePropertyChanging("Id");
                    _Id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }


        #endregion

        #region CostType

        private int _CostType;
        [JsonProperty]
        [DataMember]
        public int CostType
        {
            get
            {
                return _CostType;
            }
            set
            {
                if (_CostType != value)
                {
                    this.RaisePropertyChanging("CostType");
                    _CostType = value;
                    this.RaisePropertyChanged("CostType");
                    OnCostTypeChanged();
                }
            }
        }
        private void OnCostTypeChanged()
        {
            // The derived ItemCode depends on CostType, so its change is announced here; detached
            // entities and copy operations skip the notification.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            this.RaisePropertyChanged("ItemCode");
        }


        #endregion

        #region Description

        private string _Description;
        [JsonProperty]
        [DataMember]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    this.RaisePropertyChanging("Description");
                    _Description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }


        #endregion

        #region UnitPrice

        private decimal _UnitPrice;
        [JsonProperty]
        [DataMember]
        public decimal UnitPrice
        {
            get
            {
                return _UnitPrice;
            }
            set
            {
                if (_UnitPrice != value)
                {
                    this.RaisePropertyChanging("UnitPrice");
                    _UnitPrice = value;
                    this.RaisePropertyChanged("UnitPrice");
                    OnUnitPriceChanged();
                }
            }
        }
        private void OnUnitPriceChanged()
        {
            // Guard shared by the input hooks: a detached line has no invoice to price against,
            // and while InCopyOperation is set values are taken as given without recalculation.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The caption shows the unit price, so it is refreshed before the totals are
            // recomputed.
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }


        #endregion

        #region UnitDiscount

        /// <summary>
        /// UnitDiscount is an output of CalcTotals and has no hook, so setting it directly
        /// recalculates nothing.
        /// </summary>
        private decimal _UnitDiscount;
        [JsonProperty]
        [DataMember]
        public decimal UnitDiscount
        {
            get
            {
                return _UnitDiscount;
            }
            set
            {
                if (_UnitDiscount != value)
                {
                    this.RaisePropertyChanging("UnitDiscount");
                    _UnitDiscount = value;
                    this.RaisePropertyChanged("UnitDiscount");
                }
            }
        }


        #endregion

        #region Quantity

        private decimal _Quantity;
        [JsonProperty]
        [DataMember]
        public decimal Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                if (_Quantity != value)
                {
                    this.RaisePropertyChanging("Quantity");
                    _Quantity = value;
                    this.RaisePropertyChanged("Quantity");
                    OnQuantityChanged();
                }
            }
        }
        private void OnQuantityChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // Quantity appears in the caption as well as in the base amount.
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }


        #endregion

        #region DiscountPercentage

        private decimal _DiscountPercentage;
        [JsonProperty]
        [DataMember]
        public decimal DiscountPercentage
        {
            get
            {
                return _DiscountPercentage;
            }
            set
            {
                if (_DiscountPercentage != value)
                {
                    this.RaisePropertyChanging("DiscountPercentage");
                    _DiscountPercentage = value;
                    this.RaisePropertyChanged("DiscountPercentage");
                    OnDiscountPercentageChanged();
                }
            }
        }
        private void OnDiscountPercentageChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // The caption appends the discount percentage whenever it is non-zero, so it must be
            // refreshed here too.
            this.RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
        }


        #endregion

        #region TaxRatePercentage

        private decimal _TaxRatePercentage;
        [JsonProperty]
        [DataMember]
        public decimal TaxRatePercentage
        {
            get
            {
                return _TaxRatePercentage;
            }
            set
            {
                if (_TaxRatePercentage != value)
                {
                    this.RaisePropertyChanging("TaxRatePercentage");
                    _TaxRatePercentage = value;
                    this.RaisePropertyChanged("TaxRatePercentage");
                    OnTaxRatePercentageChanged();
                }
            }
        }
        private void OnTaxRatePercentageChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // Tax depends on TaxRatePercentage, so only the totals are refreshed; the caption does
            // not show tax.
            CalcTotals();
        }


        #endregion

        #region TaxRateDescription

        private string _TaxRateDescription;
        [JsonProperty]
        [DataMember]
        public string TaxRateDescription
        {
            get
            {
                return _TaxRateDescription;
            }
            set
            {
                if (_TaxRateDescription != value)
                {
                    this.RaisePropertyChanging("TaxRateDescription");
                    _TaxRateDescription = value;
                    this.RaisePropertyChanged("TaxRateDescription");
                    OnTaxRateDescriptionChanged();
                }
            }
        }
        private void OnTaxRateDescriptionChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // A description change also triggers a recalculation, although the description takes
            // no part in this line's own arithmetic.
            CalcTotals();
        }


        #endregion

        #region Tax

        /// <summary>
        /// Tax, Amount and DiscountAmount are written by CalcTotals and have no hooks.
        /// </summary>
        private decimal _Tax;
        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get
            {
                return _Tax;
            }
            set
            {
                if (_Tax != value)
                {
                    this.RaisePropertyChanging("Tax");
                    _Tax = value;
                    this.RaisePropertyChanged("Tax");
                }
            }
        }


        #endregion

        #region Amount

        private decimal _Amount;
        [JsonProperty]
        [DataMember]
        public decimal Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                if (_Amount != value)
                {
                    this.RaisePropertyChanging("Amount");
                    _Amount = value;
                    this.RaisePropertyChanged("Amount");
                }
            }
        }


        #endregion

        #region DiscountAmount

        private decimal _DiscountAmount;
        [JsonProperty]
        [DataMember]
        public decimal DiscountAmount
        {
            get
            {
                return _DiscountAmount;
            }
            set
            {
                if (_DiscountAmount != value)
                {
                    this.RaisePropertyChanging("DiscountAmount");
                    _DiscountAmount = value;
                    this.RaisePropertyChanged("DiscountAmount");
                }
            }
        }


        #endregion

        #region SortOrder

        private int _SortOrder;
        [JsonProperty]
        [DataMember]
        public int SortOrder
        {
            get
            {
                return _SortOrder;
            }
            set
            {
                if (_SortOrder != value)
                {
                    this.RaisePropertyChanging("SortOrder");
                    _SortOrder = value;
                    this.RaisePropertyChanged("SortOrder");
                }
            }
        }


        #endregion

        #region AccountingCode

        private string _AccountingCode;
        [JsonProperty]
        [DataMember]
        public string AccountingCode
        {
            get
            {
                return _AccountingCode;
            }
            set
            {
                if (_AccountingCode != value)
                {
                    this.RaisePropertyChanging("AccountingCode");
                    _AccountingCode = value;
                    this.RaisePropertyChanged("AccountingCode");
                    OnAccountingCodeChanged();
                }
            }
        }
        private void OnAccountingCodeChanged()
        {
            // Keeps AccountCode, the entity form, in step with this string: null or empty clears
            // it, otherwise it is looked up. The AccountCode setter writes AccountingCode back
            // from the entity, and the change checks on both setters end the exchange once the two
            // agree. Unlike the other hooks this one also runs when detached or copying, and it
            // refreshes the invoice totals directly unless calculation is suspended.
            AccountCode = string.IsNullOrEmpty(AccountingCode) ? null : AccountingHelper.GetSelectedAccountCodeEntity(AccountingCode);
            UpdateInvoiceTotals();
        }


        #endregion

        #region ProductId

        private System.Nullable<System.Guid> _ProductId;
        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> ProductId
        {
            get
            {
                return _ProductId;
            }
            set
            {
                if (_ProductId != value)
                {
                    // Product and WorkType parents track lines through their InvoiceLines
                    // collections, which are notified around the write in the same way as the
                    // invoice key.
                    var oldValue = _ProductId;
                    var oldParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(ProductEntity), oldValue);
                    var newParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(ProductEntity), value);
                    this.RaisePropertyChanging("ProductId");
                    this.RaisePropertyChanging("Product");
                    if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanging("InvoiceLines");
                    _ProductId = value;
                    this.RaisePropertyChanged("ProductId");
                    RaisePropertyChanged("Product");
                    if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanged("InvoiceLines");
                    OnProductChanged();
                }
            }
        }
        private void OnProductChanged()
        {
            // Same guard as the pricing hooks: no defaults are applied when detached or during a
            // copy.
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            // Nothing is defaulted when the product cannot be resolved or the key was cleared, but
            // ItemCode is still refreshed below.
            if (this.Product != null)
            {
                // Each assignment in this block would otherwise run CalcTotals; with the counter
                // raised they return early, and a single CalcTotals follows the finally. The
                // TaxRate setter suspends again, so its own CalcTotals also returns while the
                // count is above zero.
                this.SuspendCalcTotals();
                try
                {
                    // TaxRate is set first because its setter updates TaxRatePercentage, which the
                    // price helper reads next; the product's rate passes through
                    // Invoice.GetDefaultTaxRate before it is applied.
                    this.TaxRate = Invoice.GetDefaultTaxRate(this.Product.TaxRate);
                    this.Description = Product.Description;
                    this.UnitPrice = ProductPriceHelper.GetProductPrice(Product, Invoice.PriceGroup, TaxRatePercentage, Invoice.TaxCalculationMethodId);

                    // Accounting code precedence: the product's own code, otherwise the system
                    // default product code; a CIS-enabled customer with a CIS product code
                    // configured overrides both.
                    if (!string.IsNullOrEmpty(Product.AccountingCode))
                    {
                        this.AccountingCode = Product.AccountingCode;
                    }
                    else
                    {
                        this.AccountingCode = AppContext.Current.SystemOptions.DefaultProductAccountingCode;
                    }
                    if (Invoice?.Customer?.CISEnabled == true &&
                        !string.IsNullOrEmpty(AppContext.Current.SystemOptions.DefaultCISProductAccountingCode))
                    {
                        this.AccountingCode = AppContext.Current.SystemOptions.DefaultCISProductAccountingCode;
                    }
                }
                finally
                {
                    // Resuming in finally keeps the counter balanced if a helper throws, so later
                    // edits are not left suspended.
                    this.ResumeCalcTotals();
                }
                // One recalculation covers all the new values, provided no outer suspension is
                // still active.
                this.CalcTotals();
            }

            this.RaisePropertyChanged("ItemCode");
        }


        #endregion

        #region WorkTypeId

        private System.Nullable<System.Guid> _WorkTypeId;
        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> WorkTypeId
        {
            get
            {
                return _WorkTypeId;
            }
            set
            {
                if (_WorkTypeId != value)
                {
                    var oldValue = _WorkTypeId;
                    var oldParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(WorkTypeEntity), oldValue);
                    var newParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value);
                    this.RaisePropertyChanging("WorkTypeId");
                    this.RaisePropertyChanging("WorkType");
                    if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanging("InvoiceLines");
                    _WorkTypeId = value;
                    this.RaisePropertyChanged("WorkTypeId");
                    RaisePropertyChanged("WorkType");
                    if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanged("InvoiceLines");
                    OnWorkTypeChanged();
                }
            }
        }
        private void OnWorkTypeChanged()
        {
            if (this.DomainContext == null || InCopyOperation)
            {
                return;
            }

            if (this.WorkType != null)
            {
                // As with products, the edits are batched under suspension, and TaxRate is set
                // before the rate lookup that reads TaxRatePercentage.
                this.SuspendCalcTotals();
                try
                {
                    this.TaxRate = Invoice.GetDefaultTaxRate(this.WorkType.TaxRate);
                    this.Description = WorkType.Description;
                    this.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(WorkType, Invoice.PriceGroup, TaxRatePercentage,
                        Invoice.TaxCalculationMethodId);

                    // Labour precedence differs from products: the work type's own code wins, then
                    // the CIS labour code for a CIS-enabled customer when one is configured, then
                    // the default labour code.
                    if (!string.IsNullOrEmpty(WorkType.AccountingCode))
                    {
                        this.AccountingCode = WorkType.AccountingCode;
                    }
                    else if (Invoice?.Customer?.CISEnabled == true &&
                        !string.IsNullOrEmpty(AppContext.Current.SystemOptions.DefaultCISLabourAccountingCode))
                    {
                        this.AccountingCode = AppContext.Current.SystemOptions.DefaultCISLabourAccountingCode;
                    }
                    else
                    {
                        this.AccountingCode = AppContext.Current.SystemOptions.DefaultLabourAccountingCode;
                    }
                }
                finally
                {
                    this.ResumeCalcTotals();
                }

                this.CalcTotals();
            }

            this.RaisePropertyChanged("ItemCode");
        }


        #endregion

        #region InvoiceId

        private System.Guid _InvoiceId;
        [JsonProperty]
        [DataMember]
        public System.Guid InvoiceId
        {
            get
            {
                return _InvoiceId;
            }
            set
            {
                if (_InvoiceId != value)
                {
                    // Moving a line between invoices notifies the InvoiceLines collections of both
                    // the old and the new invoice.
                    var oldValue = _InvoiceId;
                    var oldParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(InvoiceEntity), oldValue);
                    var newParent = this.DomainContext == null ? null : DomainContext.FindEntityByKey(typeof(InvoiceEntity), value);
                    this.RaisePropertyChanging("InvoiceId");
                    this.RaisePropertyChanging("Invoice");
                    if (oldParent != null) oldParent.RaisePropertyChanging("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanging("InvoiceLines");
                    _InvoiceId = value;
                    this.RaisePropertyChanged("InvoiceId");
                    RaisePropertyChanged("Invoice");
                    if (oldParent != null) oldParent.RaisePropertyChanged("InvoiceLines");
                    if (newParent != null) newParent.RaisePropertyChanged("InvoiceLines");
                }
            }
        }


        #endregion

        public InvoiceEntity Invoice
        {
            get
            {
                // Every hook that needs pricing context reads this; it is null when detached or
                // when InvoiceId is the empty Guid, which makes CalcTotals return early.
                if (this.DomainContext == null)
                {
                    return null;
                }
                if (this.InvoiceId == default(System.Guid))
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<InvoiceEntity>(new EntityKey(typeof(InvoiceEntity), this.InvoiceId));
            }
            set
            {
                if (this.Invoice != value)
                {
                    if (value != null)
                    {
                        // A non-null invoice must belong to this same DomainContext; the key is
                        // then written through InvoiceId so its notifications fire.
                        if ((value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }

                        this.InvoiceId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.InvoiceId = default(System.Guid);
                    }

                    this.RaisePropertyChanged("Invoice");
                }
            }
        }
        public ProductEntity Product
        {
            get
            {
                if (this.DomainContext == null)
                {
                    return null;
                }
                // A null ProductId means no product, and no lookup is attempted.
                if (!this.ProductId.HasValue)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), this.ProductId));
            }
            set
            {
                if (this.Product != value)
                {
                    if (value != null)
                    {
                        if ((value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }

                        this.ProductId = (System.Guid)value.Key;
                    }
                    else
                    {
                        // default(Guid?) is null, so clearing the product also clears the key and
                        // fires OnProductChanged.
                        this.ProductId = default(System.Guid?);
                    }

                    this.RaisePropertyChanged("Product");
                }
            }
        }
        public WorkTypeEntity WorkType
        {
            get
            {
                if (this.DomainContext == null)
                {
                    return null;
                }
                // A null WorkTypeId means no work type, and no lookup is attempted.
                if (!this.WorkTypeId.HasValue)
                {
                    return null;
                }
                return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), this.WorkTypeId));
            }
            set
            {
                if (this.WorkType != value)
                {
                    if (value != null)
                    {
                        if ((value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext))
                        {
                            throw new Exception(NavigationPropertyDomainContextError);
                        }

                        this.WorkTypeId = (System.Guid)value.Key;
                    }
                    else
                    {
                        this.WorkTypeId = default(System.Guid?);
                    }

                    this.RaisePropertyChanged("WorkType");
                }
            }
        }
        /// <summary>
        /// Runs when the line is loaded into a context and restores the TaxRate and AccountCode
        /// entities from the stored strings without going through their setters, so loading neither
        /// rewrites those strings nor recalculates totals.
        /// </summary>
        protected override void OnLoaded(DomainContext context)
        {
            SetTaxRateOnLoad();
            SetAccountCodeOnLoad();
        }

        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // Notifies the InvoiceLines collections of the product, work type and invoice parents,
            // passing each key field as it stands.
            RaiseParentCollectionChanged(context, _ProductId, typeof(ProductEntity), "InvoiceLines");
            RaiseParentCollectionChanged(context, _WorkTypeId, typeof(WorkTypeEntity), "InvoiceLines");
            RaiseParentCollectionChanged(context, _InvoiceId, typeof(InvoiceEntity), "InvoiceLines");
        }

        #region EstimateLine
        public EstimateLineEntity EstimateLine
        {
            get
            {
                // Looked up on each access by scanning the context's EstimateLineEntity set for a
                // matching Id; with no id the result is null.
                if (this._estimateLineId.HasValue)
                {
                    return this.DomainContext.GetEntitySet<EstimateLineEntity>()
                        .FirstOrDefault(estimateLine => estimateLine.Id == this._estimateLineId);
                }
                return null;
            }
        }
        #endregion

        #region EstimateLineId
        private System.Nullable<System.Guid> _estimateLineId;
        [JsonProperty]
        [DataMember]
        public System.Nullable<System.Guid> EstimateLineId
        {
            get
            {
                return this._estimateLineId;
            }
            set
            {
                if (this._estimateLineId != value)
                {
                    this._estimateLineId = value;
                    this.RaisePropertyChanged("EstimateLineId");
                }
            }
        }
        #endregion

        #region AmountCopiedFromEstimate
        public System.Nullable<decimal> _amountCopiedFromEstimate;
        [JsonProperty]
        [DataMember]
        public System.Nullable<decimal> AmountCopiedFromEstimate
        {
            get
            {
                return this._amountCopiedFromEstimate;
            }
            set
            {
                if (this._amountCopiedFromEstimate != value)
                {
                    this._amountCopiedFromEstimate = value;
                    this.RaisePropertyChanged("AmountCopiedFromEstimate");
                }
            }
        }

        #endregion

        #region ItemCode
        public string ItemCode
        {
            get
            {
                // Product lines show the product code and labour lines the work type name, each
                // empty when that entity is not resolved; any other CostType shows the localized
                // Misc text.
                if (this.CostType == (int)JalneTia.InvoiceLineCostType.Product)
                {
                    if (this.Product != null)
                    {
                        return this.Product.ProductCode;
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (this.CostType == (int)JalneTia.InvoiceLineCostType.Labour)
                {
                    if (this.WorkType != null)
                    {
                        return this.WorkType.Name;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return AppStrings.Misc;
                }
            }
        }
        #endregion

        #region QuantityAndPriceCaption
        public string QuantityAndPriceCaption
        {
            get
            {

                string result;
                // Misc lines normally show only the price, and quantity is added when the line or
                // its invoice is tied to an estimate. For example, Quantity 2 and UnitPrice 5 give
                // QuantityHelper.Format(2) + " @ " + PriceHelper.Format(5).
                if (this.CostType == (int)JalneTia.InvoiceLineCostType.Misc)
                {
                    if (this.EstimateLineId != null || this.Invoice?.EstimateId != null)
                    {
                        result = QuantityHelper.Format(this.Quantity) + " @ " + PriceHelper.Format(this.UnitPrice);
                    }
                    else
                    {
                        result = PriceHelper.Format(this.UnitPrice);
                    }
                }
                else
                {
                    result = QuantityHelper.Format(this.Quantity) + " @ " + PriceHelper.Format(this.UnitPrice);
                }
                if (this.DiscountPercentage != 0)
                {
                    // DiscountPercentage is stored as a fraction: 0.125 becomes 12.5, and 0.12345
                    // becomes 12.35 after rounding to two places away from zero, before both parts
                    // go into the AppStrings.PriceAndDiscount format.
                    var discountPercentage = Math.Round(this.DiscountPercentage * 100, 2, MidpointRounding.AwayFromZero);
                    result = string.Format(AppStrings.PriceAndDiscount, result, discountPercentage);
                }
                return result;
            }
        }
        #endregion

        #region TaxRate
        /// <summary>
        /// Not serialized; only TaxRateDescription and TaxRatePercentage are, and SetTaxRateOnLoad
        /// rebuilds this field from them.
        /// </summary>
        private TaxRateEntity _taxRate;
        public TaxRateEntity TaxRate
        {
            get
            {
                return this._taxRate;
            }
            set
            {
                if (this._taxRate != value)
                {
                    // The field is written first, then description and percentage are copied under
                    // suspension so their hooks do not each recalculate; null maps to no
                    // description and a rate of 0. One CalcTotals follows, and then the change is
                    // announced.
                    this._taxRate = value;
                    this.SuspendCalcTotals();
                    try
                    {
                        if (value != null)
                        {
                            TaxRateDescription = value.Description;
                            TaxRatePercentage = value.Rate;
                        }
                        else
                        {
                            TaxRateDescription = null;
                            TaxRatePercentage = 0m;
                        }
                    }
                    finally
                    {
                        this.ResumeCalcTotals();
                    }
                    CalcTotals();
                    RaisePropertyChanged("TaxRate");

                }
            }

        }

        #endregion

        #region AccountCode
        /// <summary>
        /// Not serialized; SetAccountCodeOnLoad rebuilds it from AccountingCode.
        /// </summary>
        private AccountCodeEntity _accountCode;
        public AccountCodeEntity AccountCode
        {
            get
            {
                return this._accountCode;
            }
            set
            {
                if (this._accountCode != value)
                {
                    _accountCode = value;
                    // Writes the code string back; that setter looks the entity up again and stops
                    // once the values match.
                    AccountingCode = value == null ? null : AccountingHelper.GetValueFromAccountCode(value);
                    RaisePropertyChanged("AccountCode");
                }
            }

        }



        #endregion

        #region Methods

        #region CalcTotals

        /// <summary>
        /// Nesting depth of SuspendCalcTotals calls. Line totals and invoice refreshes run only
        /// while it is zero, so every Suspend needs one matching Resume.
        /// </summary>
        private int _suspendCalcTotalCount;

        public void SuspendCalcTotals()
        {
            this._suspendCalcTotalCount++;
        }

        public void ResumeCalcTotals()
        {
            this._suspendCalcTotalCount--;
        }

        private void UpdateInvoiceTotals ()
        {
            if (this._suspendCalcTotalCount != 0)
            {
                return;
            }
            // A null invoice, whether detached or unset, means there is nothing to refresh.
            Invoice?.CalcTotals();
        }
        /// <summary>
        /// Derives the line totals from UnitPrice, Quantity and DiscountPercentage, then lets the
        /// invoice recalculate. Example: UnitPrice 10, Quantity 3 and DiscountPercentage 0.1 give a
        /// base of 30, Amount 27, DiscountAmount 3 and UnitDiscount 1; Tax is then taken on Amount.
        /// </summary>
        public void CalcTotals()
        {
            if (this._suspendCalcTotalCount != 0)
            {
                return;
            }

            // Without an invoice there is no tax calculation method, so nothing is computed and
            // the previous totals remain.
            if (this.Invoice == null)
            {
                return;
            }

            var baseAmount = CalculateBaseAmount();

            // Order matters: DiscountAmount subtracts the freshly set Amount, UnitDiscount divides
            // DiscountAmount, and Tax is taken on the discounted Amount.
            Amount = CalculateDiscountedAmount(baseAmount);
            DiscountAmount = CalculateDiscountAmount(baseAmount);
            UnitDiscount = CalculateUnitDiscount();
            Tax = CalculateLineItemTax();
            UpdateInvoiceTotals();
        }

        private decimal CalculateLineItemTax()
        {
            // Tax comes from the discounted Amount with the line's rate and the invoice's tax
            // calculation method.
            return TaxHelper.CalculateTax(Amount, TaxRatePercentage,
                Invoice.TaxCalculationMethodId);
        }

        private decimal CalculateUnitDiscount()
        {
            // A zero quantity yields zero rather than a division by zero; the result is also
            // written to UnitDiscount.
            return UnitDiscount = this.Quantity == decimal.Zero
                ? decimal.Zero
                : PriceHelper.Round(DiscountAmount / Quantity);
        }

        private decimal CalculateDiscountAmount(decimal baseAmount)
        {
            // No discount gives exactly zero; otherwise the discount is the rounded base minus
            // Amount, so Amount must already hold this pass's value.
            if (this.DiscountPercentage == decimal.Zero)
            {
                return decimal.Zero;
            }

            return CurrencyHelper.Round(baseAmount) - this.Amount;
        }

        private decimal CalculateDiscountedAmount(decimal baseAmount)
        {
            return CurrencyHelper.Round(baseAmount * CalculateAmountPercentage());
        }

        private decimal CalculateAmountPercentage()
        {
            // The share of the base kept after the discount: a 0.1 discount leaves 0.9.
            return 1 - this.DiscountPercentage;
        }

        private decimal CalculateBaseAmount()
        {
            // Left unrounded; the callers apply CurrencyHelper rounding.
            return this.UnitPrice * this.Quantity;
        }
        #endregion
        #region RefreshUnitPrice
        /// <summary>
        /// Re-prices product and labour lines from the invoice's current price group and tax
        /// settings, while misc lines keep their price; the UnitPrice hook then recalculates totals
        /// if the value changes.
        /// </summary>
        public void RefreshUnitPrice()
        {
            if (this.CostType == (int)JalneTia.InvoiceLineCostType.Product)
            {
                this.UnitPrice = ProductPriceHelper.GetProductPrice(this.Product, Invoice.PriceGroup, this.TaxRatePercentage,
                    Invoice.TaxCalculationMethodId);
            }
            else if (this.CostType == (int)JalneTia.InvoiceLineCostType.Labour)
            {
                this.UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(this.WorkType, Invoice.PriceGroup, this.TaxRatePercentage,
                    Invoice.TaxCalculationMethodId);
            }
        }
        #endregion

        #region SetToDefaultTax
        /// <summary>
        /// Uses the product's or work type's own tax rate directly, or the system default for misc
        /// lines. The trailing CalcTotals covers the case where TaxRate already held that value,
        /// since the setter then does nothing.
        /// </summary>
        public void SetToDefaultTax()
        {
            if (this.CostType == (int)JalneTia.InvoiceLineCostType.Labour)
            {
                this.TaxRate = this.WorkType.TaxRate;
            }
            else if (this.CostType == (int)JalneTia.InvoiceLineCostType.Product)
            {
                this.TaxRate = this.Product.TaxRate;
            }
            else if (this.CostType == (int)JalneTia.InvoiceLineCostType.Misc)
            {
                this.TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
            }
            CalcTotals();
        }
        #endregion

        #region SetToNoTax
        /// <summary>
        /// Applies the system no-tax rate; the explicit CalcTotals runs even when the rate was
        /// already set.
        /// </summary>
        public void SetToNoTax()
        {
            this.TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            CalcTotals();
        }
        #endregion

        #region SetTaxRateOnLoad
        private void SetTaxRateOnLoad()
        {
            // Matches a loaded rate on both description and percentage, and leaves TaxRate
            // unchanged if none matches. The field is set directly so the stored percentage,
            // description and totals are not touched.
            var taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == this.TaxRateDescription && tr.Rate == this.TaxRatePercentage);
            if (taxRate == null)
            {
                return;
            }

            this._taxRate = taxRate;
            this.RaisePropertyChanged("TaxRate");
        }
        #endregion
        #region SetAccountCodeOnLoad
        private void SetAccountCodeOnLoad()
        {
            // A null code leaves AccountCode as it is; the field is written directly, so
            // AccountingCode is not rewritten and invoice totals are not refreshed during load.
            if (AccountingCode == null)
            {
                return;
            }

            this._accountCode = AccountingHelper.GetSelectedAccountCodeEntity(AccountingCode);
            this.RaisePropertyChanged("AccountCode");
        }

        #endregion
        #endregion


    }
}
