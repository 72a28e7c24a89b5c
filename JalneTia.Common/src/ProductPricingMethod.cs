namespace JalneTia
{
    /// <summary>
    /// How a product is priced for each pricing level (ProductEntity.PricingMethod): a markup on
    /// the unit cost, or a price stored per level.
    /// </summary>
    public class ProductPricingMethod
    {
        public const int MarkupPercent = 1;
        public const int MarkupAmount = 2;
    }
}
