/*
 * Builds a product invoice line screen in three sections, creating each field through factory
 * methods on the invoice line. The toolbar centres its title and offers Cancel, Done and an
 * add-another button, all of which forward to the view model. The first section holds product and
 * description, the second quantity, unit price, discount and amount, and the third an optional
 * account code followed by the tax rate view. OnShow sends screen data through the view model
 * before the base show.
 */
using System;
using System.Collections.Generic;

using Android.Views;

namespace JalneTia
{
    public class ProductInvoiceLineDetailv2View : ToolBarTableView<ProductInvoiceLineDetailv2ViewModel>
  {
    public ProductInvoiceLineDetailv2View(MainActivity mainActivity, ProductInvoiceLineDetailv2ViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.InvoiceLine;
      toolBar.AllowTitleViewToFillRemainingSpace = true;
      toolBar.TitleView.TextAlignment = global::Android.Views.TextAlignment.Center;
      ToolBarButton cancelButton = new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel());
      toolBar.LeftView = cancelButton;
      // Add-another is a success-styled button with its own caption, and it calls AddAnother on
      // the view model, separately from Done.
      ToolBarButton addAnotherButton = new ToolBarButton(this.Context, SystemButtonType.Success, AppStrings.AddAnotherCaption, () => this.ViewModel.AddAnother());
      ToolBarButton doneButton = new ToolBarButton(this.Context, SystemButtonType.Done, () => this.ViewModel.Done());
      toolBar.RightViews = new List<ToolBarButton>()
      {
        doneButton,
        addAnotherButton
      };
    }

    protected override void InitializeTableView(TableView tableView)
    {
      // The line is read once here, and every field below is created from this same object.
      InvoiceLineEntity invoiceLine = this.ViewModel.InvoiceLine;
      TableViewSection productSection = new TableViewSection(this.Context)
      {
        invoiceLine.CreateProductView(this.Context, (s, e) => this.ViewModel.SelectProduct()),
        invoiceLine.CreateDescriptionView(this.Context, null)
      };
      tableView.Sections.Add(productSection);
      TableViewSection pricingSection = new TableViewSection(this.Context, AppStrings.PricingDetails)
      {
        invoiceLine.CreateQuantityView(this.Context), 
        invoiceLine.CreateUnitPriceView(this.Context), 
        invoiceLine.CreateDiscountView(this.Context), 
        invoiceLine.CreateAmountView(this.Context, this.ViewModel)
      };
      tableView.Sections.Add(pricingSection);
      TableViewSection moreOptionsSection = new TableViewSection(this.Context, AppStrings.MoreOptions);
      // The account code picker is added only when the view model makes account codes visible, and
      // it is placed before the tax rate view.
      if (this.ViewModel.IsAccountCodesVisible)
        moreOptionsSection.Add(this.CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", this.ViewModel.AccountCodesToSelect));
      // The tax rate view is handed the tax rate settings service and the role permission service,
      // both fetched from the app context.
      moreOptionsSection.Add(invoiceLine.CreateTaxRateView(this.Context, AppContext.GetService<Common.Services.Settings.ITaxRateSettingsService>(), AppContext.GetService<IRolePermissionService>()));
      tableView.Sections.Add(moreOptionsSection);
    }

    protected override void OnShow()
    {
      this.ViewModel.SendScreenData();
      base.OnShow();
    }
  }
}
