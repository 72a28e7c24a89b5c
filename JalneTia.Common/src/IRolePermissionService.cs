/*
 * Role-based access checks, one bool method per area such as timesheets, jobs, invoices,
 * purchases, settings and enquiries, with NoAccess as a separate method.
 */
namespace JalneTia
{
	public interface IRolePermissionService
	{
        bool CanAccessTimesheets();
        bool CanAccessJobs();
        bool CanAccessInvoices();
        bool CanAccessEstimates();
        bool CanAccessPurchases();
        bool CanAccessReports();
        bool CanDispatchJobs();
        bool CanTrackStaff();
        bool CanAccessSettings();
        bool CanAccessStaffSettings();
        bool CanAccessPlanAndBilling();
        bool CanAccessEnquiries();
        bool NoAccess();
	}
}
