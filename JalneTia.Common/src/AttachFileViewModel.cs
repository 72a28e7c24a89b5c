/*
 * Takes a file name and its bytes, shrinks the data when it is an image, and lets the user attach
 * it as a note attachment to a job, invoice, estimate, purchase order, supplier invoice or
 * customer. BeginAttachFile prepares the data, closes any attach-file screens still open, then
 * shows this one modally. Each AttachFileTo method opens a search screen for its entity type. Once
 * an item is picked, it hands FileName, the processed bytes and Cancel to that entity's note
 * detail view model, so finishing the note flow later closes this modal and fires the caller's
 * callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.Attachments.Images.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Application.Files;

namespace JalneTia {
    public class AttachFileViewModel : ViewModel {
        readonly IImageProcessingService _imageProcessingService;
        byte[] _bytes;
        Action _callback;

        public AttachFileViewModel() {
            _imageProcessingService = AppContext.GetService<IImageProcessingService>();
        }

        public string FileName { get; private set; }

        /// <summary>
        /// Compression runs first and may replace FileName. Older attach-file modals are closed
        /// only after that, so the new modal is pushed onto a stack with no leftover copy of this
        /// screen.
        /// </summary>
        public async void BeginAttachFile(string fileName, byte[] bytes, Action callback) {
            _callback = callback;
            FileName = FileHelper.NormalizeAttachmentFileName(fileName);
            _bytes = await CompressData(FileName, bytes);

            await DismissAttachFileViewsAsync();

            await PresentModalViewAsync();
        }

        async Task<byte[]> CompressData(string filename, byte[] bytes) {
            // Files without a usable extension are passed through untouched, because the MIME type
            // is looked up from the name.
            if (filename.IsNullOrDefault() || !HasAValidExtension(filename)) {
                return bytes;
            }

            var mime = FileHelper.GetMimeType(filename);
            // A lower-cased substring test: a type such as "image/png" goes to the image service,
            // and anything else keeps its original bytes.
            if (!mime.ToLower().Contains("image")) {
                return bytes;
            }

            var request = new FileProcessRequest {
                FileName = filename,
                MimeType = mime,
                Data = bytes
            };

            var response = await _imageProcessingService.ProcessFileAsync(request);

            // The image service may return a different name, which becomes the name shown and
            // later attached.
            FileName = response.FileName;
            return response.Data;
        }

        /// <summary>
        /// "report.pdf" splits into "report" and "pdf" and passes; "report." ends with an empty
        /// piece and fails; "report" has no dot and fails.
        /// </summary>
        bool HasAValidExtension(string filename) {
            if (!filename.Contains(".")) {
                return false;
            }

            var split = filename.Split('.');
            if (split.Length < 2) {
                return false;
            }

            return !string.IsNullOrEmpty(split.LastOrDefault());
        }

        /// <summary>
        /// Also passed as the completion callback to every note detail view model, so the caller's
        /// callback runs whether the user backs out here or finishes attaching.
        /// </summary>
        public void Cancel() {
            DismissModalView();

            _callback?.Invoke();
        }

        public void AttachFileToJob() {
            // The search delegate only queries when the search screen supplies a result sink. The
            // selection delegate starts the job note flow with the processed data. The other
            // AttachFileTo methods follow the same pattern for their own entity types.
            new SearchForJobViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForJob, null, async (searchText, action) => {
                if (action != null) {
                    var jobs = await SearchRequests.SearchForJob(searchText);
                    action(jobs);
                }
            }, job => {
                var viewModel = new JobNoteDetailViewModel(Workspace);
                viewModel.AttachFile(job, FileName, _bytes, Cancel);
            });
        }

        public void AttachFileToInvoice() {
            new SearchForInvoiceViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForInvoice, null, async (searchText, action) => {
                if (action != null) {
                    var invoices = await SearchRequests.SearchForInvoice(searchText);
                    action(invoices);
                }
            }, invoice => {
                var viewModel = new InvoiceNoteDetailViewModel(Workspace);
                viewModel.AttachFile(invoice, FileName, _bytes, Cancel);
            });
        }

        public void AttachFileToEstimate() {
            new SearchForEstimateViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForEstimate, null, async (searchText, action) => {
                if (action != null) {
                    var estimates = await SearchRequests.SearchForEstimate(searchText);
                    action(estimates);
                }
            }, estimate => {
                var viewModel = new EstimateNoteDetailViewModel(Workspace);
                viewModel.AttachFile(estimate, FileName, _bytes, Cancel);
            });
        }

        public void AttachFileToPurchaseOrder() {
            new SearchForPurchaseOrderViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForPurchaseOrder, null, async (searchText, action) => {
                if (action != null) {
                    var purchaseOrders = await SearchRequests.SearchForPurchaseOrder(searchText);
                    action(purchaseOrders);
                }
            }, purchaseOrder => {
                var viewModel = new PurchaseOrderNoteDetailViewModel(Workspace);
                viewModel.AttachFile(purchaseOrder, FileName, _bytes, Cancel);
            });
        }

        public void AttachFileToSupplierInvoice() {
            new SearchForSupplierInvoiceViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForSupplierInvoice, null, async (searchText, action) => {
                if (action != null) {
                    var supplierInvoices = await SearchRequests.SearchForSupplierInvoice(searchText);
                    action(supplierInvoices);
                }
            }, supplierInvoice => {
                var viewModel = new SupplierInvoiceNoteDetailViewModel(Workspace);
                viewModel.AttachFile(supplierInvoice, FileName, _bytes, Cancel);
            });
        }

        public void AttachFileToCustomer() {
            new SearchForCustomerViewModel(Workspace) { DismissViewWithAnimation = false }.BeginSelectItem(AppStrings.SearchForCustomer, null, async (searchText, action) => {
                if (action != null) {
                    var customers = await SearchRequests.SearchForCustomer(searchText);
                    action(customers);
                }
            }, customer => {
                var viewModel = new CustomerNoteDetailViewModel(Workspace);
                viewModel.AttachFile(customer, FileName, _bytes, Cancel);
            });
        }

        async Task DismissAttachFileViewsAsync() {
            // The modal stack is copied to an array first because closing views below changes it
            // during the walk; a missing link anywhere in the chain yields an empty array, and
            // nothing is closed.
            var views = Application.Current?.MainPage?
                .Navigation?.ModalStack?.ToArray() ?? Array.Empty<Page>();

            // Walks up from the bottom of the stack and skips pages that are not workspaces. The
            // first workspace whose root view model is not an AttachFileViewModel ends the walk,
            // so only a leading run of attach-file workspaces is closed.
            for (int i = 0; i < views.Length; ++i) {
                if (views[i] is not IWorkspace workspace) {
                    continue;
                }

                var viewModel = workspace.Views.FirstOrDefault()?.ViewModel;
                if (viewModel is not AttachFileViewModel) {
                    break;
                }

                // Every view in a matching workspace is closed without animation, each awaited in
                // turn.
                foreach (var view in workspace.Views) {
                    await view.ViewModel.CloseViewAsync(TransitionAnimation.None);
                }
            }
        }
    }
}
