/*
 * Builds the billing rate detail screen: it binds the view model, forwards taxation and
 * account-code taps to it, and gives each work-type rate row an editable numeric entry.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class BillingRateDetailView : MauiView<BillingRateDetailViewModel>
{
    public BillingRateDetailView(BillingRateDetailViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        // Validation targets the view model's work type, not the view model itself.
        ObjectToValidate = viewModel.WorkType;
        InitializeComponent();
        // Runs after InitializeComponent, which creates the WorkTypeRates element from XAML.
        BindableLayout.SetItemTemplate(WorkTypeRates, CreateUnitRateTemplate());
    }

    /// <summary>
    /// With no view model, the tap does nothing.
    /// </summary>
    public void OnTaxRateCellTapped(object sender, EventArgs e) => ViewModel?.SelectTaxRate();

    public void OnAccountCodeCellTapped(object sender, EventArgs e) => ViewModel?.SelectAccountCode();

    private DataTemplate CreateUnitRateTemplate() => new DataTemplate(() =>
    {
        var unitRate = new ListEntryNumeric { StyleId = "UnitRate" };
        unitRate.SetBinding(BaseListItem.TitleTextProperty, new Microsoft.Maui.Controls.Binding("PriceGroup.Description"));
        unitRate.SetValue(ListEntryNumeric.ValueTextProperty, "0.00");
        // TwoWay, so edits write back to each row item's UnitRate.
        unitRate.SetBinding(ListEntryNumeric.NumericTextProperty, new Microsoft.Maui.Controls.Binding("UnitRate", Microsoft.Maui.Controls.BindingMode.TwoWay));
        // The source is the root view, not the row item, so one view-model flag disables every
        // row.
        unitRate.SetBinding(BaseListItem.IsDisabledProperty, new Microsoft.Maui.Controls.Binding("ViewModel.DisablePricingLevels", source: BillingRateDetailRootView));
        unitRate.Behaviors.Add(new ListEntryTextBehavior());
        return unitRate;
    });
}
