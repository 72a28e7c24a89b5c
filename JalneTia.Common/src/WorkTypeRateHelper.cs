
/*
 * Gives a work type's unit rate for a price group, converted to the destination tax method and
 * rate.
 */
namespace JalneTia;

public static class WorkTypeRateHelper
{
    public static decimal GetWorkTypeRate(WorkTypeEntity workType, PriceGroupEntity priceGroup, decimal destTaxRate, int taxCalculationMethod)
    {
        if (workType.IsNonChargeable)
        {
            return decimal.Zero;
        }

        WorkTypeRateEntity workTypeRate = workType.WorkTypeRates.FirstOrDefault(wtr => wtr.PriceGroup == priceGroup);
        if (workTypeRate != null)
        {
            decimal srcRate = workTypeRate.UnitRate;
            decimal srcTaxRate = workType.TaxRate.Rate;
            return TaxHelper.ConvertToTaxCalculationMethod(srcRate, srcTaxRate, destTaxRate, workType.TaxCalculationMethodId, taxCalculationMethod);
        }

        // Non-chargeable work types and price groups with no rate both give zero.
        return decimal.Zero;
    }
}
