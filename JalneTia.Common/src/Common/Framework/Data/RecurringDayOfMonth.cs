namespace JalneTia
{
    /// <summary>
    /// One entry per day of the month (1 to 31), for due date pickers.
    /// </summary>
    public class RecurringDayOfMonth
    {
        public static RecurringDayOfMonth[] All { get; } = Enumerable.Range(1, 31).Select(day => new RecurringDayOfMonth(day)).ToArray();

        private RecurringDayOfMonth(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public string Description => NumberHelper.ToOrdinalString(Id);

        public override string ToString() => Description;
    }
}
