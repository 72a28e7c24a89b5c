/*
 * Edits a SupplierInvoiceCopyToJobMaterialsParams using only the behaviour inherited from the
 * validation base.
 */
using JalneTia;

namespace JalneTia
{
    public class SupplierInvoiceCopyToJobMaterialsParamsViewModel : ValidationObjectViewModel<SupplierInvoiceCopyToJobMaterialsParams>
    {
    }
}
