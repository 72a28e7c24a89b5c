namespace JalneTia;

/// <summary>
/// How Mellatra invoices a vendor's subscription (currently UI only)
/// </summary>
public enum CompanyBillingMode
{
    /// <summary>
    /// No member is 0, so a default value matches neither billing mode.
    /// </summary>
    BilledByPartner = 1,
    BilledByMellatra = 2,
}
