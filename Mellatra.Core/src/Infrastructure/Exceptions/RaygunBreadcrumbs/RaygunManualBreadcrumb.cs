/*
 * Raygun breadcrumb of type "manual" that carries the message given by the caller unchanged.
 */
using Mindscape.Raygun4Net;

namespace Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs
{
    public class RaygunManualBreadcrumb : RaygunBreadcrumb
    {
        public RaygunManualBreadcrumb(string message)
        {
            Message = message;
            Type = "manual";
        }
    }
}
