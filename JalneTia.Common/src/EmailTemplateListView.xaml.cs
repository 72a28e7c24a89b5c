/*
 * Lists email templates through its view model, opens a tapped template for editing and sends both
 * back actions to the view model's dismissal.
 */
namespace JalneTia;

public partial class EmailTemplateListView : MauiView<EmailTemplateListViewModel> {
    public EmailTemplateListView(EmailTemplateListViewModel viewModel) : base(viewModel) {
        BindingContext = ViewModel;
        InitializeComponent();
    }

    public async void OnEmailTemplateTapped(object sender, EventArgs e) {
        // Taps from other senders, or from cells not bound to a template entity, are ignored.
        var sndr = sender as ListTextViewCell;
        if (sndr != null) {
            var item = sndr.BindingContext as EmailTemplateEntity;
            if (item != null) {
                await ViewModel.Edit(item.Id);
            }
        }
    }

    public void OnBackButtonTapped(object sender, EventArgs e) {
        ViewModel?.DismissView();
    }

    protected override bool OnBackButtonPressed() {
        ViewModel.DismissView();
        // Returning true marks the back press as handled, so the default navigation does not also
        // run.
        return true;
    }
}
