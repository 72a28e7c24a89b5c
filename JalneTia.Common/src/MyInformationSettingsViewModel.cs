/*
 * Lets the current user view and edit their own staff member record, such as work type and
 * highlight colour, and decides which sections to show from the role and the freemium plan.
 * _staffMember and IsFreemium are read from AppContext once, when the view model is created.
 * LoadAndView refreshes the device-authentication flags from the server before opening the page.
 * On exit, SaveChangesOnExitAsync validates and submits only the dirty staff member and preference
 * entities, while DismissView reverts them instead. The cell-tap handlers open a
 * SelectableListViewModel and write the picked value back onto StaffMember for the later save.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.ResourcesExtension;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;

namespace JalneTia
{
	public class MyInformationSettingsViewModel : ViewModel
    {
        StaffMemberEntity _staffMember = AppContext.Current.StaffMember;
        bool IsFreemium = AppContext.Current.CompanyInfo.IsFreemium();

        public MyInformationSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// Invalid input keeps the page open with nothing saved. If nothing is dirty, the page
        /// closes straight away. Otherwise it closes only when SubmitChanges reports success, so a
        /// failed save leaves the user on the page with their edits.
        /// </summary>
        public async void SaveChangesOnExitAsync()
        {
            if (!Validator.Validate(StaffMember))
            {
                return;
            }

            if (GetEntitiesToSave().Any())
            {
                if (await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave(), AppStrings.SavingStaffMemberLoadingMessage))
                {
                    CloseView(TransitionAnimation.Slide);
                }
            }
            else
            { 
                CloseView(TransitionAnimation.Slide);
            }
        }

        public void DismissView()
        {
            // Reverting only the dirty entities undoes unsaved edits on the shared AppContext
            // staff member before the page closes.
            MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
            CloseView(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Returns the staff member and its preference entity only when each is dirty. A missing
        /// preference is skipped. With nothing dirty the list is empty, which callers treat as
        /// nothing to save.
        /// </summary>
        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            var entitiesToSave = new List<Entity>();
            if (StaffMember.IsDirty)
            {
                entitiesToSave.Add(StaffMember);
            }

            var preferences = StaffMember.StaffMemberPreference;
            if (preferences != null && preferences.IsDirty)
            {
                entitiesToSave.Add(StaffMember.StaffMemberPreference);
            }

            return entitiesToSave;
        }

        public override PageNavigationKey? NavigationKey
        {
            get
            {
                return PageNavigationKey.NativeNavigationPanel;
            }
        }

        public StaffMemberEntity StaffMember
        {
            get
            {
                return _staffMember;
            }
            set
            {
                SetProperty(ref _staffMember, value);
            }
        }

        public bool AbleToUpdateDetails
        {
            get
            {
                // Members with no role, a PartnerId set, or an archived flag are refused before
                // the role permissions are read. Otherwise both CanAccessSettings and
                // CanAccessStaffSettings must be true.
                if (StaffMember?.Role == null || StaffMember.PartnerId != null || StaffMember.IsArchived) return false;

				if (StaffMember.Role.CanAccessSettings && StaffMember.Role.CanAccessStaffSettings)
				    return true;

				return false;
            }
        }

        public bool HasPreferences
        {
            get
            {
                // Freemium companies always get false, as do members with no preference entity.
                if (!IsFreemium && StaffMember?.StaffMemberPreference != null)
                {
                    return StaffMember.StaffMemberPreference.PreferencesHaveBeenSet;
                }
                return false;
            }
        }

        public override bool IsDetailView
        {
            get
            {
                return true;
            }
        }

        public bool PhoneNumberIsVisible
        {
            get { return !IsFreemium; }
        }

        public bool AccessPermissionIsVisible
        {
            get
            {
                return !IsFreemium;
            }
        }

        public bool CanViewFinancialSettings
        {
            get
            {
                // Requires both a non-freemium plan and settings access on the role.
                return !IsFreemium & StaffMember.Role.CanAccessSettings;
            }
        }

        public void OnWorkTypeCellTapped()
        {
            // HasAddOption enables the add button, whose action is wired below.
            var selectableList = new SelectableListViewModel(Workspace)
            {
                Caption = AppStrings.BillingRate,
                DisplayNameReference = "Name",
                HasAddOption = true
            };

            selectableList.AddButtonPressed = async () =>
            {
                // After a billing rate is created, the list is reloaded from WorkTypes with the
                // new rate passed as the selection. If the add changed data without returning a
                // rate, the list is reloaded without a selection argument.
                var (changed, createdBillingRate) = await SettingsHelper.AddNewBillingRate(Workspace);
                if (changed)
                {
                    if (createdBillingRate != null)
                    {
                        selectableList.Refresh(MellatraDomainContext.Default.WorkTypes, new[] { createdBillingRate });
                    }
                    else
                    {
                        selectableList.Refresh(MellatraDomainContext.Default.WorkTypes);
                    }
                }
            };

            // The current selection comes from AppContext.Current.StaffMember. The callback stores
            // the first selected entity as the work type, or null when nothing is selected.
            selectableList.SelectItem(MellatraDomainContext.Default.WorkTypes, new List<Entity> { AppContext.Current.StaffMember.WorkType },
                selectedEntities => StaffMember.WorkType =
                    (WorkTypeEntity) selectedEntities.FirstOrDefault());
        }

        public void OnColorCellTapped()
        {
            var selectableList = new SelectableListViewModel(Workspace)
            {
                Caption = AppStrings.HighlightColor,
                InfoText = AppStrings.HighlightColorInfo,
                ImageNameReference = "ColorImageData"
            };

            var colorList = AvatarHelper.GetAllSelectableAvatarColor();
            var currentStaffMemberColor = StaffMember.HighlightColourAsInt;

            // A colour that isn't in the selectable palette is added as an extra ColorEntity, so
            // the current colour can still be shown as selected.
            var currentColor = colorList.FirstOrDefault(color => color.ColorAsInt == currentStaffMemberColor);
            if (currentColor == null)
            {
                currentColor = new ColorEntity { ColorAsInt = currentStaffMemberColor };
                colorList.Add(currentColor);
            }

            var selectedEntities = new List<Entity> { currentColor };

            selectableList.SelectItem(colorList, selectedEntities, OnColorSelected);
        }

        void OnColorSelected(IEnumerable<Entity> selectedEntities)
        {
            var selectedColor = (ColorEntity) selectedEntities.FirstOrDefault();
            StaffMember.HighlightColourAsInt = selectedColor.ColorAsInt;
        }

        public async void LoadAndView()
        {
            // The busy indicator covers the server fetch, and the page opens only after the flags
            // have been refreshed.
            ShowBusyIndicator();
            await UpdateStaffMember();
            
            OpenView(TransitionAnimation.Slide);
            HideBusyIndicator();
        }

        /// <summary>
        /// Only the two device-authentication flags are copied from the fetched record onto
        /// StaffMember; other fields keep their local, possibly edited, values. A null response
        /// leaves everything unchanged.
        /// </summary>
        async Task UpdateStaffMember()
        {
            var staffMember = await StaffMemberRequests.GetCurrentUserStaffMember();
            if (staffMember != null)
            {
                staffMember.AttachToDomainContext(MellatraDomainContext.Default);
                StaffMember.DeviceAuthenticationEnabled = staffMember.DeviceAuthenticationEnabled;
                StaffMember.DeviceAuthenticationSetupCompleted = staffMember.DeviceAuthenticationSetupCompleted;
            }
        }

        /// <summary>
        /// When the mobile-number change reports false, neither the refresh nor the success banner
        /// runs.
        /// </summary>
        public async Task UpdateAuthenticatedMobileNumber()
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
    }
}
