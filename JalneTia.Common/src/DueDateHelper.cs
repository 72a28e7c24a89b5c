/*
 * Works out an invoice due date from a schedule type and an ordinal: a day of the current or
 * following month, or a number of days after the invoice date. Both month-based schedules clamp
 * the day into the month and never return a date before the invoice date.
 */
using System;

namespace JalneTia
{
    public static class DueDateHelper
    {        
        /// <summary>
        /// Any schedule type other than the three handled throws ArgumentException.
        /// </summary>
        public static DateTime CalculateDueDate(int dueDateScheduleTypeId, int dueDateOrdinal, DateTime invoiceDate)
        {
            DateTime dueDate = invoiceDate;
            
            switch (dueDateScheduleTypeId)
            {
                case DueDateScheduleTypeId.DateOfCurrentMonth:
                    dueDate = CalculateDateOfMonthDateDue(dueDateOrdinal, invoiceDate, false);
                    break;
                
                case DueDateScheduleTypeId.DateOfFollowingMonth:
                    dueDate = CalculateDateOfMonthDateDue(dueDateOrdinal, invoiceDate, true);
                    break;
                
                case DueDateScheduleTypeId.DaysAfterInvoiceDate:
                    dueDate = CalculateDaysAfterInvoiceDateDue(dueDateOrdinal, invoiceDate);
                    break;

                default:
                    throw new ArgumentException("dueDateScheduleTypeId");
            }

            return dueDate;
        }

        private static DateTime CalculateDateOfMonthDateDue(int dueDateOrdinal, DateTime invoiceDate, bool nextMonth)
        {
            DateTime dueDate = invoiceDate;
            if (nextMonth)
            {
                dueDate = dueDate.AddMonths(1);
            }

            // Ordinals outside 1 to 31 become the 1st, and a day past the month's end becomes its
            // last day: ordinal 31 in a 30-day month gives the 30th.
            var day = dueDateOrdinal;
            if (day < 1 || day > 31)
            {
                day = 1;
            }

            DateTime lastDayOfMonth = DateTimeHelper.GetLastDayOfMonth(dueDate);
            if (lastDayOfMonth.Day < day)
            {
                day = lastDayOfMonth.Day;
            }

            dueDate = DateTimeHelper.GetFirstDayOfMonth(dueDate);
            // Walks forward day by day from the first of the month to the chosen day.
            while (dueDate.Day != day)
            {
                dueDate = dueDate.AddDays(1);
            }

            // Example: an invoice on the 20th with ordinal 15 in the current month gives the 15th,
            // which is replaced by the invoice date.
            if (dueDate < invoiceDate)
            {
                dueDate = invoiceDate;
            }

            return dueDate;
        }

        /// <summary>
        /// No range check, so a negative ordinal gives a date before the invoice.
        /// </summary>
        private static DateTime CalculateDaysAfterInvoiceDateDue(int dueDateOrdinal, DateTime invoiceDate)
        {
            return invoiceDate.AddDays(dueDateOrdinal);
        }
    }
}
