
/*
 * Hands back the given work type rate entity unchanged, typed as object.
 */
namespace JalneTia;

public partial class BillingRateDetailView : MauiView<BillingRateDetailViewModel>
{
    private sealed partial class BindingGetters
    {
        private static object GetWorkTypeRate(WorkTypeRateEntity workTypeRate)
        {
            // A null argument comes back as null.
            return workTypeRate;
        }
    }
}
