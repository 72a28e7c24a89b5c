/*
 * Hosts the purchases master-detail layout and only sets the caption that the workspace holds for
 * an empty detail pane.
 */
using AndroidX.AppCompat.Widget;
using Mindscape.Raygun4Net;
using Radix.Controls;
using Radix.Controls.Fluent;
using Radix.Controls.Fluent.Binding;
using JalneTia.Common;
using static Android.Views.View;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace JalneTia
{
    /// <summary>
    /// Represents the purchase master detail view.
    /// </summary>
    public class PurchasesMasterDetailView : MasterDetailView<PurchasesMasterDetailViewModel>, IMasterDetailWorkspaceContainer
    {
        /// <summary>
        /// Constructor for the purchase master detail view.
        /// </summary>
        public PurchasesMasterDetailView(MainActivity mainActivity, PurchasesMasterDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// The base class calls this with the workspace, and this override only sets
        /// NoDetailCaption to the localized no-purchase-selected string.
        /// </summary>
        protected override void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
        {
            masterDetailWorkspace.NoDetailCaption = AppStrings.NoPurchaseSelected;
        }
    }
}
