/*
 * Stores one tax-rate row of a template's totals: an id, a description, a rate, an amount and a
 * total, plus a key that links it to a parent template. Each setter ignores a value equal to the
 * current one. Otherwise it raises a changing notice, assigns the value, then raises a changed
 * notice. The template is kept only as EstimateTemplateId and is looked up through the entity's
 * DomainContext on every read. A detached row therefore has no template, and TotalCaption shows
 * just its Description. Changing the link notifies the EstimateTemplateTaxTotals collection on
 * both the old and the new template.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// Tax line in a template's totals, with one entry for each rate.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506")]
    public class EstimateTemplateTaxTotalEntity : Entity
    {
        #region Fields
        /// <summary>
        /// Backing fields for the properties below. A new instance has _estimateTemplateId equal to
        /// Guid.Empty, which the EstimateTemplate getter reads as no template.
        /// </summary>
        private System.Guid _id;
        private string _description;
        private decimal _rate;
        private decimal _amount;
        private decimal _total;
        private System.Guid _estimateTemplateId;
        #endregion

        #region Properties
        /// <summary>
        /// Decimal compares by value, so a Rate of 0.00 also counts as zero here.
        /// </summary>
        public bool IsZeroRate
        {
            get { return Rate == 0; }
        }

        /// <summary>
        /// The caption wording depends on the template's tax calculation method, exclusive or
        /// inclusive. Any other method, or a detached entity, shows the bare Description.
        /// </summary>
        public string TotalCaption
        {
            get
            {
                // Description is the fallback and has no null check, so a null Description gives a
                // null caption when the template is missing.
                var result = Description;
                if (EstimateTemplate == null)
                    return result;
                switch (EstimateTemplate.TaxCalculationMethodId)
                {
                    case TaxCalculationMethod.TaxIdExclusive:
                        // string.Format puts Description wherever the resource string holds {0}.
                        result = string.Format(AppStrings.ExclusiveTaxTotalCaption, Description);
                        break;
                    case TaxCalculationMethod.TaxIdInclusive:
                        result = string.Format(AppStrings.InclusiveTaxTotalCaption, Description);
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// TotalCaption depends on the parent template, which raises no notification of its own.
        /// Call this after changing the template's TaxCalculationMethodId.
        /// </summary>
        public void UpdateTotalCaption()
        {
            RaisePropertyChanged("TotalCaption");
        }
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public override Object Key
        {
            // Key returns Id, so lookups of this type by EntityKey go through the Guid id.
            get { return this.Id; }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public System.Guid Id
        {
            get { return this._id; }
            set
            {
                if (this._id != value)
                {
                    // Once the entity belongs to a context, changing Id throws, so the id must be
                    // set before the entity is added.
                    if (this.DomainContext != null)
                        throw new System.Exception(Entity.KeyPropertyChangeError);
                    this.RaisePropertyChanging("Id");
                    this._id = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public String Description
        {
            get { return this._description; }
            set
            {
                // String != compares contents, so assigning an equal string raises no notices.
                if (this._description != value)
                {
                    this.RaisePropertyChanging("Description");
                    this._description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal Rate
        {
            get { return this._rate; }
            set
            {
                // Decimal != ignores trailing zeros. With 0.1 stored, assigning 0.10 counts as no
                // change, and IsZeroRate is not raised either.
                if (this._rate != value)
                {
                    this.RaisePropertyChanging("Rate");
                    this._rate = value;
                    this.RaisePropertyChanged("Rate");
                    // IsZeroRate is derived from Rate, so its change is raised after Rate's own.
                    OnRateChanged();
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal Amount
        {
            get { return this._amount; }
            set
            {
                if (this._amount != value)
                {
                    // Amount and Total are stored exactly as given. Setting one does not recompute
                    // the other or raise any derived notice.
                    this.RaisePropertyChanging("Amount");
                    this._amount = value;
                    this.RaisePropertyChanged("Amount");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Decimal Total
        {
            get { return this._total; }
            set
            {
                if (this._total != value)
                {
                    this.RaisePropertyChanging("Total");
                    this._total = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }

        [DataMemberAttribute]
        [JsonPropertyAttribute]
        public Guid EstimateTemplateId
        {
            get { return this._estimateTemplateId; }
            set
            {
                // Both the old and new templates are notified, so their EstimateTemplateTaxTotals
                // lists stay in step.
                if (this._estimateTemplateId != value)
                {
                    // Both lookups run before the key changes, so the old id still finds the
                    // previous template. With no DomainContext both results are null, and only
                    // this entity's own notices fire.
                    var previousValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), _estimateTemplateId);
                    var newValue = this.DomainContext?.FindEntityByKey(typeof(EstimateTemplateEntity), value);
                    this.RaisePropertyChanging("EstimateTemplateId");
                    this.RaisePropertyChanging("EstimateTemplate");
                    previousValue?.RaisePropertyChanging("EstimateTemplateTaxTotals");
                    newValue?.RaisePropertyChanging("EstimateTemplateTaxTotals");
                    this._estimateTemplateId = value;
                    this.RaisePropertyChanged("EstimateTemplateId");
                    this.RaisePropertyChanged("EstimateTemplate");
                    previousValue?.RaisePropertyChanged("EstimateTemplateTaxTotals");
                    newValue?.RaisePropertyChanged("EstimateTemplateTaxTotals");
                }
            }
        }

        /// <summary>
        /// Returns null when the entity is detached or the id is empty. The value assigned must
        /// share this entity's DomainContext.
        /// </summary>
        public EstimateTemplateEntity EstimateTemplate
        {
            get
            {
                // default(Guid) is Guid.Empty, the value that stands for no template.
                if (this.DomainContext == null || EstimateTemplateId == default(Guid))
                    return null;
                return this.DomainContext.FindEntityByEntityKey<EstimateTemplateEntity>(new EntityKey(typeof(EstimateTemplateEntity), EstimateTemplateId));
            }
            set
            {
                // The comparison is against the resolved template, so assigning the template that
                // is already linked raises nothing.
                if (this.EstimateTemplate != value)
                {
                    if (value != null)
                    {
                        // A template from another context, or either side being detached, throws.
                        // This stops a key being stored that this entity's context could not
                        // resolve.
                        if (value.DomainContext == null || this.DomainContext == null || value.DomainContext != this.DomainContext)
                            throw new System.Exception(Entity.NavigationPropertyDomainContextError);
                        this.EstimateTemplateId = (Guid)value.Key;
                    }
                    else
                    {
                        // Clearing writes Guid.Empty, which the getter turns back into null.
                        this.EstimateTemplateId = default(System.Guid);
                    }
                    this.RaisePropertyChanged("EstimateTemplate");
                }
            }
        }
        #endregion
        #region Navigation handling methods
        protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
        {
            // The backing field is passed, so only the template's EstimateTemplateTaxTotals
            // collection is notified for this relation.
            RaiseParentCollectionChanged(context, _estimateTemplateId, typeof(EstimateTemplateEntity), "EstimateTemplateTaxTotals");
        }
        #endregion

        private void OnRateChanged()
        {
            RaisePropertyChanged("IsZeroRate");
        }
    }
}
