using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// Paged product list with groups, prices and suppliers.
    /// </summary>
    public class ProductData
    {
        public List<ProductEntity> Products { get; set; }
        public List<ProductGroupEntity> ProductGroups { get; set; }
        public List<ProductPriceEntity> ProductPrices { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }
        public int TotalProducts { get; set; }
        public IEnumerable<ProductEntity> AttachedProducts { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // Attaches to MellatraDomainContext.Default; the domainContext argument is not used,
            // so passing another context has no effect on where products go.
            AttachedProducts = MellatraDomainContext.Default.Products.AttachAll(Products);

            MellatraDomainContext.Default.ProductGroups.AttachAll(ProductGroups);
            MellatraDomainContext.Default.ProductPrices.AttachAll(ProductPrices);
            MellatraDomainContext.Default.Suppliers.AttachAll(Suppliers);
        } 
    }
}
