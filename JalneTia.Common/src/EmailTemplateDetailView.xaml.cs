/*
 * A MAUI page for an email template that makes the template its validation target on appearing and
 * hands back-button presses and message taps to its view model.
 */
namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EmailTemplateDetailView : MauiView<EmailTemplateDetailViewModel>
{
    public EmailTemplateDetailView(EmailTemplateDetailViewModel viewModel)
        : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        // Assigned before the base call, so it is already in place when the base appearing logic
        // runs.
        ObjectToValidate = ViewModel.EmailTemplate;
        base.OnAppearing();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);
        // Returning true marks the press as handled, which stops default back navigation.
        return true;
    }

    public void OnMessageTapped(object sender, EventArgs e)
    {
        ViewModel.EditMessage();
    }
}
