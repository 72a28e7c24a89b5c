/*
 * Defines three due-date schedule kinds as integer ids, plus a fixed table of DueDateScheduleType
 * objects that pair each id with a localized description and a default ordinal. Callers choose
 * from All, and equality and hashing depend on Id alone.
 */
namespace JalneTia
{
    public class DueDateScheduleTypeId
    {
        public const int DateOfFollowingMonth = 1;
        public const int DaysAfterInvoiceDate = 2;
        public const int DateOfCurrentMonth = 3;
    }

    public class DueDateScheduleType
    {
        public int Id { get; }
        public string Description { get; }
        public int DefaultOrdinalValue { get; }
        private DueDateScheduleType(int id, string description, int defaultOrdinalValue)
        {
            Id = id;
            Description = description;
            DefaultOrdinalValue = defaultOrdinalValue;
        }
        /// <summary>
        /// The static constructor builds this once, so the descriptions are read from AppStrings at
        /// type initialization and never refreshed. Because the constructor is private, this array
        /// holds every instance this class creates.
        /// </summary>
        public static DueDateScheduleType[] All { get; }

        static DueDateScheduleType()
        {
            All = new[]
            {
                new DueDateScheduleType(DueDateScheduleTypeId.DateOfFollowingMonth, AppStrings.DueDateScheduleTypeDateOfFollowingMonthDescription, 1),
                new DueDateScheduleType(DueDateScheduleTypeId.DaysAfterInvoiceDate, AppStrings.DueDateScheduleTypeDaysAfterInvoiceDateDescription, 0),
                new DueDateScheduleType(DueDateScheduleTypeId.DateOfCurrentMonth, AppStrings.DueDateScheduleTypeDateOfCurrentMonthDescription, 1),
            };
            
        }

        /// <summary>
        /// Two instances with the same Id are equal even if their descriptions differ. Null or any
        /// other type returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            DueDateScheduleType other = obj as DueDateScheduleType;

            return other != null && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
