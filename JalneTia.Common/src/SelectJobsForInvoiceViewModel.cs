using System;

namespace JalneTia
{
    /// <summary>
    /// Job picker for a new invoice, with the cut-off date and material grouping to invoice with.
    /// </summary>
    public class SelectJobsForInvoiceViewModel : SelectJobViewModel
    {
        private DateTime? _cutoffDate;
        private bool _groupMaterialsIntoASingleLine;

        public SelectJobsForInvoiceViewModel(IWorkspace workspace) : base(workspace)
        {
            AllowMultiSelect = true;
            AllowSelectNone = false;
        }

        public DateTime? CutoffDate
        {
            get => _cutoffDate;
            set => SetProperty(ref _cutoffDate, value);
        }

        public bool GroupMaterialsIntoASingleLine
        {
            get => _groupMaterialsIntoASingleLine;
            set => SetProperty(ref _groupMaterialsIntoASingleLine, value);
        }
    }
}
