/*
 * List row for one day of a timesheet week. The title shows the day's Title, the count shows its
 * Total formatted by DurationToStringTypeConverter, and a right arrow marks the row as drill-down.
 * Today's title is blueprint-coloured and other days are coal. OnBind and OnUnbind go through the
 * TimesheetDaySummary setter, which resets the bindings each time.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
	public class TimesheetDaySummaryListItemView : ListMessageView
	{
    private TimesheetDaySummary _timesheetDaySummary;

    public TimesheetDaySummary TimesheetDaySummary
    {
      get => _timesheetDaySummary;
      set
      {
        if (_timesheetDaySummary == value)
        {
          return;
        }

        _timesheetDaySummary = value;
        Bindings.Clear();

        if (value != null)
        {
          // nameof on TimesheetsMasterDetailListItemView only produces the strings "TitleText" and
          // "CountText". They are matched against this row's own properties.
          Bindings.Add(nameof(TimesheetsMasterDetailListItemView.TitleText), value, nameof(TimesheetDaySummary.Title));
          Bindings.Add(nameof(TimesheetsMasterDetailListItemView.CountText), value, nameof(TimesheetDaySummary.Total), BindingMode.OneWay, new DurationToStringTypeConverter());
          // The colour is set directly rather than bound, so it reflects today's date at the
          // moment the row is bound.
          TitleTextView.SetTextColor(value.Date == AppContext.Current.GetToday() ? ColorHelper.Blueprint : ColorHelper.Coal);
        }

        this.RaisePropertyChanged(nameof(TimesheetDaySummary));
      }
    }

    public TimesheetDaySummaryListItemView(Context context) : base(context)
		{
      Initialize();
		}

		public TimesheetDaySummaryListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
      Initialize();
		}

		protected TimesheetDaySummaryListItemView(System.IntPtr javaReference, JniHandleOwnership transfer): base(javaReference, transfer)
		{
      Initialize();
		}

		public TimesheetDaySummaryListItemView(Context context, IAttributeSet attrs, int defStyle): base(context, attrs, defStyle)
		{
      Initialize();
		}

    private void Initialize()
    {
      // The title gets a minimum height of 50 dp, converted to pixels for this device, and its
      // text is centred vertically.
      this.TitleTextView.SetMinimumHeight(ContextExtensions.DipsToPixels(Context, 50));
      this.TitleTextView.Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
      this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
    }

    protected override void OnBind(object item)
    {
      this.TimesheetDaySummary = (TimesheetDaySummary)item;
    }

    protected override void OnUnbind()
    {
      this.TimesheetDaySummary = null;
      base.OnUnbind();
    }
  }
}
