namespace JalneTia.Common.Results;

/// <summary>
/// ErrorMessage is empty when the company payment is not overdue.
/// </summary>
public class OverdueSubscriptionPaymentResult
{
    public bool IsCompanyPaymentOverdue { get; set; }
    public string ErrorMessage { get; set; }
}
