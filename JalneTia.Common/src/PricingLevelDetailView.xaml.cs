/*
 * Hosts a MAUI page for one pricing level, binding it to its view model and registering that
 * model's PriceGroup as the object to validate.
 */
using Microsoft.Maui.Controls;
using JalneTia;

namespace JalneTia
{
    public partial class PricingLevelDetailView : MauiView<PricingLevelDetailViewModel>
    {
       
        public PricingLevelDetailView(PricingLevelDetailViewModel viewModel) : base(viewModel)
        {
            BindingContext = ViewModel;
            ObjectToValidate = ViewModel.PriceGroup;

            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // The view model, not default navigation, decides how the page closes.
            ViewModel.DismissView(false);

            //Return true if you have handled the event
            return true;
        }
    }
}
