/*
 * Builds, once per process, the list of selectable weekdays with their localized names.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class RecurringDayOfWeek
    {
        public int Id { get; private set; }
        public string Description { get; private set; }
        public static RecurringDayOfWeek[] All { get; private set; }

        // Static InitPropertyValues
        static RecurringDayOfWeek()
        {
            var list = new List<RecurringDayOfWeek>();
            // Ids run from Monday (1) to Sunday (7), so All holds seven entries in Monday-first
            // order, each id mapped to its day name.
            for (var i = RecurringDayOfWeekId.Monday; i <= RecurringDayOfWeekId.Sunday; i++)
            {
                var recurringDayOfWeek = new RecurringDayOfWeek
                {
                    Id = i,
                    Description = RecurringDayOfWeekId.GetDescriptionFromId(i),
                };
                list.Add(recurringDayOfWeek);
            }
            All = list.ToArray();
        }
    }
}
