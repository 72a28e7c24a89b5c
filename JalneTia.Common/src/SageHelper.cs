/*
 * Supplies the Sage display name to the shared connected accounting software helper.
 */
namespace JalneTia;

public class SageHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.Sage;
    }
}
