/*
 * Carries BOMs together with their components, products, prices and suppliers, and attaches each
 * list to the matching entity set of a MellatraDomainContext in one call, BOMs first.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

public class BOMData
{
    #region Properties
    public List<BOMEntity> BOMs { get; set; }
    public List<BOMComponentEntity> BOMComponents { get; set; }
    public List<ProductEntity> Products { get; set; }
    public List<ProductPriceEntity> ProductPrices { get; set; }
    public List<SupplierEntity> Suppliers { get; set; }
    public int TotalBOMs { get; set; }
    #endregion
    public IEnumerable<BOMEntity> AttachedBOMs { get; private set; }
    #region Members
    public void AttachToDomainContext(MellatraDomainContext domainContext)
    {
        // Only the BOM set's AttachAll result is kept, in AttachedBOMs; the other sets' results
        // are discarded.
        AttachedBOMs = domainContext.BOMs.AttachAll(BOMs);
        domainContext.BOMComponents.AttachAll(BOMComponents);
        domainContext.Products.AttachAll(Products);
        domainContext.ProductPrices.AttachAll(ProductPrices);
        domainContext.Suppliers.AttachAll(Suppliers);
    }
    #endregion
}
