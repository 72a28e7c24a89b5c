/*
 * Counts of sales items by stage: enquiries to do, quotes in draft or awaiting acceptance, and
 * invoices in draft, unpaid or overdue.
 */
namespace Mellatra.Core.Application.Sales;

public class SalesSummaryData
{
    public int EnquiriesInToDo { get; set; }
    public int QuotesInDraft { get; set; }
    public int QuotesAwaitingAcceptance { get; set; }
    public int InvoicesInDraft { get; set; }
    public int InvoicesUnpaid { get; set; }
    public int InvoicesOverdue { get; set; }
}
