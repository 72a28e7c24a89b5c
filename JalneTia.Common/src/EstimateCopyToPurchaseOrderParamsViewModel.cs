/*
 * A validated parameter object for copying an estimate to a purchase order. It adds supplier
 * search and quick creation of a supplier, which becomes the parameters' supplier.
 */
using System;
using System.Collections;
using System.Threading.Tasks;

namespace JalneTia;

public class EstimateCopyToPurchaseOrderParamsViewModel
    : ValidationObjectViewModel<EstimateCopyToPurchaseOrderParams>
{
    public async Task<IEnumerable> SearchForSupplier(string searchText)
    {
        return await SearchRequests.SearchForSupplier(searchText);
    }

    public void AddNewSupplier()
    {
        // Nothing is created when the company subscription is overdue.
        if (AlertIfCurrentCompanySubscriptionOverdue())
        {
            return;
        }

        var supplierQuickSetupVM = new SupplierQuickSetupV2ViewModel(CurrentWorkspace);
        // The callback stores the newly created supplier in the wrapped parameters.
        supplierQuickSetupVM.AddNew(newSupplier => this.Object.Supplier = newSupplier);
    }
}
