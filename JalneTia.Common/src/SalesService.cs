/*
 * Builds the sales dashboard counts by fetching dashboard data and copying six totals from its
 * enquiry, estimate and invoice summaries.
 */
namespace JalneTia;

using Mellatra.Core.Application.Sales;

public class SalesService : ISalesService
{
    public SalesService()
    {
    }
    public async Task<SalesSummaryData> GetSalesSummary()
    {
        var salesSummary = new SalesSummaryData();
        var data = await SystemRequests.GetDashboardData();
        // With no data, the caller gets a new summary with its default values instead of null.
        if (data == null)
        {
            return salesSummary;
        }

        salesSummary.EnquiriesInToDo = data.EnquirySummaryData.ToDoEnquiriesTotal;
        salesSummary.QuotesInDraft = data.EstimateSummaryData.DraftTotal;
        salesSummary.QuotesAwaitingAcceptance = data.EstimateSummaryData.AwaitingAcceptanceTotal;
        salesSummary.InvoicesInDraft = data.InvoiceSummaryData.DraftTotal;
        salesSummary.InvoicesUnpaid = data.InvoiceSummaryData.UnpaidTotal;
        salesSummary.InvoicesOverdue = data.InvoiceSummaryData.OverdueTotal;

        return salesSummary;
    }
}
