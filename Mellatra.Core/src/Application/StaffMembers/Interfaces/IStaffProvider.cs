/*
 * Exposes the company's staff members as an enumerable.
 */
using Mellatra.Core.Application.StaffMembers.Models;

namespace Mellatra.Core.Application.StaffMembers.Interfaces;

public interface IStaffProvider
{
    IEnumerable<StaffMemberData> CompanyStaffMembers { get; }
}
