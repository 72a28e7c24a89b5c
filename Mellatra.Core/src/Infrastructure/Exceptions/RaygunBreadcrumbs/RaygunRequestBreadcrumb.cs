/*
 * Raygun breadcrumbs of type "request" that record calls as "METHOD: controller/operation". The
 * constructor sets the type, and the three factory methods fill in the message. Downloads fall
 * back to the URL when no controller is given, and uploads attach the file name as custom data.
 */
using System.Collections.Generic;
using System.Net.Http;
using Mindscape.Raygun4Net;

namespace Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs
{
    public class RaygunRequestBreadcrumb : RaygunBreadcrumb
    {
        public RaygunRequestBreadcrumb()
        {
            Type = "request";
        }

        public static RaygunRequestBreadcrumb CreateRequestBreadcrumb(string method, string controller, string operation)
        {
            return new RaygunRequestBreadcrumb
            {
                Message = $"{method}: {controller}/{operation}"
            };
        }

        /// <summary>
        /// Controller/operation wins whenever a controller is given, e.g. GET, "Docs", "Get" gives
        /// "GET: Docs/Get", with HttpMethod formatted as its method name. With an empty controller
        /// the URL is used instead. If the controller is empty and the URL is null, Message is left
        /// unset.
        /// </summary>
        public static RaygunRequestBreadcrumb CreateDownloadBreadcrumb(HttpMethod method, string controller, string operation, System.Uri url)
        {
            var result = new RaygunRequestBreadcrumb();
            if (!string.IsNullOrEmpty(controller))
            {
                result.Message = $"{method}: {controller}/{operation}";
            }
            else if(url != null)
            {
                result.Message = $"{method}: {url}";
            }

            return result;
        }

        /// <summary>
        /// The file name goes under the "FileName" key of CustomData, not into the message.
        /// </summary>
        public static RaygunRequestBreadcrumb CreateUploadBreadcrumb(string method, string controller, string operation, string fileName)
        {
            return new RaygunRequestBreadcrumb
            {
                Message = $"{method}: {controller}/{operation}",
                CustomData = new Dictionary<string, object>
                {
                    {"FileName", fileName}
                }
            };
        }
    }
}
