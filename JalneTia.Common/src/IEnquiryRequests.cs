/*
 * Asynchronous enquiry API calls, each taking a query-parameters object: list enquiries, get a new
 * enquiry number or return one, load an enquiry's detail, and match a customer.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IEnquiryRequests
    {
        Task<EnquiryListData> GetEnquiriesListAsync(EnquiryListApiQueryParams queryParams);
        /// <summary>
        /// The nullable return types here and below mean callers must handle a missing result.
        /// </summary>
        Task<EnquiryEntity?> GetNewEnquiryNumberAsync();
        Task ReturnEnquiryNumberAsync(SequenceNumberQueryParams queryParams);
        Task<EnquiryDetailData?> GetEnquiryDetailAsync(EnquiryDetailDataQueryParams queryParams);
        Task<CustomerEntityMatchQueryResult?> MatchCustomerAsync(MatchCustomerQueryParams queryParams);
    }
}
