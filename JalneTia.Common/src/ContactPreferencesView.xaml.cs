/*
 * Exposes a next-step command that hands off to the view model, with the page bound to that view
 * model before its markup loads.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class ContactPreferencesView
{
    private ICommand _nextStepCommand;

    /// <summary>
    /// Built on first read and reused afterwards, so every binding shares one command.
    /// </summary>
    public ICommand NextStepCommand => _nextStepCommand ??= new AsyncRelayCommand(NextStepAsync);

    public ContactPreferencesView(ContactPreferencesViewModel viewModel) 
        : base(viewModel)
    {
        // Assigned before InitializeComponent, so markup bindings see the view model as they are
        // created.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    private Task NextStepAsync()
    {
        return ViewModel.GoToNextStepAsync(true);
    }
}
