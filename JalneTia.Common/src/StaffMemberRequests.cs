/*
 * Fetches staff member data from the server's StaffMember controller: the full list, one member's
 * detail by id, or the detail for the member held in AppContext.Current. Replies are returned as
 * received, with no attachment to a domain context.
 */
using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{
    public class StaffMemberRequests
    {
        public struct OperationNames
        {
            public const string GetStaffMembersList = "GetStaffMembersList";
            public const string GetStaffMemberDetail = "GetStaffMemberDetail";
        }
        
        /// <summary>
        /// All of the company's staff members with their roles and preferences, not attached to a
        /// domain context; null when the request failed.
        /// </summary>
        public static Task<StaffMemberListData> GetStaffMembersList()
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "StaffMember",
                OperationName = OperationNames.GetStaffMembersList
            };

            return JalneTiaServiceClient.InvokeRequest<StaffMemberListData>(networkRequest);
        }

        /// <summary>
        /// Sends only the id; the awaited reply is returned unchanged.
        /// </summary>
        public static async Task<StaffMemberDetailData> LoadStaffMemberDetailData(Guid staffMemberId)
        {
            var networkRequest = new NetworkRequest()
            {
                ControllerName = "StaffMember",
                OperationName = "GetStaffMemberDetail",
                Parameters = new { StaffMemberId = staffMemberId}
            };
            
            return await JalneTiaServiceClient.InvokeRequest<StaffMemberDetailData>(networkRequest);
        }
        
        /// <summary>
        /// AppContext.Current.StaffMember must be set before this call, since its Id is passed to
        /// LoadStaffMemberDetailData.
        /// </summary>
        public static async Task<StaffMemberDetailData> GetCurrentUserStaffMember()
        {
            return await LoadStaffMemberDetailData(AppContext.Current.StaffMember.Id);
        }
    }
}
