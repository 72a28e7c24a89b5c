/*
 * Models a BOM whose Id is its key, with a description, an archived flag and an optional group id.
 * Its components, estimate lines and estimate template lines are not stored but found on each read
 * by scanning the domain context's entity sets for a matching BOMId, so those reads need the
 * entity attached. Each setter raises PropertyChanging before the write and PropertyChanged after
 * it, and a group change also notifies the old and new group's "BOMs" collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// Description for Schedules  and Variations
/// </summary>
public class BOMEntity : Entity
{
    #region Members

    Guid _Id;
    string _Description;
    bool _IsArchived;
    /// <summary>
    /// Null means the BOM is in no group; BOMGroup resolves this id through the domain context.
    /// </summary>
    Guid? _BOMGroupId;

    #endregion
    #region Properties
    public string ComponentsCaption
    {
        get
        {
            // Joins components in SortOrder as "quantity x description" separated by ", ", e.g.
            // Door then Hinge give "A x Door, B x Hinge" with A and B being Format's text; no
            // components give "".
            StringBuilder sb = new StringBuilder();

            foreach (BOMComponentEntity component in BOMComponents)
            {
                // The separator goes only between items, never before the first.
                if (sb.Length > 0)
                    sb.Append(", ");

                sb.Append(QuantityHelper.Format(component.Quantity) + " x " + component.Description);
            }

            return sb.ToString();
        }
    }
    /// <summary>
    /// Gets the key.
    /// </summary>
    public override object Key => Id;

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [JsonProperty, DataMember]
    public Guid Id
    {
        get { return _Id; }

        set
        {
            // An equal value returns at once, so no notifications fire.
            if (_Id == value)
                return;

            // Once attached to a domain context the key is fixed and any change throws.
            if (DomainContext != null)
                throw new Exception(KeyPropertyChangeError);

            RaisePropertyChanging("Id");

            _Id = value;

            RaisePropertyChanged("Id");
        }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    [JsonProperty, DataMember]
    public string Description
    {
        get { return _Description; }

        set
        {
            if (_Description == value)
                return;

            RaisePropertyChanging("Description");

            _Description = value;

            RaisePropertyChanged("Description");
        }
    }
    /// <summary>
    /// Gets or sets the Is Archived flag.
    /// </summary>
    [JsonProperty, DataMember]
    public bool IsArchived
    {
        get { return _IsArchived; }

        set
        {
            if (_IsArchived == value)
                return;

            RaisePropertyChanging("IsArchived");

            _IsArchived = value;

            RaisePropertyChanged("IsArchived");
        }
    }
    /// <summary>
    /// Gets or sets the VariationGroup id.
    /// </summary>
    [JsonProperty, DataMember]
    public Guid? BOMGroupId
    {
        get { return _BOMGroupId; }

        set
        {
            if (_BOMGroupId == value)
                return;

            // Both parents are looked up before the field changes, since the old id is lost after;
            // when detached both are null and only this entity's own notifications fire.
            BOMGroupEntity oldParent = DomainContext != null ? (BOMGroupEntity)DomainContext.FindEntityByKey(typeof(BOMGroupEntity), _BOMGroupId) : null;

            BOMGroupEntity newParent = DomainContext != null ? (BOMGroupEntity)DomainContext.FindEntityByKey(typeof(BOMGroupEntity), value) : null;

            RaisePropertyChanging("BOMGroupId");
            // BOMGroup is derived from BOMGroupId, so its listeners are told too.
            RaisePropertyChanging("BOMGroup");

            if (oldParent != null)
                oldParent.RaisePropertyChanging("BOMs");

            if (newParent != null)
                newParent.RaisePropertyChanging("BOMs");

            _BOMGroupId = value;

            RaisePropertyChanged("BOMGroupId");
            RaisePropertyChanged("BOMGroup");

            if (oldParent != null)
                oldParent.RaisePropertyChanged("BOMs");

            if (newParent != null)
                newParent.RaisePropertyChanged("BOMs");
        }
    }
    /// <summary>
    /// Gets or sets the VariationGroup.
    /// </summary>
    public BOMGroupEntity BOMGroup
    {
        get
        {
            // Null when detached or when no group id is set.
            if (DomainContext == null || !BOMGroupId.HasValue)
                return null;

            return (BOMGroupEntity)DomainContext.FindEntityByEntityKey<BOMGroupEntity>(new EntityKey(typeof(BOMGroupEntity), BOMGroupId));
        }

        set
        {
            if (BOMGroup == value)
                return;

            if (value != null)
            {
                // The group must be attached to this BOM's own domain context, otherwise this
                // throws.
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);

                // The group's key is cast to Guid to become the stored id.
                BOMGroupId = (Guid)value.Key;
            }
            else
            {
                BOMGroupId = null;
            }

            RaisePropertyChanged("BOMGroup");
        }
    }
    /// <summary>
    /// Gets the BOMComponents.
    /// </summary>
    public IEnumerable<BOMComponentEntity> BOMComponents
    {
        get
        {
            List<BOMComponentEntity> unsortedBOMComponents = new List<BOMComponentEntity>();

            // Every component in the context is scanned, so cost grows with the whole set, not
            // just this BOM's components.
            foreach (BOMComponentEntity bc in DomainContext.GetEntitySet<BOMComponentEntity>())
            {
                if (bc.BOMId == (Guid)Key)
                {
                    unsortedBOMComponents.Add(bc);
                }
            }

            IEnumerable<BOMComponentEntity> sortedBOMComponents = unsortedBOMComponents;

            // The result is ordered by SortOrder; OrderBy is stable, so ties keep the set's order.
            OnSortBOMComponents(unsortedBOMComponents, ref sortedBOMComponents);

            return sortedBOMComponents;
        }
    }
    /// <summary>
    /// Gets the EstimateLines.
    /// </summary>
    public IEnumerable<EstimateLineEntity> EstimateLines
    {
        get
        {
            List<EstimateLineEntity> estimateLines = new List<EstimateLineEntity>();

            foreach (EstimateLineEntity el in DomainContext.GetEntitySet<EstimateLineEntity>())
            {
                // Key is never null here, so lines with a null BOMId never match.
                if (el.BOMId == (Guid?)Key)
                {
                    estimateLines.Add(el);
                }
            }
            return estimateLines;
        }
    }
    /// <summary>
    /// Gets the EstimateTemplateLines.
    /// </summary>
    public IEnumerable<EstimateTemplateLineEntity> EstimateTemplateLines
    {
        get
        {
            List<EstimateTemplateLineEntity> estimateTemplateLines = new List<EstimateTemplateLineEntity>();

            foreach (EstimateTemplateLineEntity etl in DomainContext.GetEntitySet<EstimateTemplateLineEntity>())
            {
                if (etl.BOMId == (Guid?)Key)
                {
                    estimateTemplateLines.Add(etl);
                }
            }
            return estimateTemplateLines;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Called when the parent collections need raising.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        // Raised against the group held in _BOMGroupId, which may be null.
        RaiseParentCollectionChanged(context, _BOMGroupId, typeof(BOMGroupEntity), "BOMs");
    }
    /// <summary>
    /// Called when the bOMComponents are sorted.
    /// </summary>
    private void OnSortBOMComponents(IEnumerable<BOMComponentEntity> bOMComponents, ref IEnumerable<BOMComponentEntity> sortedBOMComponents)
    {
        sortedBOMComponents = bOMComponents.OrderBy(bc => bc.SortOrder);
    }
    #endregion
}
