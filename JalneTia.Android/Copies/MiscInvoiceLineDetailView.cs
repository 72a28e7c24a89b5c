/*
 * Builds the edit screen for a miscellaneous invoice line and adds a coach mark that highlights
 * the description field. The single table section holds description, quantity, unit price,
 * discount, a read-only amount, tax rate and an optional account code, all tied to the view
 * model's InvoiceLine. The description control is kept in a field so the coach mark can anchor to
 * its label. The mark is set up when the screen shows, on each table layout change and after each
 * description update, and it is cleaned up when the screen hides.
 */
using System;

using Android.Views;
using EasyCoachMark;

namespace JalneTia
{
    public class MiscInvoiceLineDetailView : ToolBarTableView<MiscInvoiceLineDetailViewModel>
  {

    /// <summary>
    /// Assigned in InitializeTableView, which has to run before SetupDescriptionCoachMark reads
    /// this control's label.
    /// </summary>
    ListLabelledEditText _description;
    public MiscInvoiceLineDetailView(MainActivity mainActivity, MiscInvoiceLineDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.InvoiceLine;
      ToolBarButton toolBarButton1 = new ToolBarButton(this.Context, SystemButtonType.Cancel, (Action) (() => this.ViewModel.Cancel()));
      toolBar.LeftView = (ToolBarButton) toolBarButton1;
      ToolBarButton toolBarButton2 = new ToolBarButton(this.Context, SystemButtonType.Done, (Action) (() => this.ViewModel.Done()));
      toolBar.RightView = (ToolBarButton) toolBarButton2;
    }

    protected override void InitializeTableView(TableView tableView)
    {
      TableViewSection tableViewSection = new TableViewSection(this.Context);
      ((System.Collections.ObjectModel.Collection<TableViewSection>) tableView.Sections).Add(tableViewSection);
      this._description = new ListLabelledEditText(this.Context, AppStrings.Description);
      this._description.Hint = AppStrings.Required;
      this._description.Orientation = Android.Widget.Orientation.Vertical;
      this._description.IsMultiline = true;
      this._description.EntrySize = MultilineEntrySize.Medium;
      ListLabelledEditText lineDescriptionView = this._description;
      // Unlike the other fields, this binds to the InvoiceLine object read at this moment rather
      // than through a view model path. If the view model later swaps its InvoiceLine, this
      // binding keeps the old object. After each update it runs SetupCoachMarks again.
      this._description.Bindings.AddWithUpdateCallback("Text", (object) this.ViewModel.InvoiceLine, "Description", (Action) (() => this.SetupCoachMarks()), false);
      tableViewSection.Add((View) lineDescriptionView);
      ListLabelledNumberEdit labelledNumberEdit1 = new ListLabelledNumberEdit(this.Context, AppStrings.Quantity);
      labelledNumberEdit1.DecimalFormat = DecimalFormat.Quantity;
      // Quantity refuses negatives, while the unit price below accepts them. Zero values are kept,
      // not cleared.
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
      ListLabelledTextView listLabelledTextView = new ListLabelledTextView(this.Context);
      listLabelledTextView.Bindings.Add("LabelText", (object) this.ViewModel, "AmountLabelText", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // The amount row is disabled and bound one way, so it only shows the line's amount as
      // currency, labelled by AmountLabelText.
      listLabelledTextView.IsEnabled = false;
      listLabelledTextView.Bindings.Add("Text", (object) this.ViewModel, "InvoiceLine.Amount", BindingMode.OneWay, (ITypeConverter) new CurrencyToStringTypeConverter(), (object) null, false);
      tableViewSection.Add((View) listLabelledTextView);
      ListPickList listPickList = new ListPickList(this.Context, AppStrings.TaxRate);
      listPickList.ItemsSource = MellatraDomainContext.Default.ActiveTaxRates;
      listPickList.DisplayPath = "Description";
      listPickList.Bindings.Add("SelectedItem", (object) this.ViewModel, "InvoiceLine.TaxRate", BindingMode.TwoWay, (ITypeConverter) null, (object) null, false);
      // Inverting HasNoTax keeps the tax rate picker enabled only while the invoice is not marked
      // as tax-free.
      listPickList.Bindings.Add("IsEnabled", (object) this.ViewModel, "InvoiceLine.Invoice.HasNoTax", BindingMode.OneWay, (ITypeConverter) new InvertedBooleanConverter(), (object) null, false);
      tableViewSection.Add((View) listPickList);
      // The account code picker is added only when the view model makes account codes visible.
      if (this.ViewModel.IsAccountCodesVisible)
    tableViewSection.Add(this.CreateAccountCodePicker("InvoiceLine.AccountCode", "InvoiceLine.Invoice.CanUpdate", this.ViewModel.AccountCodesToSelect));
    }

    protected override void OnShow()
    {
      // Coach mark updates are switched on for as long as the screen is shown; OnHide switches
      // them off again.
      CoachMarkViewManager.UpdatesEnabled = true;
      this.SetupCoachMarks();
      ((Android.Views.View) this.TableView).LayoutChange += new EventHandler<Android.Views.View.LayoutChangeEventArgs>(this.OnTableViewLayoutSubviews);
      base.OnShow();
    }

    protected override void OnHide()
    {
      ((Android.Views.View) this.TableView).LayoutChange -= new EventHandler<Android.Views.View.LayoutChangeEventArgs>(this.OnTableViewLayoutSubviews);
      // The layout handler is detached first, so no later layout pass calls SetupCoachMarks once
      // the marks are disabled and cleaned.
      CoachMarkViewManager.UpdatesEnabled = false;
      CoachMarkViewManager.CleanCoachMarks();
      base.OnHide();
    }

    /// <summary>
    /// Runs on every layout change of the table, so the highlight is placed again against the
    /// description label's current position.
    /// </summary>
    private void OnTableViewLayoutSubviews(object sender, EventArgs e)
    {
      this.SetupCoachMarks();
    }

    private void SetupCoachMarks()
    {
      this.SetupDescriptionCoachMark();
    }

    private void SetupDescriptionCoachMark()
    {
      // Each call creates a new highlight mark from the view model and tags it with the
      // invoice-line description name. It then attaches the mark within the table's frame layout
      // at the description label, with no callback.
      UserCoachMark coachMark = this.ViewModel.CreateHighLightCoachMark();
      coachMark.FieldName = UserCoachMarkNames.InvoiceLineItemDesc;
      CoachMarkViewManager.SetupCoachMarkForView(coachMark, this.TableView.FrameLayoutView, (View) this._description.LabelTextView, (Action<ECCoachMark>) null);
    }
  }
}
