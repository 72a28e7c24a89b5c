/*
 * Answers permission questions from the role of the current staff member in AppContext, read fresh
 * on each call. When there is no staff member or no role, every check returns false. NoAccess is
 * true only when all twelve checks are false.
 */
namespace JalneTia;

using Mellatra.Core;

public class RolePermissionService : IRolePermissionService
{
	/// <summary>
	/// The null-conditional reads mean that having no current staff member or role denies access
	/// instead of throwing.
	/// </summary>
	public bool CanAccessTimesheets() => AppContext.Current.StaffMember?.Role?.CanAccessTimesheets ?? false;
	public bool CanAccessJobs() => AppContext.Current.StaffMember?.Role?.CanAccessJobs ?? false;
	public bool CanAccessInvoices() => AppContext.Current.StaffMember?.Role?.CanAccessInvoices ?? false;
	public bool CanAccessEstimates() => AppContext.Current.StaffMember?.Role?.CanAccessEstimates ?? false;
	public bool CanAccessPurchases() => AppContext.Current.StaffMember?.Role?.CanAccessPurchases ?? false;
	public bool CanAccessReports() => AppContext.Current.StaffMember?.Role?.CanAccessReports ?? false;
	public bool CanDispatchJobs() => AppContext.Current.StaffMember?.Role?.CanDispatchJobs ?? false;
	public bool CanTrackStaff() => AppContext.Current.StaffMember?.Role?.CanTrackStaff ?? false;
	public bool CanAccessSettings() => AppContext.Current.StaffMember?.Role?.CanAccessSettings ?? false;
	public bool CanAccessStaffSettings() => AppContext.Current.StaffMember?.Role?.CanAccessStaffSettings ?? false;
	public bool CanAccessPlanAndBilling() => AppContext.Current.StaffMember?.Role?.CanAccessPlanAndBilling ?? false;
    public bool CanAccessEnquiries() => AppContext.Current.StaffMember?.Role?.CanAccessEnquiries ?? false;

    /// <summary>
    /// Any single granted permission makes this false.
    /// </summary>
    public bool NoAccess()
	{
		return !CanAccessTimesheets() &&
			!CanAccessJobs() &&
			!CanAccessInvoices() &&
			!CanAccessEstimates() &&
			!CanAccessPurchases() &&
			!CanAccessReports() &&
			!CanDispatchJobs() &&
			!CanTrackStaff() &&
			!CanAccessSettings() &&
			!CanAccessStaffSettings() && 
			!CanAccessPlanAndBilling() && 
            !CanAccessEnquiries();
	}
}
