/*
 * Holds one named group of lines within an estimate, with its cost, gross profit, total, sort
 * order, group type and accepted flag, and links it to its estimate only through the stored
 * EstimateId Guid. Each setter returns early on an equal value and otherwise wraps the field write
 * between PropertyChanging and PropertyChanged for that name. Estimate and EstimateLines are not
 * stored: every read looks them up again in the entity's DomainContext, so they depend on the
 * entity being attached. Changing EstimateId also notifies the old and the new estimate that their
 * EstimateLineGroups collection is changing. The class attributes attach DisplayName metadata and
 * route custom validation to EstimateLineGroupEntityValidator.Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
	/// <summary>
	///Manages the estimate line group.
	/// </summary> 
	[Metadata(typeof(EstimateLineGroupEntity.EstimateLineGroupMetadata))]
	[CustomValidator(typeof(EstimateLineGroupEntityValidator), "Validate")]
    public class EstimateLineGroupEntity : Entity
    {
		private Guid _Id;
		private string _DisplayName;
		private string _Description;
		private decimal _Cost;
		private decimal _GrossProfit;
		private decimal _Total;
		private int _SortOrder;
		private Guid _EstimateId;
		private int _groupType;
		private bool _isGroupAccepted;

		/// <summary>
		/// Builds a new list on every read. In customer mode it holds only the Total item;
		/// otherwise it holds Cost, GrossProfit and Total, in that order.
		/// </summary>
		public IEnumerable<TotalItem> TotalItems
		{
			get
			{
				var totalItems = new List<TotalItem>();

				if (!AppContext.Current.UserSettings.IsCustomerMode)
				{
					var costItem = new TotalItem(AppStrings.Cost, this.Cost);
					totalItems.Add(costItem);

					var grossProfitItem = new TotalItem(AppStrings.GrossProfit, this.GrossProfit);
					totalItems.Add(grossProfitItem);
				}

				var totalItem = new TotalItem(AppStrings.Total, this.Total);
				totalItems.Add(totalItem);

				return totalItems;
			}
		}

		public bool IsOptional => GroupType == (int)EstimateLineGroupType.Optional;
		/// <summary>
		/// Accepted and declined only apply once the estimate reports
		/// IsAcceptedOrCancelledButWasAcceptedPreviously; before that an optional group counts as
		/// neither, whatever IsGroupAccepted holds. For optional groups these read Estimate, which
		/// is null without a context or EstimateId.
		/// </summary>
		public bool IsOptionAccepted => IsOptional && Estimate.IsAcceptedOrCancelledButWasAcceptedPreviously && IsGroupAccepted;
		public bool IsOptionDeclined => IsOptional && Estimate.IsAcceptedOrCancelledButWasAcceptedPreviously && !IsGroupAccepted;
		public bool IsOptionNeitherAcceptedNorDeclined => IsOptional && !Estimate.IsAcceptedOrCancelledButWasAcceptedPreviously;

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

				// The key is fixed once the entity is attached, because Key returns Id and the
				// context finds entities by key. Setting the same value returns before this check
				// and does not throw.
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

		#region DisplayName

		[DataMember]
		[JsonProperty]
		public string DisplayName
		{
			get { return this._DisplayName; }

			set
			{
				if (_DisplayName == value) { return; }
				RaisePropertyChanging("DisplayName");
				this._DisplayName = value;
				RaisePropertyChanged("DisplayName");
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

		#region Cost

		[DataMember]
		[JsonProperty]
		public decimal Cost
		{
			get { return this._Cost; }

			set
			{
				if (_Cost == value) { return; }
				RaisePropertyChanging("Cost");
				this._Cost = value;
				RaisePropertyChanged("Cost");
			}
		}

		#endregion

		#region GrossProfit

		[DataMember]
		[JsonProperty]
		public decimal GrossProfit
		{
			get { return this._GrossProfit; }

			set
			{
				if (_GrossProfit == value) { return; }
				RaisePropertyChanging("GrossProfit");
				this._GrossProfit = value;
				RaisePropertyChanged("GrossProfit");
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

		#region SortOrder

		[DataMember]
		[JsonProperty]
		public int SortOrder
		{
			get { return this._SortOrder; }

			set
			{
				if (_SortOrder == value) { return; }
				RaisePropertyChanging("SortOrder");
				this._SortOrder = value;
				RaisePropertyChanged("SortOrder");
			}
		}

		#endregion

		#region Estimate Id

		[DataMember]
		[JsonProperty]
		public Guid EstimateId
		{
			get { return _EstimateId; }

			set
			{
				if (_EstimateId == value) { return; }
				// Both estimates are looked up before the field changes, since the old lookup uses
				// the current _EstimateId. Each one gets EstimateLineGroups changing before the
				// write and changed after it, so listeners see the group leave one collection and
				// join the other. With no context, both are null and only this entity's own
				// notifications fire.
				var oldEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), this._EstimateId) : null;
				var newEstimateEntity = this.DomainContext != null ? this.DomainContext.FindEntityByKey(typeof(EstimateEntity), value) : null;
				RaisePropertyChanging("EstimateId");
				RaisePropertyChanging("Estimate");
				if (oldEstimateEntity != null)
				{
					oldEstimateEntity.RaisePropertyChanging("EstimateLineGroups");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanging("EstimateLineGroups");
				}
				this._EstimateId = value;
				RaisePropertyChanged("EstimateId");
				RaisePropertyChanged("Estimate");
				if (oldEstimateEntity != null)
				{
					oldEstimateEntity.RaisePropertyChanged("EstimateLineGroups");
				}
				if (newEstimateEntity != null)
				{
					newEstimateEntity.RaisePropertyChanged("EstimateLineGroups");
				}
			}
		}

		#endregion

		public EstimateEntity Estimate
		{
			get
			{
				// Guid.Empty means no estimate. Otherwise the estimate is fetched from the context
				// on each call, so a detached group always returns null.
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
					// Only the key is kept, so the estimate must belong to this group's own
					// context; otherwise the getter could not find it again.
					if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
						throw new Exception(Entity.NavigationPropertyDomainContextError);
					EstimateId = (Guid)value.Key;
				}
				else
				{
					// Clearing stores Guid.Empty, which the getter turns back into null.
					EstimateId = default(Guid);
				}

				// The EstimateId setter has already raised Estimate, so listeners receive it a
				// second time here.
				RaisePropertyChanged("Estimate");
			}
		}

		public IEnumerable<EstimateLineEntity> EstimateLines
		{
			get
			{
				var estimateLines = new List<EstimateLineEntity>();

				// Scans every EstimateLineEntity in the context and keeps those whose nullable
				// EstimateLineGroupId equals this Id, so lines with a null group never match. The
				// getter dereferences DomainContext without a check.
				foreach (var estimateLine in this.DomainContext.GetEntitySet<EstimateLineEntity>())
				{
					if (estimateLine.EstimateLineGroupId == (Guid?)Key)
					{
						estimateLines.Add(estimateLine);
					}
				}

				IEnumerable<EstimateLineEntity> sortedEstimateLines = estimateLines;
				// The result is a deferred OrderBy by SortOrder. It sorts when enumerated, and
				// lines with equal SortOrder keep the order the context returned them in.
				OnSortEstimateLines(estimateLines, ref sortedEstimateLines);
				return sortedEstimateLines;
			}
		}

		#region GroupType

		[DataMember]
		[JsonProperty]
		public int GroupType
		{
			get { return this._groupType; }

			set
			{
				if (_groupType == value) { return; }
				RaisePropertyChanging("GroupType");
				this._groupType = value;
				RaisePropertyChanged("GroupType");
			}
		}

		#endregion

		#region IsGroupAccepted

		[DataMember]
		[JsonProperty]
		public bool IsGroupAccepted
		{
			get { return this._isGroupAccepted; }

			set
			{
				if (_isGroupAccepted == value) { return; }
				RaisePropertyChanging("IsGroupAccepted");
				this._isGroupAccepted = value;
				RaisePropertyChanged("IsGroupAccepted");
			}
		}

		#endregion

		/// <summary>
		/// Points the base helper at the owning estimate, found through the stored _EstimateId, and
		/// at its EstimateLineGroups collection.
		/// </summary>
		protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
		{
			RaiseParentCollectionChanged(context, _EstimateId, typeof(EstimateEntity), "EstimateLineGroups");
		}

		private void OnSortEstimateLines(IEnumerable<EstimateLineEntity> estimateLines, ref IEnumerable<EstimateLineEntity> sortedEstimateLines)
		{
			sortedEstimateLines = estimateLines.OrderBy(el => el.SortOrder);
		}

        /// <summary>
        /// Linked through the class's Metadata attribute: DisplayName is required, limited to 50
        /// characters, and described by the AppStrings "Name" entry.
        /// </summary>
        public class EstimateLineGroupMetadata
        {
            [ValueRequired]
            [Length(50)]
            [Description(typeof(AppStrings), "Name")]
            public string DisplayName { get; set; }
        }
    }
}
