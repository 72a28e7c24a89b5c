using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia;

/// <summary>
/// Lets the user review the recipients and add a message before the customer is told about a
/// changed or cancelled appointment. SendEmail completes with true when the user chose to send;
/// the caller then saves the message text and sends the notification.
/// </summary>
public class ScheduleUpdateEmailViewModel : ViewModel
{
    private readonly CustomerReminderEmailType _emailType;
    private TaskCompletionSource<bool> _tcs;

    public ScheduleUpdateEmailViewModel(ScheduleItemEntity scheduleItem, CustomerReminderEmailType emailType)
    {
        ScheduleItem = scheduleItem;
        _emailType = emailType;
    }

    public ScheduleItemEntity ScheduleItem { get; }

    public string PageTitle => _emailType == CustomerReminderEmailType.Delete ? AppStrings.AppointmentDeleted : AppStrings.AppointmentUpdated;

    /// <summary>
    /// The ticked customer and site addresses, each only when it is present.
    /// </summary>
    public string RecipientEmails
    {
        get
        {
            var emails = new List<string>();
            if (ScheduleItem.CustomerEmailNotified && !string.IsNullOrEmpty(ScheduleItem.JobCustomerEmail))
                emails.Add(ScheduleItem.JobCustomerEmail);
            if (ScheduleItem.SiteEmailNotified && !string.IsNullOrEmpty(ScheduleItem.JobSiteEmail))
                emails.Add(ScheduleItem.JobSiteEmail);
            return string.Join(", ", emails.Distinct());
        }
    }

    public async Task<bool> SendEmail()
    {
        // The message starts from the text last used for the same kind of change.
        var reminderText = AppContext.Current.StaffMember.AppointmentReminderTexts.FirstOrDefault();
        ScheduleItem.OptionalMessage = _emailType == CustomerReminderEmailType.Delete ? reminderText?.LastDeletedText : reminderText?.LastUpdatedText;

        _tcs = new TaskCompletionSource<bool>();
        await PresentModalViewAsync(TransitionAnimation.Slide);
        return await _tcs.Task;
    }

    public async void DoSendEmail()
    {
        await DismissModalViewAsync(TransitionAnimation.Slide);
        _tcs?.TrySetResult(true);
    }

    public async void Dismiss()
    {
        await DismissModalViewAsync(TransitionAnimation.Slide);
        _tcs?.TrySetResult(false);
    }
}
