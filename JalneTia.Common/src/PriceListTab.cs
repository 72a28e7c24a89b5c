/*
 * Three price list tabs, numbered 0 to 2 in declaration order.
 */
namespace JalneTia;

public enum PriceListTab
{
	Items,
	Categories,
	Archived
}
