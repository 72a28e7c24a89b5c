/*
 * Builds the edit screen for a labour invoice line. The toolbar's Cancel and Done buttons forward
 * to the view model. One table section holds fields bound to the view model's InvoiceLine path:
 * work type, description, quantity, unit price, discount percentage, a read-only amount and tax
 * rate, plus an account code when the view model allows it. The view keeps no fields of its own,
 * so every edit reaches the line through these bindings.
 */
using System;

using Android.Views;

namespace JalneTia
{
    public class LabourInvoiceLineDetailView : ToolBarTableView<LabourInvoiceLineDetailViewModel>
  {
    public LabourInvoiceLineDetailView(MainActivity mainActivity, LabourInvoiceLineDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.InvoiceLine;
      // Both buttons only call into the view model; the view itself does no validation or saving.
      ToolBarButton toolBarButton1 = new ToolBarButton(this.Context, SystemButtonType.Cancel, (Action) (() => this.ViewModel.Cancel()));
      toolBar.LeftView = (ToolBarButton) toolBarButton1;
      ToolBarButton toolBarButton2 = new ToolBarButton(this.Context, SystemButtonType.Done, (Action) (() => this.ViewModel.Done()));
      toolBar.RightView = (ToolBarButton) toolBarButton2;
    }

    protected override void InitializeTableView(TableView tableView)
    {
      TableViewSection tableViewSection = new TableViewSection(this.Context);
      ((System.Collections.ObjectModel.Collection<TableViewSection>) tableView.Sections).Add(tableViewSection);
      ListPickList listPickList1 = new ListPickList(this.Context, AppStrings.WorkType);
      // The work types are given as a function rather than a fixed list, so a later Refresh can
      // read the active work types again.
      listPickList1.ItemsSourceFunc = (Func<System.Collections.IEnumerable>) (() => (System.Collections.IEnumerable) MellatraDomainContext.Default.ActiveWorkTypes);
      listPickList1.DisplayPath = "Name";
      listPickList1.Bindings.Add("SelectedItem", (object) this.ViewModel, "InvoiceLine.WorkType", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // Only staff whose role can access settings get the add button, which lets them create a
      // work type from this screen.
      if (AppContext.Current.StaffMember.Role.CanAccessSettings)
      {
        listPickList1.IsAddButtonVisible = true;
        // The async handler refreshes the picker only when AddNewWorkType returns true. A false
        // result leaves the list as it was.
        listPickList1.AddButtonClick = (EventHandler) (async (sender, args) =>
        {
          if (await this.ViewModel.AddNewWorkType())
            listPickList1.Refresh();
        });
      }
      tableViewSection.Add((View) listPickList1);
      ListLabelledEditText listLabelledEditText = new ListLabelledEditText(this.Context, AppStrings.Description);
      listLabelledEditText.Hint = AppStrings.Required;
      listLabelledEditText.Orientation = Android.Widget.Orientation.Vertical;
      listLabelledEditText.IsMultiline = true;
      listLabelledEditText.EntrySize = MultilineEntrySize.Medium;
      listLabelledEditText.Bindings.Add("Text", (object) this.ViewModel, "InvoiceLine.Description", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      tableViewSection.Add((View) listLabelledEditText);
      ListLabelledNumberEdit labelledNumberEdit1 = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity);
      labelledNumberEdit1.DecimalFormat = DecimalFormat.Quantity;
      // Quantity refuses negative input, while the unit price below accepts it. ClearWhenZero is
      // off for both, so a zero value is kept rather than cleared.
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
      // The amount row takes its label text from the view model's AmountLabelText.
      ListLabelledTextView listLabelledTextView = new ListLabelledTextView(this.Context);
      listLabelledTextView.Bindings.Add("LabelText", (object) this.ViewModel, "AmountLabelText", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // Disabled and bound one way, this row only displays the line's amount in currency format
      // and cannot be edited.
      listLabelledTextView.IsEnabled = false;
      listLabelledTextView.Bindings.Add("Text", (object) this.ViewModel, "InvoiceLine.Amount", BindingMode.OneWay, (ITypeConverter) new CurrencyToStringTypeConverter(), (object) null, false);
      tableViewSection.Add((View) listLabelledTextView);
      ListPickList listPickList2 = new ListPickList(this.Context, AppStrings.TaxRate);
      listPickList2.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
      listPickList2.DisplayPath = "Description";
      listPickList2.Bindings.Add("SelectedItem", (object) this.ViewModel, "InvoiceLine.TaxRate", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // The tax rate picker stays enabled only while the invoice's HasNoTax is false, because the
      // converter inverts that flag.
      listPickList2.Bindings.Add("IsEnabled", (object) this.ViewModel, "InvoiceLine.Invoice.HasNoTax", BindingMode.OneWay, (ITypeConverter) new InvertedBooleanConverter(), (object) null, false);
      tableViewSection.Add((View) listPickList2);
      // The account code picker is added only when the view model makes account codes visible. It
      // is given the path of the selected code, the invoice's CanUpdate path and the codes to
      // offer.
      if (this.ViewModel.IsAccountCodesVisible)
        tableViewSection.Add(this.CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", this.ViewModel.AccountCodesToSelect));
    }
  }
}
