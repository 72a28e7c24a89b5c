namespace JalneTia
{
	/// <summary>
	/// Week ids run 1 to 4 for the ordinal weeks, with 5 standing for the last week in a month.
	/// </summary>
	public class RecurringWeekOfMonthId
	{
		/// <summary>
		/// The first week in a month
		/// </summary>
		public const int First = 1;
		public const int Second = 2;
		public const int Third = 3;
		public const int Fourth = 4;
		public const int Last = 5;

        /// <summary>
        /// Last (5) is also rendered as an ordinal, e.g. "5th".
        /// </summary>
        public static string GetDescriptionFromId(int id) {
            return id.ToOrdinalString();
        }
	}
}
