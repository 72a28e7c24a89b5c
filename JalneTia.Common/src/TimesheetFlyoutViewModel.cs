/*
 * Adapts the timesheet list to a flyout layout. Once entries load, it opens today's day, or else
 * the first listed day. Choosing a day shows its summary in the detail workspace, unless that date
 * is already shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.Messaging.Interfaces;
using JalneTia.Common;
using JalneTia.Common.Pages.Common;
using JalneTia.Common.Pages.Common.Controls;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;

public class TimesheetFlyoutViewModel : TimesheetsViewModel, IFlyoutListView
{
    /// <summary>
    /// Date of the day whose summary is currently shown; null until the first selection.
    /// </summary>
    DateTime? _selectedDate;

    public override bool CanGoBack => true;

    public Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }

    public TimesheetFlyoutViewModel(IFeatureFlagService featureFlagService, IMessagingService messagingService) : base(featureFlagService, messagingService)
    {
    }

    protected override async Task<bool> GetTimesheetEntries()
    {
        var response = await base.GetTimesheetEntries();

        if (response)
        {
            // Falls back to the first listed day when today has no entry.
            var day = Days.FirstOrDefault(day => day.Date == AppContext.Current.GetToday()) ?? Days.FirstOrDefault();
            EditDay(day);
        }

        return response;
    }

    public override async void EditDay(TimesheetDaySummary day)
    {
        // Does nothing when the same date is picked again, or when clearing the existing detail
        // navigation returns false.
        if (_selectedDate == day.Date || !await this.ClearDetailNavigationAsync())
        {
            return;
        }

        // Set only after clearing succeeds, so a failed clear keeps the previous selection.
        _selectedDate = day.Date;

        var viewModel = new TimesheetsDaySummaryViewModel(DetailWorkspace, day);
        viewModel.PushViewOnToWorkspace();
    }
}
