/*
 * Loads timesheet data for a given staff member and date range, and the recent entry notes of the
 * signed-in staff member, through the Timesheets controller. Both methods build a NetworkRequest
 * and return InvokeRequest's typed result.
 */
#pragma warning disable 1591

using Mellatra.Core.Infrastructure.Network.Request;

namespace JalneTia
{   
    public class TimesheetRequests
    {
        public struct OperationNames
        {
            /// <summary>
            /// The constant's value is longer than its name, and the value is what is sent.
            /// </summary>
            public const string GetTimesheetData = "GetTimesheetDataForStaffMemberAndDateRange";
            public const string GetRecentTimesheetEntryNotes = "GetRecentTimesheetEntryNotes";
        }

        /// <summary>
        /// The staff member is passed in rather than read from AppContext. weekStart and weekEnd
        /// are sent unchanged, with no check that start precedes end or falls on a week boundary.
        /// </summary>
        public static async Task<TimesheetData> GetTimesheetEntries(StaffMemberEntity staffMember, DateTime weekStart, DateTime weekEnd)
        {
            var networkRequest = new NetworkRequest 
            {
                ControllerName = "Timesheets",
                OperationName = OperationNames.GetTimesheetData,
                Parameters = new
                {
                    staffMemberId = staffMember.Id,
                    weekStart = weekStart,
                    weekEnd = weekEnd
                }                
            };

            return await JalneTiaServiceClient.InvokeRequest<TimesheetData>(networkRequest);
        }

        /// <summary>
        /// Reads AppContext.Current.StaffMember, so it only works once that staff member is set,
        /// and returns the notes as plain strings.
        /// </summary>
        public static async Task<List<string>> GetRecentTimesheetNotes()
        {
            var networkRequest = new NetworkRequest
            {
                ControllerName = "Timesheets",
                OperationName = OperationNames.GetRecentTimesheetEntryNotes,
                Parameters = new
                {
                    staffMemberId = AppContext.Current.StaffMember.Id
                }
            };

            return await JalneTiaServiceClient.InvokeRequest<List<string>>(networkRequest);
        }
    }
}
