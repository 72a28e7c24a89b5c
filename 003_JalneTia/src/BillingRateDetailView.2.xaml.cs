using Microsoft.Maui.Controls.Xaml;

using JalneTia.Helpers;

namespace JalneTia;

[XamlFilePath("Pages/BillingRates/BillingRateDetailView.xaml")]
public partial class BillingRateDetailView : MauiView<BillingRateDetailViewModel>
{
}
