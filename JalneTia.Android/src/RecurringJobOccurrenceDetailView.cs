/*
 * Shows one occurrence of a recurring job as a read-only sheet. Every row is either disabled or a
 * fixed caption, and its only action is Done, which closes through the view model. Rows bind to
 * the occurrence, its RecurringJob and its StaffMember. The site address row is added only when
 * the job has a non-empty SiteAddress at the time the table is built.
 */
using System.Drawing;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using JalneTia.Common;

namespace JalneTia
{
  /// <summary>
  /// A screen to view details of a recurring job schedule.
  /// </summary>
  public class RecurringJobOccurrenceDetailView : ToolBarTableView<RecurringJobOccurrenceDetailViewModel>
  {
    public RecurringJobOccurrenceDetailView(MainActivity mainActivity, RecurringJobOccurrenceDetailViewModel viewModel)
      : base(mainActivity, viewModel)
    {
      // In a popover, the width comes from a dimension resource and the height is a fixed 550 dp
      // converted to pixels for the current display density.
      SizeInPopover = new Size(Resources.GetDimensionPixelSize(Resource.Dimension.ScheduleDetailsViewWidth), this.Context.DipsToPixels(550));
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = AppStrings.Appointment;
      // There is no Cancel button. Done only asks the view model to close.
      var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.Close());
      toolBar.RightView = doneButton;
    }

    protected override void InitializeTableView(TableView tableView)
    {
      TableViewSection section_data = new TableViewSection(Context);
      tableView.Sections.Add(section_data);

      // A centred, disabled caption with no label and no binding. Its text is fixed when the table
      // is built.
      ListLabelledTextView appointment = new ListLabelledTextView(Context)
      {
        Gravity = GravityFlags.Center,
        IsMultiline = true,
        IsEnabled = false,
        Text = AppStrings.RecurringJobOccurrenceDescription
      };
      section_data.Add(appointment);

      var recurringJob = new ListLabelledTextView(Context, AppStrings.RecurringJob)
      {
        IsEnabled = false
      };
      recurringJob.Bindings.Add("Text", ViewModel, "RecurringJobOccurrence.RecurringJob.JobName");
      section_data.Add(recurringJob);

      var customer = new ListLabelledTextView(Context, AppStrings.Customer);
      customer.Bindings.Add("Text", ViewModel, "RecurringJobOccurrence.RecurringJob.CustomerAndCustomerLocationCaption");
      customer.IsMultiline = true;
      customer.IsEnabled = false;
      section_data.Add(customer);

	  // Reads through RecurringJobOccurrence.RecurringJob directly, so both must be non-null when
	  // the table is built. The null-or-empty check is made once and does not react to later
	  // changes.
	  if (!string.IsNullOrEmpty(ViewModel.RecurringJobOccurrence.RecurringJob.SiteAddress))
	  {
        ListLabelledTextView siteAddress = new ListLabelledTextView(Context, AppStrings.SiteAddress);
        siteAddress.Bindings.Add("Text", ViewModel, "RecurringJobOccurrence.RecurringJob.SiteAddress");
        siteAddress.IsMultiline = true;
        siteAddress.IsEnabled = false;
        section_data.Add(siteAddress);
      }

      var staffMember = new ListLabelledTextView(Context, AppStrings.StaffMember);
      staffMember.Bindings.Add("Text", ViewModel, "RecurringJobOccurrence.StaffMember.FullName");
      staffMember.IsEnabled = false;
      section_data.Add(staffMember);

      var date = new ListDatePicker(Context, AppStrings.Date)
      {
        IsEnabled = false,
        Format = DateTimeFormat.ShortDate,
      };
      // Date and start time below both bind to StartTime. The same value is shown once as a short
      // date and once as a time.
      date.Bindings.Add("Value", ViewModel, "RecurringJobOccurrence.StartTime");
      section_data.Add(date);

      var startTime = new ListTimePicker(Context, AppStrings.StartTime)
      {
        IsEnabled = false
      };
      startTime.Bindings.Add("Value", ViewModel, "RecurringJobOccurrence.StartTime");
      section_data.Add(startTime);

      var endTime = new ListTimePicker(Context, AppStrings.EndTime)
      {
        IsEnabled = false
      };
      endTime.Bindings.Add("Value", ViewModel, "RecurringJobOccurrence.EndTime");
      section_data.Add(endTime);

      var notes = new ListLabelledEditText(Context, AppStrings.Notes)
      {
        IsEnabled = false,
        IsMultiline = true,
        EntrySize = MultilineEntrySize.ExtraLarge,
        Orientation = Orientation.Vertical
      };
      // The Notes row shows the job's Description. It is disabled despite being an edit control.
      notes.Bindings.Add("Text", ViewModel, "RecurringJobOccurrence.RecurringJob.Description");
      section_data.Add(notes);
    }
  }
}
