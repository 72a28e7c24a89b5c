/*
 * An address-editing MAUI page: it binds to its view model, chains the five entry fields so each
 * field's Completed event calls the next field's GetFocus, looping from Country back to Street,
 * and passes the save, copy and cancel/back actions to the view model. Handlers are attached on
 * appearing and detached on disappearing, so each visit leaves exactly one set.
 */
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddressDetailView : MauiView<AddressDetailViewModel>
{
    public AddressDetailView(AddressDetailViewModel viewModel) : base(viewModel)
    {
        // BindingContext is set before InitializeComponent, so bindings created from the XAML
        // already see the view model.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        InitializeFocus();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        Street.Completed -= City.GetFocus;
        City.Completed -= Region.GetFocus;
        Region.Completed -= PostalCode.GetFocus;
        PostalCode.Completed -= Country.GetFocus;
        Country.Completed -= Street.GetFocus;
    }

    private void InitializeFocus()
    {
        Street.GetFocus(this, new FocusEventArgs(Street, true));
        Street.Completed += City.GetFocus;
        City.Completed += Region.GetFocus;
        Region.Completed += PostalCode.GetFocus;
        PostalCode.Completed += Country.GetFocus;
        Country.Completed += Street.GetFocus;
    }

    public void SaveButtonClicked(object sender, EventArgs e)
    {
        ViewModel.SaveCommand.Execute(this);
    }

    public void CancelButtonClicked(object sender, EventArgs e)
    {
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    public void CopyFromClicked(object sender, EventArgs e)
    {
        ViewModel.CopyFromCommand.Execute(this);
    }

    protected override bool OnBackButtonPressed()
    {
        // Back takes the same path as Cancel.
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
        return true; // Prevent default back behavior
    }
}
