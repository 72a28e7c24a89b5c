/*
 * Works out a product's unit price for a price group, converted to the requested tax rate and tax
 * calculation method. Pricing methods other than the two handled, or a missing group price, give
 * 0.
 */
using JalneTia;

namespace JalneTia
{
	public static class ProductPriceHelper
	{
		public static decimal GetProductPrice(ProductEntity product, PriceGroupEntity priceGroup, decimal destTaxRate, int taxCalculationMethod)
		{
			var productTaxRate = product.TaxRate.Rate;

			var productPrice = 0.0m;

			var pricingMethod = product.PricingMethod;
			switch (pricingMethod)
			{
				case ProductPricingMethod.MarkupPercent:
					// The markup is unit cost times the group's markup, rounded. For example, a
					// cost of 100 with a markup of 0.25 adds 25, and the resulting 125 is treated
					// as tax exclusive before conversion.
					var pricePercentageAddition = PriceHelper.Round(product.UnitCost * priceGroup.ProductMarkup);
					productPrice = TaxHelper.ConvertToTaxCalculationMethod(product.UnitCost + pricePercentageAddition,
															   productTaxRate,
															   destTaxRate,
															   TaxCalculationMethod.TaxIdExclusive,
															   taxCalculationMethod);
					break;
				case ProductPricingMethod.MarkupAmount:
					var productPriceStrategy = product.ProductPrices.FirstOrDefault(pp => pp.PriceGroup == priceGroup);
					if (productPriceStrategy != null)
					{
						// The stored group price is converted from the product's own tax method
						// rather than from tax exclusive.
						productPrice = TaxHelper.ConvertToTaxCalculationMethod(productPriceStrategy.UnitPrice,
															   productTaxRate,
															   destTaxRate,
															   product.TaxCalculationMethodId,
															   taxCalculationMethod);
					}
					break;
			}

			return productPrice;
		}
	}
}
