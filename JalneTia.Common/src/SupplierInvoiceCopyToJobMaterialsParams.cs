namespace JalneTia
{
    /// <summary>
    /// Options for copying supplier invoice (bill) lines into a job's materials: the job is fixed
    /// when built, the bill and its lines are picked in the steps before, and the markup applies to
    /// the miscellaneous lines.
    /// </summary>
    public class SupplierInvoiceCopyToJobMaterialsParams : ValidationObject
    {
        private SupplierInvoiceEntity _supplierInvoice;
        private decimal _miscellaneousLinesMarkupPercentage;
        private DateTime? _costIncurredDate;

        public SupplierInvoiceCopyToJobMaterialsParams(JobEntity job)
        {
            Job = job;
        }

        public JobEntity Job { get; }

        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.SupplierInvoice))]
        public SupplierInvoiceEntity SupplierInvoice
        {
            get => _supplierInvoice;
            set => SetProperty(ref _supplierInvoice, value);
        }

        public List<SupplierInvoiceLineEntity> SupplierInvoiceLinesToCopy { get; set; } = new List<SupplierInvoiceLineEntity>();

        public decimal MiscellaneousLinesMarkupPercentage
        {
            get => _miscellaneousLinesMarkupPercentage;
            set => SetProperty(ref _miscellaneousLinesMarkupPercentage, value);
        }

        /// <summary>
        /// Optional; when empty the copied materials keep no cost incurred date.
        /// </summary>
        public DateTime? CostIncurredDate
        {
            get => _costIncurredDate;
            set => SetProperty(ref _costIncurredDate, value);
        }
    }
}
