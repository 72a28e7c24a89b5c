/*
 * Raygun breadcrumb of type "navigation" whose message is the new view string passed in.
 */
using Mindscape.Raygun4Net;

namespace Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs
{
    public class RaygunNavigationBreadcrumb : RaygunBreadcrumb
    {
        public RaygunNavigationBreadcrumb(string newView)
        {
            Message = newView;
            Type = "navigation";
        }
    }
}
