/*
 * Attaches a page of purchase orders and their suppliers to a domain context and keeps the
 * returned orders. When the first order's detail data was sent, that is attached too.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class PurchaseOrderListData
    {
        public List<PurchaseOrderEntity> PurchaseOrders { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }

        public PurchaseOrderDetailData FirstPurchaseOrderDetailData { get; set; }

        public int TotalPurchaseOrders { get; set; }
        public IEnumerable<PurchaseOrderEntity> AttachedPurchaseOrders { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedPurchaseOrders = domainContext.PurchaseOrders.AttachAll(PurchaseOrders);
            domainContext.Suppliers.AttachAll(Suppliers);
            // The detail data is optional; without it only the list entities are attached.
            if (FirstPurchaseOrderDetailData != null)
            {
                FirstPurchaseOrderDetailData.AttachToDomainContext(domainContext);
            }
        }
    }
}
