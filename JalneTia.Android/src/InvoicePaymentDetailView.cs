/*
 * Builds the detail screen for one invoice payment. Its toolbar buttons depend on whether the
 * payment is still an unsaved addition. Its single table section holds amount, date, reference and
 * payment method, plus an optional account code picker and an optional delete row. Fields bind to
 * the view model's InvoicePayment by dotted paths, and most take their enabled state once from the
 * payment's CanUpdate. Users with settings access can add a payment method in place, and the
 * picker refreshes afterwards.
 */
using Android.Views;

namespace JalneTia
{
    public class InvoicePaymentDetailView : ToolBarTableView<InvoicePaymentDetailViewModel>
    {
        public InvoicePaymentDetailView(MainActivity mainActivity, InvoicePaymentDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoicePayment;

            // A payment in the Added entity state gets a cancel-or-remove button and a Done
            // button; any other state gets a plain back button. IsNew chooses between the standard
            // Cancel button and a grey Remove button, but both call CancelAdd.
            if (ViewModel.InvoicePayment.EntityState == EntityState.Added)
            {
                var cancelButton = ViewModel.IsNew ?
                    new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.CancelAdd()) :
                    new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => ViewModel.CancelAdd());
                toolBar.LeftView = cancelButton;

                var saveButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Done());
                toolBar.RightView = saveButton;
            }
            else
            {
                var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
                toolBar.LeftView = backButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var section = new TableViewSection(Context);
            tableView.Sections.Add(section);

            var approveInfoView = new InfoView(Context);
            approveInfoView.InfoText = AppStrings.ApproveAfterAddPaymentMessage;
            // The approve-after-payment notice is visible only while ApproveAfterPaymentAdded is
            // true. Otherwise it is Gone and takes no layout space.
            approveInfoView.LegacyBindings.Add(nameof(Visibility), ViewModel.InvoicePayment, nameof(InvoicePaymentEntity.ApproveAfterPaymentAdded), LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Visible, ViewStates.Gone));
            section.Add(approveInfoView);

            var amountEdit = new ListLabelledNumberEdit(Context, AppStrings.Amount);
            amountEdit.Hint = AppStrings.Required;
            amountEdit.DecimalFormat = DecimalFormat.Currency;
            // Enabled is read once from CanUpdate here, as it is for the date, reference and
            // payment method, so it does not follow later changes.
            amountEdit.IsEnabled = ViewModel.InvoicePayment.CanUpdate;
            amountEdit.LegacyBindings.Add(nameof(amountEdit.Value), ViewModel, $"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.Amount)}");
            section.Add(amountEdit);

            var paymentDateEdit = new ListDatePicker(Context, AppStrings.PaymentDate);
            paymentDateEdit.Hint = AppStrings.Required;
            paymentDateEdit.IsEnabled = ViewModel.InvoicePayment.CanUpdate;
            paymentDateEdit.LegacyBindings.Add(nameof(paymentDateEdit.Value), ViewModel, $"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.PaymentDate)}");
            section.Add(paymentDateEdit);

            var paymentReferenceEdit = new ListLabelledEditText(Context, AppStrings.PaymentReference);
            paymentReferenceEdit.IsEnabled = ViewModel.InvoicePayment.CanUpdate;
            paymentReferenceEdit.LegacyBindings.Add(nameof(paymentReferenceEdit.Text), ViewModel, $"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.PaymentRef)}");
            section.Add(paymentReferenceEdit);

            var paymentMethod = new ListPickList(Context, AppStrings.InvoicePaymentMethod);
            paymentMethod.Hint = AppStrings.Required;
            // Payment methods come from the active ones and are shown by their Description
            // property, which is named here by a string literal.
            paymentMethod.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveInvoicePaymentMethods;
            paymentMethod.DisplayPath = "Description";
            paymentMethod.IsEnabled = ViewModel.InvoicePayment.CanUpdate;
            paymentMethod.LegacyBindings.Add(nameof(paymentMethod.SelectedItem), ViewModel, $"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.InvoicePaymentMethod)}");
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                paymentMethod.IsAddButtonVisible = true;
                // The add handler awaits AddNewInvoicePaymentMethod and refreshes the list only
                // when it returns true.
                paymentMethod.AddButtonClick = async (sender, args) =>
                {
                    if (await ViewModel.AddNewInvoicePaymentMethod())
                    {
                        paymentMethod.Refresh();
                    }
                };
            }
            section.Add(paymentMethod);

            if (ViewModel.IsAccountCodesVisible)
            {
                // Unlike the other fields, the account code picker gets its enabled state as the
                // path "InvoicePayment.CanUpdate". Its choices are the payment-supported account
                // codes.
                section.Add(CreateAccountCodePicker($"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.AccountCode)}", $"{nameof(ViewModel.InvoicePayment)}.{nameof(InvoicePaymentEntity.CanUpdate)}", MellatraDomainContext.Default.PaymentSupportedAccountCodes));
            }

            // The delete row depends on CanDelete, checked once when the table is built.
            if (ViewModel.InvoicePayment.CanDelete)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, () => ViewModel.Delete());
                section.Add(deleteButton);
            }
        }
    }
}
