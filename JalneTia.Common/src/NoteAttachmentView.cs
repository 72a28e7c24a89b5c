/*
 * Displays a note's file attachment. Each value bound to FileAttachment is passed to a view model
 * obtained from AppContext, which the thumbnail container binds to, and a preview download starts
 * once that value's data state is Existing. When the preview reports it has loaded, the view marks
 * the attachment and raises AttachmentLoaded.
 */
using CommunityToolkit.Mvvm.Messaging;
using Mellatra.Core.Application.Messaging.Models.Notes.Enumerations;
using Mellatra.Core.Data.Common.Enumerations;
using FileAttachmentViewData = JalneTia.Common.Application.Notes.Models.FileAttachmentViewData;

namespace JalneTia;

public partial class NoteAttachmentView : ContentView
{
    public NoteAttachmentViewModel ViewModel { get; }
    
    public static BindableProperty FileAttachmentProperty = BindableProperty.Create(nameof(FileAttachment), typeof(FileAttachmentViewData),
        typeof(NoteAttachmentView), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: FileAttachmentPropertyChanged);
    
    public FileAttachmentViewData FileAttachment
    {
        get => (FileAttachmentViewData)GetValue(FileAttachmentProperty);
        set => SetValue(FileAttachmentProperty, value);
    }

    public NoteAttachmentView()
    {
        InitializeComponent();
        
        // The view model must exist before FileAttachment changes, because the change handler
        // reads control.ViewModel.
        ViewModel = AppContext.GetViewModel<NoteAttachmentViewModel>();
        
        // Only the thumbnail container binds to the view model; the rest of the view keeps its
        // inherited binding context.
        ThumbnailContainer.BindingContext = ViewModel;
    }
    
    private static async void FileAttachmentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (NoteAttachmentView) bindable;
        var viewModel = control.ViewModel;
        
        // A value of another type becomes null here, so no download follows.
        viewModel.FileAttachmentViewData = newValue as FileAttachmentViewData;
        
        // Download preview if fully loaded
        if (viewModel.FileAttachmentViewData?.DataState == DataState.Existing) await viewModel.DownloadPreviewAsync();
    }
    
    public void OnPreviewLoaded(object sender, EventArgs e)
    {
        // Without an attachment, neither the flag is set nor AttachmentLoaded raised.
        if (FileAttachment == null) return;
        
        // Tell others that the attachment preview is loaded
        FileAttachment.PreviewLoaded = true;
        AttachmentLoaded?.Invoke(sender, e);
    }
    
    /// <summary>
    /// Event emitted when an attachment has loaded
    /// </summary>
    public event EventHandler AttachmentLoaded;
}
