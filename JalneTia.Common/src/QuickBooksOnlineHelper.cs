/*
 * Supplies the QuickBooks Online display name to the shared connected accounting software helper.
 */
namespace JalneTia;

public class QuickBooksOnlineHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.QuickBooksOnline;
    }
}
