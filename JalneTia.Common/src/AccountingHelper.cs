namespace JalneTia;

/// <summary>
/// Maps between the accounting code stored on a line or payment and the account code record of
/// the linked accounting package. Packages that need it are matched by the code's external id,
/// the others by the code itself.
/// </summary>
public static class AccountingHelper
{
    /// <summary>
    /// Null when no loaded account code carries the value.
    /// </summary>
    public static AccountCodeEntity GetSelectedAccountCodeEntity(this string accountingCode)
    {
        if (string.IsNullOrEmpty(accountingCode))
            return null;

        bool useExternalId = AccountingSoftwareManager.ShouldUseAccountCodeExternalId();
        return MellatraDomainContext.Default.AccountCodes.FirstOrDefault(a => (useExternalId ? a.ExternalId : a.Code) == accountingCode);
    }

    public static string GetValueFromAccountCode(this AccountCodeEntity accountCode)
    {
        return AccountingSoftwareManager.ShouldUseAccountCodeExternalId() ? accountCode.ExternalId : accountCode.Code;
    }
}
