/*
 * Overrides the base helper's name lookup so it returns one fixed app string.
 */
namespace JalneTia;

public class XeroHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.Xero;
    }
}
