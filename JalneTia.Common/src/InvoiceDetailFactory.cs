/*
 * Builds invoice detail and line view models and hands them back as IInvoiceDetail or
 * IInvoiceLineDetail, so callers never depend on the concrete screen. Each method reads the
 * BetterMobile toggle afresh on every call, so a toggle change affects only screens created
 * afterwards. The methods share no state and can be called in any order.
 */
namespace JalneTia
{
    /// <summary>
    /// Chooses the v2 invoice screens when BetterMobile is enabled.
    /// </summary>
    public static class InvoiceDetailFactory
    {
        public static IInvoiceDetail CreateInstance(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list, Entity parent)
        {
            IInvoiceDetail viewModel;
            // The test is negated, so the older screen comes first and the v2 screen is the else
            // branch; a toggle that is off gives the older view model.
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new InvoiceDetailViewModel(workspace, list, parent);
            else
                viewModel = new InvoiceDetailv2ViewModel(workspace, list, parent);
            return viewModel;
        }

        /// <summary>
        /// This overload takes a CustomerEntity directly, so the customer type is checked at
        /// compile time and needs no cast.
        /// </summary>
        public static IInvoiceDetail CreateInstance(IWorkspace workspace, CustomerEntity customer, IActionable wrappedAction)
        {
            IInvoiceDetail viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new InvoiceDetailViewModel(workspace, customer, wrappedAction);
            else
                viewModel = new InvoiceDetailv2ViewModel(workspace, customer, wrappedAction);
            return viewModel;
        }

        /// <summary>
        /// The master instance is created with no parent entity.
        /// </summary>
        public static IInvoiceDetail CreateMasterInstance(IWorkspace workspace, FastObservableCollection<InvoiceEntity> list)
        {
            IInvoiceDetail viewModel;
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
                viewModel = new InvoiceMasterDetailDetailViewModel(workspace, list, null);
            else
                viewModel = new InvoiceMasterDetailDetailv2ViewModel(workspace, list, null);
            return viewModel;
        }

        /// <summary>
        /// lineItemType: 1 product, 2 labour, 3 misc; anything else gives the generic line editor.
        /// Invoices have no BOM line type here.
        /// </summary>
        public static IInvoiceLineDetail CreateLineInstance(IWorkspace workspace, int lineItemType = 0)
        {
            IInvoiceLineDetail viewModel;
            // Unlike the other methods, this test is not negated, so here the v2 branch comes
            // first; keep that in mind when editing either branch.
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.BetterMobile))
            {
                // E.g. InvoiceLineCostType.Labour with the toggle on gives
                // LabourInvoiceLineDetailv2ViewModel, while the default of 0 falls to
                // InvoiceLineDetailv2ViewModel.
                switch (lineItemType)
                {
                    case InvoiceLineCostType.Product:
                        viewModel = new ProductInvoiceLineDetailv2ViewModel(workspace);
                        break;
                    case InvoiceLineCostType.Labour:
                        viewModel = new LabourInvoiceLineDetailv2ViewModel(workspace);
                        break;
                    case InvoiceLineCostType.Misc:
                        viewModel = new MiscInvoiceLineDetailv2ViewModel(workspace);
                        break;
                    default:
                        viewModel = new InvoiceLineDetailv2ViewModel(workspace);
                        break;
                }
            }
            else
            {
                // Must keep the same case mapping as the v2 switch above, so a line type opens the
                // same kind of editor in either mode.
                switch (lineItemType)
                {
                    case InvoiceLineCostType.Product:
                        viewModel = new ProductInvoiceLineDetailViewModel(workspace);
                        break;
                    case InvoiceLineCostType.Labour:
                        viewModel = new LabourInvoiceLineDetailViewModel(workspace);
                        break;
                    case InvoiceLineCostType.Misc:
                        viewModel = new MiscInvoiceLineDetailViewModel(workspace);
                        break;
                    default:
                        viewModel = new InvoiceLineDetailViewModel(workspace);
                        break;
                }
            }

            return viewModel;

        }
    }
}
