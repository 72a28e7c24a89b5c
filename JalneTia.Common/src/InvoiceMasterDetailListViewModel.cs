/*
 * Invoice list view model that drives a separate detail workspace beside the list. Each edit or
 * add builds a fresh InvoiceMasterDetailDetailViewModel via CreateDetailViewModel, which first
 * unhooks and drops the previous one. _detailViewModel holds the current detail, and
 * SelectedInvoiceId follows the invoice it shows. Replacing the detail requires the detail
 * workspace to allow clearing its views. Reloading with clear opens the first invoice or empties
 * the detail workspace, and dismissal checks go to the current detail view model.
 */
using System;
using Mellatra.Core;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class InvoiceMasterDetailListViewModel : InvoiceListViewModel, IMasterDetailListViewModel
    {
        #region Variables
        /// <summary>
        /// Current detail view model. It is null after ClearDetailViewModel, and stays null while
        /// AddNewInvoice awaits AddNew.
        /// </summary>
        private IInvoiceDetail _detailViewModel;
        #endregion

        public InvoiceMasterDetailListViewModel(IWorkspace workspace, IWorkspace detailWorkspace) : base(workspace)
        {
            DetailWorkspace = detailWorkspace;
        }

        /// <summary>
        /// Opens the invoice with its full detail fetched, once the detail workspace allows
        /// clearing.
        /// </summary>
        public override void EditInvoice(InvoiceEntity invoice)
        {
            if (!CanClearDetail())
            {
                return;
            }

            DoEditInvoice(invoice, true);
        }

        /// <summary>
        /// Stops when the detail cannot be cleared or AlertIfCurrentCompanySubscriptionOverdue
        /// returns true. The new view model is stored only after AddNew completes.
        /// </summary>
        public override async Task AddNewInvoice()
        {
            if (!CanClearDetail() || AlertIfCurrentCompanySubscriptionOverdue())
            {
                return;
            }

            IInvoiceDetail detailViewModel = CreateDetailViewModel();
            await detailViewModel.AddNew();
            SelectedInvoiceId = detailViewModel.Invoice?.Id;
            _detailViewModel = detailViewModel;
        }

        public override bool CanChangeSelectedInvoice()
        {
            return CanClearDetail();
        }

        private void DoEditInvoice(InvoiceEntity invoice, bool getInvoiceDetail)
        {
            if (!CanClearDetail())
            {
                return;
            }

            // Edit is not awaited, so SelectedInvoiceId is read from the view model right after
            // the call returns.
            _detailViewModel = CreateDetailViewModel();
            _detailViewModel.Edit(invoice, getInvoiceDetail);

            SelectedInvoiceId = _detailViewModel.Invoice?.Id;
        }

        /// <summary>
        /// Needs a non-empty Invoices, which GetInvoices checks. The loaded invoice is reused
        /// without fetching its detail.
        /// </summary>
        private void EditFirstInvoice()
        {
            var firstInvoice = Invoices.First();
            DoEditInvoice(firstInvoice, false);
        }

        /// <summary>
        /// Returns false without reloading while the detail workspace cannot be cleared. With clear
        /// set, the first invoice is opened after loading, or the detail workspace is emptied when
        /// no invoices came back.
        /// </summary>
        protected override async Task<bool> GetInvoices(bool clear, bool showPageLoading = true)
        {
            if (!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }

            var result = await base.GetInvoices(clear, showPageLoading);
            if (clear)
            {
                if (Invoices.Count > 0)
                {
                    EditFirstInvoice();
                }
                else
                {
                    ClearDetailWorkspace();
                }
            }

            return result;
        }

        /// <summary>
        /// Dismissal is allowed with no detail open; otherwise the open detail view model decides,
        /// here and in OnDismissViewRequested.
        /// </summary>
        protected override bool OnCanDismissView()
        {
            if (_detailViewModel == null)
            {
                return true;
            }

            return _detailViewModel.CanDismissView();
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            if (_detailViewModel == null)
            {
                return true;
            }

            return _detailViewModel.DismissViewRequested(requestor);
        }

        /// <summary>
        /// True when the detail workspace can clear its views. Otherwise it calls ClearViews with
        /// this list as requestor and returns false.
        /// </summary>
        private bool CanClearDetail()
        {
            if (!DetailWorkspace.CanClearViews())
            {
                DetailWorkspace.ClearViews(this);
                return false;
            }
            return true;
        }

        private void ClearDetailWorkspace()
        {
            ClearDetailViewModel();
            DetailWorkspace.ClearViews(this);
        }

        /// <summary>
        /// Unhooking the three handlers keeps a replaced view model from changing this list's
        /// selection.
        /// </summary>
        private void ClearDetailViewModel()
        {
            if (_detailViewModel != null)
            {
                _detailViewModel.Saved -= HandleEmptyDetailWorkspace;
                _detailViewModel.Cancelled -= HandleEmptyDetailWorkspace;
                _detailViewModel.Deleted -= HandleEmptyDetailWorkspace;
                _detailViewModel = null;
            }
        }

        /// <summary>
        /// Clearing first keeps at most one detail view model subscribed. The new one shares the
        /// Invoices collection and has no parent.
        /// </summary>
        private IInvoiceDetail CreateDetailViewModel()
        {
            ClearDetailViewModel();
            IInvoiceDetail vm = new InvoiceMasterDetailDetailViewModel(DetailWorkspace, Invoices, null);
            vm.Saved += HandleEmptyDetailWorkspace;
            vm.Cancelled += HandleEmptyDetailWorkspace;
            vm.Deleted += HandleEmptyDetailWorkspace;
            return vm;
        }

        /// <summary>
        /// Clears the selection when a save, cancel or delete leaves the detail workspace without a
        /// view while invoices remain.
        /// </summary>
        private void HandleEmptyDetailWorkspace(object sender, EventArgs e)
        {
            if (DetailWorkspace.CurrentView == null && Invoices.Count != 0)
            {
                SelectedInvoiceId = null;
            }
        }

        protected override void CreateNewInvoiceTemplate()
        {
            var templateViewModel = new NewItemTemplateViewModel<InvoiceTemplateEntity, InvoiceEntity>(DetailWorkspace, null, null);
            templateViewModel.AddNewTemplate();
            SendAnalyticsEvent(new AnalyticsEvent() { Category = "InvoiceList", Label = "CreateNewTemplate", Action = "Click" });
        }

        /// <summary>
        /// Stops if the open detail refuses dismissal. Otherwise it empties the detail workspace
        /// and the selection, pushes the template list onto the main workspace, loads it and edits
        /// its first template.
        /// </summary>
        protected override async void ManageInvoiceTemplates()
        {
            if (!OnCanDismissView())
            {
                return;
            }

            ClearDetailWorkspace();
            SelectedInvoiceId = null;
            InvoiceTemplateListViewModel viewModel = new InvoiceTemplateListViewModel(Workspace, DetailWorkspace);
            viewModel.PushViewOnToWorkspace(TransitionAnimation.Slide);
            await viewModel.LoadData();
            await viewModel.EditFirstTemplate();

            SendAnalyticsEvent(new AnalyticsEvent() { Category = "InvoiceList", Label = "ViewManageTemplates", Action = "Click" });
        }
    }
}
