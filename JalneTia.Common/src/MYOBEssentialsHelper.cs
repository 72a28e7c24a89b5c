/*
 * Returns this package's display name, taken from AppStrings, to the shared base.
 */
namespace JalneTia;

public class MYOBEssentialsHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.MYOBEssentials;
    }
}
