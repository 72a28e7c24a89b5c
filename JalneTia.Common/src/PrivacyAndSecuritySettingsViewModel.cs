/*
 * Backs the privacy and security page: customer mode, the login PIN, trusted-device removal, and
 * changes to the password and the authentication mobile number. The toggle fields start from
 * UserSettings. HideCustomerInfo saves at once, while turning IsPinEnabled on starts the
 * DoSetupPin enter-and-confirm flow, which saves the PIN through SystemRequests and only then
 * updates UserSettings. LoadAndView refreshes the device-authentication flags on the shared staff
 * member before opening.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.ResourcesExtension;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia
{
	public class PrivacyAndSecuritySettingsViewModel : ViewModel
	{
		bool _hideCustomerInfo = AppContext.Current.UserSettings.IsCustomerMode;
		bool _isPinEnabled = AppContext.Current.UserSettings.IsPinEnabled;

		public PrivacyAndSecuritySettingsViewModel(IWorkspace workspace) : base(workspace)
		{
		}

		public override PageNavigationKey? NavigationKey => PageNavigationKey.NativeNavigationPanel;

		public bool HideCustomerInfo
		{
			get => _hideCustomerInfo;
			set
			{
				// An unchanged value neither sends analytics nor writes the setting.
				if (!SetProperty(ref _hideCustomerInfo, value))
				{
					return;
				}

				SendAnalyticsEvent(new AnalyticsEvent
				{
					Action = value.ToString().ToLower(),
					Category = "UserSettings_IsCustomerMode",
					Label = "Customer_mode_change_to"
				});

				AppContext.Current.UserSettings.IsCustomerMode = value;
			}
		}

        public bool ShouldShowHideCustomerInfoToggle => AppContext.Current.StaffMember.Role.CanAccessReports;

		public bool IsPinEnabled
		{
			get => _isPinEnabled;
			set
			{
				// Turning the PIN on doesn't store the setting here; the setup flow does that
				// after the server accepts the PIN. Turning it off stores the setting at once.
				if (SetProperty(ref _isPinEnabled, value))
				{
					if (value)
					{
						DoSetupPin(PinMode.EnterPin, null);
					}
					else
					{
						AppContext.Current.UserSettings.SetPinEnabled(value);
					}

					SendAnalyticsEvent(new AnalyticsEvent
					{
						Action = value.ToString().ToLower(),
						Category = "UserSettings_IsPinEnabled",
						Label = "Pin_Mode_change_to"
					});
				}
			}
		}

		public bool ShowOTPSecuritySettings => AppContext.Current.StaffMember.DeviceAuthenticationEnabled && AppContext.Current.StaffMember.DeviceAuthenticationSetupCompleted;

		/// <summary>
		/// Runs in two rounds. EnterPin collects a PIN and calls this method again in ConfirmPin
		/// mode with that PIN as currentPin, and the confirm round compares against it. A mismatch
		/// restarts at EnterPin and shows an error; for example, entering 1234 and confirming 1243
		/// goes back to entry. A false result in any round sets IsPinEnabled to false, which
		/// through its setter stores the PIN as disabled and sends analytics.
		/// </summary>
		public void DoSetupPin(PinMode mode, string currentPin)
		{
			var viewModel = new PinViewModel();
			viewModel.BeginEnterPin(mode, async (result, pin) =>
			{
				if (!result)
				{
					IsPinEnabled = false;
					return;
				}

				if (mode == PinMode.EnterPin)
				{
					DoSetupPin(PinMode.ConfirmPin, (string)pin);
					return;
				}

				if (currentPin != (string)pin)
				{
					DoSetupPin(PinMode.EnterPin, currentPin);
					await AlertAsync(AppStrings.SetupPinConfirmationErrorMessage);
					return;
				}

				ShowBusyIndicator();
				var request = await SystemRequests.SetPinForLogin(pin);
				HideBusyIndicator();

				if (!request)
				{
					await AlertAsync("Unable to save Pin");
					return;
				}
				
				AppContext.Current.UserSettings.SetPinEnabled(true);
			});
		}

		public async void LoadAndView()
		{
			ShowBusyIndicator();
			await UpdateStaffMember();

			OpenView(TransitionAnimation.Slide);
			HideBusyIndicator();
		}

		async Task UpdateStaffMember()
		{
			var staffMember = await StaffMemberRequests.GetCurrentUserStaffMember();

			if (staffMember != null)
			{
				staffMember.AttachToDomainContext(MellatraDomainContext.Default);
				// The fetched flags are copied onto the shared AppContext staff member, which
				// ShowOTPSecuritySettings reads.
				AppContext.Current.StaffMember.DeviceAuthenticationEnabled = staffMember.DeviceAuthenticationEnabled;
				AppContext.Current.StaffMember.DeviceAuthenticationSetupCompleted = staffMember.DeviceAuthenticationSetupCompleted;
			}
		}

		public async void RemoveTrustedDevices()
		{
			// Declining the prompt returns without sending any request.
			if (!await ConfirmAsync(AppStrings.RemoveOtherDevicesPromptTitle, AppStrings.RemoveOtherDevicesPromptMessage, AppStrings.Cancel, AppStrings.Remove, false))
			{
				return;
			}

			ShowBusyIndicator();
			var request = await SystemRequests.RemoveOtherTrustedDevices();
			HideBusyIndicator();

			// A failed request ends here without a banner.
			if (!request)
			{
				return;
			}

			AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.RemoveOtherDevicesSuccessMessage, string.Empty);
		}

		public async Task ChangeAuthenticationMobileNumber()
		{
			var changeMobileNumberViewModel = AppContext.GetViewModel<ChangeMobileNumberViewModel>(Workspace);
			var uppdate = await changeMobileNumberViewModel.UpdateAuthenticatedMobileNumber();
			if (!uppdate)
			{
				return;
			}

			await UpdateStaffMember();

			AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.MobileChangeSuccessMessage, string.Empty);
		}

		public void ChangePassword()
		{
			new ChangeCurrentPasswordViewModel(Workspace, successfullyChanged =>
			{
				if (successfullyChanged)
				{
					AppContext.Current.MainViewModel.ShowBannerPopup(BannerPopupType.Success, AppStrings.PasswordChangeSuccessMessage, string.Empty);
				}
			}).PushViewOnToWorkspace();
		}
	}
}
