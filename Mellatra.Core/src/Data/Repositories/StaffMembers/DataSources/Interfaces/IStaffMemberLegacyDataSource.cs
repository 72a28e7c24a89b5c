/*
 * Adds no members; it names ILegacyDataSource over StaffMemberData as a distinct type.
 */
using Mellatra.Core.Application.StaffMembers.Models;
using Mellatra.Core.Data.Repositories.Common.Interfaces;

namespace Mellatra.Core.Data.Repositories.StaffMembers.DataSources.Interfaces;

public interface IStaffMemberLegacyDataSource : ILegacyDataSource<StaffMemberData>;
