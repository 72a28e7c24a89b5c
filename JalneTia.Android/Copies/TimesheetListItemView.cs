/*
 * List row for one timesheet entry. The UseDurationForTimesheets option decides whether the title
 * is the staff member's full name or the start–end time caption. The subtitle is the job's
 * customer caption or the non-billable text, and the detail and count show the notes and duration.
 * Unless schedule items are used to invoice time, the left accessory shows the invoiced status as
 * an image. The nested converter maps the Job value for the subtitle.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;
using Newtonsoft.Json;
using System;

namespace JalneTia
{
  public class TimesheetListItemView : ListMessageView
  {
    private TimesheetEntryEntity _timesheetEntry;

    public TimesheetEntryEntity TimesheetEntry
    {
      get => _timesheetEntry;
      set
      {
        if (_timesheetEntry == value)
        {
          return;
        }

        _timesheetEntry = value;
        Bindings.Clear();

        if (value != null)
        {
          // System options are read each time an entry is set, so a changed option takes effect on
          // the next bind.
          if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
          {
            // The path is built from two nameof parts into "StaffMember.FullName".
            Bindings.Add(nameof(ContactListItemView.TitleText), value, nameof(TimesheetEntryEntity.StaffMember) + "." + nameof(StaffMemberEntity.FullName));
          }
          else
          {
            Bindings.Add(nameof(ContactListItemView.TitleText), value, nameof(TimesheetEntryEntity.StartTimeAndEndTimeCaption));
          }
          // Job goes through the nested converter, so an entry with no job shows the non-billable
          // caption.
          Bindings.Add(nameof(ContactListItemView.SubTitleText), value, nameof(TimesheetEntryEntity.Job), BindingMode.OneWay, new TimesheetEntryEntityToJobCaptionConverter());
          // The property names are taken from other row classes only as strings; they are matched
          // on this row.
          Bindings.Add(nameof(TimesheetsMasterDetailListItemView.DetailText), value, nameof(TimesheetEntryEntity.Notes));
          Bindings.Add(nameof(TimesheetsMasterDetailListItemView.CountText), value, nameof(TimesheetEntryEntity.DurationCaption));

          if (!AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
          {
            Bindings.Add(nameof(ContactListItemView.LeftAccessoryImage), value, nameof(TimesheetEntryEntity.InvoicedStatus),
                         BindingMode.OneWay, new InvoicedStatusToImageConverter(Context));
            // When the status image is shown, the accessory width is fixed at 25 dp, converted to
            // pixels.
            LeftAccessoryView.LayoutParameters.Width = ContextExtensions.DipsToPixels(Context, 25);
          }
        }

        RaisePropertyChanged(nameof(TimesheetEntry));
      }
    }

    public TimesheetListItemView(Context context) : base(context)
    {
      Initialize();
    }

    public TimesheetListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
      Initialize();
    }

    protected TimesheetListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
      Initialize();
    }

    public TimesheetListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
      Initialize();
    }

    private void Initialize()
    {
      RightItemAccessoryType = ListItemAccessoryType.Arrow;
    }

    protected override void OnBind(object item)
    {
      this.TimesheetEntry = (TimesheetEntryEntity)item;
    }

    protected override void OnUnbind()
    {
      this.TimesheetEntry = null;
      base.OnUnbind();
    }

    public class TimesheetEntryEntityToJobCaptionConverter : ITypeConverter
    {
      public object Convert(object value)
      {
        // A null job maps to the NonBillable text. Any other value is cast to JobEntity, so a
        // different type throws.
        if (value == null)
        {
          return AppStrings.NonBillable;
        }

        return ((JobEntity)value).CustomerAndCustomerLocationCaption;
      }

      public object ConvertBack(object value)
      {
        throw new System.NotSupportedException();
      }
    }
  }

}
