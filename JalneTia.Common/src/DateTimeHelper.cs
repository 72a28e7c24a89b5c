using System;
using JalneTia.Extensions;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;

namespace JalneTia
{
	/// <summary>
	/// Manages dates.
	/// </summary>
	public static class DateTimeHelper
	{
		/// <summary>
		/// Formatters are created on first use, one per language, and the same instance is reused
		/// for every later call.
		/// </summary>
		private static DateTimeFormatterEn _englishDateTimeFormatter;
		private static DateTimeFormatterFr _frenchDateTimeFormatter;
		#region Date Formatting

		/// <summary>
		/// Gets the formatter based on the current language and region.
		/// </summary>
		private static BaseDateTimeFormatter CurrentFormatter
		{
			get
			{
				// Only "fr" gets the French formatter. Every other language, including an unset
				// one, shares the English formatter.
				switch (LanguageHelper.CurrentLanguage)
				{
					case "fr":
						return _frenchDateTimeFormatter ?? (_frenchDateTimeFormatter = new DateTimeFormatterFr());
					case "en":
						return _englishDateTimeFormatter ?? (_englishDateTimeFormatter = new DateTimeFormatterEn());
					default:
						return _englishDateTimeFormatter ?? (_englishDateTimeFormatter = new DateTimeFormatterEn());
				}
			}
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a date string that can be used as hour labels in the scheduler.
		/// </summary>
		public static string FormatSchedulerHourLabel(this DateTime dateTime)
		{
			return CurrentFormatter.ToSchedulerHourLabel(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a date only string that can be used to display dates to the user and visa-versa.
		/// </summary>
		public static string FormatDate(this DateTime dateTime)
		{
			return CurrentFormatter.ToShortDate(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a time only string that can be used to display times to the user and visa-versa.
		/// </summary>
		public static string FormatTime(this DateTime dateTime)
		{
			return CurrentFormatter.ToShortTime(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a date and time string that can be used to display dates and times to the user and visa-versa.
		/// </summary>
		public static string FormatDateTime(this DateTime dateTime)
		{
			return CurrentFormatter.ToLongDateTime(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a long date string that can be used to display dates to the user.
		/// </summary>
		public static string FormatLongDate(this DateTime dateTime)
		{
			return CurrentFormatter.ToFullDate(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a date and time string that can be used to display dates and times to the user and visa-versa.
		/// </summary>
		public static string FormatLongDateTime(this DateTime dateTime)
		{
			return CurrentFormatter.ToFullDateTime(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a duration string that can be used to display a duration to the user.
		/// </summary>
		public static string FormatDuration(this DateTime dateTime)
		{
			// Only the time-of-day part counts toward the duration, and the date is discarded. For
			// example, 01:30 gives 1.5 hours. Because of this, 24 hours or more cannot be
			// expressed.
			return DurationHelper.TotalHoursToHoursAndMinutesText((dateTime - dateTime.Date).TotalHours);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a relative date and time string that can be used to display a date and time relative to today to the user.
		/// </summary>
		/// <remarks>
		/// <para>
		/// If a <paramref name="dateTime"/> is for Today, then what will be shown in the string is the word "Today" instead of the full date, or the 
		/// time itself if <paramref name="showTimeForToday"/> is <c>true</c>.
		/// </para>
		/// <para>
		/// If a <paramref name="dateTime"/> is for Yesterday, then what will be shown in the string is the word "Yesterday" instead of the full date.
		/// </para>
		/// <para>
		/// If a <paramref name="dateTime"/> is for Tomorrow, then what will be shown in the string is the word "Tomorrow" instead of the full date.
		/// </para>
		/// </remarks>
		public static string FormatRelativeDateTime(this DateTime dateTime, bool showTimeForToday, bool longDate = false)
		{
			// Check for relative dates.
			var today = AppContext.Current.GetToday();
			// Today comes from AppContext rather than the device clock. FormatRelativeDateTimeAgo
			// uses DateTime.Now instead.
			if (dateTime.Date == today)
			{
				// showTimeForToday only affects today. Yesterday and tomorrow always show words.
				if (showTimeForToday)
				{
					return FormatTime(dateTime);
				}

				return AppStrings.Today;
			}

			if (dateTime.Date == today.AddDays(-1)) // Yesterday.
			{
				return AppStrings.Yesterday;
			}

			if (dateTime.Date == today.AddDays(1)) // Tomorrow.
			{
				return AppStrings.Tomorrow;
			}

			// Return the full date.
			if (longDate)
			{
				return FormatLongDate(dateTime);
			}
			return FormatDate(dateTime);
		}

		/// <summary>
		/// Converts a <see cref="System.DateTime"/> into a date and time string that can be used to display dates and times to the user and visa-versa.
		/// </summary>
		public static string FormatRelativeDateTimeAgo(this DateTime dateTime)
		{
			// A dateTime in the future gives a negative span, which falls into the minutes branch.
			var fromNow = DateTime.Now.Subtract(dateTime);

			// Check for relative dates.
			if (fromNow.TotalHours >= 24)
			{
				return FormatDate(dateTime);
			}

			if (fromNow.TotalMinutes < 60)
			{
				// Partial minutes round up. For example, 0.2 minutes shows 1 minute, and 59.5
				// minutes shows 60 minutes.
				var minutes = (int)Math.Ceiling(fromNow.TotalMinutes);
				return minutes != 1 ? string.Format(AppStrings.RelativeMinutesAgo, minutes) : AppStrings.RelativeMinuteAgo;
			}
			else
			{
				// Yesterday, and times from 1 to 23 hours ago.
				var hours = (int)Math.Ceiling(fromNow.TotalHours);
				// Partial hours round up. For example, 1 hour 10 minutes ago shows 2 hours.
				return hours != 1 ? string.Format(AppStrings.RelativeHoursAgo, hours) : AppStrings.RelativeHourAgo;
			}
		}

		/// <summary>
		/// Formats the <see cref="System.DateTime"/> into a month and year string that can be displayed to the user.
		/// </summary>
		public static string FormatMonthYear(this DateTime dateTime)
		{
			return CurrentFormatter.ToMonthYear(dateTime);
		}

		/// <summary>
		/// Gets the name of the month of a date.
		/// </summary>
		public static string GetMonthName(this DateTime date)
		{
			return CurrentFormatter.ToLongMonth(date);
		}

		/// <summary>
		/// Gets the short name of the month of a date.
		/// </summary>
		public static string GetShortMonthName(this DateTime date)
		{
			return LanguageHelper.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(date.Month); 
		}

		/// <summary>
		/// Gets the name of a day in the week.
		/// </summary>
		public static string GetDayName(DayOfWeek dayOfWeek)
		{
			return LanguageHelper.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek); 
		}

		/// <summary>
		/// Gets the short day of the month.
		/// </summary>
		public static string GetShortDayOfMonth(this DateTime date)
		{
			return CurrentFormatter.ToShortDayOfMonth(date);
		}

		/// <summary>
		/// Formats a <see cref="System.DateTime"/> into a string.
		/// </summary>
		public static string Format(DateTime dateTime, DateTimeFormat format)
		{
			switch (format)
			{
				case DateTimeFormat.Date:
					return FormatDate(dateTime);
				case DateTimeFormat.Time:
					return FormatTime(dateTime);
				case DateTimeFormat.DateTime:
					return FormatDateTime(dateTime);
				case DateTimeFormat.LongDate:
					return FormatLongDate(dateTime);
				case DateTimeFormat.LongDateTime:
					return FormatLongDateTime(dateTime);
				case DateTimeFormat.RelativeDate:
					return FormatRelativeDateTime(dateTime, false);
				case DateTimeFormat.RelativeLongDate:
					return FormatRelativeDateTime(dateTime, false, true);
				case DateTimeFormat.RelativeDateTime:
					return FormatRelativeDateTime(dateTime, true);
				case DateTimeFormat.Duration:
					return FormatDuration(dateTime);
				case DateTimeFormat.RelativeDateTimeAgo:
					return FormatRelativeDateTimeAgo(dateTime);
                case DateTimeFormat.MonthYear:
                    return FormatMonthYear(dateTime);
				case DateTimeFormat.Short:
				case DateTimeFormat.ShortDate:
				case DateTimeFormat.ShortDateText:
				case DateTimeFormat.DateShort:
				case DateTimeFormat.NoDayDate:
				case DateTimeFormat.Normal:
				case DateTimeFormat.MonthDayYear:
					return FormatDate(dateTime);
				case DateTimeFormat.DateLong:
					return CurrentFormatter.ToLongDate(dateTime);
				case DateTimeFormat.Full:
				case DateTimeFormat.DateWithWeekday:
					return FormatLongDate(dateTime);
				case DateTimeFormat.FullDateTime:
				case DateTimeFormat.DateWithWeekdayAndDefaultTime:
					return FormatLongDateTime(dateTime);
				case DateTimeFormat.ShortDateTime:
				case DateTimeFormat.DateWithTime:
				case DateTimeFormat.DateAndTimeToMinutes:
				case DateTimeFormat.TimeAndDateFormat:
				case DateTimeFormat.MediumMellatraDateTime:
				case DateTimeFormat.TimeDayMonthYear:
					return CurrentFormatter.ToShortDateTime(dateTime);
				case DateTimeFormat.TimeDayMonth:
					return CurrentFormatter.ToShortDayOfMonthTime(dateTime);
				case DateTimeFormat.DateLongTime:
				case DateTimeFormat.DateTimeWord:
					return FormatDateTime(dateTime);
				case DateTimeFormat.Millisecond:
					return FormatDate(dateTime) + " " + dateTime.ToString("HH:mm:ss.fff");
				case DateTimeFormat.TimeOfDay:
					return FormatTime(dateTime);
				case DateTimeFormat.TimeNoMinutes:
					return FormatSchedulerHourLabel(dateTime);
				case DateTimeFormat.HoursAndMinutes:
					// An amount of time on the 24-hour clock, e.g. 1h30 shows as 01:30.
					return dateTime.ToString("HH:mm");
				case DateTimeFormat.TimeAgoString:
				case DateTimeFormat.RelativeVeryShort:
					return FormatRelativeDateTimeAgo(dateTime);
				case DateTimeFormat.SummaryDateShortRelativeFormat:
					return FormatRelativeDateTime(dateTime, false);
				case DateTimeFormat.LongDateCompactTimeRelative:
					return FormatRelativeDateTime(dateTime, true, true);
                default:
					// Any DateTimeFormat value not listed here throws, so a new enum member needs
					// its own case.
					throw new NotSupportedException();
			}
		}

		#endregion

		#region Date Calculations

		/// <summary>
		/// Gets the first day of a week containing the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetFirstDayOfWeek(DateTime date)
		{
			// Weeks always start on Monday, whatever the culture. The time of day is kept, and the
			// loop steps back at most six days.
			var firstDayOfWeek = date;
			while (firstDayOfWeek.DayOfWeek != DayOfWeek.Monday)
			{
				firstDayOfWeek = firstDayOfWeek.AddDays(-1);
			}
			return firstDayOfWeek;
		}

		/// <summary>
		/// Gets the last day of a week containing the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetLastDayOfWeek(DateTime date)
		{
			// The Sunday keeps the input's time of day, so it is not the end of that day.
			return GetFirstDayOfWeek(date).AddDays(6);
		}

		/// <summary>
		/// Gets the first day of the month of the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetFirstDayOfMonth(DateTime date)
		{
			// The result is at midnight with Unspecified kind.
			return new DateTime(date.Year, date.Month, 1);
		}

		/// <summary>
		/// Gets the last day of the month of the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetLastDayOfMonth(DateTime date)
		{
			// This steps into the next month and then back by that month's day number. For
			// example, 15 Jan becomes 15 Feb, minus 15 days gives 31 Jan. The time of day is kept.
			var start = date.AddMonths(1);
			return start.AddDays(-start.Day);
		}

		/// <summary>
		/// Gets the first day of the year of the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetFirstDayOfYear(DateTime date)
		{
			return new DateTime(date.Year, 1, 1);
		}

		/// <summary>
		/// Gets the last day of the year of the specified <paramref name="date"/>.
		/// </summary>
		public static DateTime GetLastDayOfYear(DateTime date)
		{
			return new DateTime(date.Year, 12, 31);
		}

		/// <summary>
		/// Gets the current date and time.
		/// </summary>
		public static DateTime GetNow()
		{
		    return AppContext.Current.GetNow();
		}

		/// <summary>
		/// Gets the current date.
		/// </summary>
		public static DateTime GetToday()
		{
			return AppContext.Current.GetToday();
		}

		/// <summary>
		/// Gets yesterday's date.
		/// </summary>
		public static DateTime GetYesterday()
		{
			return GetToday().AddDays(-1);
		}

		/// <summary>
		/// Gets tomorrow's date.
		/// </summary>
		public static DateTime GetTomorrow()
		{
			return GetToday().AddDays(1);
		}

		/// <summary>
		/// Gets the first day of the 7 day period that contains last week.
		/// </summary>
		public static DateTime GetFirstDayOfLastWeek()
		{
			// Going back 7 days and then snapping to Monday gives the previous Monday-to-Sunday
			// week.
			return GetFirstDayOfWeek(GetToday().AddDays(-7));
		}

		/// <summary>
		/// Gets the last day of the 7 day period that contains last week.
		/// </summary>
		public static DateTime GetLastDayOfLastWeek()
		{
			return GetLastDayOfWeek(GetToday().AddDays(-7));
		}

		/// <summary>
		/// Gets the first day of the 7 day period that contains this week.
		/// </summary>
		public static DateTime GetFirstDayOfThisWeek()
		{
			return GetFirstDayOfWeek(GetToday());
		}

		/// <summary>
		/// Gets the last day of the 7 day period that contains this week.
		/// </summary>
		public static DateTime GetLastDayOfThisWeek()
		{
			return GetLastDayOfWeek(GetToday());
		}

		/// <summary>
		/// Gets the first day of the 7 day period that contains next week.
		/// </summary>
		public static DateTime GetFirstDayOfNextWeek()
		{
			return GetFirstDayOfWeek(GetToday().AddDays(7));
		}

		/// <summary>
		/// Gets the last day of the 7 day period that contains next week.
		/// </summary>
		public static DateTime GetLastDayOfNextWeek()
		{
			return GetLastDayOfWeek(GetToday().AddDays(7));
		}

		/// <summary>
		/// Gets the first day of the month that contains last month.
		/// </summary>
		public static DateTime GetFirstDayOfLastMonth()
		{
			return GetFirstDayOfMonth(GetToday().AddMonths(-1));
		}

		/// <summary>
		/// Gets the last day of the month that contains last month.
		/// </summary>
		public static DateTime GetLastDayOfLastMonth()
		{
			return GetLastDayOfMonth(GetToday().AddMonths(-1));
		}

		/// <summary>
		/// Gets the first day of the month that contains this month.
		/// </summary>
		public static DateTime GetFirstDayOfThisMonth()
		{
			return GetFirstDayOfMonth(GetToday());
		}

		/// <summary>
		/// Gets the last day of the month that contains this month.
		/// </summary>
		public static DateTime GetLastDayOfThisMonth()
		{
			return GetLastDayOfMonth(GetToday());
		}

		/// <summary>
		/// Gets the first day of the month that contains next month.
		/// </summary>
		public static DateTime GetFirstDayOfNextMonth()
		{
			return GetFirstDayOfMonth(GetToday().AddMonths(1));
		}

		/// <summary>
		/// Gets the last day of the month that contains next month.
		/// </summary>
		public static DateTime GetLastDayOfNextMonth()
		{
			return GetLastDayOfMonth(GetToday().AddMonths(1));
		}

		/// <summary>
		/// Gets the first day of the year that contains this year.
		/// </summary>
		public static DateTime GetFirstDayOfThisYear()
		{
			return GetFirstDayOfYear(GetToday());
		}

		/// <summary>
		/// Gets the last day of the year that contains this year.
		/// </summary>
		public static DateTime GetLastDayOfThisYear()
		{
			return GetLastDayOfYear(GetToday());
		}

		/// <summary>
		/// Returns whether a date lays between two dates.
		/// </summary>
		public static bool IsBetween(this DateTime date, DateTime startDate, DateTime endDate)
		{
			// Both bounds are inclusive. Pair it with EndOfDay when the end should cover a whole
			// day.
			return date >= startDate && date <= endDate;
		}

		#endregion

		#region Extended Date and Time Methods
		/// <summary>
		/// Gets the UTC now time to a seconds value.
		/// </summary>
		public static DateTime GetUtcNow()
		{
			// Math.Round on a decimal rounds midpoints to even, so exactly half a second can round
			// down.
			return Round(DateTime.UtcNow, TimeSpan.FromSeconds(1)); // Round it to the nearest second.
		}

		/// <summary>
		/// Removes the minutes and seconds from a date.
		/// </summary>
		public static DateTime RemoveMinutesAndSeconds(this DateTime dateTime)
		{
			// The constructor gives Unspecified kind, so the input's Kind is lost.
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, 0, 0);
		}

		/// <summary>
		/// Removes the seconds from a date.
		/// </summary>
		public static DateTime RemoveSeconds(this DateTime dateTime)
		{
			return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, 0);
		}

		/// <summary>
		/// Gets the start of the <see cref="DateTime"/> day.
		/// </summary>
		public static DateTime StartOfDay(this DateTime dateTime)
		{
			return dateTime.Date;
		}

		/// <summary>
		/// Gets the end of the <see cref="DateTime"/> day.
		/// </summary>
		public static DateTime EndOfDay(this DateTime dateTime)
		{
			// Adding a day to the last representable date would overflow, so this returns MaxValue
			// instead.
			if (dateTime.Date == DateTime.MaxValue.Date)
			{
				return DateTime.MaxValue;
			}

			// The end is one second before midnight. Ticks inside that final second fall after it.
			return dateTime.Date.AddDays(1).AddSeconds(-1);
		}

		/// <summary>
		/// Round a <see cref="DateTime"/> to the nearest <see cref="TimeSpan"/>.
		/// </summary>
		public static DateTime Round(this DateTime value, TimeSpan unit)
		{
			// Decimal division keeps the precision that double would lose at tick magnitudes. For
			// example, 12:00:00.6 with a 1-second unit gives 12:00:01. A zero unit throws on the
			// division.
			var roundedTicks = (long)Math.Round(value.Ticks / (decimal)unit.Ticks) * unit.Ticks;
			return new DateTime(roundedTicks, value.Kind);
		}

		/// <summary>
		/// Round a <see cref="TimeSpan"/> to the nearest <see cref="TimeSpan"/>.
		/// </summary>
		public static TimeSpan Round(this TimeSpan value, TimeSpan unit)
		{
			var roundedTicks = (long)Math.Round(value.Ticks / (decimal)unit.Ticks) * unit.Ticks;
			return new TimeSpan(roundedTicks);
		}

		/// <summary>
		/// Rounds a <see cref="DateTime"/> up to the next defined <see cref="TimeSpan"/>.
		/// </summary>
		public static DateTime Ceiling(this DateTime value, TimeSpan unit)
		{
			// For example, 10:07 with a 15-minute unit gives 10:15, and a value already on a
			// boundary stays unchanged.
			var roundedTicks = (long)Math.Ceiling(value.Ticks / (double)unit.Ticks) * unit.Ticks;
			return new DateTime(roundedTicks, value.Kind);
		}

		/// <summary>
		/// Rounds a <see cref="TimeSpan"/> up to the next defined <see cref="TimeSpan"/>.
		/// </summary>
		public static TimeSpan Ceiling(this TimeSpan value, TimeSpan unit)
		{
			var roundedTicks = (long)Math.Ceiling(value.Ticks / (double)unit.Ticks) * unit.Ticks;
			return new TimeSpan(roundedTicks);
		}

		/// <summary>
		/// Whether the app is set to 24 hour mode.
		/// </summary>
		/// <seealso cref="BaseDateTimeFormatter.Use24Hour"/>
		public static bool Use24Hour => CurrentFormatter.Use24Hour;

		/// <summary>
		/// Get the dominant month between created date and the week end date.
		/// If week contains 4 or more days of start month, then week start month else week end'date month is return 
		/// </summary>
		public static DateTime GetDominantMonthInWeek(DateTime weekStartDate)
		{
			// The time is stripped so the loop counts exactly seven whole days.
			weekStartDate = weekStartDate.Date;
			var weekStartMonthCount = 0;
			var weekEndDate = weekStartDate.AddDays(6);

			for (var date = weekStartDate; date <= weekEndDate; date = date.AddDays(1))
			{
				if (date.Month == weekStartDate.Month)
				{
					weekStartMonthCount++;
				}
			}

			// Four or more of the seven days keeps the start month. For example, a week starting
			// 29 Jan has 3 January days, so the result is 1 Feb.
			var dateTime = weekStartMonthCount > 3 ? weekStartDate : weekEndDate;
			return new DateTime(dateTime.Year, dateTime.Month, 1);
		}

        #endregion
    }

	/// <summary>
	/// Ignore time zone if dates are ment to be local dates with no time zone
	/// </summary>
	public class DateTimeIgnoreTimeZoneConverter : JsonConverter<DateTime?>
	{
		public override void WriteJson(JsonWriter writer, DateTime? value, JsonSerializer serializer)
		{
			if (value.HasValue)
			{
				// The value is written as Unspecified kind, so its wall-clock ticks are not
				// shifted from local time to UTC.
				var previousDateFormatHandling = writer.DateFormatHandling;
				var previousDateTimeZoneHandling = writer.DateTimeZoneHandling;
				writer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
				writer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
				try
				{
					writer.WriteValue(new DateTime(value.Value.Ticks, DateTimeKind.Unspecified));
				}
				finally
				{
					writer.DateFormatHandling = previousDateFormatHandling;
					writer.DateTimeZoneHandling = previousDateTimeZoneHandling;
				}
			}
		}

		/// <summary>
		/// This converter is write-only. Reading uses Newtonsoft.Json's default handling.
		/// </summary>
		public override bool CanRead => false;
		public override DateTime? ReadJson(JsonReader reader, Type objectType, DateTime? existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}
	}
}
