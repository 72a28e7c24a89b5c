using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// What to copy onto a new invoice from quotes: the quotes, the grouping choices and, for a
    /// part invoice, the amount (a percentage for percentage invoices, money otherwise).
    /// </summary>
    public class NewInvoiceForEstimatesParams
    {
        public NewInvoiceForEstimatesParams(IEnumerable<EstimateEntity> estimates, bool groupEstimateLineItemsIntoASingleLine,
            bool groupEstimateGroupsIntoASingleLine, bool groupBOMsIntoASingleLine)
        {
            Estimates = estimates.ToArray();
            GroupEstimateLineItemsIntoASingleLine = groupEstimateLineItemsIntoASingleLine;
            GroupEstimateGroupsIntoASingleLine = groupEstimateGroupsIntoASingleLine;
            GroupBOMsIntoASingleLine = groupBOMsIntoASingleLine;
        }

        public NewInvoiceForEstimatesParams(IEnumerable<EstimateEntity> estimates, bool groupEstimateLineItemsIntoASingleLine, decimal amount,
            bool groupEstimateGroupsIntoASingleLine, bool groupBOMsIntoASingleLine)
            : this(estimates, groupEstimateLineItemsIntoASingleLine, groupEstimateGroupsIntoASingleLine, groupBOMsIntoASingleLine)
        {
            Amount = amount;
        }

        public EstimateEntity[] Estimates { get; }

        public bool GroupEstimateLineItemsIntoASingleLine { get; }

        public bool GroupEstimateGroupsIntoASingleLine { get; }

        public bool GroupBOMsIntoASingleLine { get; }

        public decimal? Amount { get; }

        /// <summary>
        /// For a line-item-selection invoice, the quote lines to copy; null copies them all.
        /// </summary>
        public IList<EstimateLineEntity> SelectedEstimateLines { get; init; }

        /// <summary>
        /// The money to invoice for a quote as one line, or null when its lines are copied one by
        /// one (the grouping options group a quote's sections, not the whole quote). A percentage
        /// amount is taken of the quote total.
        /// </summary>
        public decimal? GetAmount(EstimateEntity estimate)
        {
            if (Amount.HasValue)
                return estimate.InvoiceTypeId == InvoiceType.Percentage ? estimate.Total * Amount.Value / 100m : Amount.Value;

            return null;
        }
    }
}
