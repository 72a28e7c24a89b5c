/*
 * Defines the fixed set of recurrence patterns a schedule can use, each with its captions and
 * whether it needs an extra ordinal value. The static constructor fills All once, on first use of
 * the type, reading the localized strings at that moment.
 */
using System;

namespace JalneTia
{
	public class RecurringScheduleType
    {
        public int Id { get; private set; }
        public string Description { get; private set; }
        public string IntervalCaption { get; private set; }
        public bool HasOrdinal { get; private set; }
        public string OrdinalCaption { get; private set; }
        public int DefaultOrdinalValue { get; private set; }
        public static RecurringScheduleType[] All { get; private set; }

        // Static InitPropertyValues
        static RecurringScheduleType()
        {
            // All holds four types in this order: daily, day of week, day of month and day of week
            // in month. Interval captions are lowercased unit words from AppStrings.
            All = new[]
            {
                new RecurringScheduleType
                {
                    // Daily needs no ordinal, so its caption is empty and its default is 0. The
                    // other three take one: both weekday-based types default to Monday, id 1, and
                    // day of month defaults to 1.
                    Id = RecurringScheduleTypeId.Daily,
                    Description = AppStrings.RecurringScheduleTypeDaily,
                    IntervalCaption = AppStrings.Days.ToLower(),
                    HasOrdinal = false,
                    OrdinalCaption = "",
                    DefaultOrdinalValue = 0
                },
                new RecurringScheduleType
                {
                    Id = RecurringScheduleTypeId.DayOfWeek,
                    Description = AppStrings.RecurringScheduleTypeDayOfWeek,
                    IntervalCaption = AppStrings.Weeks.ToLower(),
                    HasOrdinal = true,
                    OrdinalCaption = AppStrings.DayOfWeek,
                    DefaultOrdinalValue = RecurringDayOfWeekId.Monday
                },
                new RecurringScheduleType
                {
                    Id = RecurringScheduleTypeId.DayOfMonth,
                    Description = AppStrings.RecurringScheduleTypeDayOfMonth,
                    IntervalCaption = AppStrings.Months.ToLower(),
                    HasOrdinal = true,
                    OrdinalCaption = AppStrings.DayOfMonth,
                    DefaultOrdinalValue = 1
                },
                new RecurringScheduleType
                {
                    Id = RecurringScheduleTypeId.DayOfWeekInMonth,
                    Description = AppStrings.RecurringScheduleTypeDayOfWeekOfMonth,
                    IntervalCaption = AppStrings.Months.ToLower(),
                    HasOrdinal = true,
                    OrdinalCaption = AppStrings.DayOfWeekInMonth,
                    DefaultOrdinalValue = RecurringDayOfWeekId.Monday
                }
            };
        }
    }
}
