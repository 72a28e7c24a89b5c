/*
 * Gives the shared accounting-software helper this package's display name from AppStrings.
 */
namespace JalneTia;

public class MYOBAccountRightHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.MYOBAccountRight;
    }
}
