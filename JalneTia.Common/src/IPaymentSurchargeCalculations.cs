/*
 * Computes surcharges on a total; the premium result is decimal?, so it may be null.
 */
#nullable enable

namespace JalneTia
{
	public interface IPaymentSurchargeCalculations
	{
		decimal CalculateStandardSurcharge(PaymentSurchargeInfo surchargeInfo, decimal total);
		decimal? CalculatePremiumSurcharge(PaymentSurchargeInfo surchargeInfo, decimal total);
	}
}
