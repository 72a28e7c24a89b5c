/*
 * Single read-only property that supplies a StaffMemberEntity to callers.
 */
namespace JalneTia.Common.Application;

public interface ICurrentStaffMemberProvider
{
	StaffMemberEntity StaffMember { get; }
}
