/*
 * Attaches a page of supplier invoices and their suppliers to a domain context and keeps the
 * returned invoices. When the first invoice's detail data was sent, that is attached too.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class SupplierInvoiceListData
    {
        public List<SupplierInvoiceEntity> SupplierInvoices { get; set; }
        public List<SupplierEntity> Suppliers { get; set; }

        public SupplierInvoiceDetailData FirstSupplierInvoiceDetailData { get; set; }

        public int TotalSupplierInvoices { get; set; }
        public IEnumerable<SupplierInvoiceEntity> AttachedSupplierInvoices { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedSupplierInvoices = domainContext.SupplierInvoices.AttachAll(SupplierInvoices);
            domainContext.Suppliers.AttachAll(Suppliers);
            // The detail data is optional; without it only the list entities are attached.
            if (FirstSupplierInvoiceDetailData != null)
            {
                FirstSupplierInvoiceDetailData.AttachToDomainContext(domainContext);
            }
        }
    }
}
