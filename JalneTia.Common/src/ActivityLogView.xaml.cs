/*
 * Page showing the view model's activity log, which reloads its data each time it appears and
 * hands closing and back navigation to the view model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

public partial class ActivityLogView: MauiView<ActivityLogViewModel>
{
    private ICommand? _closeCommand;

    /// <summary>
    /// Created lazily on first read, then the same command is reused.
    /// </summary>
    public ICommand CloseCommand =>_closeCommand ?? (_closeCommand = new AsyncRelayCommand(GoBackAsync));

    public ActivityLogView(ActivityLogViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        await ViewModel!.LoadData();
        base.OnAppearing();
    }

    public async Task GoBackAsync()
    {
        await ViewModel!.CloseViewAsync(TransitionAnimation.Slide);
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel!.PopViewFromWorkspace();
        // Returning true stops the platform's default back handling, since the view model pops the
        // view itself.
        return true;
    }
}
