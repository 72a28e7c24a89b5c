/*
 * Shows a referral screen whose code, link and reward text come straight from the referral data
 * provider. Three commands drive it: copy puts the link on the clipboard, shows a toast and logs
 * an analytics event; back closes the view with a slide; and terms opens the referral terms URL in
 * the browser. All services arrive through the constructor and are only read afterwards.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Infrastructure.Analytics;
using Mellatra.Core.Infrastructure.Analytics.Request;
using Mellatra.Core.Infrastructure.Browser.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using JalneTia.Common.Application.Referrals.Interfaces;
using JalneTia.Common.Infrastructure.Clipboard.Interfaces;
using JalneTia.Common.ResourcesExtension;

namespace JalneTia
{
    public class ReferralViewModel : ViewModel
    {
        private IAnalytics _analyticsService;
        private IBrowserService _browserService;
        private IClipboardService _clipboardService;
        private IReferralDataProvider _referralDataProvider;
        private IToastService _toastService;

        /// <summary>
        /// The five services are stored without checks. A null service fails only when a member
        /// that uses it runs.
        /// </summary>
        public ReferralViewModel(
            IAnalytics analyticsService,
            IBrowserService browserService,
            IClipboardService clipboardService,
            IReferralDataProvider referralDataProvider,
            IToastService toastService
            )
        {
            _analyticsService = analyticsService;
            _browserService = browserService;
            _clipboardService = clipboardService;
            _referralDataProvider = referralDataProvider;
            _toastService = toastService;
        }

        public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;
        public override bool IsDetailView => true;

        /// <summary>
        /// Each read of these getters creates a new command, so a binding that reads the property
        /// again gets a different instance.
        /// </summary>
        public IAsyncRelayCommand CopyCommand
        {
            get
            {
                return new AsyncRelayCommand(OnCopyAsync);
            }
        }

        public IAsyncRelayCommand BackCommand
        {
            get
            {
                return new AsyncRelayCommand(OnBackAsync);
            }
        }

        public IAsyncRelayCommand TermsAndConditionsCommand
        {
            get
            {
                return new AsyncRelayCommand(OnTermsAndConditionsTappedAsync);
            }
        }

        /// <summary>
        /// None of these are cached here. Each read goes to the provider, so the values follow
        /// whatever it holds at that moment.
        /// </summary>
        public string ReferralCode => _referralDataProvider.ReferralCode;
        public string ReferralLink => _referralDataProvider.ReferralLink;
        public string ReferralReward => _referralDataProvider.ReferralReward;

        /// <summary>
        /// This is virtual, and the command from BackCommand calls through it, so a derived view
        /// model's override is what the command runs.
        /// </summary>
        public virtual async Task OnBackAsync()
        {
            await CloseViewAsync(TransitionAnimation.Slide);
        }

        public async Task OnCopyAsync()
        {
            await _clipboardService.SetTextAsync(ReferralLink);
            // The toast is shown after the copy is awaited. The 2 is passed straight to the toast
            // service.
            _toastService.Show(AppStrings.ReferralToastText, 2);
            LogLinkCopiedEvent();
        }

        /// <summary>
        /// This runs only after SetTextAsync completes. If the clipboard call throws, neither the
        /// toast nor this event happens.
        /// </summary>
        private void LogLinkCopiedEvent()
        {
            _analyticsService.SendEvent(new SendEventRequest()
            {
                Category = "Referral",
                Action = "Click",
                Label = "LinkCopied"
            });
        }

        /// <summary>
        /// The URL comes from the app's string resources. The command stays running until the
        /// browser call finishes.
        /// </summary>
        public virtual async Task OnTermsAndConditionsTappedAsync()
        {
            await _browserService.OpenAsync(AppStrings.ReferralTermsAndConditionsUrl);
        }
    }
}
