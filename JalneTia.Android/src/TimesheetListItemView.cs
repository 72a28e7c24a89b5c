/*
 * Renders one timesheet entry as a list row. OnBind assigns the item to TimesheetEntry. Its setter
 * drops the previous bindings and binds title, subtitle, detail, count and, when enabled, an
 * invoice-status image to the new entry. OnUnbind sets it to null, so a recycled row stops
 * tracking the old entry.
 */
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
                // Binding the same entry again is skipped, so its bindings are not rebuilt.
                if (_timesheetEntry == value)
                    return;

                _timesheetEntry = value;
                // Old bindings are cleared first so a recycled row stops following its previous
                // entry; a null value leaves the row with no bindings at all.
                LegacyBindings.Clear();
                if (value != null)
                {
                    // In duration mode the title shows the staff member's name; otherwise it shows
                    // the start-and-end caption.
                    if (AppContext.Current.SystemOptions.UseDurationForTimesheets)
                    {
                        LegacyBindings.Add("TitleText", value, "StaffMember.FullName");
                    }
                    else
                    {
                        LegacyBindings.Add("TitleText", value, "StartTimeAndEndTimeCaption");
                    }

                    // The converter turns the entry's Job into its customer-and-location caption,
                    // or into the non-billable text when there is no job.
                    LegacyBindings.Add("SubTitleText", value, "Job", LegacyBindingMode.OneWay, new TimesheetEntryEntityToJobCaptionConverter());
                    LegacyBindings.Add("DetailText", value, "Notes");
                    LegacyBindings.Add("CountText", value, "DurationCaption");

                    if (!AppContext.Current.SystemOptions.UseScheduleItemsToInvoiceTime)
                    {
                        // The invoice-status image and its 25 dp width are set only when time is
                        // not invoiced through schedule items; otherwise the left accessory is
                        // left as it is.
                        LegacyBindings.Add("LeftAccessoryImage", value, "InvoicedStatus", LegacyBindingMode.OneWay, new InvoicedStatusToImageConverter(Context));
                        LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                    }
                }

                RaisePropertyChanged();
            }
        }



        public class TimesheetEntryEntityToJobCaptionConverter : ITypeConverter
        {
            /// <summary>
            /// Used only in a OneWay binding, which is why ConvertBack throws.
            /// </summary>
            public object Convert(object value)
            {
                if (value == null) return AppStrings.NonBillable;

                return ((JobEntity)value).CustomerAndCustomerLocationCaption;
            }

            public object ConvertBack(object value)
            {
                throw new NotSupportedException();
            }
        }

        public TimesheetListItemView(Context context)
            : base(context)
        {
            this.Initialize();
        }

        public TimesheetListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            this.Initialize();
        }

        /// <summary>
        /// The Android runtime uses this constructor when it wraps an existing Java object;
        /// Initialize still runs so the arrow accessory is set.
        /// </summary>
        protected TimesheetListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            this.Initialize();
        }

        public TimesheetListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.Initialize();
        }



        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }


        protected override void OnBind(object item)
        {
            TimesheetEntry = (TimesheetEntryEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null clears every binding before the base unbind runs.
            this.TimesheetEntry = null;
            base.OnUnbind();
        }
    }
}
