using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// One way of pricing a product (ProductPricingMethod), as a list item to pick from.
    /// </summary>
    public class PricingMethodEntity : Entity
    {
        public int Id { get; set; }

        public string Description { get; set; }

        public override object Key => Id;
    }

    public static class PricingMethod
    {
        public static List<PricingMethodEntity> PricingMethods => new List<PricingMethodEntity>
        {
            new PricingMethodEntity { Id = ProductPricingMethod.MarkupPercent, Description = AppStrings.MarkupPercent },
            new PricingMethodEntity { Id = ProductPricingMethod.MarkupAmount, Description = AppStrings.MarkupAmount },
        };
    }
}
