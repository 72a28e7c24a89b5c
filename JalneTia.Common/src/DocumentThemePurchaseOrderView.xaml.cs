/*
 * Purchase-order theme editing page that binds to its view model, validates its theme settings and
 * passes back presses and terms taps to the view model.
 */
using System;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using JalneTia;
using JalneTia.Common;

namespace JalneTia
{
    public partial class DocumentThemePurchaseOrderView : MauiView<DocumentThemePurchaseOrderViewModel>
    {
        public DocumentThemePurchaseOrderView(DocumentThemePurchaseOrderViewModel viewModel) : base(viewModel)
        {
            this.BindingContext = viewModel;
            // Validation targets the theme settings, not the whole view model.
            this.ObjectToValidate = viewModel.ThemeSettings;

            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.DismissView();

            // Returning true cancels the default back navigation, so the view model handles
            // dismissal.
            return true;
        }

        public void OnTermsTapped(object sender, EventArgs e)
        {
            ViewModel.EditTerms();
        }
    }
}
