/*
 * Integer ids for accounting software products; no constant is defined for the value 2.
 */
namespace JalneTia;

public static class AccountingSoftware
{
    public const int Xero = 1;
    public const int FreshBooks = 3;
    public const int MYOBAccountRight = 4;
    public const int MYOBEssentials = 5;
    public const int QuickBooksOnline = 6;
    public const int Sage = 7;
    public const int Unleashed = 8;
}
