/*
 * Holds one tax line of an estimate, with its description, rate, amount, total and the Guid of its
 * estimate, and uses the same equal-value guard and changing/changed notifications as the other
 * entities. IsZeroRate and TotalCaption are computed on every read, so their notifications have to
 * be raised explicitly: the Rate setter raises IsZeroRate, and callers use UpdateTotalCaption to
 * refresh the caption. Changing EstimateId notifies the old and the new estimate that their
 * EstimateTaxTotals collection is changing.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;


namespace JalneTia
{
	/// <summary>
	/// Manages the EstimateTaxTotalEntity entity.
	/// </summary> 
	public class EstimateTaxTotalEntity : Entity
	{
		private Guid _Id;
		private string _Description;
		private decimal _Rate;
		private decimal _Amount;
		private decimal _Total;
		private Guid _EstimateId;

		/// <summary>
		/// Indicated that the rate is 0%. Used to indicate not to show this tax total item.
		/// </summary>
		public bool IsZeroRate { get { return Rate == 0; } }

		/// <summary>
		/// Wraps Description in the exclusive or inclusive caption format, chosen by the estimate's
		/// TaxCalculationMethodId. With no estimate, or any other method id, Description is
		/// returned unchanged.
		/// </summary>
		public string TotalCaption
        {
            get
            {
                string totalCaption = Description;
                if (Estimate != null)
                {
                    if (Estimate.TaxCalculationMethodId == (int)TaxCalculationMethod.TaxIdExclusive)
                        totalCaption = String.Format(AppStrings.ExclusiveTaxTotalCaption, Description);
                    else if (Estimate.TaxCalculationMethodId == (int)TaxCalculationMethod.TaxIdInclusive)
                        totalCaption = String.Format(AppStrings.InclusiveTaxTotalCaption, Description);
                }

                return totalCaption;
            }
        }

        /// <summary>
        /// TotalCaption depends on the estimate's tax method, which this entity does not observe.
        /// Calling this raises the change so that bindings read the caption again.
        /// </summary>
        public void UpdateTotalCaption()
        {
            this.RaisePropertyChanged("TotalCaption");
        }

        public override object Key
        {
            get { return this.Id; }
        }

		#region Id

		[DataMember]
		[JsonProperty]
		public Guid Id
		{
			get { return this._Id; }

			set
			{
				if (_Id == value) { return; }

				// The key cannot change once the entity is attached, because Key returns Id and
				// lookups go by key. An equal value returns first, before this check.
				if (DomainContext != null)
				{
					throw new Exception(Entity.KeyPropertyChangeError);
				}
				RaisePropertyChanging("Id");
				this._Id = value;
				RaisePropertyChanged("Id");
			}
		}

		#endregion

		#region Description

		[DataMember]
		[JsonProperty]
		public string Description
		{
			get { return this._Description; }

			set
			{
				if (_Description == value) { return; }
				RaisePropertyChanging("Description");
				this._Description = value;
				RaisePropertyChanged("Description");
			}
		}

		#endregion

		#region Rate

		[DataMember]
		[JsonProperty]
		public decimal Rate
		{
			get { return this._Rate; }

			set
			{
				if (_Rate == value) { return; }
				RaisePropertyChanging("Rate");
				this._Rate = value;
				RaisePropertyChanged("Rate");
				// IsZeroRate is derived from Rate, so its notification follows the Rate change.
				OnRateChanged();
			}
		}

		#endregion

		#region Amount

		[DataMember]
		[JsonProperty]
		public decimal Amount
		{
			get { return this._Amount; }

			set
			{
				if (_Amount == value) { return; }
				RaisePropertyChanging("Amount");
				this._Amount = value;
				RaisePropertyChanged("Amount");
			}
		}

		#endregion

		#region Total

		[DataMember]
		[JsonProperty]
		public decimal Total
		{
			get { return this._Total; }

			set
			{
				if (_Total == value) { return; }
				RaisePropertyChanging("Total");
				this._Total = value;
				RaisePropertyChanged("Total");
			}
		}

		#endregion

		#region EstimateId

		[DataMember]
		[JsonProperty]
		public Guid EstimateId
		{
			get { return _EstimateId; }

			set
			{
				if (_EstimateId == value) { return; }
				// Both estimates are found before the field changes, and the old one by the
				// current _EstimateId. Each gets EstimateTaxTotals changing before the write and
				// changed after it; with no context, only this entity's notifications fire.
				var oldEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), this._EstimateId) : null;
				var newEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), value) : null;
				RaisePropertyChanging("EstimateId");
				RaisePropertyChanging("Estimate");
				if (oldEstimateEntity != null)
				{
					oldEstimateEntity.RaisePropertyChanging("EstimateTaxTotals");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanging("EstimateTaxTotals");
				}
				this._EstimateId = value;
				RaisePropertyChanged("EstimateId");
				RaisePropertyChanged("Estimate");
				if (oldEstimateEntity != null)
				{
					oldEstimateEntity.RaisePropertyChanged("EstimateTaxTotals");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanged("EstimateTaxTotals");
				}
			}
		}

		#endregion

		public EstimateEntity Estimate
		{
			get
			{
				if (this.DomainContext == null || EstimateId == default(Guid))
					return null;

				return this.DomainContext.FindEntityByEntityKey<EstimateEntity>(new EntityKey(typeof(EstimateEntity), EstimateId));
			}

			set
			{
				if (Estimate == value)
				{
					return;
				}
				if (value != null)
				{
					// Only the key is stored, so the estimate must share this entity's context for
					// the getter to find it again.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					EstimateId = (Guid)value.Key;
				}
				else
				{
					EstimateId = default(Guid);
				}

				RaisePropertyChanged("Estimate");
			}
		}

		/// <summary>
		/// All fields start at their defaults: Guid.Empty ids and zero amounts. Until EstimateId is
		/// set, Estimate returns null and TotalCaption is just Description.
		/// </summary>
		public EstimateTaxTotalEntity()
		{

		}

		/// <summary>
		/// Points the base helper at the owning estimate, found through the stored _EstimateId, and
		/// at its EstimateTaxTotals collection.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _EstimateId, typeof(EstimateEntity), "EstimateTaxTotals");
		}

		private void OnRateChanged()
		{
			RaisePropertyChanged("IsZeroRate");
		}
	}
}
