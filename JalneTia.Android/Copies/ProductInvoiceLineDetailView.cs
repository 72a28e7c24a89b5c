/*
 * Builds the edit screen for a product invoice line. The toolbar's Cancel and Done buttons forward
 * to the view model. A single table section ties the line's product, description, quantity, unit
 * price, discount, computed amount, tax rate and optional account code to the view model's
 * InvoiceLine path. The product row is not typed into: tapping it asks the view model to select a
 * product. OnShow has the view model send its screen data before the base show runs.
 */
using System;

using Android.Views;

namespace JalneTia
{
    public class ProductInvoiceLineDetailView : ToolBarTableView<ProductInvoiceLineDetailViewModel>
  {
    public ProductInvoiceLineDetailView(MainActivity mainActivity, ProductInvoiceLineDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.InvoiceLine;
      // Cancel sits on the left and Done on the right, and both only call into the view model.
      ToolBarButton toolBarButton1 = new ToolBarButton(this.Context, SystemButtonType.Cancel, (Action) (() => this.ViewModel.Cancel()));
      toolBar.LeftView = (ToolBarButton) toolBarButton1;
      ToolBarButton toolBarButton2 = new ToolBarButton(this.Context, SystemButtonType.Done, (Action) (() => this.ViewModel.Done()));
      toolBar.RightView = (ToolBarButton) toolBarButton2;
    }

    protected override void InitializeTableView(TableView tableView)
    {
      TableViewSection tableViewSection = new TableViewSection(this.Context);
      ((System.Collections.ObjectModel.Collection<TableViewSection>) tableView.Sections).Add(tableViewSection);
      ListLabelledTextView listLabelledTextView = new ListLabelledTextView(this.Context, AppStrings.Product);
      listLabelledTextView.Hint = AppStrings.Required;
      // The arrow accessory marks this row as opening a selection rather than taking typed text.
      listLabelledTextView.RightItemAccessoryType = ListItemAccessoryType.Arrow;
      // Tapping calls SelectProduct. Whatever product the line holds is shown through the two-way
      // SelectedItem binding below, displayed by its ProductCode.
      listLabelledTextView.ItemClick += (EventHandler) ((s, e) => this.ViewModel.SelectProduct());
      listLabelledTextView.DisplayPath = "ProductCode";
      listLabelledTextView.Bindings.Add("SelectedItem", (object) this.ViewModel, "InvoiceLine.Product", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) listLabelledTextView);
      ListLabelledEditText listLabelledEditText = new ListLabelledEditText(this.Context, AppStrings.Description);
      listLabelledEditText.Hint = AppStrings.Required;
      listLabelledEditText.Orientation = Android.Widget.Orientation.Vertical;
      listLabelledEditText.IsMultiline = true;
      listLabelledEditText.EntrySize = MultilineEntrySize.Medium;
      listLabelledEditText.Bindings.Add("Text", (object) this.ViewModel, "InvoiceLine.Description", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) listLabelledEditText);
      ListLabelledNumberEdit labelledNumberEdit1 = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity);
      labelledNumberEdit1.DecimalFormat = DecimalFormat.Quantity;
      // Quantity refuses negatives, while the unit price below accepts them. Neither control
      // clears a zero.
      labelledNumberEdit1.AllowNegatives = false;
      labelledNumberEdit1.ClearWhenZero = false;
      ListLabelledNumberEdit labelledNumberEdit2 = labelledNumberEdit1;
      labelledNumberEdit1.Bindings.Add("Value", (object) this.ViewModel, "InvoiceLine.Quantity", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) labelledNumberEdit2);
      ListLabelledNumberEdit labelledNumberEdit3 = new ListLabelledNumberEdit(this.Context, AppStrings.UnitPrice);
      labelledNumberEdit3.DecimalFormat = DecimalFormat.Price;
      labelledNumberEdit3.AllowNegatives = true;
      labelledNumberEdit3.ClearWhenZero = false;
      ListLabelledNumberEdit labelledNumberEdit4 = labelledNumberEdit3;
      labelledNumberEdit3.Bindings.Add("Value", (object) this.ViewModel, "InvoiceLine.UnitPrice", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) labelledNumberEdit4);
      ListLabelledPercentageEdit labelledPercentageEdit = new ListLabelledPercentageEdit(this.Context, AppStrings.DiscountPercentage);
      labelledPercentageEdit.AllowNegatives = false;
      labelledPercentageEdit.ClearWhenZero = false;
      ListLabelledPercentageEdit percentageEdit = labelledPercentageEdit;
      labelledPercentageEdit.Bindings.Add("Value", (object) this.ViewModel, "InvoiceLine.DiscountPercentage", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) percentageEdit);
      ListLabelledTextView listLabelledTextView1 = new ListLabelledTextView(this.Context);
      listLabelledTextView1.Bindings.Add("LabelText", (object) this.ViewModel, "AmountLabelText", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // Disabled and bound one way, this row only displays the line's amount in currency format;
      // its label comes from AmountLabelText.
      listLabelledTextView1.IsEnabled = false;
      listLabelledTextView1.Bindings.Add("Text", (object) this.ViewModel, "InvoiceLine.Amount", BindingMode.OneWay, (ITypeConverter) new CurrencyToStringTypeConverter(), (object) null, false);
      tableViewSection.Add((View) listLabelledTextView1);
      ListPickList listPickList = new ListPickList(this.Context, AppStrings.TaxRate);
      // The tax rates come from the domain context's active rates. The picker is enabled only
      // while the invoice's HasNoTax is false, through the inverting converter.
      listPickList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
      listPickList.DisplayPath = "Description";
      listPickList.Bindings.Add("SelectedItem", (object) this.ViewModel, "InvoiceLine.TaxRate", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      listPickList.Bindings.Add("IsEnabled", (object) this.ViewModel, "InvoiceLine.Invoice.HasNoTax", BindingMode.OneWay, (ITypeConverter) new InvertedBooleanConverter(), (object) null, false);
      tableViewSection.Add((View) listPickList);
      // The account code picker appears only when the view model makes account codes visible, and
      // it is given the invoice's CanUpdate path.
      if (this.ViewModel.IsAccountCodesVisible)
        tableViewSection.Add(this.CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", this.ViewModel.AccountCodesToSelect));
    }

    protected override void OnShow()
    {
      // Each time the screen is shown, the view model sends its screen data first, and then the
      // base show continues.
      this.ViewModel.SendScreenData();
      base.OnShow();
    }
  }
}
