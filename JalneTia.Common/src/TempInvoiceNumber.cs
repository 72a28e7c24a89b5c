namespace JalneTia;

/// <summary>
/// The number an invoice carries until its real number is given, when the accounting package
/// numbers invoices; such an invoice shows no status beside its number.
/// </summary>
public static class TempInvoiceNumber
{
    public const string Value = "TEMP";
}
