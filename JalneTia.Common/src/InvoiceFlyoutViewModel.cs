namespace JalneTia
{
    /// <summary>
    /// Invoice list shown in the flyout; everything comes from InvoiceListViewModel.
    /// </summary>
    public class InvoiceFlyoutViewModel : InvoiceListViewModel
    {
        public InvoiceFlyoutViewModel(IFeatureFlagService featureFlagService, IPageNavigationService pageNavigationService, IDeviceService deviceService)
            : base(featureFlagService, pageNavigationService)
        {
        }
    }
}
