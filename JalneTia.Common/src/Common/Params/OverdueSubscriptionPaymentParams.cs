namespace JalneTia.Common.Params;

/// <summary>
/// The company and user facts that decide whether an overdue subscription blocks the user.
/// </summary>
public class OverdueSubscriptionPaymentParams
{
    public bool IsPartnerChild { get; set; }
    public bool PartnerCollectsCustomersPayments { get; set; }
    public int PaymentRunAttempts { get; set; }
    public bool CurrentUserCanAccessPlanAndBilling { get; set; }
}
