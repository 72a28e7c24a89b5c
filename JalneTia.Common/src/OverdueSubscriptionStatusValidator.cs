using JalneTia.Common.Params;
using JalneTia.Common.Results;

namespace JalneTia;

/// <summary>
/// Validates whether there are payment debts in current company that lead to element blocking
/// </summary>
public class OverdueSubscriptionStatusValidator
{
    private const int MaxPaymentRunAttempts = 5;
    private readonly OverdueSubscriptionPaymentParams _overdueSubscriptionParams;

    /// <summary>
    /// Initializes an instance of <see cref="OverdueSubscriptionStatusValidator"/>
    /// </summary>
    public OverdueSubscriptionStatusValidator(OverdueSubscriptionPaymentParams overdueSubscriptionParams)
    {
        _overdueSubscriptionParams = overdueSubscriptionParams;
    }

    /// <summary>
    /// Validates whether there are payment debts in current company that lead to element blocking
    /// </summary>
    /// <returns><see cref="OverdueSubscriptionPaymentResult"/></returns>
    public OverdueSubscriptionPaymentResult IsCurrentCompanyPaymentOverdue()
    {
        // Both members evaluate the same condition, so the message is empty exactly when
        // IsCompanyPaymentOverdue is false.
        return new OverdueSubscriptionPaymentResult
        {
            IsCompanyPaymentOverdue = ShouldShowError(MaxPaymentRunAttempts),
            ErrorMessage = SelectErrorMessage()
        };
    }

    private string SelectErrorMessage()
    {
        if (!ShouldShowError(MaxPaymentRunAttempts))
        {
            return string.Empty;
        }

        return SelectErrorByRole();
    }

    private string SelectErrorByRole()
    {
        // Users without plan and billing access get a warning that suits them, as they cannot pay
        // themselves.
        if (!_overdueSubscriptionParams.CurrentUserCanAccessPlanAndBilling)
        {
            return AppStrings.PaymentOverdueNoSubscribeRoleWarning;
        }

        return AppStrings.PaymentOverdueSubscribeRoleWarning;
    }

    private bool ShouldShowError(int maxPaymentRunAttempts)
    {
        // Blocking needs at least 5 failed payment runs (4 does not block, 5 does), and is skipped
        // only for a partner child whose partner collects customer payments.
        return PaymentAttemptGreaterOrEqualTo(maxPaymentRunAttempts) &&
               (!_overdueSubscriptionParams.IsPartnerChild || !_overdueSubscriptionParams.PartnerCollectsCustomersPayments);
    }

    private bool PaymentAttemptGreaterOrEqualTo(int maxPaymentRunAttempts)
    {
        return _overdueSubscriptionParams.PaymentRunAttempts >= maxPaymentRunAttempts;
    }
}
