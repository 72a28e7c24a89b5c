using System.Collections.Generic;

namespace JalneTia
{
    /// <summary>
    /// One page of product groups together with the total count, which is used for paging.
    /// </summary>
    public class ProductGroupData
    {
        public List<ProductGroupEntity> ProductGroups { get; set; }
        public int TotalProductGroups { get; set; }
        public IEnumerable<ProductGroupEntity> AttachedProductGroups { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedProductGroups = domainContext.ProductGroups.AttachAll(ProductGroups);
        }
    }
}
