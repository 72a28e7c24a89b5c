using Microsoft.Maui.Controls.Xaml;


namespace JalneTia;

[XamlFilePath("Pages/BillingRates/BillingRateDetailView.xaml")]
public partial class BillingRateDetailView : MauiView<BillingRateDetailViewModel>
{
}
