/*
 * Holds one typed set for each kind of business record the app works with, offers filtered and
 * sorted views over several of them, and sends local changes to the server through
 * SubmitChangesRequests. A static Default instance is built when the type is first used and can be
 * replaced by ResetDefault. Submitting starts from GetModifiedEntity, which picks the changed
 * entities, and the public submit methods split them into textual records and attachments. The
 * textual batch is sent first as one request, then each attachment in its own request, each built
 * by GetSubmitChangesData as typed change sets that pair current and original state. On success
 * the entities are committed, while server errors are copied back onto the entities as validation
 * errors and conflicts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JalneTia.Common.Services;
using System.Threading.Tasks;
using System.IO;
using JalneTia.Common.Data.Repositories.Legacy.Response;

namespace JalneTia {
    /// <summary>
    /// Each EntitySet property below holds the records of one entity type, the IEnumerable
    /// properties are query views over those sets, and the methods at the end send pending changes.
    /// </summary>
    public class MellatraDomainContext : DomainContext, IDomainContext, IEntitySetCollections, IFilteredEntitySetCollections {
        /// <summary>
        /// Gets or sets the default instance of the domain context for this application.
        /// This is treated as a singleton.
        /// </summary>
        public static MellatraDomainContext Default {
            // Assigned only by ResetDefault, which the static constructor runs before any member
            // of this class is first used, so Default is set whenever it is read through this
            // class.
            get; private set;
        }
        
        /// <summary>
        /// Each EntitySet is created once in the constructor and has a private setter, so callers
        /// cannot swap the set. Forms, SystemCurrencies and SystemTimeZones are the exceptions,
        /// since their setters are public.
        /// </summary>
        public EntitySet<SystemOptionEntity> SystemOptions {
            get; private set;
        }

        public EntitySet<RoleEntity> Roles {
            get; private set;
        }

        public EntitySet<CountryEntity> Countries {
            get; private set;
        }

        public EntitySet<PriceGroupEntity> PriceGroups {
            get; private set;
        }

        public IEnumerable<PriceGroupEntity> ActivePriceGroups {
            get {
                // This is a deferred query, so the filter and sort run again on each enumeration
                // and reflect the set's current contents. A record is left out only when
                // IsArchived is true, and the rest are ordered by Description. The other Active
                // views use the same archive rule.
                return this.PriceGroups.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<DocumentFormatEntity> DocumentFormats {
            get; private set;
        }

        public IEnumerable<DocumentFormatEntity> ActiveDocumentFormats {
            get {
                return this.DocumentFormats.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<WorkTypeEntity> WorkTypes {
            get; private set;
        }

        public IEnumerable<WorkTypeEntity> ActiveWorkTypes {
            get {
                return this.WorkTypes.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<WorkTypeRateEntity> WorkTypeRates {
            get; private set;
        }

        public EntitySet<TaxRateEntity> TaxRates {
            get; private set;
        }

        public IEnumerable<TaxRateEntity> ActiveTaxRates {
            get {
                return this.TaxRates.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<EmailTemplateEntity> EmailTemplates {
            get; private set;
        }

        public IEnumerable<EmailTemplateEntity> ActiveEmailTemplates {
            get {
                return this.EmailTemplates.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<ProductEntity> Products {
            get; private set;
        }

        public EntitySet<ProductGroupEntity> ProductGroups {
            get; private set;
        }

        public EntitySet<ProductPriceEntity> ProductPrices {
            get; private set;
        }

        public EntitySet<BOMEntity> BOMs {
            get; private set;
        }

        public EntitySet<BOMComponentEntity> BOMComponents {
            get; private set;
        }

        public EntitySet<BOMGroupEntity> BOMGroups {
            get; private set;
        }

        public EntitySet<StaffMemberEntity> StaffMembers {
            get; private set;
        }

        public IEnumerable<StaffMemberEntity> CompanyStaffMembers {
            get {
                // Returns every record whose Type is StaffMember, archived ones included, ordered
                // by FullName. Connections and pending connections are excluded.
                return this.StaffMembers.Where(e => e.Type == StaffMemberType.StaffMember).OrderBy(e => e.FullName);
            }
        }

        public IEnumerable<StaffMemberEntity> ActiveStaffMembers {
            get {
                // Works like CompanyStaffMembers but also drops records whose IsArchived is true.
                return this.StaffMembers.Where(e => e.Type == StaffMemberType.StaffMember && e.IsArchived != true).OrderBy(e => e.FullName);
            }
        }

        public EntitySet<StaffMemberPreferenceEntity> StaffMemberPreferences {
            get; private set;
        }

        public EntitySet<CertificationLicenceEntity> CertificationLicences {
            get; private set;
        }

        public EntitySet<CustomerEntity> Customers {
            get; private set;
        }

        public EntitySet<CustomerLocationEntity> CustomerLocations {
            get; private set;
        }

        public EntitySet<CustomerNoteEntity> CustomerNotes {
            get; private set;
        }

        public EntitySet<CustomerNoteAttachmentEntity> CustomerNoteAttachments {
            get; private set;
        }

        public EntitySet<SupplierEntity> Suppliers {
            get; private set;
        }

        public EntitySet<SupplierNoteEntity> SupplierNotes {
            get; private set;
        }

        public EntitySet<SupplierNoteAttachmentEntity> SupplierNoteAttachments {
            get; private set;
        }

        public EntitySet<JobEntity> Jobs {
            get; private set;
        }

        public EntitySet<JobSubcontractorEntity> JobSubContractors {
            get; private set;
        }

        public EntitySet<JobStatusEntity> JobStatuses {
            get; private set;
        }

        public IEnumerable<JobStatusEntity> ActiveJobStatuses {
            get {
                // Ordered by the SortOrder value rather than alphabetically by Description.
                return this.JobStatuses.Where(e => e.IsArchived != true).OrderBy(e => e.SortOrder);
            }
        }

        public EntitySet<JobTimerEntity> JobTimers {
            get; private set;
        }

        public EntitySet<JobTypeEntity> JobTypes {
            get; private set;
        }

        public IEnumerable<JobTypeEntity> ActiveJobTypes {
            get {
                return this.JobTypes.Where(e => e.IsArchived != true).OrderBy(e => e.SortOrder).OrderBy(e => e.SortOrder);
            }
        }

        public EntitySet<JobType2Entity> JobType2s {
            get; private set;
        }

        public IEnumerable<JobType2Entity> ActiveJobType2s {
            get {
                return this.JobType2s.Where(e => e.IsArchived != true).OrderBy(e => e.SortOrder);
            }
        }

        public EntitySet<JobTaskEntity> JobTasks {
            get; private set;
        }

        public EntitySet<JobTaskStaffMemberEntity> JobTaskStaffMembers {
            get; private set;
        }

        public EntitySet<JobStaffMemberEntity> JobStaffMembers {
            get; private set;
        }

        public EntitySet<JobNoteEntity> JobNotes {
            get; private set;
        }

        public EntitySet<JobNoteAttachmentEntity> JobNoteAttachments {
            get; private set;
        }

        public EntitySet<JobProductEntity> JobProducts {
            get; private set;
        }

        public EntitySet<JobMiscCostEntity> JobMiscCosts {
            get; private set;
        }

        public EntitySet<RecurringJobEntity> RecurringJobs {
            get; private set;
        }

        public EntitySet<RecurringJobStaffMemberEntity> RecurringJobStaffMembers {
            get; private set;
        }

        public EntitySet<InvoiceEntity> Invoices {
            get; private set;
        }

        public EntitySet<InvoiceLineEntity> InvoiceLines {
            get; private set;
        }

        public EntitySet<InvoiceTaxTotalEntity> InvoiceTaxTotals {
            get; private set;
        }

        public EntitySet<InvoicePaymentEntity> InvoicePayments {
            get; private set;
        }

        public EntitySet<InvoiceNoteEntity> InvoiceNotes {
            get; private set;
        }

        public EntitySet<InvoiceNoteAttachmentEntity> InvoiceNoteAttachments {
            get; private set;
        }

        public EntitySet<InvoicePaymentMethodEntity> InvoicePaymentMethods {
            get; private set;
        }

        public IEnumerable<InvoicePaymentMethodEntity> ActiveInvoicePaymentMethods {
            get {
                return this.InvoicePaymentMethods.Where(e => e.IsArchived != true).OrderBy(e => e.Description);
            }
        }

        public EntitySet<InvoiceJobEntity> InvoiceJobs {
            get; private set;
        }

        public EntitySet<InvoiceCreditNoteAllocationEntity> InvoiceCreditNoteAllocations {
            get; private set;
        }

        public EntitySet<RecurringInvoiceEntity> RecurringInvoices {
            get; private set;
        }

        public EntitySet<RecurringInvoiceLineEntity> RecurringInvoiceLines {
            get; private set;
        }

        public EntitySet<RecurringInvoiceTaxTotalEntity> RecurringInvoiceTaxTotals {
            get; private set;
        }

        public EntitySet<EstimateEntity> Estimates {
            get; private set;
        }

        public EntitySet<EstimateLineEntity> EstimateLines {
            get; private set;
        }

        public EntitySet<EstimateBOMLineEntity> EstimateBOMLines {
            get; private set;
        }

        public EntitySet<EstimateLineGroupEntity> EstimateLineGroups {
            get; private set;
        }

        public EntitySet<EstimateTaxTotalEntity> EstimateTaxTotals {
            get; private set;
        }

        public EntitySet<EstimateNoteEntity> EstimateNotes {
            get; private set;
        }

        public EntitySet<EstimateNoteAttachmentEntity> EstimateNoteAttachments {
            get; private set;
        }

        public EntitySet<PurchaseOrderEntity> PurchaseOrders {
            get; private set;
        }

        public EntitySet<PurchaseOrderLineEntity> PurchaseOrderLines {
            get; private set;
        }

        public EntitySet<PurchaseOrderTaxTotalEntity> PurchaseOrderTaxTotals {
            get; private set;
        }

        public EntitySet<PurchaseOrderNoteEntity> PurchaseOrderNotes {
            get; private set;
        }

        public EntitySet<PurchaseOrderNoteAttachmentEntity> PurchaseOrderNoteAttachments {
            get; private set;
        }

        public EntitySet<SupplierInvoiceEntity> SupplierInvoices {
            get; private set;
        }

        public EntitySet<SupplierInvoiceLineEntity> SupplierInvoiceLines {
            get; private set;
        }

        public EntitySet<SupplierInvoiceTaxTotalEntity> SupplierInvoiceTaxTotals {
            get; private set;
        }

        public EntitySet<SupplierInvoiceNoteEntity> SupplierInvoiceNotes {
            get; private set;
        }

        public EntitySet<SupplierInvoiceNoteAttachmentEntity> SupplierInvoiceNoteAttachments {
            get; private set;
        }

        public EntitySet<TimesheetEntryEntity> TimesheetEntries {
            get; private set;
        }

        public EntitySet<ScheduleItemEntity> ScheduleItems {
            get; private set;
        }

        public IEnumerable<ScheduleItemEntity> UnconfirmedScheduleItems {
            get {
                // Returns schedule items that are Unconfirmed, assigned to the staff member from
                // AppContext.Current, visible and not owned by that staff member, earliest
                // StartTime first. The current staff member is read at each enumeration, so the
                // result follows whoever is current at that moment.
                return this.ScheduleItems.Where(s => s.Status == ScheduleItemStatus.Unconfirmed
                                                     && s.StaffMemberId == AppContext.Current.StaffMember.Id
                                                     && s.Visible
                                                     && !s.IsOwner).OrderBy(s => s.StartTime);
            }
        }

        public EntitySet<ScheduleItemSubContractorEntity> ScheduleItemSubContractors {
            get; private set;
        }

        public EntitySet<AccountCodeEntity> AccountCodes {
            get; private set;
        }

        public IEnumerable<AccountCodeEntity> PaymentSupportedAccountCodes {
            get {
                // Returns account codes flagged SupportsPayments, ordered by Description.
                return this.AccountCodes.Where(e => e.SupportsPayments).OrderBy(e => e.Description);
            }
        }

        public IEnumerable<AccountCodeEntity> SalesAccountCodes {
            get {
                // Returns sales codes without the CIS flag. PurchasesAccountCodes applies the same
                // rule to SupportsPurchases.
                return this.AccountCodes.Where(e => e.SupportsSales && !e.SupportsCIS).OrderBy(e => e.Description);
            }
        }

        public IEnumerable<AccountCodeEntity> PurchasesAccountCodes {
            get {
                return this.AccountCodes.Where(e => e.SupportsPurchases && !e.SupportsCIS).OrderBy(e => e.Description);
            }
        }

        public IEnumerable<AccountCodeEntity> CISSalesAccountCodes {
            get {
                return this.AccountCodes.Where(e => (e.SupportsSales && e.SupportsCIS) || e.SupportsSales).OrderBy(e => e.Description);
            }
        }

        public IEnumerable<AccountCodeEntity> CISPurchasesAccountCodes {
            get {
                return this.AccountCodes.Where(e => (e.SupportsPurchases && e.SupportsCIS) || e.SupportsPurchases).OrderBy(e => e.Description);
            }
        }

        public EntitySet<JobTemplateEntity> JobTemplates {
            get; private set;
        }

        public EntitySet<JobTemplateMiscCostEntity> JobTemplateMiscCosts {
            get; private set;
        }

        public EntitySet<JobTemplateStaffMemberEntity> JobTemplateStaffMembers {
            get; private set;
        }

        public EntitySet<JobTemplateTaskStaffMemberEntity> JobTemplateTaskStaffMembers {
            get; private set;
        }

        public EntitySet<JobTemplateTaskEntity> JobTemplateTasks {
            get; private set;
        }

        public EntitySet<JobTemplateProductEntity> JobTemplateProducts {
            get; private set;
        }

        public EntitySet<JobTemplateNoteEntity> JobTemplateNotes {
            get; private set;
        }

        public EntitySet<JobTemplateNoteAttachmentEntity> JobTemplateNoteAttachments {
            get; private set;
        }

        public EntitySet<EstimateTemplateEntity> EstimateTemplates {
            get; private set;
        }

        public EntitySet<EstimateTemplateLineEntity> EstimateTemplateLines {
            get; private set;
        }

        public EntitySet<EstimateTemplateBOMLineEntity> EstimateTemplateBOMLines {
            get; private set;
        }

        public EntitySet<EstimateTemplateLineGroupEntity> EstimateTemplateLineGroups {
            get; private set;
        }

        public EntitySet<EstimateTemplateTaxTotalEntity> EstimateTemplateTaxTotals {
            get; private set;
        }

        public EntitySet<EstimateTemplateNoteEntity> EstimateTemplateNotes {
            get; private set;
        }

        public EntitySet<EstimateTemplateNoteAttachmentEntity> EstimateTemplateNoteAttachments {
            get; private set;
        }

        public EntitySet<InvoiceTemplateEntity> InvoiceTemplates {
            get; private set;
        }

        public EntitySet<InvoiceTemplateLineEntity> InvoiceTemplateLines {
            get; private set;
        }

        public EntitySet<InvoiceTemplateTaxTotalEntity> InvoiceTemplateTaxTotals {
            get; private set;
        }

        public EntitySet<InvoiceTemplateNoteEntity> InvoiceTemplateNotes {
            get; private set;
        }

        public EntitySet<InvoiceTemplateNoteAttachmentEntity> InvoiceTemplateNoteAttachments {
            get; private set;
        }

        public EntitySet<EnquiryEntity> Enquiries {
            get; private set;
        }
        
        public EntitySet<EnquiryStateEntity> EnquiryStates {
            get; private set;
        }

        public EntitySet<EnquiryAttachmentEntity> EnquiryAttachments {
            get; private set;
        }

        public EntitySet<FormEntity> Forms {
            get; set;
        }

        public EntitySet<JobServiceReportEntity> JobServiceReports {
            get; private set;
        }

        public EntitySet<JobServiceReportCostEntity> JobServiceReportCosts {
            get; private set;
        }

        public EntitySet<JobServiceReportTaskEntity> JobServiceReportTasks {
            get; private set;
        }

        public EntitySet<JobServiceReportTimesheetEntity> JobServiceReportTimesheets {
            get; private set;
        }

        public EntitySet<JobServiceReportNoteEntity> JobServiceReportNotes {
            get; private set;
        }

        public EntitySet<JobServiceReportNoteAttachmentEntity> JobServiceReportNoteAttachments {
            get; private set;
        }

        public IEnumerable<StaffMemberEntity> PendingConnections {
            get {
                // Returns staff records of type PendingConnection, newest CreatedOn first. The
                // archive flag is not checked here.
                return this.StaffMembers.Where(pc => pc.Type == StaffMemberType.PendingConnection).OrderByDescending(pc => pc.CreatedOn);
            }
        }

        public IEnumerable<StaffMemberEntity> ActiveConnections {
            get {
                // Returns non-archived connections in the set's own order, since no sort is
                // applied.
                return this.StaffMembers.Where(ac => ac.Type == StaffMemberType.Connection && ac.IsArchived != true);
            }
        }

        public IEnumerable<StaffMemberEntity> DirectConnections {
            get {
                // Selects by the IsDirectConnection flag and the archive flag only. Type plays no
                // part, so any non-archived staff record with the flag set is included.
                return this.StaffMembers.Where(dc => dc.IsArchived != true && dc.IsDirectConnection == true);
            }
        }

        public IEnumerable<StaffMemberEntity> AssociateConnections {
            get {
                // Among non-archived records, this returns those whose IsDirectConnection is
                // anything other than true. Type is not checked.
                return this.StaffMembers.Where(dc => dc.IsArchived != true && dc.IsDirectConnection != true);
            }
        }

        public IEnumerable<StaffMemberEntity> InactiveConnections {
            get {
                // Returns archived records of type Connection. InactiveDirectConnections narrows
                // this further to those with IsDirectConnection true.
                return this.StaffMembers.Where(ic => ic.IsArchived == true && ic.Type == StaffMemberType.Connection);
            }
        }

        public IEnumerable<StaffMemberEntity> InactiveDirectConnections {
            get {
                return this.StaffMembers.Where(ic => ic.IsArchived == true && ic.Type == StaffMemberType.Connection && ic.IsDirectConnection == true);
            }
        }

        public IEnumerable<StaffMemberEntity> ActiveStaffMembersAndConnections {
            get {
                // Returns everything except pending connections, skipping archived records,
                // ordered by the Type enum's ordering.
                return this.StaffMembers.Where(ac => ac.Type != StaffMemberType.PendingConnection && ac.IsArchived != true).OrderBy(ac => ac.Type);
            }
        }

        public IEnumerable<StaffMemberEntity> AllConnections {
            get {
                // Returns connections and pending connections that are not archived. The bare
                // !IsArchived here compiles only because IsArchived is a plain bool on
                // StaffMemberEntity.
                return this.StaffMembers.Where(s => (s.Type == StaffMemberType.Connection || s.Type == StaffMemberType.PendingConnection) && !s.IsArchived);
            }
        }

        public IEnumerable<StaffMemberEntity> AllActiveStaffMembers {
            get {
                // Returns every non-archived staff record of any type, pending connections
                // included, ordered by Type.
                return this.StaffMembers.Where(ac => ac.IsArchived != true).OrderBy(ac => ac.Type);
            }
        }

        public EntitySet<AppointmentReminderTextEntity> AppointmentReminderTexts {
            get; private set;
        }

        public EntitySet<SystemCurrencyEntity> SystemCurrencies { get; set; }

        public EntitySet<SystemTimeZoneEntity> SystemTimeZones { get; set; }

        public EntitySet<TaskItemEntity> TaskItems {
            get; private set;
        }

        public EntitySet<TaskStaffMemberEntity> TaskStaffMembers {
            get; private set;
        }

        public EntitySet<TaskCategoryEntity> TaskCategories {
            get; private set;
        }

        public IEnumerable<TaskCategoryEntity> SortedTaskCategories {
            get {
                // Returns all task categories ordered by SortOrder, with no archive filter.
                return this.TaskCategories.OrderBy(e => e.SortOrder);
            }
        }

        /// <summary>
        /// Runs once, before the first static member access or first instance creation, so Default
        /// is ready on first access.
        /// </summary>
        static MellatraDomainContext() {
            ResetDefault();
        }

        public static void ResetDefault() {
            // Replaces Default with a context freshly built by the constructor. Code still holding
            // the previous instance keeps using it, because nothing here copies or clears its
            // data.
            Default = new MellatraDomainContext();
        }

        /// <summary>
        /// Creates every EntitySet through CreateEntitySet. A new set property must also be created
        /// here; otherwise it stays null and its query views throw when read.
        /// </summary>
        public MellatraDomainContext() {
            this.SystemOptions = this.CreateEntitySet<SystemOptionEntity>();
            this.Roles = this.CreateEntitySet<RoleEntity>();
            this.Countries = this.CreateEntitySet<CountryEntity>();
            this.PriceGroups = this.CreateEntitySet<PriceGroupEntity>();
            this.DocumentFormats = this.CreateEntitySet<DocumentFormatEntity>();
            this.WorkTypes = this.CreateEntitySet<WorkTypeEntity>();
            this.WorkTypeRates = this.CreateEntitySet<WorkTypeRateEntity>();
            this.TaxRates = this.CreateEntitySet<TaxRateEntity>();
            this.EmailTemplates = this.CreateEntitySet<EmailTemplateEntity>();
            this.Products = this.CreateEntitySet<ProductEntity>();
            this.ProductGroups = this.CreateEntitySet<ProductGroupEntity>();
            this.ProductPrices = this.CreateEntitySet<ProductPriceEntity>();
            this.BOMs = this.CreateEntitySet<BOMEntity>();
            this.BOMComponents = this.CreateEntitySet<BOMComponentEntity>();
            this.BOMGroups = this.CreateEntitySet<BOMGroupEntity>();
            this.StaffMembers = this.CreateEntitySet<StaffMemberEntity>();
            this.StaffMemberPreferences = this.CreateEntitySet<StaffMemberPreferenceEntity>();
            this.CertificationLicences = this.CreateEntitySet<CertificationLicenceEntity>();
            this.Customers = this.CreateEntitySet<CustomerEntity>();
            this.CustomerLocations = this.CreateEntitySet<CustomerLocationEntity>();
            this.CustomerNotes = this.CreateEntitySet<CustomerNoteEntity>();
            this.CustomerNoteAttachments = this.CreateEntitySet<CustomerNoteAttachmentEntity>();
            this.Suppliers = this.CreateEntitySet<SupplierEntity>();
            this.SupplierNotes = this.CreateEntitySet<SupplierNoteEntity>();
            this.SupplierNoteAttachments = this.CreateEntitySet<SupplierNoteAttachmentEntity>();
            this.Jobs = this.CreateEntitySet<JobEntity>();
            this.JobSubContractors = this.CreateEntitySet<JobSubcontractorEntity>();
            this.JobStatuses = this.CreateEntitySet<JobStatusEntity>();
            this.JobTimers = this.CreateEntitySet<JobTimerEntity>();
            this.JobTypes = this.CreateEntitySet<JobTypeEntity>();
            this.JobType2s = this.CreateEntitySet<JobType2Entity>();
            this.JobTasks = this.CreateEntitySet<JobTaskEntity>();
            this.JobTaskStaffMembers = this.CreateEntitySet<JobTaskStaffMemberEntity>();
            this.JobStaffMembers = this.CreateEntitySet<JobStaffMemberEntity>();
            this.JobNotes = this.CreateEntitySet<JobNoteEntity>();
            this.JobNoteAttachments = this.CreateEntitySet<JobNoteAttachmentEntity>();
            this.JobProducts = this.CreateEntitySet<JobProductEntity>();
            this.JobMiscCosts = this.CreateEntitySet<JobMiscCostEntity>();
            this.RecurringJobs = this.CreateEntitySet<RecurringJobEntity>();
            this.RecurringJobStaffMembers = this.CreateEntitySet<RecurringJobStaffMemberEntity>();
            this.Invoices = this.CreateEntitySet<InvoiceEntity>();
            this.InvoiceLines = this.CreateEntitySet<InvoiceLineEntity>();
            this.InvoiceTaxTotals = this.CreateEntitySet<InvoiceTaxTotalEntity>();
            this.InvoicePayments = this.CreateEntitySet<InvoicePaymentEntity>();
            this.InvoicePaymentMethods = this.CreateEntitySet<InvoicePaymentMethodEntity>();
            this.InvoiceNotes = this.CreateEntitySet<InvoiceNoteEntity>();
            this.InvoiceNoteAttachments = this.CreateEntitySet<InvoiceNoteAttachmentEntity>();
            this.InvoiceJobs = this.CreateEntitySet<InvoiceJobEntity>();
            this.InvoiceCreditNoteAllocations = this.CreateEntitySet<InvoiceCreditNoteAllocationEntity>();
            this.RecurringInvoices = this.CreateEntitySet<RecurringInvoiceEntity>();
            this.RecurringInvoiceLines = this.CreateEntitySet<RecurringInvoiceLineEntity>();
            this.RecurringInvoiceTaxTotals = this.CreateEntitySet<RecurringInvoiceTaxTotalEntity>();
            this.Estimates = this.CreateEntitySet<EstimateEntity>();
            this.EstimateLines = this.CreateEntitySet<EstimateLineEntity>();
            this.EstimateBOMLines = this.CreateEntitySet<EstimateBOMLineEntity>();
            this.EstimateLineGroups = this.CreateEntitySet<EstimateLineGroupEntity>();
            this.EstimateTaxTotals = this.CreateEntitySet<EstimateTaxTotalEntity>();
            this.EstimateNotes = this.CreateEntitySet<EstimateNoteEntity>();
            this.EstimateNoteAttachments = this.CreateEntitySet<EstimateNoteAttachmentEntity>();
            this.PurchaseOrders = this.CreateEntitySet<PurchaseOrderEntity>();
            this.PurchaseOrderLines = this.CreateEntitySet<PurchaseOrderLineEntity>();
            this.PurchaseOrderTaxTotals = this.CreateEntitySet<PurchaseOrderTaxTotalEntity>();
            this.PurchaseOrderNotes = this.CreateEntitySet<PurchaseOrderNoteEntity>();
            this.PurchaseOrderNoteAttachments = this.CreateEntitySet<PurchaseOrderNoteAttachmentEntity>();
            this.SupplierInvoices = this.CreateEntitySet<SupplierInvoiceEntity>();
            this.SupplierInvoiceLines = this.CreateEntitySet<SupplierInvoiceLineEntity>();
            this.SupplierInvoiceTaxTotals = this.CreateEntitySet<SupplierInvoiceTaxTotalEntity>();
            this.SupplierInvoiceNotes = this.CreateEntitySet<SupplierInvoiceNoteEntity>();
            this.SupplierInvoiceNoteAttachments = this.CreateEntitySet<SupplierInvoiceNoteAttachmentEntity>();
            this.TimesheetEntries = this.CreateEntitySet<TimesheetEntryEntity>();
            this.ScheduleItems = this.CreateEntitySet<ScheduleItemEntity>();
            this.ScheduleItemSubContractors = this.CreateEntitySet<ScheduleItemSubContractorEntity>();
            this.AccountCodes = this.CreateEntitySet<AccountCodeEntity>();
            this.JobTemplates = this.CreateEntitySet<JobTemplateEntity>();
            this.JobTemplateMiscCosts = this.CreateEntitySet<JobTemplateMiscCostEntity>();
            this.JobTemplateStaffMembers = this.CreateEntitySet<JobTemplateStaffMemberEntity>();
            this.JobTemplateTaskStaffMembers = this.CreateEntitySet<JobTemplateTaskStaffMemberEntity>();
            this.JobTemplateTasks = this.CreateEntitySet<JobTemplateTaskEntity>();
            this.JobTemplateProducts = this.CreateEntitySet<JobTemplateProductEntity>();
            this.JobTemplateNotes = this.CreateEntitySet<JobTemplateNoteEntity>();
            this.JobTemplateNoteAttachments = this.CreateEntitySet<JobTemplateNoteAttachmentEntity>();
            this.InvoiceTemplates = this.CreateEntitySet<InvoiceTemplateEntity>();
            this.InvoiceTemplateLines = this.CreateEntitySet<InvoiceTemplateLineEntity>();
            this.InvoiceTemplateTaxTotals = this.CreateEntitySet<InvoiceTemplateTaxTotalEntity>();
            this.InvoiceTemplateNotes = this.CreateEntitySet<InvoiceTemplateNoteEntity>();
            this.InvoiceTemplateNoteAttachments = this.CreateEntitySet<InvoiceTemplateNoteAttachmentEntity>();
            this.EstimateTemplates = this.CreateEntitySet<EstimateTemplateEntity>();
            this.EstimateTemplateLines = this.CreateEntitySet<EstimateTemplateLineEntity>();
            this.EstimateTemplateBOMLines = this.CreateEntitySet<EstimateTemplateBOMLineEntity>();
            this.EstimateTemplateLineGroups = this.CreateEntitySet<EstimateTemplateLineGroupEntity>();
            this.EstimateTemplateTaxTotals = this.CreateEntitySet<EstimateTemplateTaxTotalEntity>();
            this.EstimateTemplateNotes = this.CreateEntitySet<EstimateTemplateNoteEntity>();
            this.EstimateTemplateNoteAttachments = this.CreateEntitySet<EstimateTemplateNoteAttachmentEntity>();
            this.Enquiries = this.CreateEntitySet<EnquiryEntity>();
            this.EnquiryStates = this.CreateEntitySet<EnquiryStateEntity>();
            this.EnquiryAttachments = this.CreateEntitySet<EnquiryAttachmentEntity>();
            this.Forms = this.CreateEntitySet<FormEntity>();
            this.AppointmentReminderTexts = this.CreateEntitySet<AppointmentReminderTextEntity>();
            this.JobServiceReports = this.CreateEntitySet<JobServiceReportEntity>();
            this.JobServiceReportCosts = this.CreateEntitySet<JobServiceReportCostEntity>();
            this.JobServiceReportTasks = this.CreateEntitySet<JobServiceReportTaskEntity>();
            this.JobServiceReportTimesheets = this.CreateEntitySet<JobServiceReportTimesheetEntity>();
            this.JobServiceReportNotes = this.CreateEntitySet<JobServiceReportNoteEntity>();
            this.JobServiceReportNoteAttachments = this.CreateEntitySet<JobServiceReportNoteAttachmentEntity>();
            this.SystemCurrencies = this.CreateEntitySet<SystemCurrencyEntity>();
            this.SystemTimeZones = this.CreateEntitySet<SystemTimeZoneEntity>();
            this.TaskItems = this.CreateEntitySet<TaskItemEntity>();
            this.TaskStaffMembers = this.CreateEntitySet<TaskStaffMemberEntity>();
            this.TaskCategories = this.CreateEntitySet<TaskCategoryEntity>();
        }

        /// <summary>
        /// Builds one request payload: a new BatchId Guid for each call, the device information
        /// from the device service, and one change set per entity added by AddToSubmitChanges.
        /// SubmittingChanges calls this once per request, so a textual batch shares one BatchId
        /// while each attachment upload gets its own.
        /// </summary>
        private SubmitChangesData GetSubmitChangesData(IEnumerable<Entity> entitiesToCommit) {
            SubmitChangesData submitChangesData = new SubmitChangesData();
            submitChangesData.BatchId = Guid.NewGuid();
            submitChangesData.DeviceInfo = ServiceManager.DeviceService.DeviceInfo;
            foreach (var entity in entitiesToCommit) {
                this.AddToSubmitChanges(submitChangesData, entity);
            }
            return submitChangesData;
        }

        /// <summary>
        /// Finds the change-set type by appending "ChangeSet" to the entity's full type name. For
        /// example, JalneTia.JobEntity maps to JalneTia.JobEntityChangeSet. Type.GetType with an
        /// unqualified name only searches the calling assembly and the core library. If no such
        /// type exists there, it returns null and the MakeGenericType call below throws. Every
        /// entity type that can be submitted therefore needs a matching change-set class alongside
        /// it.
        /// </summary>
        private void AddToSubmitChanges(SubmitChangesData submitChangesData, Entity entity) {
            Type entityChangeSetType = Type.GetType(entity.GetType().FullName + "ChangeSet");
            Type listType = typeof(List<>);
            Type genericListType = listType.MakeGenericType(new[] { entityChangeSetType });
            // Picks the SubmitChangesData property whose type is exactly the list of that
            // change-set type. First throws InvalidOperationException if SubmitChangesData has no
            // such list property. Properties come from TypeInfoCache.
            var property = TypeInfoCache.Default.GetTypeInfo(typeof(SubmitChangesData)).PropertyInfo.Values.First(pi => pi.PropertyType == genericListType);
            IList changeSetList = (IList)property.GetValue(submitChangesData, null);
            // A list that is still null is created on first use and stored back, so later entities
            // of the same type append to that same list.
            if (changeSetList == null) {
                changeSetList = (IList)Activator.CreateInstance(property.PropertyType);
                property.SetValue(submitChangesData, changeSetList, null);
            }
            // The change set pairs the entity's current state with its original from GetOriginal,
            // so the request carries both versions.
            IEntityChangeSet entityChangeSet = (IEntityChangeSet)Activator.CreateInstance(entityChangeSetType);
            entityChangeSet.CurrentEntity = entity;
            entityChangeSet.OriginalEntity = this.GetOriginal(entity);
            // Entities of the same type share one list, in the order they were passed in.
            changeSetList.Add(entityChangeSet);
        }

        /// <summary>
        /// This function takes in all the entities in the context and the optional specific entities to commit,
        /// then verifies that provided colelction of entities exist in the domain context and then returns the
        /// conflict free entities list that is going to be committed.
        /// </summary>
        /// <param name="entitiesToCommit"></param>
        /// <returns></returns>
        private List<Entity> GetModifiedEntity(IEnumerable<Entity> entitiesToCommit) {
            // There are three outcomes. Null input means every dirty entity in this context. A
            // non-null collection is checked and then stripped of Unchanged entities. An empty
            // collection gives an empty list, which every caller treats as nothing to send.
            List<Entity> modifiedEntities = new List<Entity>();
            if (entitiesToCommit == null) {
                // if no entity is passed commit all dirty entities in the context
                return this.DirtyEntities.ToList();
            }
            // verify that all the passed entities exist in the domain context, otherwise throw an exception
            if (entitiesToCommit.Any(e => e.DomainContext != this)) {
                // A single entity from another context rejects the whole call before anything is
                // sent or shown.
                throw new Exception("Cannot commit an entity that is not attached to this DomainContext");
            }
            // verify that none of the passed entities are in Detached state, otherwise throw an exception
            if (entitiesToCommit.Any(e => e.EntityState == EntityState.Detached)) {
                throw new Exception("Cannot commit a detached entity");
            }
            // leave out records with Unchanged status
            modifiedEntities.AddRange(entitiesToCommit.Where(e => e.EntityState != EntityState.Unchanged));
            return modifiedEntities;
        }

        /// <summary>
        /// returns a static arruy containing all the entities that have binary data associated with
        /// </summary>
        /// <returns></returns>
        private Type[] GetTypesWithBinaryData() {
            // A new array is built on every call, and IsEntityAttachment calls this once per
            // entity checked. Contains compares exact runtime types, so a subclass of one of these
            // types would not count as an attachment.
            return new Type[] { typeof(CustomerNoteAttachmentEntity), typeof(EnquiryAttachmentEntity), typeof(EstimateNoteAttachmentEntity), typeof(EstimateTemplateNoteAttachmentEntity), typeof(InvoiceNoteAttachmentEntity), typeof(InvoiceTemplateNoteAttachmentEntity), typeof(JobNoteAttachmentEntity), typeof(JobServiceReportNoteAttachmentEntity), typeof(JobTemplateNoteAttachmentEntity), typeof(PurchaseOrderNoteAttachmentEntity), typeof(SupplierInvoiceNoteAttachmentEntity), typeof(SupplierNoteAttachmentEntity) };
        }

        /// <summary>
        /// This function takes the boolean indicator to considering extracting attachments versus textual data
        /// it also takes the conflict free entities list then extracts attchments or plane textual based enttities based on the boolean indicator
        /// </summary>
        /// <param name="isTypeAttachmentOnly"></param>
        /// <param name="modifiedEntities"></param>
        /// <returns></returns>
        private List<Entity> GetEntitiesBasedOnType(bool isTypeAttachmentOnly, List<Entity> modifiedEntities) {
            // The two predicates are opposites, so every entity lands in exactly one of the two
            // lists the callers build.
            if (isTypeAttachmentOnly) {
                // Capture all attachments out of the current list.
                return modifiedEntities.Where(e => this.IsEntityAttachment(e)).ToList();
            }
            return modifiedEntities.Where(e => !this.IsEntityAttachment(e)).ToList();
        }

        /// <summary>
        /// Returns true only for the listed attachment types whose state is not Deleted. As a
        /// result, a deleted attachment is sent with the textual batch and never goes through the
        /// file-reading upload loop.
        /// </summary>
        public bool IsEntityAttachment(Entity entity) {
            return this.GetTypesWithBinaryData().Contains(entity.GetType()) && (entity.EntityState != EntityState.Deleted);
        }

        /// <summary>
        /// Called from the attachment upload loop. Progress is the fraction computed there, and
        /// progressMessage is the text shown with it.
        /// </summary>
        private void ProgressIndicatorHandler(float progress, string progressMessage) {
            // Move back to main thread to update the progress indicator
            ServiceManager.ThreadingService.InvokeOnMainThread(() => {
                ServiceManager.UserInterfaceService.ShowProgressIndicator(progressMessage, progress);
            });
        }

        /// <summary>
        /// Clears EntityConflict on each entity before a new attempt, so conflicts left over from
        /// an earlier failed submit are gone before the server answers. Returns the same list
        /// instance, changed in place.
        /// </summary>
        private List<Entity> ResetEntities(List<Entity> modifiedEntities) {
            // Reset entities to clear any previous conflicts
            foreach (var item in modifiedEntities) {
                item.EntityConflict = null;
            }
            return modifiedEntities;
        }

        /// <summary>
        /// Sends all modified entities, attachments included, through one SubmitEntities(false,
        /// ...) call, so they go as a single request. This skips the per-file loop, file reading,
        /// upload timing and busy indicator that SubmitChanges uses.
        /// </summary>
        public async Task<SubmitChangesResponse> SubmitChangesAsync(IEnumerable<Entity> entitiesToCommit) {

            var modifiedEntities = GetModifiedEntity(entitiesToCommit);   //local copy of the current status of the entity
            if (!modifiedEntities.Any()) {
                // Nothing to send counts as success.
                return new SubmitChangesResponse {
                    Success = true
                };
            }
            // Only Success and ExceptionReason are carried over, so per-entity server results are
            // dropped here.
            var entitiesSaved = await SubmitEntities(false, modifiedEntities);    //Save the entities

            return new SubmitChangesResponse {
                Success = entitiesSaved.Success,
                ExceptionReason = entitiesSaved.ExceptionReason
            };

        }

        /// <summary>
        /// This function takes entitities to commit in and then handles the consistency of attachments versus textual data
        /// it validates  the consistency uploading textual data to the server then attachments
        /// </summary>
        /// <param name="entitiesToCommit"></param>
        /// <returns>returns a boolean</returns>
        public async Task<bool> SubmitChanges(IEnumerable<Entity> entitiesToCommit, string loadingMessage = null) {
            // When nothing changed this returns true without touching the UI. An invalid
            // collection throws from GetModifiedEntity before the indicator appears.
            var modifiedEntities = this.GetModifiedEntity(entitiesToCommit);

            if (!modifiedEntities.Any()) {
                return true;
            }

            // Show busy indicator before storing anything locally
            ShowBusyIndicator(loadingMessage);

            // Together, the two lists hold every modified entity exactly once.
            List<Entity> attachmentEntities = GetEntitiesBasedOnType(true, modifiedEntities); ; // Only include attachments
            List<Entity> nonAttachmentEntities = GetEntitiesBasedOnType(false, modifiedEntities); // Exclude attachments

            // Process and submit non-attachment entities first
            var processedNonAttachmentEntities = await SubmitEntities(false, nonAttachmentEntities);

            // The indicator does not need hiding here, because SubmitEntities already hid it on
            // failure. Attachments are never sent after a failed textual batch.
            if (!processedNonAttachmentEntities.Success) {
                return false;
            }

            // Process and submit attachment entities second
            var processedAttachmentEntities = await SubmitEntities(true, attachmentEntities);

            // A failed attachment ends the method, but attachments uploaded before it stay
            // committed, since each was sent and committed on its own.
            if (!processedAttachmentEntities.Success) {
                return false;
            }

            // Reached only when both phases succeed. With no attachments, the second phase returns
            // success at once.
            HideBusyIndicator();

            return true;
        }

        /// <summary>
        /// Follows the same two-phase flow as SubmitChanges but returns the server results instead
        /// of a bool. On failure, the failing phase's list is returned as it is, with Success false
        /// and a null Result.
        /// </summary>
        public async Task<SubmitChangesResultList> SubmitChangesWithResult(IEnumerable<Entity> entitiesToCommit, string loadingMessage = null) {
            var modifiedEntities = this.GetModifiedEntity(entitiesToCommit);

            // Nothing to send gives success with a null result list.
            if (!modifiedEntities.Any()) {
                return new SubmitChangesResultList(true, null);
            }

            // Show busy indicator before storing anything locally
            ShowBusyIndicator(loadingMessage);

            List<Entity> attachmentEntities = this.GetEntitiesBasedOnType(true, modifiedEntities); // Only include attachments
            List<Entity> nonAttachmentEntities = this.GetEntitiesBasedOnType(false, modifiedEntities); // Exclude attachments

            // Process and submit non-attachment entities first
            var processedNonAttachmentEntities = await SubmitEntities(false, nonAttachmentEntities);

            // Returned unchanged, since SubmitEntities already hid the indicator.
            if (!processedNonAttachmentEntities.Success) {
                return processedNonAttachmentEntities;
            }

            // Process and submit attachment entities second
            var processedAttachmentEntities = await SubmitEntities(true, attachmentEntities);

            if (!processedAttachmentEntities.Success) {
                return processedAttachmentEntities;
            }

            HideBusyIndicator();

            // Merges both phases' results, skipping a phase that sent nothing and so has a null
            // Result. The attachment part is the result of the final upload only, because
            // SubmitAttachments keeps the list from its last request.
            var result = new List<SubmitChangesResult>();
            if (processedNonAttachmentEntities.Result != null) {
                result.AddRange(processedNonAttachmentEntities.Result);
            }
            if (processedAttachmentEntities.Result != null) {
                result.AddRange(processedAttachmentEntities.Result);
            }

            return new SubmitChangesResultList(true, result);
        }

        private void ShowBusyIndicator(string loadingMessage = null) {
            // The show request is posted to the main thread, and loadingMessage may be null.
            ServiceManager.ThreadingService.InvokeOnMainThread(() => ServiceManager.Current.UserInterfaceService.ShowBusyIndicator(loadingMessage));
        }

        //using boolean as an indicator to whether to upload textual data or attachments
        // isTypeAttachmentOnly = false, upload textual data
        // isTypeAttachmentOnly = true, upload attachments 
        private async Task<SubmitChangesResultList> SubmitEntities(bool isTypeAttachmentOnly, List<Entity> entitiesToSave) {
            // Reset entities to clear any previous conflicts
            entitiesToSave = ResetEntities(entitiesToSave);

            // Both branches clear conflicts first through ResetEntities. Textual records go in one
            // request, while attachments go one per request, with total upload timing around the
            // whole loop.
            SubmitChangesResultList submitterResults;
            if (!isTypeAttachmentOnly) {
                submitterResults = await SubmitNonAttachments(entitiesToSave);

                // On failure the busy indicator is hidden here, so the public callers can return
                // straight away.
                if (!submitterResults.Success) {
                    HideBusyIndicator();
                    return submitterResults;
                }
            }
            else {
                // An empty attachment list is a success with no results. This check is required
                // because SubmitAttachments throws ArgumentException on an empty list.
                if (entitiesToSave.Any()) {
                    // Start total upload time
                    ServiceManager.AnalyticsService.StartTotalUploadTime(entitiesToSave.Count);


                    submitterResults = await SubmitAttachments(entitiesToSave);

                    // Stop total upload time
                    ServiceManager.AnalyticsService.StopTotalUploadTime();

                    if (!submitterResults.Success) {
                        HideBusyIndicator();
                        return submitterResults;
                    }
                }
                else return new SubmitChangesResultList(true, null);
            }

            // On success the indicator stays visible, and the public caller hides it after the
            // last phase.
            return submitterResults;
        }

        private void HideBusyIndicator() {
            ServiceManager.ThreadingService.InvokeOnMainThread(() => ServiceManager.Current.UserInterfaceService.HideBusyIndicator());
        }

        private async Task<SubmitChangesResultList> SubmitNonAttachments(List<Entity> entities) {
            // Empty input gives success without any network call.
            return entities.Any() ? await SubmittingChanges(entities) : new SubmitChangesResultList(true, null);
        }

        private async Task<SubmitChangesResultList> SubmitAttachments(IList<Entity> entities) {
            if (entities == null) {
                throw new ArgumentNullException("entities");
            }

            if (!entities.Any()) {
                throw new ArgumentException("entities contains no attachments.", "entities");
            }

            // Holds the result of the most recent request. The loop overwrites it each time, and
            // since the list is non-empty it is always set before being returned.
            SubmitChangesResultList submitterResults = null;
            for (int index = 0; index < entities.Count; ++index) {
                // A single file shows the plain Uploading text. Otherwise the position is 1-based,
                // so the second of three files formats with 2 and 3.
                string progressMessage = entities.Count == 1 ? String.Format(AppStrings.Uploading) : String.Format(AppStrings.UploadingWithProgressIndicator, index + 1, entities.Count);

                var entityToSubmit = entities[index];

                var entity = entityToSubmit as IAttachmentEntity;

                // Progress is reported before each upload. With three files the values are 0, 1/3
                // and 2/3, so this loop never reports 1.
                ProgressIndicatorHandler((float)index / (float)entities.Count, progressMessage);
                // Starts per-file timing keyed on the file extension and size. Both exits below,
                // the failed read and the finished request, call StopUploadTime.
                ServiceManager.AnalyticsService.StartUploadTime(Path.GetExtension(entity.FileName), entity.FileSize);

                // Files with a TemporaryPath are read again from disk on every attempt. Entities
                // without one are sent with whatever DataBase64String they already hold.
                if (!String.IsNullOrEmpty(entity.TemporaryPath)) {
                    // Cleared first so that a failed read leaves it null instead of keeping data
                    // from an earlier attempt. The null check below relies on this.
                    entity.DataBase64String = null;
                    LoadAttachmentData(entity);
                    // Null here means the read failed. The method stops with a failed result that
                    // has no ExceptionReason, and later attachments are not attempted.
                    if (entity.DataBase64String == null) {
                        ServiceManager.AnalyticsService.StopUploadTime();
                        return new SubmitChangesResultList(false, null);
                    }
                }

                // Sent as its own one-entity request, so a successful attachment is committed
                // before the next one starts.
                submitterResults = await SubmittingChanges(entityToSubmit);
                ServiceManager.AnalyticsService.StopUploadTime();

                // If there is an error stop submitting
                if (!submitterResults.Success) {
                    // The first failing attachment ends the loop, and the ones after it stay
                    // unsent.
                    return submitterResults;
                }
            }
            return submitterResults;
        }

        /// <summary>
        /// Reads the whole file at TemporaryPath into memory and stores it as a Base64 string. A
        /// null entity is ignored.
        /// </summary>
        private void LoadAttachmentData(IAttachmentEntity entityToSubmit) {
            if (entityToSubmit == null) {
                return;
            }

            byte[] data;
            try {
               // A read error, such as a missing file, is reported through ExceptionHelper with
               // the entity's identifying fields attached, and is not thrown to the caller.
               data = System.IO.File.ReadAllBytes(entityToSubmit.TemporaryPath);
            } catch(Exception ex) {
                ExceptionHelper.HandleException(new CouldNotReadFileException(exception: ex, message: "Could not read attachment file.") {
                    Data = {
                        {"entityToSubmit.Id", $"{entityToSubmit.Id}" }, 
                        {"entityToSubmit.FileName", entityToSubmit.FileName ?? "" },
                        {"entityToSubmit.FileSize", $"{entityToSubmit.FileSize}" }, 
                        {"entityToSubmit.CreatedBy", entityToSubmit.CreatedBy ?? ""}, 
                        {"entityToSubmit.CreatedOn", $"{entityToSubmit.CreatedOn}" },
                        {"entityToSubmit.TemporaryPath", entityToSubmit.TemporaryPath ?? "" },
                        {"entityToSubmit Type", entityToSubmit.GetType().Name }
                    }
                });
                // After a failed read the method returns without touching DataBase64String. The
                // caller sees it still null and stops submitting.
                return;   
            }
            // Base64 turns every 3 bytes into 4 characters, so a 3,000-byte file becomes a
            // 4,000-character string.
            entityToSubmit.DataBase64String = System.Convert.ToBase64String(data);
        }

        private async Task<SubmitChangesResultList> SubmittingChanges(Entity modifiedEntity) {
            // Wraps the single entity in a one-element list with a collection expression and sends
            // it as its own request.
            return await this.SubmittingChanges([modifiedEntity]);
        }

        private async Task<SubmitChangesResultList> SubmittingChanges(List<Entity> modifiedEntities) {
            if (!modifiedEntities.Any()) {
                return new SubmitChangesResultList(true, null);
            }

            // Tells SubmitChangesRequests whether any entity in this request carries file data. A
            // deleted attachment, or one without loaded data, does not count.
            bool hasAttachment = modifiedEntities.Any(e => (e as IAttachmentEntity)?.DataBase64String != null);
            // The call returns either a results list or, when that list is null, a web exception
            // describing the failure.
            var (submitResults, webException) = await SubmitChangesRequests.SubmitChanges(GetSubmitChangesData(modifiedEntities), hasAttachment);

            // No results means the request itself failed. ExceptionReason comes from webException
            // and is null if none was supplied.
            if (submitResults == null) {
                return new SubmitChangesResultList(false, null) {
                    ExceptionReason = webException?.Reason
                };
            }

            // One error result fails the whole request, so nothing in it is committed and the
            // entities can be submitted again. Errors and conflicts are first copied onto the
            // matching entities.
            if (submitResults.Any(r => r.IsError)) {
                this.HandleValidationError(submitResults);
                return new SubmitChangesResultList(false, null) {
                    ExceptionReason = webException?.Reason
                };
            }

            // Runs only after every result came back without an error.
            this.CommitEntities(modifiedEntities);
            // Every result is non-error at this point, so the filter keeps them all.
            return new SubmitChangesResultList(true, submitResults.Where(r => !r.IsError).ToList());
        }

        /// <summary>
        /// Walks every result, not just the error ones, mapping each back to a local entity by
        /// class name and key.
        /// </summary>
        private void HandleValidationError(List<SubmitChangesResult> submitChangesFailedResults) {
            foreach (var submitChangeResult in submitChangesFailedResults) {
                // EntityClassName must be a full type name found in this executing assembly;
                // otherwise GetType returns null for the key type.
                var entityKey = new EntityKey(Assembly.GetExecutingAssembly().GetType(submitChangeResult.EntityClassName), submitChangeResult.EntityKey);
                var entity = this.FindEntityByEntityKey(entityKey);
                // Validation messages are appended to the entity's ValidationErrors, and a null
                // ValidationResults adds nothing.
                if (submitChangeResult.ValidationResults != null) {
                    foreach (var validationResult in submitChangeResult.ValidationResults) {
                        entity.ValidationErrors.Add(validationResult);
                    }
                }
                // Set for every result, so EntityConflict mirrors whatever the server sent for
                // that entity, null included.
                entity.EntityConflict = submitChangeResult.EntityConflict;
            }
        }

        /// <summary>
        /// This function returns a list class representing chnag results from upload attachments or upload textual data
        /// list.success, when it is True the error message is null
        /// list.success, when it is False the error message has error message in it
        /// </summary>
        public class SubmitChangesResultList {
            /// <summary>
            /// True when the request or phase succeeded, or when there was nothing to send.
            /// </summary>
            public bool Success { get; set; }
            /// <summary>
            /// Holds the server results of a successful request. It is null when nothing was sent
            /// or when the request failed.
            /// </summary>
            public List<SubmitChangesResult> Result { get; set; }
            /// <summary>
            /// Filled only by failures in SubmittingChanges, so a failed file read leaves it null.
            /// </summary>
            public WebExceptionReason? ExceptionReason { get; set; }
            public SubmitChangesResultList(bool success, List<SubmitChangesResult> result) {
                this.Success = success;
                this.Result = result;
            }
        }
    }
}
