/*
 * Computes card surcharges that gross up a total so the full total survives the fixed and
 * percentage fees. Missing settings give 0 for the standard surcharge and null for the premium
 * one.
 */
namespace JalneTia;

public class PaymentSurchargeCalculations : IPaymentSurchargeCalculations
{
    public decimal CalculateStandardSurcharge(PaymentSurchargeInfo surchargeInfo, decimal total)
    {
        if (surchargeInfo == null)
        {
            return 0M;
        }

        return CalculateFee(total, surchargeInfo.FixedFee, surchargeInfo.PercentageFee);
    }

    /// <summary>
    /// Example: total 100, fixed 0.30, rate 0.029 (a fraction) gives 100.30 / 0.971 − 100 ≈ 3.2956
    /// before rounding.
    /// </summary>
    private static decimal CalculateFee(decimal total, decimal fixedFee, decimal percentageFee)
    {
        // Formula sets up amount so that after fees are deducted there is still the correct amount left
        return CurrencyHelper.Round((total + fixedFee) / (1 - percentageFee) - total);
    }

    public decimal? CalculatePremiumSurcharge(PaymentSurchargeInfo surchargeInfo, decimal total)
    {
        if (surchargeInfo?.PremiumCardPercentageFee == null)
        {
            return null;
        }

        return CalculateFee(total, surchargeInfo.FixedFee, surchargeInfo.PremiumCardPercentageFee.Value);
    }
}
