/*
 * A page bound to its view model that, when the view model's CanUpdate is true, focuses the first
 * of four inputs and chains their Completed events so each moves focus to the next. OnDisappearing
 * detaches the same handlers under the same check, so a later appearance does not subscribe them
 * twice. Save runs the view model's command; cancel and back both pop the view.
 */
using Microsoft.Maui.Graphics;
using JalneTia.Common.Views.Common.Controls.Material;

namespace JalneTia;

public partial class CustomInformationView : MauiView<CustomInformationViewModel>
{
    public CustomInformationView(CustomInformationViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (ViewModel.CanUpdate)
        {
            InitializeFocus();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (ViewModel.CanUpdate)
        {
            Custom1.Completed -= Custom2.GetFocus;
            Custom2.Completed -= Custom3.GetFocus;
            Custom3.Completed -= Custom4.GetFocus;
            Custom4.Completed -= Custom1.GetFocus;
        }
    }

    private void InitializeFocus()
    {
        Custom1.GetFocus(this, new FocusEventArgs(Custom1, true));
        Custom1.Completed += Custom2.GetFocus;
        Custom2.Completed += Custom3.GetFocus;
        Custom3.Completed += Custom4.GetFocus;
        // The fourth input sends focus back to the first, so the cycle wraps.
        Custom4.Completed += Custom1.GetFocus;
    }

    public void SaveButtonClicked(object sender, EventArgs e)
    {
        ViewModel.SaveCommand.Execute(this);
    }

    public void CancelButtonClicked(object sender, EventArgs e)
    {
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
        // Returning true marks the back press as handled, so the default back navigation does not
        // also run.
        return true;
    }
}
