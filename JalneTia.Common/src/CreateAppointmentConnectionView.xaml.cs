/*
 * Hands the view model to the base view, binds to it, makes its pending connection the object to
 * validate, and routes the back and add buttons to it.
 */
using System;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAppointmentConnectionView : MonoFormsView<CreateAppointmentConnectionViewModel>
    {
        public CreateAppointmentConnectionView(CreateAppointmentConnectionViewModel viewModel) : base(viewModel)
        {
            ApplyToolbarViewStatusBarTheme();

            BindingContext = ViewModel;
            ObjectToValidate = ViewModel.PendingConnection;

            InitializeComponent();
        }

        void NavigationBackButtonPressed(object sender, EventArgs e) => ViewModel.DismissView();

        async void AddButtonPressed(object sender, EventArgs e)
        {
            await ViewModel.AddConnection();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.DismissView();
            // Returning true marks the back press as handled, so MAUI does not pop the page itself
            // and DismissView alone closes it.
            return true;
        }
    }
}
