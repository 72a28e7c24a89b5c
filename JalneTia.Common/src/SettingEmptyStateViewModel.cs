/*
 * Backs a settings page with informational text, a learn-more action and a list of links, shown
 * modally or pushed onto the workspace depending on its presentation style. The learn-more handler
 * and the link command share the BlockDoubleClick flag. While a help article, browser or web
 * setting is being opened, the flag disables the link command and makes repeat learn-more taps
 * return early. It is cleared again when the action finishes or bails out. Page views, help opens
 * and link navigations are reported as analytics events under one category with a sanitized label.
 * LinkItem and LearnMoreInfo are data holders the caller fills in.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace JalneTia
{
    public class SettingEmptyStateViewModel : ViewModel
    {
        private IAsyncRelayCommand<LinkItem> _linkClickedCommand;

        public string SettingName { get; set; }

        public string PageTitle { get; set; }
        public string InfoText { get; set; }

        public LearnMoreInfo LearnMoreInfo { get; set; }

        public List<LinkItem> Links { get; set; }

        /// <summary>
        /// Created on first access; its can-execute check reads BlockDoubleClick, so the command
        /// cannot run while a navigation is in progress.
        /// </summary>
        public IAsyncRelayCommand<LinkItem> LinkClickedCommand =>
            _linkClickedCommand ?? (_linkClickedCommand = new AsyncRelayCommand<LinkItem>(NavigateToLinkDestination, _ => !BlockDoubleClick));

        private bool _blockDoubleClick;

        public bool BlockDoubleClick
        {
            get { return _blockDoubleClick; }
            set
            {
                // Only an actual change raises NotifyCanExecuteChanged, prompting bound controls
                // to re-query the link command.
                if (_blockDoubleClick != value)
                {
                    _blockDoubleClick = value;
                    _linkClickedCommand?.NotifyCanExecuteChanged();
                }
            }
        }

        public string HeaderText { get; set; }
        public string HeaderLinkText { get; set; }
        public string HeaderLinkUrl { get; set; }
        public TextType InfoTextStyle { get; set; }

        public SettingEmptyStateViewModel() { }
        public SettingEmptyStateViewModel(IWorkspace workspace) : base(workspace) { }

        public void ShowSetting()
        {
            SendSettingsAnalyticsEvent("ViewSettingPage", SettingName);
            // Dismiss branches on the same presentation style so the view is removed the way it
            // was shown.
            if (PresentationStyle == ViewPresentationStyle.Modal)
            {
                PresentModalView(TransitionAnimation.Slide);
            }
            else
            {
                PushViewOnToWorkspace();
            }
        }

        public void Dismiss()
        {
            if (PresentationStyle == ViewPresentationStyle.Modal)
            {
                DismissModalView(TransitionAnimation.Slide);
            }
            else
            {
                PopViewFromWorkspace();
            }
        }

        public async void LearnMoreClicked()
        {
            // A tap that arrives while another learn-more or link action is still running stops
            // here.
            if (_blockDoubleClick)
            {
                return;
            }

            BlockDoubleClick = true;

            // The Zendesk article view is used when the feature is enabled and not disabled for
            // this page; otherwise the help link is opened through the launcher. Each path clears
            // the flag and returns early if its title or link is blank.
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.ZendeskEnabledMobile) && !LearnMoreInfo.DisableZendesk)
            {
                if (string.IsNullOrWhiteSpace(LearnMoreInfo.HelpArticleTitle))
                {
                    BlockDoubleClick = false;
                    return;
                }

                var viewModel = new ZendeskViewModel(Workspace, LearnMoreInfo.HelpArticleTitle);

                await viewModel.PresentModalViewAsync();

                // Keeps the flag set for a further second after the article view is presented, so
                // taps during that time are ignored.
                await Task.Delay(1000);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(LearnMoreInfo.HelpArticleLink))
                {
                    BlockDoubleClick = false;
                    return;
                }

                // If opening the link fails, the flag is cleared and no analytics event is sent.
                try
                {
                    await Launcher.OpenAsync(LearnMoreInfo.HelpArticleLink);
                }
                catch (Exception)
                {
                    BlockDoubleClick = false;
                    return;
                }
            }

            // Reached only after the article was presented or the link opened.
            SendSettingsAnalyticsEvent("OpenHelp", SettingName);
            BlockDoubleClick = false;
        }

        private void SendSettingsAnalyticsEvent(string action, string label)
        {
            ServiceManager.AnalyticsService.SendEvent("EmptyStateSettings", action,
                AnalyticsHelper.SanitizeAnalyticsEventLabel(label));
        }

        public async Task NavigateToLinkDestination(LinkItem item)
        {
            // The finally block clears the flag on every return, including the early return for
            // external links and any exception from the launcher or Uri parsing.
            BlockDoubleClick = true;
            try
            {
                if (item.DestinationType == LinkDestinationType.ExternalLink)
                {
                    await Launcher.OpenAsync(new Uri(item.ExternalDestination));
                    // External links return here, so no GoToWebSetting event is sent for them.
                    return;
                }
                else
                {
                    // On iOS every non-external link only shows an alert, yet the GoToWebSetting
                    // event is still sent afterwards.
                    if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == DevicePlatform.iOS)
                    {
                        await AlertAsync(AppStrings.VisitWebSettingAlertText);
                    }
                    else if (item.DestinationType == LinkDestinationType.WebsitePreview)
                    {
                        await SettingsHelper.GoToExternalWebsitePreview();
                    }
                    else if (item.DestinationType == LinkDestinationType.WebsiteCustomise)
                    {
                        await SettingsHelper.GoToExternalWebsiteCustomise();
                    }
                    else
                    {
                        await SettingsHelper.GoToExternalSetting(item.ExternalDestination);
                    }
                }

                SendSettingsAnalyticsEvent("GoToWebSetting", item.LinkText);
            }
            finally
            {
                BlockDoubleClick = false;
            }
        }
    }

    /// <summary>
    /// One entry in Links; ExternalDestination is parsed as a Uri for external links and passed to
    /// GoToExternalSetting for destination types other than preview and customise.
    /// </summary>
    public class LinkItem
    {
        public string LinkText { get; set; }
        public LinkDestinationType DestinationType { get; set; }
        public string ExternalDestination { get; set; }
        public ImageSource Icon { get; set; }
    }

    /// <summary>
    /// HelpArticleTitle drives the Zendesk path and HelpArticleLink the launcher path;
    /// DisableZendesk forces the launcher path even when the feature is on.
    /// </summary>
    public class LearnMoreInfo
    {
        public string LinkText { get; set; }
        public string HelpArticleTitle { get; set; }
        public string HelpArticleLink { get; set; }
        public bool DisableZendesk { get; set; }
    }
}
