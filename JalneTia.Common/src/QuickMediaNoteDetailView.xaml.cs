using System.Linq;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Layouts;
using System.Diagnostics.CodeAnalysis;
using JalneTia.Common.Application.Notes.Models;


namespace JalneTia;

public partial class QuickMediaNoteDetailView : MauiView<BaseQuickMediaNoteDetailViewModel>
{

    public QuickMediaNoteDetailView(BaseQuickMediaNoteDetailViewModel viewModel)
        : base(viewModel)
    {
        // Bind data
        BindingContext = viewModel;

        // Load XAML
        InitializeComponent();

        // Set up page listeners
        ViewModel.SetupListeners();
    }

    protected override async void OnAppearing()
    {
        // Mount the template, it'll handle the lifecycle methods.
        base.OnAppearing();

        // Load data
        await ViewModel.LoadAsync();

        // Ensure that the note is already at the bottom
        await OnNoteLoaded();
    }

    protected override void OnDispose()
    {
        // Mount the template, it'll handle the lifecycle methods.
        base.OnDispose();

        // This pairs with SetupListeners in the constructor.
        ViewModel.TearDownListeners();
    }

    protected override bool OnBackButtonPressed()
    {
        // Bind the android back button to the cancel command
        ViewModel.CancelCommand.Execute(null);
        // Returning true stops the default back navigation and leaves the cancel command to decide
        // whether to leave.
        return true;
    }

    public async void NoteAttachmentLoaded(object sender, EventArgs e)
    {
        await OnNoteLoaded();
    }

    /// <summary>
    /// This runs after loading and after each attachment's loaded event, so whichever call comes
    /// last does the scroll. Attachments without a preview never hold it back, and an empty list
    /// scrolls at once.
    /// </summary>
    private async Task OnNoteLoaded()
    {

        // To ensure we a scrolled to the bottom, all attachment sizes must be known.
        if (!ViewModel.FileAttachmentsViewData.All(data => !data.HasPreview || data.HasPreview && data.PreviewLoaded))
        {
            return;
        }

        await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            // WARNING: This is a horrible hack to get around
            // https://github.com/dotnet/maui/issues/14318
            await Task.Delay(100);
            await NoteScrollView.ScrollToAsync(NoteContentView, ScrollToPosition.End, false);
        });
    }

    public void OnTextEditorTapped(object sender, EventArgs e)
    {
        TextEditor?.Focus();
    }
}
