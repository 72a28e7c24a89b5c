using System;

namespace JalneTia
{
	/// <summary>
	/// Day ids run 1 to 7 from Monday to Sunday, unlike DayOfWeek, which starts at Sunday = 0.
	/// </summary>
	public class RecurringDayOfWeekId
	{
		/// <summary>
		/// The first day of the week
		/// </summary>
		public const int Monday = 1;
		public const int Tuesday = 2;
		public const int Wednesday = 3;
		public const int Thursday = 4;
		public const int Friday = 5;
		public const int Saturday = 6;
		/// <summary>
		/// The last day of the week
		/// </summary>
		public const int Sunday = 7;

		public static string GetDescriptionFromId(int id)
		{
			var dayOfWeek = GetDayOfWeekFromId(id);
			return DateTimeHelper.GetDayName(dayOfWeek);
		}

		/// <summary>
		/// Ids 1 to 6 match DayOfWeek values directly; only Sunday (7) must be mapped to
		/// DayOfWeek.Sunday (0).
		/// </summary>
		public static DayOfWeek GetDayOfWeekFromId(int id)
		{
			if (id == RecurringDayOfWeekId.Sunday)
				return DayOfWeek.Sunday;

			// Any id outside 1 to 7 is cast unchecked and yields an undefined DayOfWeek value.
			return (DayOfWeek)id;
		}
	}
}
