/*
 * Carries the reference data the server returns at start-up and after sign in as plain settable
 * properties, and copies the entity records among them into a MellatraDomainContext.
 * AttachToDomainContext attaches the single system options and country records when present, then
 * passes each entity list through AttachAll, which skips any list left null, so a partial payload
 * attaches only what it holds. The other properties, such as version, time zone offset, map
 * bounds, company profile, connections, surcharge and badges, are not attached here and are read
 * from this object directly. The two classes after it are plain data holders for badge counts and
 * card surcharge settings.
 */
using JalneTia.Common.Models;

namespace JalneTia
{
    /// <summary>
    /// The reference data the server sends at start-up and after sign in.
    /// </summary>
    public class StartupData : BaseData, IStartupDataProvider
    {
        public AppVersionData AppVersionData { get; set; }
        public double TimeZoneUtcOffset { get; set; }
        public GeoBounds DefaultMapBounds { get; set; }
        public CountryEntity Country { get; set; }
        public CompanyProfile CompanyProfile { get; set; }
        public SystemOptionEntity SystemOptions { get; set; }
        public List<StaffMemberEntity> StaffMembers { get; set; }
        public List<PriceGroupEntity> PriceGroups { get; set; }
        public List<DocumentFormatEntity> DocumentFormats { get; set; }
        public List<WorkTypeEntity> WorkTypes { get; set; }
        public List<WorkTypeRateEntity> WorkTypeRates { get; set; }
        public List<TaxRateEntity> TaxRates { get; set; }
        public List<JobStatusEntity> JobStatuses { get; set; }
        public List<JobTypeEntity> JobTypes { get; set; }
        public List<JobType2Entity> JobType2s { get; set; }
        public List<AccountCodeEntity> AccountCodes { get; set; }
        public List<InvoicePaymentMethodEntity> InvoicePaymentMethods { get; set; }
        public List<RoleEntity> Roles { get; set; }
        public List<EmailTemplateEntity> EmailTemplates { get; set; }
        public List<ConnectedCompany> ConnectedCompanies { get; set; }
        public List<Connection> Connections { get; set; }
        public PaymentSurchargeInfo SurchargeInfo { get; set; }
        public List<AppointmentReminderTextEntity> AppointmentReminderTexts { get; set; }
        public List<StaffMemberPreferenceEntity> StaffMemberPreferences { get; set; }
        public List<FormTemplate> FormTemplateList { get; set; }
        public bool HasCalendarIntegrations { get; set; }
        public string ReferralReward { get; set; }
        public BadgeCollection BadgeCollection { get; set; }
        public Mellatra.GDPRConsentInfo GDPRConsentInfo { get; set; }
        public List<TaskCategoryEntity> TaskCategories { get; set; }

        /// <summary>
        /// Puts the company's reference records into the domain context; lists the server left out
        /// are skipped.
        /// </summary>
        public override void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // System options and country are single records, so they are attached directly rather
            // than through AttachAll, and only when the server sent them.
            if (SystemOptions != null)
                domainContext.SystemOptions.Attach(SystemOptions);
            if (Country != null)
                domainContext.Countries.Attach(Country);
            // Each list goes through AttachAll, so a list the server left out (null) is passed
            // over instead of reaching the entity set.
            AttachAll(domainContext.StaffMembers, StaffMembers);
            AttachAll(domainContext.StaffMemberPreferences, StaffMemberPreferences);
            AttachAll(domainContext.Roles, Roles);
            AttachAll(domainContext.PriceGroups, PriceGroups);
            AttachAll(domainContext.DocumentFormats, DocumentFormats);
            AttachAll(domainContext.WorkTypes, WorkTypes);
            AttachAll(domainContext.WorkTypeRates, WorkTypeRates);
            AttachAll(domainContext.TaxRates, TaxRates);
            AttachAll(domainContext.JobStatuses, JobStatuses);
            AttachAll(domainContext.JobTypes, JobTypes);
            AttachAll(domainContext.JobType2s, JobType2s);
            AttachAll(domainContext.AccountCodes, AccountCodes);
            AttachAll(domainContext.InvoicePaymentMethods, InvoicePaymentMethods);
            AttachAll(domainContext.EmailTemplates, EmailTemplates);
            AttachAll(domainContext.AppointmentReminderTexts, AppointmentReminderTexts);
            AttachAll(domainContext.TaskCategories, TaskCategories);
        }

        /// <summary>
        /// Generic over the entity type so each list meets the set of its own type; the Entity
        /// constraint lets the list be handed to the set's own AttachAll.
        /// </summary>
        private static void AttachAll<TEntity>(DomainContext.EntitySet<TEntity> entitySet, List<TEntity> entities) where TEntity : Entity
        {
            // A null list leaves the entity set as it was; nothing is cleared or replaced.
            if (entities != null)
                entitySet.AttachAll(entities);
        }
    }

    /// <summary>
    /// Counts of new jobs and enquiries shown on the navigation badges.
    /// </summary>
    public class BadgeCollection
    {
        /// <summary>
        /// Plain counts; each is zero until a value is set.
        /// </summary>
        public int NewJobBadgeNumber { get; set; }
        public int NewEnquiryBadgeNumber { get; set; }
    }

    /// <summary>
    /// The company's card payment surcharge: a fixed fee plus a fraction of the total, with a higher
    /// fraction for premium cards when set.
    /// </summary>
    public class PaymentSurchargeInfo
    {
        public decimal FixedFee { get; set; }
        public decimal PercentageFee { get; set; }
        /// <summary>
        /// Nullable so an unset premium rate can be told apart from a premium rate of zero.
        /// </summary>
        public decimal? PremiumCardPercentageFee { get; set; }
    }
}
