using Microsoft.Extensions.DependencyInjection;

namespace JalneTia
{
    /// <summary>
    /// Maps a route, e.g. "/jobs" or "/quicknote/text", to a new view model for it, resolved from the
    /// service provider. Routes match without regard to case.
    /// </summary>
    public class RouteService : IRouteService
    {
        private static readonly Dictionary<string, Type> Routes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["/dashboard"] = typeof(DashboardViewModel),
            ["/scheduler"] = typeof(SchedulerViewModel),
            ["/jobs"] = typeof(JobListViewModel),
            ["/quotes"] = typeof(EstimateListViewModel),
            ["/estimates"] = typeof(EstimateListViewModel),
            ["/invoices"] = typeof(InvoiceListViewModel),
            ["/purchases"] = typeof(PurchasesListViewModel),
            ["/timesheets"] = typeof(TimesheetsViewModel),
            ["/customers"] = typeof(CustomerListViewModel),
            ["/suppliers"] = typeof(SupplierListViewModel),
            ["/staff"] = typeof(StaffMemberListViewModel),
            ["/enquiries"] = typeof(EnquiryListViewModel),
            ["/connect"] = typeof(ConnectionsListViewModel),
            ["/map"] = typeof(MapV2ViewModel),
            ["/todolist"] = typeof(ToDoListViewModel),
            ["/sales"] = typeof(SalesViewModel),
            ["/settings"] = typeof(SettingsViewModel),
            ["/more"] = typeof(MoreViewModel),
            ["/help"] = typeof(ZendeskViewModel),
            ["/freemiumtrialpromotional"] = typeof(FreemiumToTrialPromotionalViewModel),
            ["/quicknote/text"] = typeof(QuickTextNoteDetailViewModel),
            ["/quicknote/photo"] = typeof(QuickPickPhotosNoteDetailViewModel),
            ["/quicknote/camera"] = typeof(QuickCameraPhotosNoteDetailViewModel),
            ["/quicknote/file"] = typeof(QuickFilesNoteDetailViewModel),
            ["/utilities/signature"] = typeof(SignaturePadViewModel),
        };

        public ViewModel GetViewModel(string route)
        {
            if (!Routes.TryGetValue(route ?? string.Empty, out var viewModelType))
            {
                throw new ArgumentException($"No view model for route '{route}'", nameof(route));
            }

            var serviceProvider = AppContext.ServiceProvider;
            return (ViewModel)(serviceProvider.GetService(viewModelType) ?? ActivatorUtilities.CreateInstance(serviceProvider, viewModelType));
        }
    }
}
