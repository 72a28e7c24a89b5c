/*
 * Supplier detail screen for quick setup, created with no supplier list, that hands the saved
 * supplier to a callback.
 */
using System;

namespace JalneTia {
    public class SupplierQuickSetupV2ViewModel : SupplierDetailViewModel {
        Action<SupplierEntity> _callback;

        public SupplierQuickSetupV2ViewModel(IWorkspace workspace) : base(workspace, null) {
        }

        public void AddNew(Action<SupplierEntity> callback, string supplierName = null) {
            _callback = callback;
            AddNew(supplierName);
        }

        public async void Save() {
            bool success = await Save(true);
            if (!success) {
                return;
            }

            _callback(Supplier);
        }

        /// <summary>
        /// A dismissal requested by this view model itself goes ahead; any other request starts a
        /// save and is refused here.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor) {
            if (requestor == this) {
                return true;
            }

            // Save is async void, so false is returned before the save finishes.
            Save();
            return false;
        }
    }
}
