/*
 * Code-behind for a financial information page that hands its button, tap and back-button events
 * to the view model it is built with. Save, pricing level and document format run commands with
 * the page as parameter; cancel and back pop the page with a slide.
 */
using System;
namespace JalneTia
{
    public partial class FinancialInformationView : MauiView<FinancialInformationViewModel>
    {
        public FinancialInformationView(FinancialInformationViewModel viewModel) : base(viewModel)
        {
            BindingContext = ViewModel;
            InitializeComponent();
        }

        public void SaveButtonClicked(object sender, EventArgs e)
        {
            ViewModel.SaveCommand.Execute(this);
        }

        public void CancelButtonClicked(object sender, EventArgs e)
        {
            ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public void OnPricingLevelTapped(object sender, EventArgs e)
        {
            ViewModel.PricingLevelCommand.Execute(this);
        }

        public void OnDocumentFormatTapped(object sender, EventArgs e)
        {
            ViewModel.DocumentFormatCommand.Execute(this);
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
            // Returning true marks the back press as handled, so the default navigation does not
            // also run after the pop.
            return true;
        }
    }
}
