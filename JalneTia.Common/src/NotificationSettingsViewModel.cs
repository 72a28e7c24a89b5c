/*
 * Shows the current user's notification settings and warns when the device blocks notifications
 * the user has switched on. It recomputes IsNotificationDisabled at construction and each time the
 * main view model raises OnAppActivated. On exit it saves the staff member's related dirty
 * entities. The event subscription made in the constructor is removed in OnDispose.
 */
using System;
using System.Linq;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia.Common.Application.Company.Enumerations;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using JalneTia.Common.Application.Company.Extensions;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.ResourcesExtension;
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class NotificationSettingsViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;

        StaffMemberEntity _staffMember = AppContext.Current.StaffMember;
        bool _isNotificationDisabled;

        public NotificationSettingsViewModel(IWorkspace workspace) : base(workspace)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();

            StaffMember = AppContext.Current.StaffMember;
            Refresh();
            AppContext.Current.MainViewModel.OnAppActivated += RefreshPermission;
        }

        public void RefreshPermission(object sender, EventArgs e)
        {
            Refresh();
        }

        void Refresh()
        {
            // True only when the OS disallows notifications and the member wants at least one
            // kind: job notifications, or enquiry notifications while the role can access
            // enquiries. Example: notifications blocked, job notifications off, enquiry access and
            // enquiry notifications on gives true. The same settings with notifications allowed
            // give false.
            IsNotificationDisabled = !ServiceManager.Current.NotificationsService.IsNotificationAllowed() && StaffMember != null && (StaffMember.MobileJobNotificationsEnabled || (StaffMember.Role != null && StaffMember.Role.CanAccessEnquiries && StaffMember.MobileEnquiryNotificationsEnabled));
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            AppContext.Current.MainViewModel.OnAppActivated -= RefreshPermission;
        }

        public async void SaveChangesOnExit()
        {
            // With nothing dirty the page closes at once. Otherwise it closes only after a
            // successful submit, so a failure keeps the page open with the edits.
            if (GetEntitiesToSave().Any())
            {
                if (await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave()))
                {
                    CloseView(TransitionAnimation.Slide);
                }
            }
            else
            {
                CloseView(TransitionAnimation.Slide);
            }
        }

        protected IEnumerable<Entity> GetEntitiesToSave()
        {
            // Asks the domain context for dirty entities related to the staff member through the
            // StaffMemberId key.
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(StaffMember, "StaffMemberId");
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
                if (StaffMember == null || StaffMember.Role == null || StaffMember.PartnerId != null || StaffMember.IsArchived) return false;

                if (StaffMember.Role.CanAccessSettings && StaffMember.Role.CanAccessStaffSettings)
                    return true;

                return false;
            }
        }

        public bool IsNotificationDisabled
        {
            get => _isNotificationDisabled;
            private set => SetProperty(ref _isNotificationDisabled, value);
        }

        /// <summary>
        /// The enquiry section needs both a non-freemium company and enquiry feature access.
        /// </summary>
        public bool IsEnquiryNotificationSettingsEnabled =>
             !AppContext.Current.CompanyInfo.IsFreemium()
            && _featureAccessService.CanAccessEnquiries();
    }
}
