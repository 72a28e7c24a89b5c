/*
 * Address lookup for the details of one result, named by its reference, plus the shared query
 * fields.
 */
using Mellatra.Core.Infrastructure.Mappings.Places.Requests.Base;

namespace Mellatra.Core.Infrastructure.Mappings.Places.Requests
{
    public class GetAddressDetailRequest : BaseAddressQueryRequest
    {
        public string Reference { get; set; }
    }
}
