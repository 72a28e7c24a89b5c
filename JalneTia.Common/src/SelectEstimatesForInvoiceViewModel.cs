using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Quote picker for a new invoice, with the grouping options the invoice is built with.
    /// </summary>
    public class SelectEstimatesForInvoiceViewModel : SelectEstimateViewModel
    {
        private bool _groupEstimateGroupsIntoASingleLine;
        private bool _groupBOMsIntoASingleLine;

        public SelectEstimatesForInvoiceViewModel(IWorkspace workspace, InvoiceType invoiceType) : base(workspace)
        {
            InvoiceType = invoiceType;
            AllowMultiSelect = invoiceType == InvoiceType.EntireQuote;
            AllowSelectNone = false;
        }

        public InvoiceType InvoiceType { get; }

        /// <summary>
        /// The BOM grouping only matters when a listed quote has a BOM line.
        /// </summary>
        public bool ShouldShowBOMSwitch => ItemSelections.Any(s => s.Item.EstimateLines.Any(l => l.IsBOM));

        public bool GroupEstimateGroupsIntoASingleLine
        {
            get => _groupEstimateGroupsIntoASingleLine;
            set => SetProperty(ref _groupEstimateGroupsIntoASingleLine, value);
        }

        public bool GroupBOMsIntoASingleLine
        {
            get => _groupBOMsIntoASingleLine;
            set => SetProperty(ref _groupBOMsIntoASingleLine, value);
        }

        public NewInvoiceForEstimatesParams GetNewInvoiceForEstimatesParams()
        {
            return new NewInvoiceForEstimatesParams(GetSelectedItems(), false, GroupEstimateGroupsIntoASingleLine, GroupBOMsIntoASingleLine);
        }
    }
}
