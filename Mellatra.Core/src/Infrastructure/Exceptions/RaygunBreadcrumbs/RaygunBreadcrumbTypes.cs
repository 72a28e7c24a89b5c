/*
 * Breadcrumb category tags as lowercase string constants, one each for manual, click, navigation,
 * console and request.
 */
namespace Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;

public static class RaygunBreadcrumbTypes
{
    public const string Manual = "manual";

    public const string Click = "click-event";

    public const string Navigation = "navigation";

    public const string Console = "console";

    public const string Request = "request";
}
