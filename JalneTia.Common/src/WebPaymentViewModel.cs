/*
 * Shows a web payment page in a modal and turns the page's script messages into UI state.
 * TakePayment comes first: it stores the invoice id, opens the modal, fetches the payment link and
 * sets PaymentUrl. Script messages then arrive through OnJSMessageReceivedCommand and drive the
 * busy indicator and the Done button. DoneCommand sends a payment-succeeded message for the stored
 * invoice and closes the modal.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Payments.Interfaces;
using Mellatra.Core.Application.Payments.Models;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using JalneTia.Common.Pages.Common.Controls.HybridWebView;

namespace JalneTia;

public class WebPaymentViewModel : ViewModel
{
    private readonly IDialogService _dialogService;
    private readonly IMessagingService _messagingService;
    private readonly IPageNavigationService _pageNavigationService;
    private readonly IPaymentService _paymentService;
    /// <summary>
    /// Set by TakePayment and read by DoneCommand, so the message names the invoice this view was
    /// opened for.
    /// </summary>
    private Guid _invoiceId;
    
    private string _paymentUrl;

    public string PaymentUrl
    {
        get => _paymentUrl;
        set => SetProperty(ref _paymentUrl, value);
    }
    
    private bool _showDoneButton;
    public bool ShowDoneButton
    {
        get => _showDoneButton;
        set => SetProperty(ref _showDoneButton, value);
    }
    
    private IAsyncRelayCommand<JSMethodInfo> _onJSMessageReceivedCommand;
    public IAsyncRelayCommand<JSMethodInfo> OnJSMessageReceivedCommand
    {
        get
        {
            // Created on first read and reused after that.
            return _onJSMessageReceivedCommand ??= new AsyncRelayCommand<JSMethodInfo>(OnJsMessageReceived);
        }
    }

    public WebPaymentViewModel(IDialogService dialogService, IMessagingService messagingService,
        IPageNavigationService pageNavigationService, IPaymentService paymentService)
    {
        _dialogService = dialogService;
        _messagingService = messagingService;
        _pageNavigationService = pageNavigationService;
        _paymentService = paymentService;
    }
    
    
    public async void TakePayment(Guid invoiceId)
    {
        _invoiceId = invoiceId;
        IsLoading = true;
        await _pageNavigationService.ShowModalAsync(this, TransitionAnimation.Slide);
        var paymentLinkInfo = await _paymentService.GetPaymentLinkInfo(_invoiceId);
        // A null link info is treated as a network failure: the user is alerted and the modal
        // closes without PaymentUrl being set.
        if (paymentLinkInfo == null)
        {
            await _dialogService.AlertAsync(null, AppStrings.NetworkErrorMessage);
            DismissView();
            return;
        }
        PaymentUrl = paymentLinkInfo.PaymentUrl;
    }

    private async Task OnJsMessageReceived(JSMethodInfo info)
    {
        // Method names are compared exactly and case-sensitively, and unknown names are ignored.
        switch (info.MethodName)
        {
            case "onSubmittingStart":
                ShowBusyIndicator(AppStrings.TakeOnsiteWebPaymentProcessing);
                break;
            case "onSubmittingEnd":
                HideBusyIndicator();
                break;
            case "OnPaymentResult":
                HideBusyIndicator();
                // Content must parse as true (for example "true" or "True"); "false" or text that
                // cannot be parsed leaves the Done button hidden.
                if (bool.TryParse(info.Content, out bool paymentSucceeded) && paymentSucceeded)
                {
                    ShowDoneButton = true;
                }
                break;
        }
    }

    private AsyncRelayCommand _doneCommand;
    public IAsyncRelayCommand DoneCommand
    {
        get
        {
            return _doneCommand ??= new AsyncRelayCommand(async () =>
            {
                // Success is announced only here, when the user taps Done, and not when the
                // payment result arrives.
                _messagingService.Send(new PaymentSucceededMessage
                {
                    InvoiceId = _invoiceId
                });
                DismissView();
            });
        }
    }

    public async void DismissView()
    {
        await _pageNavigationService.DismissModalAsync(this, TransitionAnimation.Slide);
    }
}
