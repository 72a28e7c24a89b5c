/*
 * Says whether financial information is for a customer or a supplier, implicitly 0 and 1.
 */
namespace JalneTia
{
	public enum FinancialInformationType
	{
		Customer,
		Supplier,
	}
}
