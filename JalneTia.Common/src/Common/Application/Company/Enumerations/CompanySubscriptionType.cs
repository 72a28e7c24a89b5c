namespace JalneTia.Common.Application.Company.Enumerations;

/// <summary>
/// The codes of CompanyInfo.SubscriptionType, as CompanyInfoExtensions reads them.
/// </summary>
public enum CompanySubscriptionType
{
    Unknown = 0,
    Trial = 1,
    Demo = 2,
    Paid = 3,
    Freemium = 4
}
