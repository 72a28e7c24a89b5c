/*
 * Editor for a labour invoice line, assembled from the shared invoice line row builders: a
 * description section, a pricing section, and more options holding an optional account code, the
 * tax rate and the work type. The toolbar offers Cancel, Add Another and Done, each handing
 * control to the view model.
 */
using System.Collections.Generic;
using LabelledCells;
using JalneTia.Common;
using Xamarin.Forms;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class LabourInvoiceLineDetailv2View : ToolBarTableView<LabourInvoiceLineDetailv2ViewModel>
    {
        public LabourInvoiceLineDetailv2View(MainActivity mainActivity, LabourInvoiceLineDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
        {

        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.InvoiceLine;
            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView.TextAlignment = Android.Views.TextAlignment.Center;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });

            toolBar.LeftView = cancelButton;

            var addAnotherButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () =>
            {
                ViewModel.AddAnother();
            });

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () =>
            {
                ViewModel.Done();
            });
            // Done and Add Another both sit on the right, in this order in the list.
            toolBar.RightViews = new List<ToolBarButton>() { doneButton, addAnotherButton };
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var invoiceLine = ViewModel.InvoiceLine;

            // The collection initializer adds the description row built from the line, with no
            // update callback.
            var descriptionSection = new TableViewSection(Context)
            {
                invoiceLine.CreateDescriptionView(Context)
            };
            tableView.Sections.Add(descriptionSection);

            var pricingSection = new TableViewSection(Context, AppStrings.PricingDetails)
            {
                invoiceLine.CreateQuantityView(Context),
                invoiceLine.CreateUnitPriceView(Context),
                invoiceLine.CreateDiscountView(Context),
                invoiceLine.CreateAmountView(Context, this.ViewModel)
            };
            tableView.Sections.Add(pricingSection);

            // Rows are added before the section joins the table; the account code row appears only
            // when the view model enables it.
            var moreSection = new TableViewSection(Context, AppStrings.MoreOptions);

            if (ViewModel.IsAccountCodesVisible)
            {
                moreSection.Add(CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", ViewModel.AccountCodesToSelect));
            }

            moreSection.Add(invoiceLine.CreateTaxRateView(Context));
            // The view model's AddNewWorkType is passed as the async add action; the work type
            // list refreshes only when it returns true.
            moreSection.Add(invoiceLine.CreateWorkTypeView(Context, this.ViewModel.AddNewWorkType));

            tableView.Sections.Add(moreSection);
        }
    }
}
