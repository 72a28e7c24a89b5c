/*
 * Shows the final onboarding page, which downloads and displays a sample quote or invoice.
 * ProblemOptionId in the company profile chooses between the two: 1 gives Quote/Estimate, and
 * anything else gives Invoice. The constructor sets those names and then fixes a local file path
 * from a new attachment entity. GetDocumentMockUp downloads into that path, loads the bytes into
 * DocumentImage and reports through the success or failure callbacks. ViewDocument reuses the
 * loaded bytes, the next-page command opens the suppliers step, and disposal deletes the file.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public class DocumentCreatedViewModel : ViewModel
{
    private readonly Action _completionCallback;

    private AttachmentEntity _attachmentEntity;
    private string _documentPath;
    private ImageSource _documentImage;
    private byte[] _imageData;
    private string _fileTitle;
    private string _documentType;

    public ICommand GoToNextPageCommand { get; }
    public Action OnDocumentDownloadedSuccess;
    public Action OnDocumentDownloadedFailed;

    public ImageSource DocumentImage
    {
        get => _documentImage;
        set => SetProperty(ref _documentImage, value);
    }

    public byte[] ImageData
    {
        get => _imageData;
        set => SetProperty(ref _imageData, value);
    }

    public ImageSource FailedLoadImageSource 
    { 
        get 
        {
            // The language code is lowercased, so a language "DE" looks for failed_load_de.png,
            // and a missing file falls back to failed_load.png.
            var failedLoadImagePath = ImageSourceHelper.GetImageSourcePath("failed_load_" + LanguageHelper.CurrentLanguage.ToLower() + ".png");
            if (ServiceManager.MediaService.DoesImageExist(failedLoadImagePath))
            {
                return ImageSourceHelper.GetImageSource(failedLoadImagePath);
            }
            else
            {
                return ImageSourceHelper.GetImageSource("failed_load.png");
            } 
        } 
    }

    public DocumentCreatedViewModel(Action completionCallback)
    {
        // A null callback fails fast here, before any state is set.
        _completionCallback = completionCallback ?? throw new ArgumentNullException(nameof(completionCallback));
        GoToNextPageCommand = new AsyncRelayCommand(GoToNextPageAsync);

        if (AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId == 1)
        {
            _fileTitle = "Quote";
            _documentType = "Estimate";
        }
        else
        { 
            _fileTitle = "Invoice";
            _documentType = "Invoice";
        }

        // Must run after the names are set, since the attachment name, such as "Quote.jpg",
        // determines the file path.
        InitializeDocumentAttachment();
    }

    public void BeginPresentingDocumentPreview()
    {
        // Marks the session as a brand-new user whenever this page is presented.
        AppContext.Current.SessionInfo.IsBrandNewUser = true;
        Workspace = AppContext.Current.MainViewModel.Workspace;

        PushViewOnToWorkspace(TransitionAnimation.None);
    }

    public void InitializeDocumentAttachment()
    {
        var id = Guid.NewGuid().ToString();

        _attachmentEntity = new AttachmentEntity()
        {
            Id = id,
            Name = _fileTitle + ".jpg",
            EntityState = EntityState.Added
        };

        _documentPath = AttachmentHelper.GetDirectoryPath(_attachmentEntity);
    }

    public async void GetDocumentMockUp()
    {
        // For a quote this requests the route api/DocumentPreview/OnboardingEstimate on the
        // server.
        var uri = $"{AppSettings.ServerUri}api/DocumentPreview/Onboarding{_documentType}";

        // Deletes any earlier download at the same path first.
        ClearFile();
        if (!await AttachmentHelper.DownloadFile(uri, _documentPath))
        {
            OnDocumentDownloadedFailed?.Invoke();
            return;
        }

        try
        {
            ImageData = File.ReadAllBytes(_documentPath);
            // An empty file counts as a failed download.
            if (ImageData != null && ImageData.Any())
            {
                DocumentImage = new StreamImageSource
                {
                    Stream = ct => Task.FromResult((Stream)new MemoryStream(ImageData))
                };

                OnDocumentDownloadedSuccess?.Invoke();
            }
            else
            {
                OnDocumentDownloadedFailed?.Invoke();
            }
        }
        catch (Exception)
        {
            // Any read or decode error is reported as a failed download.
            OnDocumentDownloadedFailed?.Invoke();
        }
    }

    private void ClearFile()
    {
        if (!File.Exists(_documentPath))
            return;

        File.Delete(_documentPath);
    }

    public async void ViewDocument()
    {
        if (_attachmentEntity == null)
            return;

        if (_attachmentEntity.Data == null)
        {
            // Falls back to the downloaded bytes; with neither source, nothing is shown.
            if (_imageData != null)
            {
                _attachmentEntity.Data = _imageData;
            }
            else
                return;
        }

        var filePath = await AttachmentHelper.ViewAttachment(_attachmentEntity, false, UpdateLoadingProgress);
        // An empty path means no file is available, so no viewer opens.
        if (string.IsNullOrEmpty(filePath))
            return;

        ServiceManager.DocumentViewerService.PresentDocumentViewerPreview(filePath);
    }

    public void GoBack()
    {
        PopViewFromWorkspace(TransitionAnimation.None);
    }

    public string CongratulationsMessageText
    {
        get
        {
            switch (ProblemOptionHelper.ConvertProblemOptionId(AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId))
            {
                case ProblemToSolve.Quote:
                    return AppStrings.CongratulationsQuotesMessage;
                case ProblemToSolve.Invoice:
                    return AppStrings.CongratulationsInvoicesMessage;
                default:
                    // Options other than quote or invoice get the generic message.
                    return AppStrings.CongratulationsMessage;
            }
        }
    }

    public string GoToDashboardText
    {
        get
        {
            switch (ProblemOptionHelper.ConvertProblemOptionId(AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId))
            {
                case ProblemToSolve.Quote:
                    return AppStrings.GoToQuotes;
                case ProblemToSolve.Invoice:
                    return AppStrings.GoToInvoices;
                default:
                    return AppStrings.GoToSchedule;
            }
        }
    }

    private async Task GoToNextPageAsync()
    {
        var viewModel = new CompanySuppliersViewModel(_completionCallback);
        await viewModel.PresentView();
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        File.Delete(_documentPath);
    }

    private void UpdateLoadingProgress(float progress)
    {
        InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress));
    }
}
