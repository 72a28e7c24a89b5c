namespace JalneTia;

/// <summary>
/// Add Entity screen, Customer Record Match List choice
/// </summary>
public enum CustomerMatchListFilter
{
    /// <summary>
    /// Using an existing customer is 0 and therefore the default choice.
    /// </summary>
    UsingExistingCustomer = 0,
    CreateNewCustomer = 1
}
