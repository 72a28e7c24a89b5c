/*
 * Request for a single staff member, identified by a Guid key.
 */
using Mellatra.Core.Data.Repositories.Common.Request;

namespace Mellatra.Core.Data.Repositories.StaffMembers.Request;

public class GetStaffMemberRequest : GetByIdRequest<Guid>
{
}
