/*
 * Attaches a page of suppliers to a domain context and keeps the attach result. It passes the
 * context on to the first supplier's detail data when that is present.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class SupplierListData : BaseData
    {
        public List<SupplierEntity> Suppliers { get; set; }
        public SupplierDetailData FirstSupplier { get; set; }
        public int TotalSuppliers { get; set; }
        public IEnumerable<SupplierEntity> AttachedSuppliers { get; private set; }

        public override void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedSuppliers = domainContext.Suppliers.AttachAll(Suppliers);
            this.FirstSupplier?.AttachToDomainContext(domainContext);
        }
    }
}
