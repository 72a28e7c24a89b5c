using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia;

/// <summary>
/// In-app help: the help centre in a web view, opened on a search for the current screen's
/// topic, or on the help centre's home page when there is none.
/// </summary>
public class ZendeskViewModel : ViewModel
{
    private string _searchTerm;

    public ZendeskViewModel()
    {
        CancelCommand = new Command(DismissView);
    }

    public ZendeskViewModel(IWorkspace workspace, string searchTerm) : this()
    {
        Workspace = workspace;
        SearchTerm = searchTerm;
    }

    public string SearchTerm
    {
        get => _searchTerm;
        set
        {
            if (SetProperty(ref _searchTerm, value))
                RaisePropertyChanged(nameof(WebViewSource));
        }
    }

    public WebViewSource WebViewSource => new UrlWebViewSource
    {
        Url = string.IsNullOrWhiteSpace(SearchTerm) ? SupportHelper.HelpCentreUrl : SupportHelper.GetSearchLink(SearchTerm)
    };

    public ICommand CancelCommand { get; }

    public async void DismissView()
    {
        if (IsModal)
            await DismissModalViewAsync(TransitionAnimation.Slide);
        else
            await CloseViewAsync(TransitionAnimation.Slide);
    }
}
