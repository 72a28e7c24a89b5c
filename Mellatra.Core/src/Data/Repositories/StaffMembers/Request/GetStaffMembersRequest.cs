/*
 * Request for the staff member list, adding no fields to the base request.
 */
using Mellatra.Core.Data.Repositories.Common.Request;

namespace Mellatra.Core.Data.Repositories.StaffMembers.Request;
public class GetStaffMembersRequest : GetRequest
{

}
