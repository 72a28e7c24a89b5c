// Stands in for the API server's company setup: a new company (the seed at first start, or a sign-up's
// trial) gets its system options, country, roles, one staff member for its login, and the reference
// lists (price group, tax rates, work type, document format, job statuses and types, payment methods,
// e-mail templates, task category) that the app's start-up data reads.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public static class Seed
    {
        public const string OwnerEmail = "owner@example.com";
        public const string OwnerPassword = "Lantern-Harbour-42";
        public const int TrialDays = 14;

        /// <summary>
        /// Makes the first company and its owner login when the store holds none; returns the login text.
        /// </summary>
        public static string EnsureSeed(Store store)
        {
            lock (store.Sync)
            {
                if (store.Data.Logins.Count == 0)
                {
                    var (company, _) = CreateCompany(store, "Example Trades Ltd", "Olivia Owner", OwnerEmail, OwnerPassword, "01234 567890", 2, 1);
                    // The seed company has been through onboarding: it said how it found the trial and what it came for (jobs).
                    company.Info["SourceId"] = 1;
                    company.Info["ProblemOptionId"] = 3;
                    store.Save();
                }
            }
            return $"{OwnerEmail} / {OwnerPassword}";
        }

        /// <summary>The United Kingdom's country id, as the app's CommonCountries has it.</summary>
        public const int UnitedKingdom = 120;

        /// <summary>
        /// A company on a trial (SubscriptionType 1, unpaid) that ends TrialDays after it was made.
        /// </summary>
        public static (CompanyData Company, LoginRecord Login) CreateCompany(Store store, string companyName, string fullName, string email, string password, string phone, int companySize, int industryId)
        {
            var now = DateTime.UtcNow;
            var companyId = Guid.NewGuid();
            var login = store.AddLogin(email, password, companyId);
            var company = new CompanyData
            {
                Info = Store.ToJson(new
                {
                    Id = companyId,
                    CompanyName = companyName,
                    SubscriptionType = 1,
                    SubscriptionUsers = 1,
                    SubscriptionNoAccessUsers = 0,
                    TrialExpires = now.AddDays(TrialDays).ToString("s"),
                    PaymentRunAttempts = 0,
                    IndustryId = industryId,
                    CompanySize = companySize,
                    CompanySizeMode = 1,
                    PhoneNumber = phone,
                    SubscriptionSeatsManagementMode = 0,
                    AccountOwnerLoginId = login.Id
                })
            };
            store.Data.Companies[companyId] = company;

            var taxRate = Add(company, "TaxRateEntity", new { Id = Guid.NewGuid(), Description = "Standard 20%", Rate = 0.2m, IsArchived = false });
            var noTax = Add(company, "TaxRateEntity", new { Id = Guid.NewGuid(), Description = "No tax", Rate = 0m, IsArchived = false });
            var priceGroup = Add(company, "PriceGroupEntity", new { Id = Guid.NewGuid(), Description = "Standard", ProductMarkup = 0.25m, IsArchived = false });
            var workType = Add(company, "WorkTypeEntity", new { Id = Guid.NewGuid(), Name = "Labour", Description = "General labour", UnitCost = 30m, IsNonChargeable = false, IsTaxInclusive = false, IsArchived = false, TaxRateId = taxRate });
            Add(company, "WorkTypeRateEntity", new { Id = Guid.NewGuid(), WorkTypeId = workType, PriceGroupId = priceGroup, UnitRate = 55m });
            var documentFormat = Add(company, "DocumentFormatEntity", new
            {
                Id = Guid.NewGuid(), Description = "Default", Email = email, PhoneNumber = phone, InvoiceTitle = "Invoice", DraftInvoiceTitle = "Draft Invoice",
                EstimateTitle = "Quote", DraftEstimateTitle = "Draft Quote", PurchaseOrderTitle = "Purchase Order", DraftPurchaseOrderTitle = "Draft Purchase Order",
                InvoicePrintLines = true, InvoicePrintQuantityAndUnitPrice = true, InvoicePrintAmount = true, EstimatePrintLines = true, EstimatePrintAmount = true
            });
            Add(company, "CountryEntity", new { Id = UnitedKingdom, Code = "GB", DisplayName = "United Kingdom" });
            // The currencies and time zones the settings offer; the system options start on the first of each.
            foreach (var (code, description, index) in new[] { ("GBP", "Pound sterling"), ("EUR", "Euro"), ("AUD", "Australian dollar"), ("NZD", "New Zealand dollar"), ("USD", "US dollar") }.Select((c, i) => (c.Item1, c.Item2, i)))
            {
                Add(company, "SystemCurrencyEntity", new { Id = index + 1, Description = description, CurrencyCode = code });
            }
            foreach (var (zone, index) in new[] { "Europe/London", "Europe/Dublin", "Australia/Sydney", "Pacific/Auckland", "America/New_York" }.Select((z, i) => (z, i)))
            {
                Add(company, "SystemTimeZoneEntity", new { Id = index + 1, Description = zone.Replace('_', ' '), SystemId = zone });
            }
            Add(company, "SystemOptionEntity", new
            {
                Id = 1, CompanyId = companyId, CompanyName = companyName, SystemCurrencyId = 1, SystemTimeZoneId = 1, CountryId = UnitedKingdom, SystemLanguageCode = "en",
                DefaultPriceGroupId = priceGroup, DefaultDocumentFormatId = documentFormat, DefaultWorkTypeId = workType, DefaultTaxRateId = taxRate, DefaultNoTaxTaxRateId = noTax,
                DefaultTaxCalculationMethodId = 1, DefaultPurchaseTaxCalculationMethodId = 1, CalcaulteTaxOnLineItems = true,
                EstimateDefaultExpiryDays = 30, InvoiceDefaultDueDateDays = 14, TimesheetWeekStart = 1, WorkingDayStart = 8.0, WorkingDayEnd = 17.0,
                JobPrefix = "J", JobNextSequence = "1001", EstimatePrefix = "Q", EstimateNextSequence = "1001", InvoicePrefix = "INV", InvoiceNextSequence = "1001",
                PurchaseOrderPrefix = "PO", PurchaseOrderNextSequence = "1001", JobServiceReportPrefix = "SR", JobServiceReportNextSequence = "1001",
                InvoiceTitle = "Invoice", DraftInvoiceTitle = "Draft Invoice", EstimateTitle = "Quote", DraftEstimateTitle = "Draft Quote",
                JobTypeDisplayName = "Job type", JobType2DisplayName = "Job category", JobCustom1DisplayName = "Custom 1", JobCustom2DisplayName = "Custom 2",
                JobCustom3DisplayName = "Custom 3", JobCustom4DisplayName = "Custom 4", DefaultMiscMarkupPercentage = 0m, EmailMode = 0,
                // Invoices fall due as the app's DueDateScheduleTypeId.DaysAfterInvoiceDate, the 14 days above.
                DefaultDueDateScheduleTypeId = 2, DefaultDueDateOrdinal = 14,
                // The app's DocumentTemplateThemeNewType.New: documents are drawn with the themes the app edits.
                NewDocumentThemeTemplateType = 1
            });

            var roles = new[] { "No Access", "Basic", "Standard", "Advanced", "Office", "Admin" };
            for (var i = 0; i < roles.Length; i++)
            {
                var level = i + 1;
                Add(company, "RoleEntity", new
                {
                    Id = level, Name = roles[i], CanAccessTimesheets = level >= 2, CanAccessJobs = level >= 2, CanAccessInvoices = level >= 4, CanAccessEstimates = level >= 4,
                    CanAccessPurchases = level >= 4, CanAccessReports = level >= 5, CanDispatchJobs = level >= 4, CanTrackStaff = level >= 5, CanAccessSettings = level >= 5,
                    CanAccessStaffSettings = level == 6, CanAccessPlanAndBilling = level == 6, CanAccessEnquiries = level >= 3
                });
            }

            var staffMember = Add(company, "StaffMemberEntity", new
            {
                Id = Guid.NewGuid(), FullName = fullName, Email = email, UserName = email, Phone = phone, LoginId = login.Id, CompanyId = companyId, RoleId = 6,
                WorkTypeId = workType, UnitCost = 30m, CreatedOn = now.ToString("s"), CreatedBy = fullName, SendNotificationsToMobile = true, SendNotificationsToEmail = true,
                IsArchived = false, HasAvatar = false, Type = 0,
                // The first of the app's avatar colours (#46BE8A) in the layout its StyleHelper.FromSKColorToColorInt writes.
                HighlightColourAsInt = -1967241473
            });
            Add(company, "StaffMemberPreferenceEntity", new { Id = Guid.NewGuid(), StaffMemberId = staffMember });

            // Ids as the app's JobStatusEnum has them (1 Unscheduled, 2 Assigned, 3 Scheduled, 6 Cancelled); those between are set by hand.
            var statuses = new[] { ("Unscheduled", true), ("Assigned", true), ("Scheduled", true), ("In progress", true), ("Completed", false), ("Cancelled", false) };
            for (var i = 0; i < statuses.Length; i++)
            {
                Add(company, "JobStatusEntity", new { Id = i + 1, Description = statuses[i].Item1, SortOrder = i + 1, HighlightColourAsInt = -16776961, IsActiveStatus = statuses[i].Item2, IsSystemStatus = true, IsArchived = false });
            }
            foreach (var (description, index) in new[] { "Installation", "Repair", "Maintenance" }.Select((d, i) => (d, i)))
            {
                Add(company, "JobTypeEntity", new { Id = Guid.NewGuid(), Description = description, SortOrder = index + 1, IsArchived = false });
            }
            Add(company, "JobType2Entity", new { Id = Guid.NewGuid(), Description = "Residential", SortOrder = 1, IsArchived = false });
            Add(company, "JobType2Entity", new { Id = Guid.NewGuid(), Description = "Commercial", SortOrder = 2, IsArchived = false });
            foreach (var (description, isDefault) in new[] { ("Bank transfer", true), ("Cash", false), ("Card", false) })
            {
                Add(company, "InvoicePaymentMethodEntity", new { Id = Guid.NewGuid(), Description = description, IsArchived = false, IsSystem = false, DefaultPaymentMethod = isDefault });
            }
            // One e-mail template for each document the app e-mails, named by the key its EmailTemplateHelper looks up,
            // with the placeholders its PlaceHolderHelper fills in (AppStrings.EmailPlaceholder*).
            foreach (var (key, to) in new[] { ("Quote", "customer"), ("Invoice", "customer"), ("Purchase Order", "supplier") })
            {
                var body = $"Dear [Email placeholder {to} name],\n\nPlease find attached {key.ToLowerInvariant()} [Email placeholder number].\n\nKind regards,\n[Email placeholder sender]\n[Email placeholder company name]";
                Add(company, "EmailTemplateEntity", new
                {
                    Id = Guid.NewGuid(), Description = key, CC = "", BCC = "", Subject = $"{key} [Email placeholder number] from [Email placeholder company name]",
                    Body = body, FormattedBody = body.Replace("\n", "<br/>"), IsArchived = false
                });
            }
            Add(company, "TaskCategoryEntity", new { Id = Guid.NewGuid(), SortOrder = 1, HighlightColourAsInt = -16744448 });
            return (company, login);
        }

        /// <summary>
        /// The one form template a company in a country with forms starts with: a job sign-off, its site address
        /// taken from the job.
        /// </summary>
        public static void AddFormTemplate(CompanyData company)
        {
            JObject Entry(string key, string label, string prepopulationKey = null) => new JObject
            {
                ["BindingKey"] = key, ["FieldId"] = key, ["Label"] = label, ["FormEntryType"] = 0, ["CanUpdate"] = true, ["PrepopulationKey"] = prepopulationKey
            };
            var group = new JObject
            {
                ["BindingKey"] = "signoff", ["Label"] = "Job sign-off", ["FormGroupType"] = 0,
                ["Elements"] = new JArray(Entry("form_site_address", "Site address", "Job.SiteAddress"), Entry("form_work_done", "Work carried out"), Entry("form_signed_by", "Signed off by"))
            };
            company.Put("FormTemplateEntity", new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(), ["FormTemplateName"] = "Job sign-off", ["EntityState"] = 1,
                ["Body"] = new JObject
                {
                    ["SchemaVersion"] = 5, ["FormTemplateVersion"] = 1,
                    ["Sections"] = new JArray(new JObject { ["BindingKey"] = "signoff", ["Label"] = "Sign-off", ["Groups"] = new JArray(group) })
                }
            });
        }

        private static string Add(CompanyData company, string type, object entity)
        {
            var json = Store.ToJson(entity);
            json["EntityState"] = 1;
            company.Put(type, json);
            return Store.KeyOf(json);
        }
    }
}
