/*
 * Mutable holder for a company's identity, subscription, partner, billing and setup fields, read
 * by the CompanyInfoExtensions predicates and by the email and exception services.
 */
using JalneTia.Common.Application.Company.Enumerations;
using System;

namespace JalneTia.Common.Application.Company.Models
{
	public class CompanyInfo 
	{
		public Guid Id { get; set; }
		public string CompanyName { get; set; }
		public int SubscriptionType { get; set; }
		public int SubscriptionUsers { get; set; }
		public string SubscriptionCurrencySymbol { get; set; }
		public int SubscriptionNoAccessUsers { get; set; }
		public DateTime TrialExpires { get; set; }
		public int PaymentRunAttempts { get; set; }
		public string PaymentFailureError { get; set; }
		public Guid? PartnerId { get; set; }
		public Guid? PartnerSubscriptionInvoiceId { get; set; }
		public bool IsPartnerChild { get; set; }
		public int? IndustryId { get; set; }
		/// <summary>
		/// ShouldCompleteSourceAndPhone treats null, 0 and 99 alike.
		/// </summary>
		public int? SourceId { get; set; }
		public string PhoneNumber { get; set; }
		/// <summary>
		/// While this is unset, IsPaymentCollectedByPartner returns false.
		/// </summary>
		public byte? BilledBy { get; set; }
		public int? CompanySize { get; set; }
		public SubscriptionSeatsManagementMode SubscriptionSeatsManagementMode { get; set; }
		/// <summary>
		/// UsesAutomaticSubscriptionUpdateMode reads null as 1.
		/// </summary>
		public int? BillingCyclePeriod { get; set; }
		public decimal? SMSPrice { get; set; }
		public Guid? AccountOwnerLoginId { get; set; }
		/// <summary>
		/// Settable after load; EmailService writes true here once the server confirms, so later
		/// checks on the same instance skip the request.
		/// </summary>
		public virtual bool CanSendCustomEmail { get; set; }
		public int? DaysUntilDeviceAuthenticationEnforced { get; set; }

		public virtual string ReferralCode { get; set; }
    }
}
