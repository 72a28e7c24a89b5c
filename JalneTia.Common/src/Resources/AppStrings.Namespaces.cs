// The code names AppStrings from several namespaces besides JalneTia; each of these hands on the
// generated JalneTia.AppStrings (static members are reached through the derived class).

namespace JalneTia.Resources
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace JalneTia.Resources.Strings
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace JalneTia.Resources.Localization
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace JalneTia.Common.Resources.Localization
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace Mellatra.Core.Domain.Resources
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace Mellatra.Core.Application.Common.Resources
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace Mellatra.Core.Data.Resources
{
    public class AppStrings : JalneTia.AppStrings
    {
    }
}

namespace JalneTia.Common.ResourcesExtension
{
    public static class ResourcesExtensions
    {
        /// <summary>
        /// The AppStrings text named by this key in the current language, or the key itself when
        /// AppStrings has no such name.
        /// </summary>
        public static string Localized(this string key) =>
            JalneTia.AppStrings.ResourceManager.GetString(key, JalneTia.AppStrings.Culture) ?? key;
    }
}
