using System;
using Mellatra.Core.Infrastructure;
using JalneTia;

namespace JalneTia
{
    /// <summary>
    /// Represents the parameters for copying an Estimate to an Invoice
    /// </summary>
    public class EstimateCopyToInvoiceParams : ValidationObject
    {
        private EstimateEntity _estimate;

        /// <summary>
        /// Gets or sets a value indicating whether to group the individual lines of each EstimateGroup into a Single Line.
        /// </summary>
        /// <value>
        /// <c>true</c> if [group estimate line items into a single line] is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool GroupEstimateLineItemsIntoASingleLine
        {
            get
            {
                return _groupEstimateLineItemIntoASingleLine;
            }
            set
            {
                SetProperty(ref _groupEstimateLineItemIntoASingleLine, value);
            }
        }
        /// <summary>
        /// Line grouping is on by default; the other two grouping options are off by default.
        /// </summary>
        private bool _groupEstimateLineItemIntoASingleLine = true;

        /// <summary>
        /// Gets or sets a value indicating whether to group all of the EstimateGroups into a Single Line.
        /// </summary>
        /// <value>
        /// <c>true</c> if [group estimate groups into a single line] is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool GroupEstimateGroupsIntoASingleLine
        {
            get
            {
                return _groupEstimateGroupsIntoASingleLine;
            }
            set
            {
                SetProperty(ref _groupEstimateGroupsIntoASingleLine, value);
            }
        }
        private bool _groupEstimateGroupsIntoASingleLine;

        /// <summary>
        /// Gets or sets a value indicating whether to group all of the EstimateBOMs into a Single Line.
        /// </summary>
        /// <value>
        /// <c>true</c> if [group boms into a single line] is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool GroupBOMsIntoASingleLine
        {
            get
            {
                return _groupBOMsIntoASingleLine;
            }
            set
            {
                SetProperty(ref _groupBOMsIntoASingleLine, value);
            }
        }
        private bool _groupBOMsIntoASingleLine;

        /// <summary>
        /// Only one estimate is held; GetNewInvoiceForEstimatesParams wraps it in a one-element
        /// array.
        /// </summary>
        public EstimateCopyToInvoiceParams(EstimateEntity estimate)
        {
            _estimate = estimate;
        }

        /// <summary>
        /// Gets the new invoice for estimates params.
        /// </summary>
        /// <returns></returns>
        public NewInvoiceForEstimatesParams GetNewInvoiceForEstimatesParams()
        {
            // The three grouping flags are passed in the order they are declared. Keep that order
            // in line with the NewInvoiceForEstimatesParams constructor.
            return new NewInvoiceForEstimatesParams(new[] { _estimate }, GroupEstimateLineItemsIntoASingleLine, GroupEstimateGroupsIntoASingleLine, GroupBOMsIntoASingleLine);
        }
    }
}
