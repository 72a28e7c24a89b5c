/*
 * Runs a quick supplier-creation screen. AddNew creates a supplier, registers it in the shared
 * domain context, initialises it and pushes the view. Save validates, submits only that supplier
 * and pops the view. Cancel removes the supplier from the context and pops the view. The caller's
 * callback receives (true, supplier) after a successful save and (false, null) on cancel. A
 * validation or submission failure raises ValidationFailed and leaves the view open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class SupplierQuickSetupViewModel : ViewModel
    {
        SupplierEntity _supplier;

        public SupplierEntity Supplier
        {
            get
            {
                return _supplier;
            }
            private set
            {
                SetProperty(ref _supplier, value);
            }
        }

        public RecurringDayOfMonth[] DaysOfMonth => RecurringDayOfMonth.All;
        public DueDateScheduleType[] DueDateScheduleTypes => DueDateScheduleType.All;
        public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

        Action<bool, SupplierEntity> _callback;
        public bool DismissViewWithAnimation { get; set; }

        public event EventHandler ValidationFailed;

        public SupplierQuickSetupViewModel(IWorkspace workspace) : base(workspace)
        {
            DismissViewWithAnimation = true;
        }

        /// <summary>
        /// A supplierName (such as text typed into a supplier search) becomes the new supplier's name.
        /// </summary>
        public void AddNew(string supplierName, Action<bool, SupplierEntity> callback)
        {
            _callback = callback;

            var newSupplier = new SupplierEntity();
            newSupplier.Id = Guid.NewGuid();   // Use Guid or else risk getting timestamp conflicts from other devices
            MellatraDomainContext.Default.Suppliers.Add(newSupplier);

            SupplierHelper.InitNewSupplier(newSupplier);
            newSupplier.SupplierName = supplierName;

            Supplier = newSupplier;

            PushViewOnToWorkspace();
        }

        /// <summary>
        /// Returns without calling the callback when validation or submission fails.
        /// DismissViewWithAnimation, which is true by default, chooses between a slide and no
        /// animation.
        /// </summary>
        public async void Save()
        {
            if (!DoValidation())
                return;
            var result = await MellatraDomainContext.Default.SubmitChanges(new[] { _supplier });

            if (!result)
            {
                RaiseValidationFailed();
                return;
            }

            var animation = DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;
            PopViewFromWorkspace(animation);

            _callback?.Invoke(true, Supplier);
        }

        private bool DoValidation()
        {
            var validateSucceeded = Validator.Validate(Supplier);

            if (!validateSucceeded)
            {
                RaiseValidationFailed();
            }

            return validateSucceeded;
        }

        /// <summary>
        /// Takes the discarded supplier out of the shared Suppliers set before popping the view and
        /// reporting (false, null).
        /// </summary>
        public void Cancel()
        {
            MellatraDomainContext.Default.Suppliers.Remove(Supplier);
            var animation = DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;
            PopViewFromWorkspace(animation);

            _callback?.Invoke(false, null);
        }

        public async Task<IEnumerable> SearchForAddressAsync(string searchText)
        {
            return await SearchRequests.SearchForAddress(searchText);
        }

        public void CopyPhysicalAddressToPostalAddress()
        {
            SupplierHelper.CopyPhysicalAddressToPostalAddress(Supplier);
        }

        public async Task<bool> AddNewDocumentFormat()
        {
            // Only the bool first item of AddNewDocumentTheme's tuple is returned.
            return (await SettingsHelper.AddNewDocumentTheme(Workspace)).Item1;
        }

        private void RaiseValidationFailed()
        {
            if (ValidationFailed != null)
            {
                ValidationFailed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A dismissal requested by this view model itself is allowed. Any other request starts
        /// Save and is refused. Save is async void, so false is returned before saving finishes,
        /// and a successful save pops the view itself.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            Save();

            return false;
        }
    }
}
