/*
 * Receives a full set of financial settings in one call: price group, due-date schedule, day of
 * month, a nullable due-date ordinal, tax method, document format and two yes/no tax options.
 */
namespace JalneTia
{
	public delegate void FinancialInformationCallback(PriceGroupEntity priceGroup, DueDateScheduleType dueDateScheduleType, RecurringDayOfMonth dayOfMonth, int? dueDateOrdinal, TaxCalculationMethod taxCalculationMethod, DocumentFormatEntity documentFormat, YesNoOptions contractorCisEnabled, YesNoOptions drcEnabled);
}
