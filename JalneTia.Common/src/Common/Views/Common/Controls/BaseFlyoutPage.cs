/*
 * Base flyout pages that build their flyout and detail pages, use one view model as the binding
 * context, and dispose both children once. The generic form creates the detail page and then the
 * flyout in SetupPage, and links a workspace detail to this page and its view model. While the
 * page is shown, it listens for views popped from that detail. When the view left on top is backed
 * by a PlaceholderViewModel, it calls ClearSelectedId so a subclass can drop its selection.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JalneTia.Common.Views.Common.Controls
{
    /// <inheritdoc />
    public abstract class BaseFlyoutPage : FlyoutPage, IView
    {
        /// <summary>
        /// Page ViewModel
        /// </summary>
        public ViewModel? ViewModel { get; protected set; }

        /// <summary>
        /// Determines whether the Component is disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseFlyoutPage()
        {
            // Hides the navigation bar when this page sits inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            // Set before the children are disposed, so any repeated call returns at the check
            // above.
            IsDisposed = true;

            (Flyout as IView)?.Dispose();
            (Detail as IView)?.Dispose();
        }

        /// <inheritdoc/>
        public void Bind(object item)
        {
        }

        /// <inheritdoc/>
        public void Unbind()
        {
        }
    }

    /// <inheritdoc cref="BaseFlyoutPage" />
    public abstract class BaseFlyoutPage<TViewModel> : BaseFlyoutPage, IMasterDetailWorkspaceContainer where TViewModel : ViewModel
    {
        /// <inheritdoc/>
        public IWorkspace MasterWorkspace => Flyout as IWorkspace;

        /// <inheritdoc/>
        public IWorkspace DetailWorkspace => Detail as IWorkspace;

        /// <summary>
        /// FlyoutItem
        /// </summary>
        protected abstract Page SetupFlyout();

        /// <summary>
        /// DetailItem
        /// </summary>
        protected abstract Page SetupDetail();

        /// <summary>
        /// Contructor.
        /// </summary>
        /// <param name="viewModel">The viewmodel</param>
        protected BaseFlyoutPage(TViewModel viewModel)
        {
            ViewModel = viewModel;
            // ViewModel and BindingContext point to the same object, so bindings and code read one
            // state.
            BindingContext = viewModel;
        }

        protected void SetupPage()
        {
            FlyoutLayoutBehavior = FlyoutLayoutBehavior.Split;
            // Neither constructor calls SetupPage, so Detail and Flyout stay unset until a
            // subclass calls it; Detail is built first.
            Detail = SetupDetail();
            Flyout = SetupFlyout();

            if (Detail is IWorkspace wsDetail)
            {
                wsDetail.WorkspaceContainerView = this;
                // Relies on the constructor having set ViewModel.
                ViewModel!.DetailWorkspace = wsDetail;
            }
        }

        /// <inheritdoc/>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Detail is IWorkspace navPage)
            {
                // Attached here and removed in OnDisappearing, so pops are tracked only while the
                // page is shown.
                navPage.AfterPopView += OnNavigationPageViewPoppedChanged;
            }
        }

        /// <inheritdoc/>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Detail is IWorkspace navPage)
            {
                navPage.AfterPopView -= OnNavigationPageViewPoppedChanged;
            }
        }

        private void OnNavigationPageViewPoppedChanged(object sender, EventArgs e)
        {
            if (sender is not WorkspaceFacade ws)
            {
                return;
            }

            // An empty view stack gives null and leaves the selection as it is.
            if (ws.Views.LastOrDefault()?.ViewModel is PlaceholderViewModel)
            {
                ClearSelectedId();
            }
        }

        protected virtual void ClearSelectedId() { }
    }
}
