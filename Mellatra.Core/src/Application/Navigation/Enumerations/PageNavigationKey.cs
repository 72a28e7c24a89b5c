/*
 * Identifies pages and menu destinations for navigation and badges.
 */
namespace Mellatra.Core.Application.Navigation.Enumerations;

/// <summary>
/// Members take implicit values from zero in declaration order, so inserting one shifts the value
/// of every later member.
/// </summary>
public enum PageNavigationKey
{
    Connect,
    Customers,
    Dashboard,
    Enquiries,
    Estimates,
    FreemiumTrialPromotional,
    Help,
    Invoices,
    Jobs,
    Map,
    More,
    Purchases,
    Sales,
    Scheduler,
    Settings,
    Suppliers,
    Timesheets,
    ToDoList,
    Quotes,
    PublicQuotes,
    ToDoNewJob,
    PipelineNewEnquiry,
    NativeNavigationPanel,
    Staff,
    Notifications,
    AddCustomer,
    JobTemplateDetail,
    AdministrationJobServiceReport,
    CreateNewQuote,
    Payroll,
    Unspecified,
}
