/*
 * Lets the user edit an environment URL on a modal page, with shortcut buttons that fill in the
 * text field, and passes saving, dismissal and device-id clearing to the view model. Every close
 * path ends in the same slide dismissal, and saving always runs before it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Behaviors.Modern;
using JalneTia.Resources.Strings;

namespace JalneTia;

public partial class EnvironmentEditorView : MauiView<EnvironmentEditorViewModel>
{
    private ICommand _closeCommand;
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(DismissView);

    private ICommand _saveCommand;
    public ICommand SaveCommand => _saveCommand ??= new RelayCommand(Save);

    public EnvironmentEditorView(EnvironmentEditorViewModel viewModel) : base(viewModel)
    {
        InitializeComponent();

        BindingContext = viewModel;        
    }

    public void BackButtonClicked(object sender, EventArgs e)
    {
        DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        DismissView();

        // Returning true marks the hardware back press as handled, so the page closes only through
        // the view model's slide dismissal.
        return true;
    }

    protected override void OnAppearing()
    {
        QAUrlToggle.Clicked += (s, e) => { SetEnvironment(ShortcutEnvironment.QA); };
        BetaUrlToggle.Clicked += (s, e) => { SetEnvironment(ShortcutEnvironment.Beta); };
        ProdUrlToggle.Clicked += (s, e) => { SetEnvironment(ShortcutEnvironment.Prod); };
        
        base.OnAppearing();
    }

    enum ShortcutEnvironment
    {
        QA,
        Beta,
        Prod
    }

    void SetEnvironment(ShortcutEnvironment environment)
    {
        var env = environment == ShortcutEnvironment.Beta ? "mbeta" : environment == ShortcutEnvironment.Prod ? "mgo" : "mqa";
        EnvironmentConfiguration.Text = $"https://{env}.jobsapp.example";
    }

    private void DismissView()
    {
        this.ViewModel.DismissModalView(TransitionAnimation.Slide);
    }

    public void Save()
    {
        this.ViewModel.Save();
        DismissView();
    }

    public void ClearDeviceIdsButton_OnClicked(object sender, EventArgs e)
    {
        this.ViewModel.ClearAllDeviceIds();
    }

    /// <summary>
    /// Completing the entry saves and closes the page, the same as the save command.
    /// </summary>
    private void OnCompleted(object sender, EventArgs e)
    {
        Save();
    }
}
