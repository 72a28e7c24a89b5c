/*
 * Connected accounting helper that only supplies the Unleashed name.
 */
namespace JalneTia;

public class UnleashedHelper : ConnectedAccountingSoftwareHelper
{
    public override string GetAccountingSoftwareName()
    {
        return AppStrings.Unleashed;
    }
}
