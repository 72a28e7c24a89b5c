/*
 * Holds one component line nested under an estimate line: a product, labour or miscellaneous item
 * with quantity, unit price, unit cost and tax, plus the totals derived from them. Once the entity
 * sits in a DomainContext, changes to quantity, price, cost or tax flow through their setters into
 * CalcTotals. CalcTotals recomputes Amount, Tax, CostAmount and GrossProfit and then asks the
 * owning EstimateLine to recalculate its own totals. The TaxRate reference lives in memory only;
 * its description and percentage are the stored values, and OnLoaded links them back to a tax rate
 * entity. Foreign-key setters raise change notifications on both the old and the new parent's
 * collection.
 */
using System;
using System.Linq;
using Mellatra.Core.Infrastructure;
using AutoMapper;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace JalneTia
{
	/// <summary>
	/// Validation rules and display captions come from the nested metadata class rather than from
	/// attributes on the properties here.
	/// </summary>
	[Metadata(typeof(EstimateBOMLineEntity.EstimateBOMLineEntityMetadata))]
	public class EstimateBOMLineEntity : Entity
	{
		#region Propeties for Display

		/// <summary>
		/// Product lines show the product's code, or an empty string when the product can't be
		/// resolved; labour lines show the labour caption; every other cost type, including an
		/// unknown value, shows the miscellaneous caption.
		/// </summary>
		public string ItemCode
		{
			get
			{
				// CostType is stored as an int and compared with values from two enums:
				// EstimateLineCostType for products, and BOMComponentCostType for labour and misc.
				if (CostType == (int)EstimateLineCostType.Product)
				{
					if (Product != null)
					{
						return Product.ProductCode;
					}
					else
					{
						return "";
					}
				}
				else
				{
					if (CostType == (int)BOMComponentCostType.Labour)
					{
						return AppStrings.Labour;
					}
					else
					{
						return AppStrings.Misc;
					}
				}
			}
		}

		/// <summary>
		/// Joins the helper-formatted quantity and unit price with " @ "; the property has no
		/// setter, so OnQuantityChanged and OnUnitPriceChanged raise its change notification.
		/// </summary>
		public string QuantityAndPriceCaption
		{
			get
			{
				return QuantityHelper.Format(Quantity) + " @ " + PriceHelper.Format(UnitPrice);
			}
		}

		#endregion

		#region Actions

		/// <summary>
		/// Nesting depth of SuspendCalcTotals calls; totals are recomputed only while it is zero.
		/// </summary>
		private int _suspendCalcTotalCount;
		/// <summary>
		/// In-memory tax rate reference without serialization attributes; OnLoaded rebuilds it from
		/// the stored description and percentage.
		/// </summary>
		private TaxRateEntity _taxRate;
		public TaxRateEntity TaxRate
		{
			get
			{
				return _taxRate;
			}
			set
			{
				if (_taxRate == value)
				{
					return;
				}

				_taxRate = value;

				// Copies the rate's description and percentage into the persisted fields; when the
				// entity is in a context their setters recalculate totals, so one TaxRate
				// assignment can recompute more than once.
				if (value != null)
				{
					TaxRateDescription = value.Description;
					TaxRatePercentage = value.Rate;
				}
				else
				{
					// A null rate clears the description and sets the percentage to 0.
					TaxRateDescription = null;
					TaxRatePercentage = 0;
				}
				RaisePropertyChanged("TaxRate");
			}
		}

		protected override void OnLoaded(DomainContext context)
		{
			// Matches on both description and rate against the default context's tax rates; if
			// nothing matches, the current reference is left as it is.
			TaxRateEntity taxRate = MellatraDomainContext.Default.TaxRates.FirstOrDefault(tr => tr.Description == TaxRateDescription && tr.Rate == TaxRatePercentage);
			if (taxRate == null)
			{
				return;
			}
			// Sets the field directly rather than through the TaxRate setter, so the stored
			// description and percentage aren't rewritten and no recalculation starts.
			_taxRate = taxRate;
			RaisePropertyChanged("TaxRate");
		}

		/// <summary>
		/// Calls nest: two Suspend calls need two Resume calls before CalcTotals does anything
		/// again. Resume itself does not recalculate, so a caller wanting current totals calls
		/// CalcTotals after the last Resume.
		/// </summary>
		public void SuspendCalcTotals()
		{
			_suspendCalcTotalCount++;
		}

		public void ResumeCalcTotals()
		{
			_suspendCalcTotalCount--;
		}

		/// <summary>
		/// Order matters: Tax and GrossProfit read Amount, and GrossProfit reads CostAmount, so
		/// those two are assigned first. Nothing changes while suspended or when the estimate can't
		/// be resolved, since the tax calculation method comes from the estimate.
		/// </summary>
		public void CalcTotals()
		{
			if (_suspendCalcTotalCount != 0)
			{
				return;
			}

			if (Estimate == null)
			{
				return;
			}

			// Example: UnitPrice 12.50, Quantity 3 and a line discount of 0.10 give 37.50 × 0.90 =
			// 33.75.
			Amount = CalculateAmountWithDiscount();
			Tax = CalculateTaxForDiscountedAmount();
			CostAmount = CalculateCostAmount();
			GrossProfit = GetProfitTaxExclusive();
			UpdateEstimateLineTotals();
		}

		/// <summary>
		/// Rounded product of unit cost and quantity; the line discount is not applied to cost.
		/// </summary>
		public decimal CalculateCostAmount()
		{
			return CurrencyHelper.Round(UnitCost * Quantity);
		}

		/// <summary>
		/// Profit is measured without tax: RemoveTax takes the tax portion out of the discounted
		/// Amount using the estimate's tax method, then CostAmount is subtracted, e.g. 33.75
		/// tax-exclusive against a cost of 24.00 gives 9.75.
		/// </summary>
		private decimal GetProfitTaxExclusive()
		{
			decimal amountTaxExcluded = GetAmountExcludingTax();
			return amountTaxExcluded - CostAmount;
		}

		private decimal GetAmountExcludingTax()
		{
			return TaxHelper.RemoveTax(Amount, TaxRatePercentage, Estimate.TaxCalculationMethodId);
		}

		/// <summary>
		/// Tax is derived from the discounted Amount, not from the undiscounted base.
		/// </summary>
		private decimal CalculateTaxForDiscountedAmount()
		{
			return TaxHelper.CalculateTax(Amount, TaxRatePercentage, Estimate.TaxCalculationMethodId);
		}

		/// <summary>
		/// Rounds twice: first the undiscounted total, then the discounted result.
		/// </summary>
		private decimal CalculateAmountWithDiscount()
		{
			return CurrencyHelper.Round(GetRoundedBaseAmount() * GetDiscountPercentage());
		}

		/// <summary>
		/// The owning estimate line's DiscountPercentage acts as a fraction: 0.10 yields a
		/// multiplier of 0.90, and 0 leaves the amount unchanged.
		/// </summary>
		private decimal GetDiscountPercentage()
		{
			return 1 - EstimateLine.DiscountPercentage;
		}

		private decimal GetRoundedBaseAmount()
		{
			return CurrencyHelper.Round(UnitPrice * Quantity);
		}

		/// <summary>
		/// Pushes the new totals up to the owning estimate line; it repeats the suspend check on
		/// its own and skips when the line can't be resolved.
		/// </summary>
		private void UpdateEstimateLineTotals()
		{
			if (_suspendCalcTotalCount != 0)
			{
				return;
			}

			if (EstimateLine == null)
			{
				return;
			}

			EstimateLine.CalcTotals();
		}

		/// <summary>
		/// Requires Estimate to be set, because the price group and tax method come from it. Misc
		/// lines leave UnitPrice unchanged. The explicit CalcTotals runs even when the looked-up
		/// price equals the current one and the setter returns early.
		/// </summary>
		public void RefreshUnitPrice()
		{
			if (CostType == (int)EstimateLineCostType.Product)
			{
				UnitPrice = ProductPriceHelper.GetProductPrice(Product, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
			}
			else if (CostType == (int)BOMComponentCostType.Labour)
			{
				UnitPrice = WorkTypeRateHelper.GetWorkTypeRate(WorkType, Estimate.PriceGroup, TaxRatePercentage, Estimate.TaxCalculationMethodId);
			}
            CalcTotals();
		}

		/// <summary>
		/// Product lines take the product's unit cost and labour lines the work type's, so the
		/// referenced entity must resolve; other cost types keep their cost. CalcTotals then runs
		/// whether or not the cost changed.
		/// </summary>
		public void RefreshUnitCost()
		{
			if (CostType == (int)EstimateLineCostType.Product)
			{
				UnitCost = Product.UnitCost;
			}
			else if (CostType == (int)BOMComponentCostType.Labour)
			{
				UnitCost = WorkType.UnitCost;
			}
            CalcTotals();
		}

		/// <summary>
		/// Takes the tax rate from the work type, the product or the system default, depending on
		/// CostType; any other cost type keeps its current rate.
		/// </summary>
		public void SetToDefaultTax()
		{
			if (CostType == (int)BOMComponentCostType.Labour)
			{
				TaxRate = WorkType.TaxRate;
			}
			else if (CostType == (int)EstimateLineCostType.Product)
			{
				TaxRate = Product.TaxRate;
			}
			else if (CostType == (int)BOMComponentCostType.Misc)
			{
				TaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
			}
            CalcTotals();
		}

		/// <summary>
		/// Assigns the system's no-tax rate; the explicit CalcTotals covers the case where that
		/// rate was already set and the setter returned early.
		/// </summary>
		public void SetToNoTax()
		{
			TaxRate = AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
            CalcTotals();
		}

		#endregion

		#region Generated Code

		#region Properties

		/// <summary>
		/// The context identifies this entity by its Id.
		/// </summary>
		public override object Key
		{
			get
			{
				return Id;
			}
		}

		/// <summary>
		/// Gets and sets the EstimateId property.
		/// </summary>
		[JsonProperty]
		[DataMember]
		public System.Guid EstimateId
		{
			get
			{
				return _EstimateId;
			}
			set
			{
				if (_EstimateId == value)
				{
					return;
				}

				// update secondary navigation
				Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), _EstimateId) : null;
				Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), value) : null;
				// Both parents were resolved before the key changes, because the old parent can
				// only be found by the old key. Changing notifications go out for the key, the
				// navigation property and both parents' EstimateBOMLines; then the field is
				// assigned and the matching Changed notifications follow in the same order.
				RaisePropertyChanging("EstimateId");
				RaisePropertyChanging("Estimate");
				if (oldParent != null)
				{
					oldParent.RaisePropertyChanging("EstimateBOMLines");
				}
				if (newParent != null)
				{
					newParent.RaisePropertyChanging("EstimateBOMLines");
				}

				_EstimateId = value;
				RaisePropertyChanged("EstimateId");
				RaisePropertyChanged("Estimate");
				if (oldParent != null)
				{
					oldParent.RaisePropertyChanged("EstimateBOMLines");
				}
				if (newParent != null)
				{
					newParent.RaisePropertyChanged("EstimateBOMLines");
				}
			}
		}
		private System.Guid _EstimateId;

		/// <summary>
		/// Gets and sets the Id property.
		/// </summary>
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
				if (_Id == value)
				{
					return;
				}

				// Once the entity is attached to a DomainContext its key can't change, because the
				// context finds entities by it; a change throws.
				if (this.DomainContext != null)
				{
					throw new Exception(KeyPropertyChangeError);
				}

				RaisePropertyChanging("Id");
				_Id = value;
				RaisePropertyChanged("Id");
			}
		}
		private System.Guid _Id;

		/// <summary>
		/// Gets and sets the CostType property.
		/// </summary>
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
				if (_CostType == value)
				{
					return;
				}

				// Unlike quantity, price, cost and tax, this setter starts no recalculation.
				RaisePropertyChanging("CostType");
				_CostType = value;
				RaisePropertyChanged("CostType");
			}
		}
        private int _CostType;

        /// <summary>
        /// Gets and sets the Description property.
        /// </summary>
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
                if (_Description == value)
                {
                    return;
                }

                RaisePropertyChanging("Description");
                _Description = value;
                RaisePropertyChanged("Description");
            }
        }
        private string _Description;

        /// <summary>
        /// Gets and sets the UnitCost property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal UnitCost
        {
            get
            {
                return _UnitCost;
            }
            set
            {
                if (_UnitCost == value)
                {
                    return;
                }

                RaisePropertyChanging("UnitCost");
                _UnitCost = value;
                RaisePropertyChanged("UnitCost");
                // Recalculation runs only after the Changed notification, so listeners see the new
                // cost before the totals move.
                OnUnitCostChanged();
            }
        }
        private decimal _UnitCost;

        /// <summary>
        /// Gets and sets the UnitPrice property.
        /// </summary>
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
                if (_UnitPrice == value)
                {
                    return;
                }

                RaisePropertyChanging("UnitPrice");
                _UnitPrice = value;
                RaisePropertyChanged("UnitPrice");
                OnUnitPriceChanged();
            }
        }
        private decimal _UnitPrice;

        /// <summary>
        /// Gets and sets the Quantity property.
        /// </summary>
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
                if (_Quantity == value)
                {
                    return;
                }

                RaisePropertyChanging("Quantity");
                _Quantity = value;
                RaisePropertyChanged("Quantity");
                OnQuantityChanged();
            }
        }
        private decimal _Quantity;

        /// <summary>
        /// Gets and sets the TaxRatePercentage property.
        /// </summary>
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
                if (_TaxRatePercentage == value)
                {
                    return;
                }

                RaisePropertyChanging("TaxRatePercentage");
                _TaxRatePercentage = value;
                RaisePropertyChanged("TaxRatePercentage");
                OnTaxRatePercentageChanged();
            }
        }
        private decimal _TaxRatePercentage;

        /// <summary>
        /// Gets and sets the TaxRateDescription property.
        /// </summary>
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
                if (_TaxRateDescription == value)
                {
                    return;
                }

                RaisePropertyChanging("TaxRateDescription");
                _TaxRateDescription = value;
                RaisePropertyChanged("TaxRateDescription");
                OnTaxRateDescriptionChanged();
            }
        }
        private string _TaxRateDescription;

        /// <summary>
        /// Gets and sets the Tax property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal Tax
        {
            get
            {
                return _Tax;
            }
            // Tax, Amount, CostAmount and GrossProfit are outputs of CalcTotals; their setters
            // only notify, so assigning them never starts another recalculation.
            set
            {
                if (_Tax == value)
                {
                    return;
                }

                RaisePropertyChanging("Tax");
                _Tax = value;
                RaisePropertyChanged("Tax");
            }
        }
        private decimal _Tax;

        /// <summary>
        /// Gets and sets the Amount property.
        /// </summary>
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
                if (_Amount == value)
                {
                    return;
                }

                RaisePropertyChanging("Amount");
                _Amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        private decimal _Amount;

        /// <summary>
        /// Gets and sets the CostAmount property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal CostAmount
        {
            get
            {
                return _CostAmount;
            }
            set
            {
                if (_CostAmount == value)
                {
                    return;
                }

                RaisePropertyChanging("CostAmount");
                _CostAmount = value;
                RaisePropertyChanged("CostAmount");
            }
        }
        private decimal _CostAmount;

        /// <summary>
        /// Gets and sets the GrossProfit property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public decimal GrossProfit
        {
            get
            {
                return _GrossProfit;
            }
            set
            {
                if (_GrossProfit == value)
                {
                    return;
                }

                RaisePropertyChanging("GrossProfit");
                _GrossProfit = value;
                RaisePropertyChanged("GrossProfit");
            }
        }
        private decimal _GrossProfit;

        /// <summary>
        /// Gets and sets the SortOrder property.
        /// </summary>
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
                if (_SortOrder == value)
                {
                    return;
                }

                RaisePropertyChanging("SortOrder");
                _SortOrder = value;
                RaisePropertyChanged("SortOrder");
            }
        }
        private int _SortOrder;

        /// <summary>
        /// Gets and sets the EstimateLineId property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid EstimateLineId
        {
            get
            {
                return _EstimateLineId;
            }
            set
            {
                if (_EstimateLineId == value)
                {
                    return;
                }

                // update secondary navigation
                Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateLineEntity), _EstimateLineId) : null;
                Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateLineEntity), value) : null;
                // Same sequence as EstimateId, against EstimateLineEntity; CalcTotals reads this
                // line's discount and then updates the line's totals.
                RaisePropertyChanging("EstimateLineId");
                RaisePropertyChanging("EstimateLine");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("EstimateBOMLines");
                }

                _EstimateLineId = value;
                RaisePropertyChanged("EstimateLineId");
                RaisePropertyChanged("EstimateLine");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("EstimateBOMLines");
                }
            }
        }
        private System.Guid _EstimateLineId;

        /// <summary>
        /// Gets and sets the ProductId property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid? ProductId
        {
            get
            {
                return _ProductId;
            }
            set
            {
                if (_ProductId == value)
                {
                    return;
                }

                // update secondary navigation
                Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ProductEntity), _ProductId) : null;
                Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(ProductEntity), value) : null;
                // Same sequence as EstimateId, against ProductEntity, with a nullable key.
                RaisePropertyChanging("ProductId");
                RaisePropertyChanging("Product");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("EstimateBOMLines");
                }

                _ProductId = value;
                RaisePropertyChanged("ProductId");
                RaisePropertyChanged("Product");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("EstimateBOMLines");
                }
            }
        }
        private System.Guid? _ProductId;

        /// <summary>
        /// Gets and sets the WorkTypeId property.
        /// </summary>
        [JsonProperty]
        [DataMember]
        public System.Guid? WorkTypeId
        {
            get
            {
                return _WorkTypeId;
            }
            set
            {
                if (_WorkTypeId == value)
                {
                    return;
                }

                // update secondary navigation
                Entity oldParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), _WorkTypeId) : null;
                Entity newParent = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(WorkTypeEntity), value) : null;
                // Same sequence as EstimateId, against WorkTypeEntity, with a nullable key.
                RaisePropertyChanging("WorkTypeId");
                RaisePropertyChanging("WorkType");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanging("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanging("EstimateBOMLines");
                }

                _WorkTypeId = value;
                RaisePropertyChanged("WorkTypeId");
                RaisePropertyChanged("WorkType");
                if (oldParent != null)
                {
                    oldParent.RaisePropertyChanged("EstimateBOMLines");
                }
                if (newParent != null)
                {
                    newParent.RaisePropertyChanged("EstimateBOMLines");
                }
            }
        }
        private System.Guid? _WorkTypeId;

        #endregion

        #region Entity references

        /// <summary>
		/// Gets the Estimate entity that this EstimateBOMLine instance is related to via its EstimateId property.
		/// </summary>
		public EstimateEntity Estimate
		{
			get
			{
				// Resolved from the context on every read rather than cached; null while detached
				// or while EstimateId is the empty Guid.
				if (this.DomainContext == null || EstimateId == default(System.Guid))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<EstimateEntity>(new EntityKey(typeof(EstimateEntity), EstimateId));
			}
			set
			{
				// Compares with the currently resolved entity. A related entity must belong to
				// this entity's context or the setter throws, and assigning null stores the empty
				// Guid.
				if (Estimate == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					// The related entity's key is cast straight to Guid.
					EstimateId = (System.Guid)value.Key;
				}
				else
				{
					EstimateId = default(System.Guid);
				}

				RaisePropertyChanged("Estimate");
			}
		}

		/// <summary>
		/// Gets the EstimateLine entity that this EstimateBOMLine instance is related to via its EstimateLineId property.
		/// </summary>
		public EstimateLineEntity EstimateLine
		{
			get
			{
				if (this.DomainContext == null || EstimateLineId == default(System.Guid))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<EstimateLineEntity>(new EntityKey(typeof(EstimateLineEntity), EstimateLineId));
			}
			set
			{
				if (EstimateLine == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					EstimateLineId = (System.Guid)value.Key;
				}
				else
				{
					EstimateLineId = default(System.Guid);
				}

				RaisePropertyChanged("EstimateLine");
			}
		}

		/// <summary>
		/// Gets the Product entity that this EstimateBOMLine instance is related to via its ProductId property.
		/// </summary>
		public ProductEntity Product
		{
			get
			{
				// ProductId is nullable, so the default it is compared with is null, not the empty
				// Guid.
				if (this.DomainContext == null || ProductId == default(System.Nullable<System.Guid>))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<ProductEntity>(new EntityKey(typeof(ProductEntity), ProductId));
			}
			set
			{
				if (Product == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					ProductId = (System.Nullable<System.Guid>)value.Key;
				}
				else
				{
					ProductId = default(System.Nullable<System.Guid>);
				}

				RaisePropertyChanged("Product");
			}
		}

		/// <summary>
		/// Gets the WorkType entity that this EstimateBOMLine instance is related to via its WorkTypeId property.
		/// </summary>
		public WorkTypeEntity WorkType
		{
			get
			{
				if (this.DomainContext == null || WorkTypeId == default(System.Nullable<System.Guid>))
				{
					return null;
				}

				return this.DomainContext.FindEntityByEntityKey<WorkTypeEntity>(new EntityKey(typeof(WorkTypeEntity), WorkTypeId));
			}
			set
			{
				if (WorkType == value)
				{
					return;
				}

				if (value != null)
				{
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
					{
						throw new Exception(NavigationPropertyDomainContextError);
					}

					WorkTypeId = (System.Nullable<System.Guid>)value.Key;
				}
				else
				{
					WorkTypeId = default(System.Nullable<System.Guid>);
				}

				RaisePropertyChanged("WorkType");
			}
		}

		#endregion

		#region Domain Context Members

		/// <summary>
		/// Notifies the EstimateBOMLines collection of each of the four parent types from the raw
		/// key fields, so a product or work type also sees this line arrive or leave.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _EstimateId, typeof(EstimateEntity), "EstimateBOMLines");
			RaiseParentCollectionChanged(context, _EstimateLineId, typeof(EstimateLineEntity), "EstimateBOMLines");
			RaiseParentCollectionChanged(context, _ProductId, typeof(ProductEntity), "EstimateBOMLines");
			RaiseParentCollectionChanged(context, _WorkTypeId, typeof(WorkTypeEntity), "EstimateBOMLines");
		}

		private void OnUnitCostChanged()
		{
			// Nothing is recalculated while detached or while InCopyOperation is set, so fields
			// can be assigned in bulk without a recalculation after each one.
			if (DomainContext == null || InCopyOperation)
			{
				return;
			}
			CalcTotals();
		}

		private void OnUnitPriceChanged()
		{
			if (DomainContext == null || InCopyOperation)
			{
				return;
			}
            // The caption is built from UnitPrice, so its change is announced together with the
            // recalculation.
            RaisePropertyChanged("QuantityAndPriceCaption");
            CalcTotals();
		}

		private void OnQuantityChanged()
		{
			if (DomainContext == null || InCopyOperation)
			{
				return;
			}

			RaisePropertyChanged("QuantityAndPriceCaption");
			CalcTotals();
		}

		private void OnTaxRatePercentageChanged()
		{
			if (DomainContext == null || InCopyOperation)
			{
				return;
			}
			CalcTotals();
		}

		private void OnTaxRateDescriptionChanged()
		{
			if (DomainContext == null || InCopyOperation)
			{
				return;
			}
			CalcTotals();
		}

		#endregion

		#endregion

		#region Metadata

		/// <summary>
		/// Manages metadata for the EstimateBOMLine type.
		/// </summary>
		public class EstimateBOMLineEntityMetadata
		{
			/// <summary>
			/// Description is required and limited to 1000 characters.
			/// </summary>
			[ValueRequired]
			[Length(1000)]
			[Description(typeof(AppStrings), "Description")]
			public string Description { get; set; }

			/// <summary>
			/// Required, so a line without a tax rate description fails validation; its caption
			/// reads as the tax rate.
			/// </summary>
			[ValueRequired]
			[Description(typeof(AppStrings), "TaxRate")]
			public string TaxRateDescription { get; set; }
		}
        #endregion
    }
}
