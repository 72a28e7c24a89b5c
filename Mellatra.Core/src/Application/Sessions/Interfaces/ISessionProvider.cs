/*
 * Exposes the current session's ids, each nullable, and loads the matching staff member, which may
 * also be null.
 */
using System;
using System.Threading.Tasks;
using Mellatra.Core.Application.StaffMembers.Models;

namespace Mellatra.Core.Application.Sessions.Interfaces;

public interface ISessionProvider
{
    Guid? SessionId { get; }
    Guid? LoginId { get; }
    Guid? CompanyId { get; }
    Guid? StaffMemberId { get; }
    Task<StaffMemberData?> GetStaffMemberAsync();
}
