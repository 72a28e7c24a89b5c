/*
 * Runs the onboarding step that sets the company logo on the default document format, then hands
 * off to the contact-details step. The constructor builds a placeholder attachment first, so that
 * its name and path exist before the stored logo is loaded or one is generated from the company
 * name. Logo bytes flow through the ImageData setter into both the attachment and the document
 * format. Each new logo is also written to a local file for preview, and that file is deleted on
 * replacement or disposal. Save submits the format's related dirty entities, and GoBack reverts
 * them instead.
 */
using SkiaSharp;
using JalneTia.Common.Application.Company.Models;
using JalneTia.Common.Services.FilePicker;

namespace JalneTia;

public class AddLogoViewModel : ViewModel
{
    private readonly Action _completionCallback;

    private AttachmentEntity _attachmentEntity;
    private DocumentFormatEntity _documentFormatEntity;
    public Action ImageChanged;
    private string _filePath;
    private byte[] _imageData;

    public bool AbleToNavigateBack { get; private set; }

    /// <summary>
    /// A null flag counts as a default logo.
    /// </summary>
    public bool IsDefaultLogo => _documentFormatEntity.IsDefaultLogo ?? true;

    public byte[] ImageData
    {
        get => _imageData;
        set
        {
            // SetProperty returns false when the value is unchanged, so the attachment, format and
            // ImageChanged are touched only on a real change.
            if (!SetProperty(ref _imageData, value))
                return;
            _attachmentEntity.Data = value;
            _documentFormatEntity.Logo = ImageData;
            ImageChanged?.Invoke();
        }
    }

    public AddLogoViewModel(Action completionCallback)
    {
        AbleToNavigateBack = true;
        _completionCallback = completionCallback;
        // Must precede InitializeLogo, because generating a logo writes a file whose path comes
        // from _attachmentEntity.
        CreateAttachmentEntity();
        InitializeLogo();
    }

    public void InitializeLogo()
    {
        var documentFormatId = AppContext.Current.StartUpDataHelper.StartupData.SystemOptions.DefaultDocumentFormatId;
        if (documentFormatId == Guid.Empty) return;
        _documentFormatEntity = MellatraDomainContext.Default.DocumentFormats.FirstOrDefault(documentFormat => documentFormat.Id == documentFormatId);
        ImageData = _documentFormatEntity?.Logo;
        // With no stored logo, a text logo is drawn from the company name instead.
        if (ImageData == null)
            CreateLogoFromCompanyName();
    }

    public void PresentView()
    {
        // The view can navigate back unless it was shown as the page the user left unfinished.
        AbleToNavigateBack = AppContext.Current.SessionInfo.LeftOutOnboardingPage != GetType();
        Workspace = AppContext.Current.MainViewModel.Workspace;

        PushViewOnToWorkspace(TransitionAnimation.None);
    }

    private void CleanUpFile()
    {
        if (File.Exists(_filePath))
            File.Delete(_filePath);

        _filePath = null;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        CleanUpFile();
    }

    public void BeginAddingLogo()
    {
        AbleToNavigateBack = false;

        // A missing or false HasLogo sends the user to this page and records it as left out; any
        // stored logo skips straight past it.
        if (_documentFormatEntity.HasLogo is false or null)
        {
            AppContext.Current.SessionInfo.LeftOutOnboardingPage = GetType();
            PresentView();
            return;
        }

        GotoSetContactDetailsView(true);
    }

    private void CreateAttachmentEntity()
    {
        var id = Guid.NewGuid().ToString();
        var fileName = "Logo.png";

        _attachmentEntity = new AttachmentEntity
        {
            Id = Guid.NewGuid().ToString(),
            Name = fileName,
            EntityState = EntityState.Added,
            Type = typeof(AttachmentEntity).ToString()
        };
    }

    /// <summary>
    /// Any status other than the three handled below does nothing.
    /// </summary>
    public async void PickLogoFromLibrary()
    {
        var result = await AppContext.GetService<IFilePickerService>().PickPhoto();

        switch (result.Status)
        {
            case FilePickStatus.Ok:
                ProcessAttachmentEntity(result.FileName, result.FileData, false);
                break;
            case FilePickStatus.Error:
                await AlertAsync(AppStrings.NoteAttachmentIncorrectFormatError);
                break;
            case FilePickStatus.MaxSizeExceeded:
                await AlertAsync(string.Format(AppStrings.NoteAttachmentSizeError, AppSettings.MaximumAttachmentSizeInMegaByte));
                break;
        }
    }

    public void ViewLogo()
    {
        // A file is written only when none exists yet; CreateFile fails only for null data, and
        // then a text logo is generated, which also writes the file.
        if (string.IsNullOrEmpty(_filePath) && !CreateFile(ImageData))
        {
            CreateLogoFromCompanyName();
        }

        ServiceManager.DocumentViewerService.PresentDocumentViewerPreview(_filePath);
    }

    private void ProcessAttachmentEntity(string fileName, byte[] data, bool isDefaultLogo)
    {
        // Removes the previous preview file before any new one is written.
        CleanUpFile();

        var maximumAttachmentSize = AppSettings.MaximumAttachmentSize;

        // Integer division truncates, so a limit of 15,728,639 bytes is reported as 14 MB.
        var maximumAttachmentSizeInMegaByte = maximumAttachmentSize / 1024 / 1024;
        if (data.Length > maximumAttachmentSize)
        {
            var message = string.Format(AppStrings.NoteAttachmentSizeError, maximumAttachmentSizeInMegaByte);
            // An oversized logo leaves the current image, flag and file as they were, with only
            // the alert shown.
            Alert(message);
        }
        else
        {
            _documentFormatEntity.IsDefaultLogo = isDefaultLogo;
            ImageData = data;
            CreateFile(data);
        }

        RaisePropertyChanged(nameof(IsDefaultLogo));
    }

    private bool CreateFile(byte[] data)
    {
        // With null data, _filePath is left as it was.
        if (data == null)
            return false;

        _filePath = AttachmentHelper.GetDirectoryPath(_attachmentEntity);
        AttachmentHelper.CreateFile(_filePath, data);
        return true;
    }

    private void UpdateLoadingProgress(float progress)
    {
        InvokeOnMainThread(() => ShowProgressIndicator(AppStrings.Loading, progress));
    }

    public void GoBack()
    {
        MellatraDomainContext.Default.RevertEntities(new Entity[] { _documentFormatEntity });
        PopViewFromWorkspace(TransitionAnimation.None);
    }

    public async Task BeginGotoContactDetailsViewAsync()
    {

        if (await Save())
        {
            GotoSetContactDetailsView(false);
        }
    }

    public void GotoSetContactDetailsView(bool skipCompletedPage)
    {
        var viewModel = new SetContactDetailsViewModel(_completionCallback);
        if (skipCompletedPage)
            viewModel.BeginSetContactDetails();
        else
            viewModel.PresentView();
    }

    public void CreateLogoFromCompanyName()
    {
        const int width = 2_000;
        const int height = 800;


        // Takes the first company's name in upper case.
        var text = AppContext.Current.SessionInfo.Companies.FirstOrDefault()?.CompanyName.ToUpper();
        var data = CreateImageWithText(text, width, height);

        _documentFormatEntity.IsDefaultLogo = true;
        // The format must already be flagged before ImageData fires ImageChanged; the call below
        // then sees an unchanged value, so it mainly writes the preview file.
        ImageData = data;

        ProcessAttachmentEntity(_attachmentEntity.Name, _imageData, true);
    }

    public byte[] CreateImageWithText(string text, int width, int height)
    {
        var bitmap = new SKBitmap(width, height);
        var canvas = new SKCanvas(bitmap);

        canvas.Clear();
        // The image starts all white, and the black rectangle drawn next is inset 15 px on each
        // side, leaving a white frame.
        canvas.DrawPaint(new SKPaint
        {
            Color = SKColors.White
        });

        var inflate = 15;
        var border = new SKRect(inflate, inflate, bitmap.Width - inflate, bitmap.Height - inflate);
        canvas.DrawRect(border, new SKPaint
        {
            Color = SKColors.Black
        });

        //calculate font size to fit 80% of width
        var paint = new SKPaint
        {
            Color = SKColors.White,
            Typeface = SKTypeface.FromFamilyName("Roboto")
        };

        var textWidth = paint.MeasureText(text);
        // Text width grows linearly with size, so the size is rescaled to make the text span 80%
        // of the width: at size 12, text measuring 400 becomes 0.8·2000·12/400 = 48.
        paint.TextSize = 0.8f * bitmap.Width * paint.TextSize / textWidth;

        var textBounds = new SKRect();
        paint.MeasureText(text, ref textBounds);

        // The bounds are relative to the baseline origin, so subtracting their midpoint from the
        // bitmap centre centres the drawn text both ways.
        var xText = bitmap.Width / 2 - textBounds.MidX;
        var yText = bitmap.Height / 2 - textBounds.MidY;

        textBounds.Offset(xText, yText);
        textBounds.Inflate(10, 10);

        canvas.DrawText(text, new SKPoint(xText, yText), paint);

        canvas.Save();
        return SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    private async Task<bool> Save()
    {
        if (_documentFormatEntity == null)
            return false;

        _documentFormatEntity.HasLogo = true;
        var result = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave());
        // Logo is assigned again after the submit completes.
        _documentFormatEntity.Logo = ImageData;

        if (!result)
        {
            // The error is keyed to "ServerMessage" so the view can show it apart from field
            // errors.
            ValidationErrors.Add(new ValidationResult(AppStrings.GenericNetworkErrorMessage, new[] { "ServerMessage" }));
        }
        else
        {
            EndLoadingAnalytics();
        }

        return result;
    }

    protected virtual IEnumerable<Entity> GetEntitiesToSave()
    {
        // Collects the dirty entities linked to the format through DocumentFormatId.
        return MellatraDomainContext.Default.GetRelatedDirtyEntities(_documentFormatEntity, "DocumentFormatId");
    }
}
