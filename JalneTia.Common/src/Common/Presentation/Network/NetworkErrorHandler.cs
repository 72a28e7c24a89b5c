/*
 * Listens on the messaging service for five kinds of network error message and handles each one on
 * the main thread. An unauthorized message clears the session cookie and starts a login for an
 * expired session. A device verification message re-authorises the device. A precondition failure
 * that reports an unsupported app version logs the user out and shows an upgrade dialog. Server
 * and generic errors show a long toast. Two flags stay set while the async handlers await, so
 * repeated messages that arrive in the meantime are dropped.
 */
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models;
using Mellatra.Core.Application.Messaging.Models.Network;
using JalneTia.Common.Application.Cookies.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;
using Mellatra.Core.Presentation.Network.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;

namespace JalneTia.Common.Presentation.Network;

public class NetworkErrorHandler : INetworkErrorHandler
{
	private readonly ICookieService _cookieService;
	private readonly IMessagingService _messagingService;
	private readonly IToastService _toastService;
	private readonly IDialogService _dialogService;
	private readonly IDeviceInfoService _deviceInfoService;

	
	/// <summary>
	/// Each flag is set on entry to its async handler and cleared after that handler's awaits
	/// finish; the handler checks it first and returns at once while it is set.
	/// </summary>
	private bool _handlingUnsupportedClientAppVersionError;
	private bool _handlingDeviceVerificationAuthenticationError;
	private readonly IThreadingService _threadingService;

	public NetworkErrorHandler(ICookieService cookieService, IMessagingService messagingService, IToastService toastService, IDialogService dialogService, IDeviceInfoService deviceInfoService, IThreadingService threadingService)
	{
		_cookieService = cookieService;
		_messagingService = messagingService;
		_toastService = toastService;
		_dialogService = dialogService;
		_deviceInfoService = deviceInfoService;
		_threadingService = threadingService;
	}


	public void Subscribe()
	{
		// Every subscription posts its handler to the main thread instead of running it on the
		// thread that published the message, because the handlers open dialogs, show toasts and
		// start navigation.
		_messagingService.Subscribe<UnauthorizedNetworkMessage>(this,
			message => WrapErrorHandlerWithMainThread(message, HandleUnauthorizedMessage));

		_messagingService.Subscribe<DeviceVerificationRequiredNetworkMessage>(this,
			message => WrapErrorHandlerWithMainThread(message, HandleDeviceVerificationRequiredNetworkMessage));

		_messagingService.Subscribe<PreconditionFailedNetworkMessage>(this,
			message => WrapErrorHandlerWithMainThread(message, HandlePreconditionFailedNetworkMessage));

		_messagingService.Subscribe<ServerErrorNetworkMessage>(this,
			message => WrapErrorHandlerWithMainThread(message, HandleServerErrorNetworkMessage));

		_messagingService.Subscribe<GenericErrorNetworkMessage>(this,
			message => WrapErrorHandlerWithMainThread(message, HandleGenericErrorNetworkMessage));
	}

	public void Unsubscribe()
	{
		_messagingService.Unsubscribe<UnauthorizedNetworkMessage>(this);
		_messagingService.Unsubscribe<DeviceVerificationRequiredNetworkMessage>(this);
		_messagingService.Unsubscribe<PreconditionFailedNetworkMessage>(this);
		_messagingService.Unsubscribe<ServerErrorNetworkMessage>(this);
		_messagingService.Unsubscribe<GenericErrorNetworkMessage>(this);
	}

	public void Resubscribe()
	{
		// Existing subscriptions are removed before new ones are added.
		Unsubscribe();
		Subscribe();
	}

	private void WrapErrorHandlerWithMainThread<TMessage>(TMessage message, Action<TMessage> errorHandler) 
		where TMessage : BaseMessage
	{
		// The lambda captures the message, so the handler receives the same instance when it runs
		// later on the main thread. A null handler is skipped.
		_threadingService.BeginInvokeOnMainThread(() =>
		{
			errorHandler?.Invoke(message);
		});
	}


	private void HandleUnauthorizedMessage(UnauthorizedNetworkMessage message)
	{
		// If a login-type screen is already on top, the user is already logging in, so the cookie
		// is kept and no second login is started.
		if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
		{
			return;
		}

		// The session cookie is cleared before the expired-session login begins.
		_cookieService.ClearSessionIdCookie();
		AppContext.Current.AuthenticationHelper.LoginForExpiredSession();
	}

	private async void HandleDeviceVerificationRequiredNetworkMessage(DeviceVerificationRequiredNetworkMessage message)
	{
		// Request already in-flight or we're on the login flow
		if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop() || _handlingDeviceVerificationAuthenticationError)
		{
			return;
		}
		
		_handlingDeviceVerificationAuthenticationError = true;
		await AppContext.Current.AuthenticationHelper.ReauthoriseDeviceAsync();
		_handlingDeviceVerificationAuthenticationError = false;
	}

	private void HandleServerErrorNetworkMessage(ServerErrorNetworkMessage message)
	{
		// Server errors show a fixed string. The message contents are not used.
		var formattedMessage = AppStrings.ServerErrorMessage;
		
		_toastService.Show(formattedMessage, ToastDuration.LONG);
	}

	private async void HandlePreconditionFailedNetworkMessage(PreconditionFailedNetworkMessage networkMessage)
	{
		// This guard stays up through the logout and until ConfirmAsync completes, so only one
		// upgrade dialog can be open at a time.
		if (_handlingUnsupportedClientAppVersionError) return;

		_handlingUnsupportedClientAppVersionError = true;

		// Only the first error with this exact code is used. If no error has that code, the
		// handler simply clears the flag again.
		var unsupportedClientAppVersionError = networkMessage.Errors
			.FirstOrDefault(error => error.Error == "UnsupportedClientAppVersion");

		if (unsupportedClientAppVersionError != null)
		{
			var clientOperatingSystem = _deviceInfoService.GetOperatingSystemName();
			// When CustomData is null, an empty collection is used instead. The lookups then find
			// nothing, and message and storeUrl keep their default values.
			var customData = unsupportedClientAppVersionError.CustomData ?? [];
			// On iOS the Apple keys are read. On any other operating system the Google keys are
			// read.
			customData.TryGetValue(clientOperatingSystem == OperatingSystems.iOS ? "UnsupportedClientAppVersionAppleMessage" : "UnsupportedClientAppVersionGoogleMessage", out var message);
			customData.TryGetValue(clientOperatingSystem == OperatingSystems.iOS ? "UpgradeViaAppleAppStoreUrl" : "UpgradeViaGooglePlayUrl", out var storeUrl);

			// The user is logged out before the upgrade dialog appears.
			await AppContext.Current.AuthenticationHelper.LogoutAsync();

			await _dialogService.ConfirmAsync(new ConfirmDialogRequest
            {
                Title = AppStrings.ForceUpgradeAlertTitle,
                Message = message,
                PositiveButton = new ConfirmDialogOptionButton
                {
                    Caption = AppStrings.ForceUpgradeAlertButton,
                    Command = new AsyncRelayCommand(async () => 
	                {
		                // If no store URL was found, the button does nothing.
		                if (!string.IsNullOrEmpty(storeUrl))
			                await Launcher.OpenAsync(new Uri(storeUrl));
	                })
                }
            });
		}

		_handlingUnsupportedClientAppVersionError = false;
	}

    private void HandleGenericErrorNetworkMessage(GenericErrorNetworkMessage message)
    {
        var formattedMessage = AppStrings.NetworkErrorMessage;
        
        // This toast works the same way as the server error toast but uses the generic network
        // error string.
        _toastService.Show(formattedMessage, ToastDuration.LONG);
    }
}
