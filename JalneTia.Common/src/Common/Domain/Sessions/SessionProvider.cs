/*
 * Exposes the current session, login, company and staff member identifiers, read fresh from
 * AppContext.Current on each access, and loads the full staff member record through
 * IStaffMemberService using that staff member Id.
 */
using Mellatra.Core.Application.Sessions.Interfaces;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.StaffMembers.Models;

namespace JalneTia.Common.Domain.Sessions;

public class SessionProvider : ISessionProvider
{
    private readonly IStaffMemberService _staffMemberService;

    public Guid? SessionId => AppContext.Current.SessionInfo?.SessionId;

    public Guid? LoginId => AppContext.Current.SessionInfo?.LoginId;

    public Guid? CompanyId => AppContext.Current.SessionInfo?.CompanyId;

    public Guid? StaffMemberId => AppContext.Current.StaffMember?.Id;

    public SessionProvider(IStaffMemberService staffMemberService)
    {
        _staffMemberService = staffMemberService;
    }

    public async Task<StaffMemberData> GetStaffMemberAsync()
    {
        // With no staff member in the app context, the method returns null without calling the
        // service.
        if (!StaffMemberId.HasValue)
        {
            return null;
        }

        return (await _staffMemberService.GetStaffMemberAsync(StaffMemberId.Value)).Data;
    }
}
