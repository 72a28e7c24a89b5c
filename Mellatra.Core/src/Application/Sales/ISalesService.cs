/*
 * Fetches the sales summary asynchronously.
 */
namespace Mellatra.Core.Application.Sales;

public interface ISalesService
{
    Task<SalesSummaryData> GetSalesSummary();
}
