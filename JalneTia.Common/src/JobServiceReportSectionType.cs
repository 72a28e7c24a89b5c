/*
 * Service report section kinds with explicit values 0 through 5.
 */
namespace JalneTia;

public enum JobServiceReportSectionType
{
	Description = 0,
	Tasks = 1,
	Timesheets = 2,
	Costs = 3,
	Notes = 4,
	Terms = 5
}
