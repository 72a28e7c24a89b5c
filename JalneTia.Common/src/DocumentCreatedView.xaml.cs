/*
 * Page that shows a generated document's image, a loading indicator, or a failure panel, switching
 * between them as its view model reports the result. Each time the page appears it subscribes to
 * the view model's success and failure events and starts a load. Each time it disappears it
 * removes those handlers again. The image is sized to the container's width while keeping the
 * bitmap's aspect ratio, and it is resized whenever its own size changes.
 */
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
namespace JalneTia;

public partial class DocumentCreatedView : MauiView<DocumentCreatedViewModel>
{
    private ICommand? _closeCommand;
    private ICommand? _previewCommand;
    /// <summary>
    /// The command is built on first access and cached, so bindings always get the same instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(GoBack);
    public ICommand PreviewCommand => _previewCommand ??= new RelayCommand(OpenPreviewer);
    private TemplateTypes _templateTypes;
    public DocumentCreatedView(DocumentCreatedViewModel viewModel) : base(viewModel)
    {
        BindingContext = ViewModel;
        InitializeComponent();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // These subscriptions are removed in OnDisappearing, so reappearing does not stack
        // duplicate handlers.
        ViewModel.OnDocumentDownloadedSuccess += OnDocumentDownloadCompleted;
        ViewModel.OnDocumentDownloadedFailed += OnDocumentDownloadFailed;
        LoadDocument();
        DocumentImage.SizeChanged += RecalculateDocumentSize;
    }
    private void LoadDocument()
    {
        // The loader stays visible until the success or failure handler switches the state.
        DocumentLoader.IsVisible = true;
        DocumentContainer.IsVisible = false;
        DocumentFailLoad.IsVisible = false;
        ViewModel.GetDocumentMockUp();
        CalculateDocumentSize();
    }
    public void RecalculateDocumentSize(object? sender, EventArgs e)
    {
        CalculateDocumentSize();
    }
    private void CalculateDocumentSize()
    {
        // With no image data there is nothing to measure, so the current size is kept.
        if (ViewModel.ImageData is null)
        {
            return;
        }
        SkiaSharp.SKBitmap image = SkiaSharp.SKBitmap.Decode(ViewModel.ImageData);
        var height = image.Height;
        var width = image.Width;

        // Scales the height by the container width, e.g. a 1000x1414 bitmap in a 360-wide
        // container gets a height of 360*1414/1000 = 509.04.
        DocumentImage.HeightRequest = DocumentContainer.Width * (height) / (width);
        DocumentImage.WidthRequest = DocumentContainer.Width;
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        DocumentImage.SizeChanged -= RecalculateDocumentSize;
        ViewModel.OnDocumentDownloadedFailed -= OnDocumentDownloadFailed;
        ViewModel.OnDocumentDownloadedSuccess -= OnDocumentDownloadCompleted;
    }

    private void OnDocumentDownloadFailed()
    {
        // One-shot handler that unsubscribes itself and squares the failure image to the panel's
        // width once layout gives the panel a size.
        DocumentFailLoad.SizeChanged += DocumentFailLoad_SizeChanged;
        DocumentLoader.IsVisible = false;
        DocumentContainer.IsVisible = false;
        DocumentFailLoad.IsVisible = true;
    }
    private void DocumentFailLoad_SizeChanged(object? sender, EventArgs e)
    {
        DocumentFailLoad.SizeChanged -= DocumentFailLoad_SizeChanged;
        FailLoadImage.WidthRequest = DocumentFailLoad.Width;
        FailLoadImage.HeightRequest = DocumentFailLoad.Width;
    }
    private void OnDocumentDownloadCompleted()
    {
        DocumentLoader.IsVisible = false;
        DocumentFailLoad.IsVisible = false;
        DocumentContainer.IsVisible = true;
    }
    private void GoBack()
    {
        ViewModel.GoBack();
    }
    private void OpenPreviewer()
    {
        ViewModel.ViewDocument();
    }
    public void OnDocumentPinched(object? sender, PinchGestureUpdatedEventArgs e)
    {
        // Fires on every pinch update, so the preview is requested only when the gesture starts.
        if (e.Status != GestureStatus.Started)
        {
            return;
        }
        PreviewCommand?.Execute(null);
    }
    public void ReloadDocument(object? sender, EventArgs e) => LoadDocument();

    /// <summary>
    /// Returning true consumes the hardware back press, so only the view model's GoBack handles
    /// navigation.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        ViewModel.GoBack();
        return true;
    }
}
