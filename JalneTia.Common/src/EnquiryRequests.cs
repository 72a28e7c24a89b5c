using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia;

/// <summary>
/// Requests to the "Enquiry" controller; all results come back from JalneTiaServiceClient, null
/// when the request failed.
/// </summary>
public class EnquiryRequests : IEnquiryRequests
{
    public struct OperationNames
    {
        public const string GetEnquiryList = "GetEnquiryList";
        public const string GetNewEnquiryNumber = "GetNewEnquiryNumber";
        public const string ReturnEnquiryNumber = "ReturnEnquiryNumber";
        public const string GetEnquiryDetail = "GetEnquiryDetail";
        public const string MatchCustomer = "MatchCustomer";
    }

    public async Task<EnquiryListData> GetEnquiriesListAsync(EnquiryListApiQueryParams queryParams)
    {
        return await JalneTiaServiceClient.InvokeRequest<EnquiryListData>(CreateRequest(OperationNames.GetEnquiryList, queryParams));
    }

    /// <summary>
    /// Reserves the next enquiry number and returns a new enquiry holding it; give the number back
    /// with ReturnEnquiryNumberAsync if the enquiry is not kept.
    /// </summary>
    public async Task<EnquiryEntity?> GetNewEnquiryNumberAsync()
    {
        return await JalneTiaServiceClient.InvokeRequest<EnquiryEntity>(CreateRequest(OperationNames.GetNewEnquiryNumber, null));
    }

    public async Task ReturnEnquiryNumberAsync(SequenceNumberQueryParams queryParams)
    {
        await JalneTiaServiceClient.InvokeRequest(CreateRequest(OperationNames.ReturnEnquiryNumber, queryParams));
    }

    public async Task<EnquiryDetailData?> GetEnquiryDetailAsync(EnquiryDetailDataQueryParams queryParams)
    {
        return await JalneTiaServiceClient.InvokeRequest<EnquiryDetailData>(CreateRequest(OperationNames.GetEnquiryDetail, queryParams));
    }

    public async Task<CustomerEntityMatchQueryResult?> MatchCustomerAsync(MatchCustomerQueryParams queryParams)
    {
        return await JalneTiaServiceClient.InvokeRequest<CustomerEntityMatchQueryResult>(CreateRequest(OperationNames.MatchCustomer, queryParams));
    }

    private static NetworkRequest CreateRequest(string operationName, object parameters)
    {
        return new NetworkRequest
        {
            ControllerName = "Enquiry",
            OperationName = operationName,
            Parameters = parameters
        };
    }
}
