/*
 * Address search by free text, plus the shared session, country and language fields.
 */
using Mellatra.Core.Infrastructure.Mappings.Places.Requests.Base;

namespace Mellatra.Core.Infrastructure.Mappings.Places.Requests
{
    public class SearchForAddressRequest : BaseAddressQueryRequest
    {
        public string QueryText { get; set; }
    }
}
