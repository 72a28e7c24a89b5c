/*
 * Presents a list of companies, modally with the default constructor or on a workspace with the
 * other one, and handles the user's choice. With a callback, the choice is passed to the caller
 * after the view closes. Without one, choosing a company switches the session's company on the
 * server, clears the current company's local data and reloads startup data before closing.
 * PresentView and DismissView pick the matching show and hide calls from the presentation style
 * fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Company.Models;

namespace JalneTia
{
    public class SelectCompanyViewModel : ViewModel
    {
        private Action<bool, CompanyInfo> _callback;

        public string Caption{get { return AppStrings.SelectCompany; }}

        public List<CompanyInfo> Companies { get; private set; }

        /// <summary>
        /// Modal unless the workspace constructor replaces it; being readonly, it is fixed once
        /// construction ends. Popover is handled in both switches, but no constructor here sets it.
        /// </summary>
        private readonly ViewPresentationStyle _viewPresentationStyle = ViewPresentationStyle.Modal;

        public SelectCompanyViewModel()
        {
        }

        public SelectCompanyViewModel(IWorkspace workspace)
            : this()
        {
            Workspace = workspace;
            _viewPresentationStyle = ViewPresentationStyle.Workspace;
        }

        /// <summary>
        /// Stores no callback, so SelectCompany takes the session-switch path unless an earlier
        /// call left a callback in place.
        /// </summary>
        public void BeginSelectCompany(IEnumerable<CompanyInfo> companies)
        {
            Companies = companies.ToList();
            PresentView(TransitionAnimation.Slide);
        }

        public void BeginSelectCompany(IEnumerable<CompanyInfo> companies, Action<bool, CompanyInfo> callback)
        {
            _callback = callback;
            Companies = companies.ToList();
            PresentView(TransitionAnimation.Slide);
        }

        public void SelectCompany(CompanyInfo company)
        {
            // Without a callback the view model performs the switch itself; with one it only
            // reports the choice.
            if (_callback == null)
            {
                OnCompanySelected(company);
                return;
            }
            
            // The view is dismissed before the callback runs; the callback receives true and the
            // chosen company, which may be null.
            DismissView(TransitionAnimation.Slide);
            _callback?.Invoke(true, company);
        }

        private async void OnCompanySelected(CompanyInfo company)
        {
            // A null company skips the server call and only dismisses the view.
            if (company != null)
            {
                await ChangeSessionCompany(company);
            }

            // Dismisses only after the switch and reload have finished, whether or not the server
            // accepted the change.
            DismissView(TransitionAnimation.Slide);
        }

        public async Task ChangeSessionCompany(CompanyInfo company)
        {
            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();
            try
            {
                // If the server refuses the switch, this returns early; the busy indicator is
                // hidden in either case.
                if (!await SystemRequests.ChangeSessionCompany(company))
                {
                    return;
                }

                // The session's company id changes only after the server accepts, and before local
                // data is cleared and reloaded.
                AppContext.Current.SessionInfo.CompanyId = company.Id;
                // Clearing first means the reload starts from an emptied domain context and null
                // StartupData, not from the previous company's data.
                ClearCurrentCompanyData();

                await AppContext.Current.StartUpDataHelper.LoadStartupData(false);
            }
            finally
            {
                ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            }
        }

        private void ClearCurrentCompanyData()
        {
            MellatraDomainContext.Default.Clear();
            ServiceManager.Current.NotificationsService.ClearNotificationBadge();
            AppContext.Current.StartUpDataHelper.StartupData = null;
        }

        public void Cancel()
        {
            DismissView(TransitionAnimation.Slide);
            // Reports cancellation as false with no company; when there is no callback, nothing is
            // reported.
            _callback?.Invoke(false, null);
        }

        private void DismissView(TransitionAnimation transitionAnimation)
        {
            switch (_viewPresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PopViewFromWorkspace(transitionAnimation);
                    break;
                case ViewPresentationStyle.Popover:
                    // Popover dismissal ignores the transition argument.
                    DismissPopover(false);
                    break;
                case ViewPresentationStyle.Modal:
                    DismissModalView(transitionAnimation);
                    break;
            }
        }

        private void PresentView(TransitionAnimation transitionAnimation)
        {
            switch (_viewPresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PushViewOnToWorkspace(transitionAnimation);
                    break;
                case ViewPresentationStyle.Popover:
                    PresentPopover(isAnimated: false);
                    break;
                case ViewPresentationStyle.Modal:
                    PresentModalView(transitionAnimation);
                    break;
            }
        }
    }
}
