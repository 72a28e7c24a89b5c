/*
 * Accounting data for an invoice line: account code as an entity and as a string, cost type,
 * amount and tax rate percentage.
 */
namespace JalneTia
{
	public interface IInvoiceLineItem
	{
        AccountCodeEntity AccountCode { get; set; }
        int CostType { get; set; }
        string AccountingCode { get; set; }
        decimal Amount { get; set; }
        decimal TaxRatePercentage { get; set; }
	}
}
