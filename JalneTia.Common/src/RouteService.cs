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
            // A view model that takes a workspace starts in the main one (as MainViewModel's own "new XViewModel(Workspace)" do),
            // also when the container builds it with none; the tab or page that shows it may hand it another.
            var workspace = AppContext.Current.MainViewModel?.Workspace;
            var arguments = workspace != null && viewModelType.GetConstructors().Any(c => c.GetParameters().Any(p => p.ParameterType == typeof(IWorkspace))) ? new object[] { workspace } : Array.Empty<object>();
            var viewModel = (ViewModel)(serviceProvider.GetService(viewModelType) ?? ActivatorUtilities.CreateInstance(serviceProvider, viewModelType, arguments));
            viewModel.Workspace ??= workspace;
            return viewModel;
        }
    }
}
