/*
 * Reference data held at startup and read across the app. It covers app version, time zone offset,
 * default map bounds, country, company profile and system options. It also holds lists of staff,
 * pricing, document format, work type, tax, job, account code, payment method, role, template,
 * connection, reminder, preference, form and task category data, plus surcharge, badge and consent
 * info.
 */
using System.Collections.Generic;
using JalneTia.Common.Models;

namespace JalneTia
{
	public interface IStartupDataProvider
	{
		AppVersionData AppVersionData { get; set; }
		/// <summary>
		/// TimeZoneUtcOffset is a double, so it can hold fractional values.
		/// </summary>
		double TimeZoneUtcOffset { get; set; }
		GeoBounds DefaultMapBounds { get; set; }
		CountryEntity Country { get; set; }
		CompanyProfile CompanyProfile { get; set; }
		/// <summary>
		/// SystemOptions here is a single entity, while IEntitySetCollections exposes SystemOptions
		/// as a set.
		/// </summary>
		SystemOptionEntity SystemOptions { get; set; }
		List<StaffMemberEntity> StaffMembers { get; set; }
		List<PriceGroupEntity> PriceGroups { get; set; }
		List<DocumentFormatEntity> DocumentFormats { get; set; }
		List<WorkTypeEntity> WorkTypes { get; set; }
		List<WorkTypeRateEntity> WorkTypeRates { get; set; }
		List<TaxRateEntity> TaxRates { get; set; }
		List<JobStatusEntity> JobStatuses { get; set; }
		List<JobTypeEntity> JobTypes { get; set; }
		/// <summary>
		/// JobTypes and JobType2s hold two distinct entity types.
		/// </summary>
		List<JobType2Entity> JobType2s { get; set; }
		List<AccountCodeEntity> AccountCodes { get; set; }
		List<InvoicePaymentMethodEntity> InvoicePaymentMethods { get; set; }
		List<RoleEntity> Roles { get; set; }
		List<EmailTemplateEntity> EmailTemplates { get; set; }
		List<ConnectedCompany> ConnectedCompanies { get; set; }
		List<Connection> Connections { get; set; }
		PaymentSurchargeInfo SurchargeInfo { get; set; }
		List<AppointmentReminderTextEntity> AppointmentReminderTexts { get; set; }
		List<StaffMemberPreferenceEntity> StaffMemberPreferences { get; set; }
		List<FormTemplate> FormTemplateList { get; set; }
		bool HasCalendarIntegrations { get; set; }
		string ReferralReward { get; set; }
		BadgeCollection BadgeCollection { get; set; }
		Mellatra.GDPRConsentInfo GDPRConsentInfo { get; set; }
        /// <summary>
        /// Every property here, list or not, is settable and can be replaced whole.
        /// </summary>
        List<TaskCategoryEntity> TaskCategories { get; set; }
	}
}
