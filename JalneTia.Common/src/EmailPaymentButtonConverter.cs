namespace JalneTia;

/// <summary>
/// The payment button option shows only for a payment email.
/// </summary>
public class EmailPaymentButtonConverter : ITypeConverter
{
    public object Convert(object value) => value is EmailType.Payment;

    public object ConvertBack(object value) => throw new NotSupportedException();
}
