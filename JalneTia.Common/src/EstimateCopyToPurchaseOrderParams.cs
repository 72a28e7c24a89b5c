/*
 * Builds the row list for copying an estimate into a purchase order, along with the supplier and a
 * flag for copying the estimate's description. The constructor walks the estimate's lines in
 * SortOrder. A line whose cost type is BOM is replaced by its component lines, also in SortOrder;
 * any other line becomes a single row. The attached validator requires at least one selected row.
 */
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    /// <summary>
    /// Besides the attribute rules on the properties, the static Validate method of this validator
    /// runs for the whole object.
    /// </summary>
    [CustomValidator(typeof(EstimateCopyToPurchaseOrderParamsValidator), "Validate")]
    public class EstimateCopyToPurchaseOrderParams : ValidationObject
    {
        #region Estimate

        private EstimateEntity _estimate;

        public EstimateEntity Estimate
        {
            get
            {
                return _estimate;
            }
        }

        #endregion

        #region Lines

        /// <summary>
        /// Filled once by the constructor; rows start unselected.
        /// </summary>
        private FastObservableCollection<EstimateCopyToPurchaseOrderLine> _lines = new FastObservableCollection<EstimateCopyToPurchaseOrderLine>();

        public FastObservableCollection<EstimateCopyToPurchaseOrderLine> Lines
        {
            get
            {
                return _lines;
            }
        }
        #endregion

        #region Supplier

        private SupplierEntity _supplier;

        /// <summary>
        /// Gets or sets the supplier.
        /// </summary>
        /// <value>
        /// The supplier.
        /// </value>
        [ValueRequired]
		[Description(typeof(AppStrings), "Supplier")]
        public SupplierEntity Supplier
        {
            get
            {
                return _supplier;
            }
            set
            {
                SetProperty(ref _supplier, value);
            }
        }

        #endregion

        #region CopyEstimateDescription

        private bool _copyEstimateDescription;

        public bool CopyEstimateDescription
        {
            get
            {
                return _copyEstimateDescription;
            }
            set
            {
                SetProperty(ref _copyEstimateDescription, value);
            }
        }

        #endregion

        public EstimateCopyToPurchaseOrderParams(EstimateEntity estimate)
        {
            _estimate = estimate;

            // Notifications are held back while rows are added, and the finally block resumes them
            // and raises a single collection change even if building the list throws.
            Lines.SuspendCollectionChangeNotification();
            try
            {
                foreach (var estimateLine in estimate.EstimateLines.OrderBy(el => el.SortOrder))
                {
                    // A BOM line contributes its components instead of itself, so it never appears
                    // as a row of its own.
                    if (estimateLine.CostType == (int)EstimateLineCostType.BOM)
                    {
                        foreach (var estimateBOMLine in estimateLine.EstimateBOMLines.OrderBy(ebl => ebl.SortOrder))
                        {
                            EstimateCopyToPurchaseOrderLine line = new EstimateCopyToPurchaseOrderLine(estimateBOMLine);
                            Lines.Add(line);
                        }
                    }
                    else
                    {
                        EstimateCopyToPurchaseOrderLine line = new EstimateCopyToPurchaseOrderLine(estimateLine);
                        Lines.Add(line);
                    }
                }
            }
            finally
            {
                Lines.ResumeCollectionChangeNotification();
                Lines.RaiseCollectionChanged();
            }
        }
    }
}
