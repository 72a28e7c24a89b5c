/*
 * Raygun breadcrumb of type "click-event" whose message joins the view and the message with an
 * arrow, e.g. "Cart --> Pay".
 */
using Mindscape.Raygun4Net;

namespace Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs
{
    public class RaygunClickBreadcrumb : RaygunBreadcrumb
    {
        public RaygunClickBreadcrumb(string view, string message)
        {
            Message = view + " --> " + message;
            Type = "click-event";
        }
    }
}
