using System;

namespace JalneTia
{
	public static class RecurringScheduleHelper
	{
		/// <summary>
		/// Calculates the next imminent occurrence of the next occurence based on the schedule type.
		/// </summary>
		/// <param name="recurringScheduleTypeId">The recurring scehdule type. Daily, Week, Month or Year.</param>
		/// <param name="scheduleInterval">The number of intervals.</param>
		/// <param name="scheduleOrdinal">The specific Day Of Week or Day of Month.</param>
		/// <param name="lastOccurrence">The datetime of the last occurrence.</param>
		/// <returns>The DateTime of the next occurrence.</returns>
		public static DateTime CalculateNextOccurrence(int recurringScheduleTypeId, int scheduleInterval, int scheduleOrdinal, DateTime lastOccurrence)
		{
			var result = lastOccurrence;

			switch (recurringScheduleTypeId)
			{
				case RecurringScheduleTypeId.Daily:
					result = CalculateNextDailyOccurrence(scheduleInterval, lastOccurrence);
					break;

				case RecurringScheduleTypeId.DayOfWeek:
					result = CalculateNextDayOfWeekOccurrence(scheduleInterval, scheduleOrdinal, lastOccurrence);
					break;

				case RecurringScheduleTypeId.DayOfMonth:
					result = CalculateNextDayOfMonthOccurrence(scheduleInterval, scheduleOrdinal, lastOccurrence);
					break;

				case RecurringScheduleTypeId.DayOfWeekInMonth:
					result = CalculateNextDayOfWeekInMonthOccurrence(scheduleInterval, scheduleOrdinal, lastOccurrence);
					break;

				default:
					throw new ArgumentException("recurringScheduleTypeId");
			}

			return result;
		}

		/// <summary>
		/// Is after result of CalculateNextOccurance returns the next occurrence of the schedule, excluding this occurrence.
		/// If the next occurence is the same date as validate, then the validate is a valid occurrence.
		/// </summary>
		public static bool ValidateNextOccurrence(int recurringScheduleTypeId, int scheduleOrdinal, DateTime lastOccurrence, DateTime dateToValidate)
		{
			// All dates should be shifted to the start of the day by the caller before calling this method.

			var interval = 0;
			// Interval 0 first snaps lastOccurrence itself onto the schedule's day, so a first
			// occurrence equal to the date being checked counts. Later steps use an interval of 1.
			var nextOccurrence = CalculateNextOccurrence(recurringScheduleTypeId, interval, scheduleOrdinal, lastOccurrence);
			while (nextOccurrence <= dateToValidate)
			{
				if (nextOccurrence == dateToValidate)
				{
					return true;
				}

				interval = 1;
				nextOccurrence = CalculateNextOccurrence(recurringScheduleTypeId, interval, scheduleOrdinal, nextOccurrence);
			}

			return false;
		}

		private static DateTime CalculateNextDailyOccurrence(int scheduleInterval, DateTime lastOccurrence)
		{
			return lastOccurrence.AddDays(scheduleInterval);
		}

		/// <summary>
		/// With an interval of 0 the result is lastOccurrence, or the next date that falls on the
		/// scheduled weekday.
		/// </summary>
		private static DateTime CalculateNextDayOfWeekOccurrence(int scheduleInterval, int scheduleOrdinal, DateTime lastOccurrence)
		{
			// Schedule is calculated based on an interval of weeks. Scheduled day of week is irrelavent.
			var weekInterval = scheduleInterval * 7;
			var result = lastOccurrence.AddDays(weekInterval);

			// Force scheduled day of week.
			var day = RecurringDayOfWeekId.GetDayOfWeekFromId(scheduleOrdinal);
			// Moves forward at most six days, so the result can land up to six days after the
			// whole-week step.
			while (result.DayOfWeek != day)
			{
				result = result.AddDays(1);
			}

			return result;
		}

		private static DateTime CalculateNextDayOfMonthOccurrence(int scheduleInterval, int scheduleOrdinal, DateTime lastOccurrence)
		{
			// Schedule is calculated based on an interval of months.
			var monthInterval = scheduleInterval;
			var result = lastOccurrence.AddMonths(monthInterval);

			// Day of month
			var day = scheduleOrdinal;
			// Ordinals outside 1 to 31 fall back to the 1st.
			if (day < 1 || day > 31)
			{
				day = 1;
			}

			// If day of month doesn't exist (e.g. 31st day of February) use last day of the month instead.
			var lastDayOfMonth = DateTimeHelper.GetLastDayOfMonth(result);
			// Example: ordinal 31 in February gives the 28th or 29th.
			if (lastDayOfMonth.Day < day)
			{
				day = lastDayOfMonth.Day;
			}

			// Force day of month in to schedule.
			while (result.Day != day)
			{
				result = result.AddDays(1);
			}

			return result;
		}

		private static DateTime CalculateNextDayOfWeekInMonthOccurrence(int scheduleInterval, int scheduleOrdinal, DateTime lastOccurrence)
		{
			// Schedule is calculated based on an interval of months.
			var monthInterval = scheduleInterval;
			var result = lastOccurrence.AddMonths(monthInterval);

			// Set it to the first day of this month.
			result = DateTimeHelper.GetFirstDayOfMonth(result);

			// Apply the day of week that defines the occurence (e.g. 3rd WEDNESDAY).
			int week;
			int day;
			RecurringDayOfWeekInMonth.GetWeekAndDayFromId(scheduleOrdinal, out week, out day);
			var dayOfWeek = RecurringDayOfWeekId.GetDayOfWeekFromId(day);
			while (result.DayOfWeek != dayOfWeek)
			{
				result = result.AddDays(1);
			}

			// Add the week interval (e.g. 3rd) to the first day of the month (3rd WEDNESDAY)
			var daysToAdd = (week - 1) * 7;
			result = result.AddDays(daysToAdd);

			return result;
		}
	}
}
