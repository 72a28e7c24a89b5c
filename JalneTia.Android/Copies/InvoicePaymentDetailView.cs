/*
 * Shows and edits one invoice payment: the toolbar's buttons depend on whether the payment has
 * just been added, and the table holds amount, date, reference, payment method, an optional
 * account code and a delete button. Field bindings use paths through the view model such as
 * InvoicePayment.Amount, so edits go into the view model's InvoicePayment. Editability and
 * deletability are read once when the table is built. OnShow sends screen data to the view model
 * before the base class shows the view.
 */
using System;
using System.Collections.Generic;
using LabelledCells;
using JalneTia.Common;
using Android.Views;
using Android.Text.Method;
using Android.Graphics;
using Android.Content;

namespace JalneTia
{
    public class InvoicePaymentDetailView : ToolBarTableView<InvoicePaymentDetailViewModel>
    {
        public InvoicePaymentDetailView(MainActivity mainActivity, InvoicePaymentDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoicePayment;

            // A payment in the Added state gets cancel and done buttons; both the Cancel and the
            // Remove variants call CancelAdd, and IsNew only decides which look and caption is
            // used.
            if (ViewModel.InvoicePayment.EntityState == EntityState.Added)
            {
                // Cancel Button
                var cancelAddButton = ViewModel.IsNew
                    ? new ToolBarButton(Context, SystemButtonType.Cancel, () =>
                    {
                        ViewModel.CancelAdd();
                    })
                    : new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () =>
                    {
                        ViewModel.CancelAdd();
                    });

                toolBar.LeftView = cancelAddButton;

                var doneAddButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
                {
                    ViewModel.Done();
                });

                toolBar.RightView = doneAddButton;
            }
            else
            {
                // An existing payment has no done button; back simply pops this view from the
                // workspace.
                var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
                {
                    PopFromWorkspace(true);
                });

                toolBar.LeftView = backButton;
            }
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Read once: the fields below have IsEnabled set, not bound, so they do not follow
            // later changes to CanUpdate, whereas the account code picker binds its enabled state
            // to InvoicePayment.CanUpdate.
            bool isReadWriteFieldAccess = ViewModel.InvoicePayment.CanUpdate;

            var mainSection = new TableViewSection(Context);
            tableView.Sections.Add(mainSection);

            var infoMessageSection = new InfoView(Context);
            infoMessageSection.InfoText = AppStrings.ApproveAfterAddPaymentMessage;
            // The info row is Visible while ApproveAfterPaymentAdded is true and Gone otherwise,
            // so it takes no space when hidden.
            infoMessageSection.Bindings.Add("Visibility", ViewModel.InvoicePayment, "ApproveAfterPaymentAdded", BindingMode.OneWay,
                new ViewStatesFromBooleanConverter(ViewStates.Visible, ViewStates.Gone));
            mainSection.Add(infoMessageSection);

            var amount = new ListLabelledNumberEdit(Context, AppStrings.Amount);
            amount.Hint = AppStrings.Required;
            amount.DecimalFormat = DecimalFormat.Currency;
            amount.IsEnabled = isReadWriteFieldAccess;
            amount.Bindings.Add("Value", ViewModel, "InvoicePayment.Amount");
            mainSection.Add(amount);

            var paymentDate = new ListDatePicker(Context,AppStrings.PaymentDate);
            paymentDate.Hint = AppStrings.Required;
            paymentDate.IsEnabled = isReadWriteFieldAccess;
            paymentDate.Bindings.Add("Value", ViewModel, "InvoicePayment.PaymentDate");
            mainSection.Add(paymentDate);

            var paymentRef = new ListLabelledEditText(Context, AppStrings.PaymentReference);
            paymentRef.IsEnabled = isReadWriteFieldAccess;
            paymentRef.Bindings.Add("Text", ViewModel, "InvoicePayment.PaymentRef");
            mainSection.Add(paymentRef);

            var paymentMethod = new ListPickList(Context, AppStrings.InvoicePaymentMethod);
            paymentMethod.Hint = AppStrings.Required;
            // A function rather than a fixed list, so Refresh after adding a method re-reads
            // ActiveInvoicePaymentMethods.
            paymentMethod.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveInvoicePaymentMethods;
            paymentMethod.DisplayPath = "Description";
            paymentMethod.IsEnabled = isReadWriteFieldAccess;
            paymentMethod.Bindings.Add("SelectedItem", ViewModel, "InvoicePayment.InvoicePaymentMethod");

            // Only roles that can access settings get the add button; Refresh runs only when
            // AddNewInvoicePaymentMethod reports true.
            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                paymentMethod.IsAddButtonVisible = true;
                paymentMethod.AddButtonClick += async (sender, args) =>
                {
                    // Add new Payment Method Type
                    if (await ViewModel.AddNewInvoicePaymentMethod())
                    {
                        paymentMethod.Refresh();
                    }
                };
            }
            mainSection.Add(paymentMethod);

            if (ViewModel.IsAccountCodesVisible)
            {
                // The picker takes the path of the bound value, the path that controls its enabled
                // state, and the list of account codes that payments support.
                mainSection.Add(CreateAccountCodePicker("InvoicePayment.AccountCode", "InvoicePayment.CanUpdate", MellatraDomainContext.Default.PaymentSupportedAccountCodes));
            }            

            // The delete row exists only if the payment could be deleted when the table was built.
            if (ViewModel.InvoicePayment.CanDelete)
            {
                    var deleteButton = new ListButton(Context, SystemButtonType.Delete, () =>
                    {
                        ViewModel.Delete();
                    });
                    mainSection.Add(deleteButton);
            }
        }

        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
