/*
 * Describes a named date window for filtering jobs, where a null bound means no limit on that
 * side. The preset properties build the common windows from DateTimeHelper and the app's current
 * date, widening each one to cover whole days. Every preset except SelectDateRange builds a new
 * instance on each read, so two reads give different objects. SelectDateRange is created once and
 * shared.
 */
using System;

namespace JalneTia
{
    public class JobDateFilter
    {
        /// <summary>
        /// Both bounds are null, so no date restriction applies.
        /// </summary>
        public static JobDateFilter ScheduledAnytime { get { return new JobDateFilter(AppStrings.ScheduledAnytime, null, null); } }
        public static JobDateFilter Yesterday { get { return new JobDateFilter(AppStrings.Yesterday, DateTimeHelper.GetYesterday()); } }
        /// <summary>
        /// Single-date presets use the one-date constructor, which spans that whole day.
        /// </summary>
        public static JobDateFilter Today { get { return new JobDateFilter(AppStrings.Today, AppContext.Current.GetToday()); } }
        public static JobDateFilter Tomorrow { get { return new JobDateFilter(AppStrings.Tomorrow, DateTimeHelper.GetTomorrow()); } }
        /// <summary>
        /// Week and month presets move the first day to its start and the last day to its end, so a
        /// job scheduled late on the last day still falls inside the window.
        /// </summary>
        public static JobDateFilter LastWeek { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfLastWeek()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfLastWeek()); return new JobDateFilter(AppStrings.LastWeek, dateFrom, dateTo); } }
        public static JobDateFilter ThisWeek { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfThisWeek()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfThisWeek()); return new JobDateFilter(AppStrings.ThisWeek, dateFrom, dateTo); } }
        public static JobDateFilter NextWeek { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfNextWeek()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfNextWeek()); return new JobDateFilter(AppStrings.NextWeek, dateFrom, dateTo); } }
        public static JobDateFilter LastMonth { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfLastMonth()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfLastMonth()); return new JobDateFilter(AppStrings.LastMonth, dateFrom, dateTo); } }
        public static JobDateFilter ThisMonth { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfThisMonth()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfThisMonth()); return new JobDateFilter(AppStrings.ThisMonth, dateFrom, dateTo); } }
        public static JobDateFilter NextMonth { get { DateTime dateFrom = DateTimeHelper.StartOfDay(DateTimeHelper.GetFirstDayOfNextMonth()); DateTime dateTo = DateTimeHelper.EndOfDay(DateTimeHelper.GetLastDayOfNextMonth()); return new JobDateFilter(AppStrings.NextMonth, dateFrom, dateTo); } }

        private static JobDateFilter _selectDateRange;
        public static JobDateFilter SelectDateRange
        {
            get
            {
                // Cached so that every read returns the same object, unlike the other presets.
                if (_selectDateRange == null)
                {
                    _selectDateRange = new JobDateFilter(AppStrings.SelectDateRange, null, null);
                }
                return _selectDateRange;
            }
        }

        public JobDateFilter() { }
        
        /// <summary>
        /// Covers the whole given day: for any time on a date, DateFrom is that day's start and
        /// DateTo is its end, as DateTimeHelper defines them.
        /// </summary>
        public JobDateFilter(string name, DateTime date)
        {
            Name = name;
            DateFrom = DateTimeHelper.StartOfDay(date);
            DateTo = DateTimeHelper.EndOfDay(date);
        }

        public JobDateFilter(string name, DateTime? dateFrom, DateTime? dateTo)
        {
            Name = name;
            DateFrom = dateFrom;
            DateTo = dateTo;
        }

        public string Name { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }
}
