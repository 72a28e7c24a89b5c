/*
 * Maps a bool flag to whether the payment section is visible. The result is true only when the
 * flag is set and the feature-access service enables Stripe payments; any non-bool input gives
 * false.
 */
namespace JalneTia
{
    public class IsPaymentSectionVisibleConverter : ITypeConverter
    {
        public object Convert(object value)
        {
            if (value is bool isClientVisible)
            {
                // Pay now takes the payment online (Stripe).
                return isClientVisible && AppContext.GetService<Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService>().IsStripePaymentsEnabled();
            }

            return false;
        }

        /// <summary>
        /// One-way only: writing back throws.
        /// </summary>
        public object ConvertBack(object value) => throw new System.NotSupportedException();
    }
}
