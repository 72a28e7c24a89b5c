/*
 * Models a job template whose scalar setters raise changing and changed notifications only when
 * the value differs. Its foreign-key setters also notify the old and new parent's JobTemplates
 * collection. Parents and child collections are resolved on demand from the attached
 * DomainContext, so nothing is cached and those lookups need the entity attached. Some setters run
 * follow-up hooks: FormattedDescription rewrites Description as plain text, TaxCalculationMethodId
 * rebuilds the tax method and recalculates line totals, and PriceGroupId alerts the user and
 * refreshes product prices. Most hooks skip their work while detached or during a copy operation.
 */
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace JalneTia;

[Metadata(typeof(JobTemplateEntityMetadata))]
public class JobTemplateEntity : Entity, IItemTemplate
{
    #region Fields

    private Guid _id;
    private string _description;
    private string _formattedDescription;
    private string _custom1;
    private string _custom2;
    private string _custom3;
    private string _custom4;
    private DateTime _createdOn;
    private string _createdBy;
    /// <summary>
    /// Stored tax method id, kept in step with _taxCalculationMethod through the setters of the two
    /// properties.
    /// </summary>
    private int _taxCalculationMethodId;
    private Guid? _jobTypeId;
    private Guid? _jobType2Id;
    /// <summary>
    /// Not nullable, unlike the job type ids; Guid.Empty means no price group, as the PriceGroup
    /// getter and setter treat it.
    /// </summary>
    private Guid _priceGroupId;

    private string _jobTemplateName;
    private byte[] _customerSignature;
    /// <summary>
    /// Cached lookup of TaxCalculationMethodId in TaxCalculationMethod.All, set on load and when
    /// the id changes while attached; it is not refreshed by id changes made while detached or
    /// during a copy.
    /// </summary>
    private TaxCalculationMethod _taxCalculationMethod;

    #endregion

    #region Key

    /// <summary>
    /// The key is the Id Guid; each child collection getter casts it back with (Guid)Key to compare
    /// with the child's JobTemplateId.
    /// </summary>
    public override object Key => Id;

    #endregion

    #region Properties

    [JsonProperty]
    [DataMember]
    public Guid Id
    {
        get { return _id; }
        set
        {
            // Reassigning the same id is a no-op, so it does not throw even when the entity is
            // attached.
            if (_id == value)
            {
                return;
            }

            // Once attached to a DomainContext the key is fixed; only a detached entity can change
            // its Id.
            if (DomainContext != null)
            {
                throw new Exception(KeyPropertyChangeError);
            }

            RaisePropertyChanging("Id");
            _id = value;
            RaisePropertyChanged("Id");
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
            {
                return;
            }
            RaisePropertyChanging("Description");
            _description = value;
            RaisePropertyChanged("Description");
            OnDescriptionChanged();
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
            {
                return;
            }
            RaisePropertyChanging("FormattedDescription");
            _formattedDescription = value;
            RaisePropertyChanged("FormattedDescription");
            OnFormattedDescriptionChanged();
        }
    }

    [JsonProperty]
    [DataMember]
    public string Custom1
    {
        get { return _custom1; }
        set
        {
            if (_custom1 == value)
            {
                return;
            }
            RaisePropertyChanging("Custom1");
            _custom1 = value;
            RaisePropertyChanged("Custom1");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Custom2
    {
        get { return _custom2; }
        set
        {
            if (_custom2 == value)
            {
                return;
            }
            RaisePropertyChanging("Custom2");
            _custom2 = value;
            RaisePropertyChanged("Custom2");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Custom3
    {
        get { return _custom3; }
        set
        {
            if (_custom3 == value)
            {
                return;
            }
            RaisePropertyChanging("Custom3");
            _custom3 = value;
            RaisePropertyChanged("Custom3");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Custom4
    {
        get { return _custom4; }
        set
        {
            if (_custom4 == value)
            {
                return;
            }
            RaisePropertyChanging("Custom4");
            _custom4 = value;
            RaisePropertyChanged("Custom4");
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
            {
                return;
            }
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
            {
                return;
            }
            RaisePropertyChanging("CreatedBy");
            _createdBy = value;
            RaisePropertyChanged("CreatedBy");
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
            {
                return;
            }
            RaisePropertyChanging("TaxCalculationMethodId");
            _taxCalculationMethodId = value;
            RaisePropertyChanged("TaxCalculationMethodId");
            // Runs after the changed notification so the hook reads the new id.
            OnTaxCalculationMethodIdChanged();
        }
    }

    [JsonProperty]
    [DataMember]
    public Guid? JobTypeId
    {
        get { return _jobTypeId; }
        set
        {
            if (_jobTypeId == value)
            {
                return;
            }

            // Both parents are looked up before the field changes, because the old id is needed to
            // find the old parent; each is null when the entity is detached.
            JobTypeEntity oldParent = DomainContext?.FindEntityByKey(typeof(JobTypeEntity), _jobTypeId) as JobTypeEntity;
            JobTypeEntity newParent = DomainContext?.FindEntityByKey(typeof(JobTypeEntity), value) as JobTypeEntity;

            // Changing notifications for this entity and both parents fire before the assignment
            // and changed notifications after it; e.g. moving from type A to type B brackets
            // JobTemplates on both A and B.
            RaisePropertyChanging("JobTypeId");
            RaisePropertyChanging("JobType");
            oldParent?.RaisePropertyChanging("JobTemplates");
            newParent?.RaisePropertyChanging("JobTemplates");

            _jobTypeId = value;
            RaisePropertyChanged("JobTypeId");
            RaisePropertyChanged("JobType");
            oldParent?.RaisePropertyChanged("JobTemplates");
            newParent?.RaisePropertyChanged("JobTemplates");
        }
    }

    [JsonProperty]
    [DataMember]
    public Guid? JobType2Id
    {
        get { return _jobType2Id; }
        set
        {
            if (_jobType2Id == value)
            {
                return;
            }

            // Same parent lookup and bracketed notification order as JobTypeId, against
            // JobType2Entity.
            JobType2Entity oldParent = DomainContext?.FindEntityByKey(typeof(JobType2Entity), _jobType2Id) as JobType2Entity;
            JobType2Entity newParent = DomainContext?.FindEntityByKey(typeof(JobType2Entity), value) as JobType2Entity;

            RaisePropertyChanging("JobType2Id");
            RaisePropertyChanging("JobType2");
            oldParent?.RaisePropertyChanging("JobTemplates");
            newParent?.RaisePropertyChanging("JobTemplates");

            _jobType2Id = value;
            RaisePropertyChanged("JobType2Id");
            RaisePropertyChanged("JobType2");
            oldParent?.RaisePropertyChanged("JobTemplates");
            newParent?.RaisePropertyChanged("JobTemplates");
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
            {
                return;
            }

            // Same pattern as the job type ids, against PriceGroupEntity, using the non-nullable
            // Guid key.
            PriceGroupEntity oldParent = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), _priceGroupId) as PriceGroupEntity;
            PriceGroupEntity newParent = DomainContext?.FindEntityByKey(typeof(PriceGroupEntity), value) as PriceGroupEntity;

            RaisePropertyChanging("PriceGroupId");
            RaisePropertyChanging("PriceGroup");
            oldParent?.RaisePropertyChanging("JobTemplates");
            newParent?.RaisePropertyChanging("JobTemplates");

            _priceGroupId = value;
            RaisePropertyChanged("PriceGroupId");
            RaisePropertyChanged("PriceGroup");
            oldParent?.RaisePropertyChanged("JobTemplates");
            newParent?.RaisePropertyChanged("JobTemplates");
            // The price group hook runs last, after every notification, so it reads the new
            // PriceGroup.
            OnPriceGroupChanged();
        }
    }

    [JsonProperty]
    [DataMember]
    public string JobTemplateName
    {
        get { return _jobTemplateName; }
        set
        {
            if (_jobTemplateName == value)
            {
                return;
            }
            RaisePropertyChanging("JobTemplateName");
            _jobTemplateName = value;
            RaisePropertyChanged("JobTemplateName");
            OnJobTemplateNameChanged();
        }
    }

    #endregion

    #region Navigation Properties

    public JobTypeEntity JobType
    {
        // Null when detached or when no id is set; otherwise the parent is looked up in the
        // context on every read.
        get { return (DomainContext != null && JobTypeId.HasValue) ? DomainContext.FindEntityByEntityKey<JobTypeEntity>(new EntityKey(typeof(JobTypeEntity), JobTypeId)) : null; }
        set
        {
            if (JobType == value)
            {
                return;
            }

            if (value != null)
            {
                // The assigned parent must belong to this entity's own context; a detached parent,
                // a detached template, or a different context throws.
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                {
                    throw new Exception(NavigationPropertyDomainContextError);
                }
                // Goes through the id setter, so the full id notification path runs; the JobType
                // changed notification below is raised once more afterward.
                JobTypeId = (Guid?)value.Key;
            }
            else
            {
                JobTypeId = null;
            }

            RaisePropertyChanged("JobType");
        }
    }

    public JobType2Entity JobType2
    {
        get { return (DomainContext != null && JobType2Id.HasValue) ? DomainContext.FindEntityByEntityKey<JobType2Entity>(new EntityKey(typeof(JobType2Entity), JobType2Id)) : null; }
        set
        {
            if (JobType2 == value)
            {
                return;
            }

            if (value != null)
            {
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                {
                    throw new Exception(NavigationPropertyDomainContextError);
                }
                JobType2Id = (Guid?)value.Key;
            }
            else
            {
                JobType2Id = null;
            }

            RaisePropertyChanged("JobType2");
        }
    }

    public PriceGroupEntity PriceGroup
    {
        // Guid.Empty counts as unset here, matching the value the setter writes when given null.
        get { return (DomainContext != null && PriceGroupId != default(Guid)) ? DomainContext.FindEntityByEntityKey<PriceGroupEntity>(new EntityKey(typeof(PriceGroupEntity), PriceGroupId)) : null; }
        set
        {
            if (PriceGroup == value)
            {
                return;
            }

            if (value != null)
            {
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                {
                    throw new Exception(NavigationPropertyDomainContextError);
                }
                // Unboxes the parent's key, so that key must be a Guid.
                PriceGroupId = (Guid)value.Key;
            }
            else
            {
                PriceGroupId = default(Guid);
            }

            RaisePropertyChanged("PriceGroup");
        }
    }

    public IEnumerable<JobTemplateMiscCostEntity> JobTemplateMiscCosts
    {
        get
        {
            // Filters the context's whole misc cost set by this template's Id into a list, then
            // the sort hook orders it by SortOrder; every read repeats the query.
            List<JobTemplateMiscCostEntity> jobTemplateMiscCosts = DomainContext.GetEntitySet<JobTemplateMiscCostEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            // Starts as the unsorted list so the hook's ref parameter has a value to replace.
            IEnumerable<JobTemplateMiscCostEntity> sortedJobTemplateMiscCosts = jobTemplateMiscCosts;
            OnSortJobTemplateMiscCosts(jobTemplateMiscCosts, ref sortedJobTemplateMiscCosts);
            return sortedJobTemplateMiscCosts;
        }
    }

    public IEnumerable<JobTemplateNoteEntity> JobTemplateNotes
    {
        get
        {
            List<JobTemplateNoteEntity> jobTemplateNotes = DomainContext.GetEntitySet<JobTemplateNoteEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            IEnumerable<JobTemplateNoteEntity> sortedJobTemplateNotes = jobTemplateNotes;
            // Notes are ordered by CreatedOn rather than SortOrder.
            OnSortJobTemplateNotes(jobTemplateNotes, ref sortedJobTemplateNotes);
            return sortedJobTemplateNotes;
        }
    }

    public IEnumerable<JobTemplateNoteAttachmentEntity> JobTemplateNoteAttachments
    {
        get
        {
            List<JobTemplateNoteAttachmentEntity> jobTemplateNoteAttachments = DomainContext.GetEntitySet<JobTemplateNoteAttachmentEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            // Attachments are returned in entity set order, with no sort hook.
            return jobTemplateNoteAttachments;
        }
    }

    public IEnumerable<JobTemplateProductEntity> JobTemplateProducts
    {
        get
        {
            List<JobTemplateProductEntity> jobTemplateProducts = DomainContext.GetEntitySet<JobTemplateProductEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            IEnumerable<JobTemplateProductEntity> sortedJobTemplateProducts = jobTemplateProducts;
            OnSortJobTemplateProducts(jobTemplateProducts, ref sortedJobTemplateProducts);
            return sortedJobTemplateProducts;
        }
    }

    public IEnumerable<JobTemplateStaffMemberEntity> JobTemplateStaffMembers
    {
        get
        {
            List<JobTemplateStaffMemberEntity> jobTemplateStaffMembers = DomainContext.GetEntitySet<JobTemplateStaffMemberEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();
            return jobTemplateStaffMembers;
        }
    }

    public IEnumerable<JobTemplateTaskEntity> JobTemplateTasks
    {
        get
        {
            List<JobTemplateTaskEntity> jobTemplateTasks = DomainContext.GetEntitySet<JobTemplateTaskEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            IEnumerable<JobTemplateTaskEntity> sortedJobTemplateTasks = jobTemplateTasks;
            OnSortJobTemplateTasks(jobTemplateTasks, ref sortedJobTemplateTasks);
            return sortedJobTemplateTasks;
        }
    }

    public IEnumerable<JobTemplateTaskStaffMemberEntity> JobTemplateTaskStaffMembers
    {
        get
        {
            List<JobTemplateTaskStaffMemberEntity> jobTemplateTaskStaffMembers = DomainContext.GetEntitySet<JobTemplateTaskStaffMemberEntity>()
                .Where(e => e.JobTemplateId == (Guid)Key)
                .ToList();

            // Task staff links are matched on JobTemplateId and returned unsorted.
            return jobTemplateTaskStaffMembers;
        }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Announces JobTemplates on each of the three possible parent types in the given context, one
    /// call per foreign key, passing each current id as it stands.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        RaiseParentCollectionChanged(context, JobTypeId, typeof(JobTypeEntity), "JobTemplates");
        RaiseParentCollectionChanged(context, JobType2Id, typeof(JobType2Entity), "JobTemplates");
        RaiseParentCollectionChanged(context, PriceGroupId, typeof(PriceGroupEntity), "JobTemplates");
    }

    #endregion

    #region Private Methods

    private void OnDescriptionChanged()
    {
        // Skipped while detached or copying, so DetailCaption is re-announced only for edits to an
        // attached entity.
        if (DomainContext == null || InCopyOperation)
        {
            return;
        }
        RaisePropertyChanged("DetailCaption");
    }

    private void OnFormattedDescriptionChanged()
    {
        // Runs on every FormattedDescription change, attached or not, and goes through the
        // Description setter, so a plain text equal to the current Description raises nothing
        // further.
        Description = HtmlConverter.ConvertToPlainText(FormattedDescription);
    }

    private void OnTaxCalculationMethodIdChanged()
    {
        if (DomainContext == null || InCopyOperation)
        {
            return;
        }

        // Rebuilds the method object from the id first, so that the recalculations below use the
        // new method.
        TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

        // A no-tax id moves every misc cost to no tax; any other id restores default tax on them.
        // Products are not switched, only recalculated below.
        if (TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax)
        {
            SetToNoTax();
        }
        else
        {
            SetToDefaultTax();
        }

        // After the switch each product and misc cost recalculates its totals, then the three
        // materials totals and HasNoTax are re-announced.
        foreach (JobTemplateProductEntity jobTemplateProduct in JobTemplateProducts)
        {
            jobTemplateProduct.CalcTotals();
        }

        foreach (JobTemplateMiscCostEntity jobTemplateMiscCost in JobTemplateMiscCosts)
        {
            jobTemplateMiscCost.CalcTotals();
        }

        RaiseMaterialsTotalsChanged();
        RaisePropertyChanged("HasNoTax");
    }

    private void OnPriceGroupChanged()
    {
        if (DomainContext == null || InCopyOperation)
        {
            return;
        }

        // Nothing happens when the price group was cleared or the template has no products;
        // otherwise the user is alerted before product prices refresh.
        if (PriceGroup == null)
        {
            return;
        }

        if (!JobTemplateProducts.Any())
        {
            return;
        }

        // A period is appended to the format string, and the new group's Description fills its
        // first placeholder.
        string message = string.Format(AppStrings.JobPriceGroupChangeMessage + ".", PriceGroup.Description);
        ServiceManager.UserInterfaceService.Alert(message);

        RefreshJobProductPrices();
    }

    private void OnJobTemplateNameChanged()
    {
        // TemplateName reads JobTemplateName, so its listeners are told too.
        RaisePropertyChanged("TemplateName");
    }

    private void OnSortJobTemplateMiscCosts(IEnumerable<JobTemplateMiscCostEntity> jobTemplateMiscCosts, ref IEnumerable<JobTemplateMiscCostEntity> sortedJobTemplateMiscCosts)
    {
        // OrderBy is deferred and stable: the order is computed when the result is enumerated, and
        // items with equal SortOrder keep their list order.
        sortedJobTemplateMiscCosts = jobTemplateMiscCosts.OrderBy(jtmc => jtmc.SortOrder);
    }

    private void OnSortJobTemplateNotes(IEnumerable<JobTemplateNoteEntity> jobTemplateNotes, ref IEnumerable<JobTemplateNoteEntity> sortedJobTemplateNotes)
    {
        sortedJobTemplateNotes = jobTemplateNotes.OrderBy(jn => jn.CreatedOn);
    }

    private void OnSortJobTemplateProducts(IEnumerable<JobTemplateProductEntity> jobTemplateProducts, ref IEnumerable<JobTemplateProductEntity> sortedJobTemplateProducts)
    {
        sortedJobTemplateProducts = jobTemplateProducts.OrderBy(jtp => jtp.SortOrder);
    }

    private void OnSortJobTemplateTasks(IEnumerable<JobTemplateTaskEntity> jobTemplateTasks, ref IEnumerable<JobTemplateTaskEntity> sortedJobTemplateTasks)
    {
        sortedJobTemplateTasks = jobTemplateTasks.OrderBy(jt => jt.SortOrder);
    }

    #endregion

    #region Template

    /// <summary>
    /// Reads and writes JobTemplateName directly, so a write runs that property's checks and
    /// notifications.
    /// </summary>
    public string TemplateName
    {
        get { return JobTemplateName; }
        set { JobTemplateName = value; }
    }

    #endregion

    #region Properties

    public bool CanUpdateTasks
    {
        get
        {
            try
            {
                // True when the current staff member's role can dispatch or access jobs; any
                // exception while reading that chain, such as a null staff member, gives false.
                return AppContext.Current.StaffMember.Role.CanDispatchJobs ||
                    AppContext.Current.StaffMember.Role.CanAccessJobs;
            }
            catch
            {
                return false;
            }
        }
    }

    public bool IsNew
    {
        get
        {
            try
            {
                StaffMemberEntity currentStaffMember = AppContext.Current.StaffMember;
                // True only when a staff link on this template points to the current staff member
                // and is itself marked new; any exception gives false.
                return JobTemplateStaffMembers.Any(jtsm => jtsm.StaffMember == currentStaffMember && jtsm.IsNew);
            }
            catch
            {
                return false;
            }
        }
    }

    public string IsNewCaption
    {
        // Empty string when not new, so a bound caption shows nothing.
        get { return IsNew ? AppStrings.New : ""; }
    }

    [JsonProperty]
    [DataMember]
    public string CustomerSignatureBase64String { get; set; }

    public string StaffCaption
    {
        get
        {
            // The DomainContext check comes first and short-circuits, so no staff query runs while
            // detached; the caption is AppStrings.None then and when no staff are linked.
            if (DomainContext == null || !JobTemplateStaffMembers.Any())
            {
                return AppStrings.None;
            }
            // Joins the linked staff members' full names with the comma helper, in entity set
            // order.
            return StringHelper.GetCommaSeparatedString(JobTemplateStaffMembers.Select(jtsm => jtsm.StaffMember.FullName));
        }
    }

    public string DetailCaption
    {
        get
        {
            StringBuilder sb = new();
            // The caption holds only the Description, and only when it has non-whitespace text;
            // otherwise it is empty.
            if (!string.IsNullOrWhiteSpace(Description))
            {
                if (sb.Length != 0)
                {
                    sb.Append(Environment.NewLine);
                }
                sb.Append(Description);
            }
            return sb.ToString();
        }
    }

    #endregion

    #region Customer Signature

    public byte[] CustomerSignature
    {
        get { return _customerSignature; }
        set
        {
            // Sets the bytes and the Base64 copy together with no equality check, so every
            // assignment raises CustomerSignature; null clears both.
            _customerSignature = value;
            CustomerSignatureBase64String = value == null ? null : Convert.ToBase64String(value);
            RaisePropertyChanged("CustomerSignature");
        }
    }

    #endregion

    #region Materials

    public decimal MaterialsTotalCost
    {
        get
        {
            // Sums products and misc costs separately and adds the two; e.g. products costing 10
            // and 5 plus a misc cost of 3 give 18. Each Sum reruns its collection query.
            decimal productTotal = JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.CostAmount);
            decimal miscCostTotal = JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.CostAmount);
            return productTotal + miscCostTotal;
        }
    }

    public decimal MaterialsTotalAmount
    {
        get
        {
            // Same two-part sum over the sale amounts.
            decimal productTotal = JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.Amount);
            decimal miscCostTotal = JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.Amount);
            return productTotal + miscCostTotal;
        }
    }

    public decimal MaterialsGrossProfit
    {
        get
        {
            // Same two-part sum over gross profit.
            decimal productTotal = JobTemplateProducts.Sum(jobTemplateProduct => jobTemplateProduct.GrossProfit);
            decimal miscCostTotal = JobTemplateMiscCosts.Sum(jobTemplateMiscCost => jobTemplateMiscCost.GrossProfit);
            return productTotal + miscCostTotal;
        }
    }

    public bool HasNoTax
    {
        // Compares the stored id, not the cached method object, so it holds even when no method is
        // cached.
        get { return TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax; }
    }

    #endregion

    #region Tax

    public TaxCalculationMethod TaxCalculationMethod
    {
        get { return _taxCalculationMethod; }
        set
        {
            if (_taxCalculationMethod == value)
            {
                return;
            }

            _taxCalculationMethod = value;
            // A null method stores the exclusive tax id. Assigning the id can re-enter this setter
            // through OnTaxCalculationMethodIdChanged; that nested call stops at the equality
            // check when the looked-up method equals the one just stored.
            TaxCalculationMethodId = value?.Id ?? (int)TaxCalculationMethod.TaxIdExclusive;
            RaisePropertyChanged("TaxCalculationMethod");
        }
    }

    #endregion

    #region Tasks

    public bool HasTasks
    {
        get { return JobTemplateTasks.Any(); }
    }

    #endregion

    #region Change Tracking

    protected override void OnRaisePropertyChanged(string propertyName)
    {
        // A change to either materials collection re-announces the three totals; an EntityState
        // change to any state but Unchanged re-announces CanUpdateTasks.
        if (propertyName == "JobTemplateProducts" || propertyName == "JobTemplateMiscCosts")
        {
            RaiseMaterialsTotalsChanged();
        }
        else if (propertyName == "EntityState" && EntityState != EntityState.Unchanged)
        {
            RaisePropertyChanged("CanUpdateTasks");
        }
    }

    protected override void OnCommitted(DomainContext context)
    {
        // After commit the Base64 copy is dropped; the signature bytes stay.
        CustomerSignatureBase64String = null;
    }

    #endregion

    #region Other

    /// <summary>
    /// Asks each product to refresh its unit price; OnPriceGroupChanged calls this after a price
    /// group change.
    /// </summary>
    public void RefreshJobProductPrices()
    {
        foreach (JobTemplateProductEntity jobTemplateProduct in JobTemplateProducts)
        {
            jobTemplateProduct.RefreshUnitPrice();
        }
    }

    public void RaiseStaffCaptionChanged()
    {
        RaisePropertyChanged("StaffCaption");
    }

    public void RaiseTasksChanged()
    {
        RaisePropertyChanged("JobTemplateTasks");
        RaisePropertyChanged("HasTasks");
    }

    /// <summary>
    /// A no-tax template always gets the system no-tax rate and ignores the preferred rate;
    /// otherwise the preferred rate wins and the system default replaces null.
    /// </summary>
    public TaxRateEntity GetDefaultTaxRate(TaxRateEntity preferedTaxRate)
    {
        if (TaxCalculationMethodId == (int)TaxCalculationMethod.NoTaxIdNoTax)
        {
            return AppContext.Current.SystemOptions.DefaultNoTaxTaxRate;
        }
        return preferedTaxRate ?? AppContext.Current.SystemOptions.DefaultTaxRate;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Switches each misc cost to no tax and re-announces the totals;
    /// OnTaxCalculationMethodIdChanged announces them once more after recalculating.
    /// </summary>
    private void SetToNoTax()
    {
        foreach (JobTemplateMiscCostEntity jobTemplateMiscCost in JobTemplateMiscCosts)
        {
            jobTemplateMiscCost.SetToNoTax();
        }

        RaiseMaterialsTotalsChanged();
    }

    private void SetToDefaultTax()
    {
        foreach (JobTemplateMiscCostEntity jobTemplateMiscCost in JobTemplateMiscCosts)
        {
            jobTemplateMiscCost.SetToDefaultTax();
        }

        RaiseMaterialsTotalsChanged();
    }

    #endregion

    #region Protected Methods

    protected override void OnLoaded(DomainContext context)
    {
        // Rebuilds the cached tax method from the loaded id, then re-announces the child
        // collections and totals so bindings read the loaded data.
        TaxCalculationMethod = CreateTaxCalculationMethod(TaxCalculationMethodId);

        RaisePropertyChanged("JobTemplateTasks");
        RaisePropertyChanged("JobTemplateNotes");
        RaisePropertyChanged("JobTemplateProducts");
        RaisePropertyChanged("JobTemplateMiscCosts");

        RaiseMaterialsTotalsChanged();
    }

    protected override void OnReverted(DomainContext context)
    {
        // After a revert, the new flag and the staff caption may differ, so both are re-announced.
        RaiseIsNewChanged();
        RaiseStaffCaptionChanged();
    }

    #endregion

    #region Helpers

    public void RaiseMaterialsTotalsChanged()
    {
        RaisePropertyChanged("MaterialsTotalCost");
        RaisePropertyChanged("MaterialsTotalAmount");
        RaisePropertyChanged("MaterialsGrossProfit");
    }

    public void RaiseIsNewChanged()
    {
        RaisePropertyChanged("IsNew");
        RaisePropertyChanged("IsNewCaption");
    }

    private TaxCalculationMethod CreateTaxCalculationMethod(int taxCalculationMethodId)
    {
        // Returns null when no method in All has the given id.
        return TaxCalculationMethod.All.FirstOrDefault(tcm => tcm.Id == taxCalculationMethodId);
    }

    #endregion

    #region Metadata

    public class JobTemplateEntityMetadata
    {
        /// <summary>
        /// JobTemplateName must have a value and is described by the TemplateName entry of
        /// AppStrings.
        /// </summary>
        [ValueRequired]
        [Description(typeof(AppStrings), "TemplateName")]
        public string JobTemplateName { get; set; }
    }

    #endregion
}
