namespace JalneTia
{
	/// <summary>
	/// The ordinal of a day-of-week-in-month schedule joins the week of the month
	/// (RecurringWeekOfMonthId, 1 to 5) and the day (RecurringDayOfWeekId, 1 to 7) as week * 10 + day,
	/// so 31 is the third Monday.
	/// </summary>
	public static class RecurringDayOfWeekInMonth
	{
		public static void GetWeekAndDayFromId(int id, out int week, out int day)
		{
			week = id / 10;
			day = id % 10;
		}
	}
}
