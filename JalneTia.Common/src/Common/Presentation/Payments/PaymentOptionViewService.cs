/*
 * Starts an onsite payment for an invoice when the feature access service reports Stripe payments
 * enabled. Otherwise it shows a modal empty-state settings screen. That screen has a help article
 * link, a link to the web payment settings and some info text.
 */
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Presentation.Payments.Interfaces;

namespace JalneTia.Common.Presentation.Payments;

public class PaymentOptionViewService : IPaymentOptionViewService
{
    private readonly IFeatureAccessService _featureAccessService;

    public PaymentOptionViewService(IFeatureAccessService featureAccessService)
    {
        _featureAccessService = featureAccessService;
    }
    
    public void PresentOnsitePaymentOptions(Guid invoiceId)
    {
        // When Stripe payments are disabled, the upsell screen is shown and no payment is
        // attempted.
        if (!_featureAccessService.IsStripePaymentsEnabled())
        {
            ShowUpsellView();
            return;
        }
        
        TakeWebPayment(invoiceId);
    }

    private void TakeWebPayment(Guid invoiceId)
    {
            // The payment view model comes from the app context and is handed the invoice id.
            var vm = AppContext.GetViewModel<WebPaymentViewModel>();
            vm.TakePayment(invoiceId);
    }

    private void ShowUpsellView()
    {
        // The settings name, help link, web-settings link and info text all describe the Stripe
        // onsite payment setting. PresentationStyle makes the screen open modally.
        var viewModel = new SettingEmptyStateViewModel() {
            SettingName = "StripeOnsitePayment",
            PageTitle = AppStrings.TakeOnsiteWebPaymentTitle,
            
            LearnMoreInfo = new()
            {
                LinkText = AppStrings.TakeOnsitePaymentLearnMoreText,
                HelpArticleLink = SupportHelper.PageLinks.StripePayments,
                HelpArticleTitle = AppStrings.TakeOnsitePaymentHelpArticleTitle
            },
	        
	        Links = [new()
	        {
		        LinkText = AppStrings.TakeOnsitePaymentLinkToWebSettingsText,
		        ExternalDestination = "Payment Methods"
	        } ],
            
            InfoText = AppStrings.TakeOnsitePaymentInfoText,
            
            PresentationStyle = ViewPresentationStyle.Modal
        };
        
        viewModel.ShowSetting();
    }
    
    
}
