namespace JalneTia;

/// <summary>
/// The card surcharge the customer pays on the bound total, as money; with a premium card rate
/// the premium surcharge follows after a dash.
/// </summary>
public class SurchargeConverter : ITypeConverter
{
    private readonly PaymentSurchargeInfo _surchargeInfo;
    private readonly IPaymentSurchargeCalculations _calculations = new PaymentSurchargeCalculations();

    public SurchargeConverter(PaymentSurchargeInfo surchargeInfo)
    {
        _surchargeInfo = surchargeInfo;
    }

    public object Convert(object value)
    {
        var total = value is null ? 0M : System.Convert.ToDecimal(value);
        var text = CurrencyHelper.Format(_calculations.CalculateStandardSurcharge(_surchargeInfo, total));
        var premium = _calculations.CalculatePremiumSurcharge(_surchargeInfo, total);

        return premium.HasValue ? $"{text} - {CurrencyHelper.Format(premium.Value)}" : text;
    }

    public object ConvertBack(object value) => throw new NotSupportedException();
}
