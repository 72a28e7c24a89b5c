/*
 * Runs the edit screen for one document format entity. Edit subscribes to the entity, opens the
 * view, loads the stored logo preview if there is one, and returns a task that completes when the
 * view closes: true after a save, false otherwise. Logo, accent colour and default-format actions
 * write straight into the entity or into the app-wide system options. Invoice, quote, job service
 * report and purchase order sub-editors get a parameter object copied from the entity, and their
 * results are copied back only when they report a save. Saving submits the format's related dirty
 * entities plus dirty system options, and dismissing without a save reverts that same set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using JalneTia.Common.Services.FilePicker;

namespace JalneTia
{
    /// <summary>
    /// One instance edits one DocumentFormatEntity at a time; DocumentFormat, _tcs and the event
    /// subscription are all set by Edit and released by DismissView.
    /// </summary>
    public class DocumentThemeDetailViewModel : ViewModel
    {
        private readonly IFeatureAccessService _featureAccessService;
        private readonly IFilePickerService _filePickerService;
        private readonly IFileService _fileService;
        /// <summary>
        /// Created in Edit and completed in DismissView with the save flag, which is the value
        /// Edit's caller finally receives.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;
        /// <summary>
        /// Set to true when a logo is picked or removed. The invoice, quote and job service report
        /// editors check it first, so a logo change must be confirmed and saved before they open.
        /// </summary>
        private bool _hasLogoChanged;
        /// <summary>
        /// These seven entries come first in the palette, ahead of _moreColorsAsIntProper. With
        /// ColorsPerRow set to 7 in OnColorCellTapped, they fill exactly the first row.
        /// </summary>
        private static readonly int[] _defaultColorAsIntProper =
        {
            -16777216,
            -14273992,
            -12434878,
            -9079435,
            -5592406,
            -3355444,
            -1,
        };

        /// <summary>
        /// 42 further palette values appended after the defaults, giving 49 entries, or seven rows
        /// of seven, until OnColorCellTapped appends a colour that is not in the palette.
        /// </summary>
        private static readonly int[] _moreColorsAsIntProper =
        {
            -8382706,
            -6213609,
            -6009828,
            -5805020,
            -5198024,
            -12678618,
            -14990578,
            -4511974,
            -1423578,
            -1216723,
            -1008328,
            -66220,
            -10696901,
            -13999334,
            -3451053,
            -1214377,
            -943780,
            -738719,
            -657,
            -8857502,
            -10513836,
            -13866903,
            -12483659,
            -16243354,
            -13953411,
            -12904580,
            -11069076,
            -6547570,
            -12413288,
            -11556133,
            -15714413,
            -12574285,
            -11132237,
            -8510051,
            -3008065,
            -9784138,
            -10566148,
            -11308365,
            -8823352,
            -7905590,
            -6070343,
            -2919479,
        };

        public override bool IsDetailView => true;

        /// <summary>
        /// A string.Format template: {0} receives the body HTML, and the doubled braces are escapes
        /// so the CSS braces survive formatting. The fixed-height div hides overflow, and its
        /// :before overlay's inset white shadow fades the bottom of the content into the
        /// background.
        /// </summary>
        public const string HtmlTemplate = @"
			<html>
              <header><meta name='viewport' content='width=device-width, initial-scale=1.0, maximum-scale=1.0, minimum-scale=1.0, user-scalable=no'></header>
              <style>
                div {{ position:relative; height: 100px; overflow: hidden; }}
                div:before {{
                    content:'';
                    position:absolute;
                    width:100%;
                    height:100%;
                    top:0;
                    left:0;
                    -webkit-box-shadow: inset 0px -150px 50px -100px #fff;
                    box-shadow: inset 0px -150px 50px -100px #fff;
                }}
              </style>
			  <body style='font-family:sans-serif;'>
			        <div>{0}</div>
			  </body>
			</html>
		";

        private byte[] _imageData;
        /// <summary>
        /// Invoked from the ImageData setter only when the bytes actually change, after Logo and
        /// HasLogo on the entity have already been updated.
        /// </summary>
        public System.Action ImageChanged;

        private bool _isLogoLoading;

        /// <summary>
        /// The setter does nothing further when SetProperty sees the same reference. Otherwise it
        /// mirrors the bytes into the entity, where null makes HasLogo false. It then raises
        /// ShowLogoEmptyState by hand, because that computed property has no setter of its own.
        /// </summary>
        public byte[] ImageData
        {
            get { return _imageData; }
            set
            {
                if (!SetProperty(ref _imageData, value))
                    return;

                DocumentFormat.Logo = ImageData;
                DocumentFormat.HasLogo = (ImageData != null);
                ImageChanged?.Invoke();
                this.RaisePropertyChanged("ShowLogoEmptyState");
            }
        }

        /// <summary>
        /// True only while LoadLogo is downloading and reading the preview file.
        /// </summary>
        public bool IsLogoLoading
        {
            get => _isLogoLoading;
            set => SetProperty(ref _isLogoLoading, value);
        }

        public bool ShowLogoEmptyState => ImageData == null;

        /// <summary>
        /// Asked on every read and never cached, and nothing raises a change notification for it,
        /// so a binding sees the value as of its last evaluation.
        /// </summary>
        public bool ShowPurchasesSection
        {
            get => _featureAccessService.IsPurchaseOrdersAvailable();
        }

        public bool ShowJobServiceReportSection
        {
            get => _featureAccessService.IsJobServiceReportsAvailable();
        }

        /// <summary>
        /// Null until Edit runs. Title, the default-button properties and every command handler
        /// dereference it, so they need Edit to have been called first.
        /// </summary>
        public DocumentFormatEntity DocumentFormat { get; private set; }

        /// <summary>
        /// Maps IsAdded false to the edit caption and IsAdded true to the new-theme caption.
        /// </summary>
        public string Title => !DocumentFormat.IsAdded ? AppStrings.EditDocumentTheme : AppStrings.NewDocumentTheme;

        /// <summary>
        /// An archived format cannot be made the default, and neither can the current default.
        /// OnDocumentFormatPropertyChanged re-raises this when IsArchived changes.
        /// </summary>
        public bool DefaultButtonEnabled => !DocumentFormat.IsDefault && !DocumentFormat.IsArchived;
        public string DefaultButtonText => !DocumentFormat.IsDefault ? AppStrings.SetAsDefault : AppStrings.Default;

        /// <summary>
        /// Read from the app context on each access, so SetDefault changes the shared options
        /// object that the rest of the app also reads.
        /// </summary>
        private SystemOptionEntity SystemOptions => AppContext.Current.SystemOptions;

        /// <summary>
        /// Returns a new list on every read; each item pairs an integer id with a localized label.
        /// </summary>
        public List<PickListItem> LogoPositions => new List<PickListItem>
        {
            new PickListItem(1, AppStrings.PositionCentre),
            new PickListItem(3, AppStrings.PositionLeft),
            new PickListItem(4, AppStrings.PositionRight)
        };

        /// <summary>
        /// Each command is created on first read and then cached. SaveCommand discards Save's
        /// result, and CancelCommand dismisses with save false, which reverts.
        /// </summary>
        private ICommand _saveCommand;
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new AsyncRelayCommand(() => Save()));

        private ICommand _cancelCommand;
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new Command(() => DismissView()));

        private ICommand _uploadLogoCommand;
        public ICommand UploadLogoCommand => _uploadLogoCommand ?? (_uploadLogoCommand = new AsyncRelayCommand(OnUploadLogoTapped));

        private ICommand _removeLogoCommand;
        public ICommand RemoveLogoCommand => _removeLogoCommand ?? (_removeLogoCommand = new Command(OnRemoveLogoTapped));

        private ICommand _setDefaultCommand;
        public ICommand SetDefaultCommand => _setDefaultCommand ?? (_setDefaultCommand = new Command(SetDefault));

        public bool IsCustomBrandingAvailable
        {
            get => _featureAccessService.IsCustomBrandingAvailable();
        }

        /// <summary>
        /// The palette offered by OnColorCellTapped. It lives as long as this instance, so a custom
        /// colour appended there stays in the list for later openings.
        /// </summary>
        private List<ColorProperEntity> _themeColors = new List<ColorProperEntity>();

        /// <summary>
        /// Builds the palette once: the seven default values first, then the 42 further values,
        /// each wrapped in a ColorProperEntity.
        /// </summary>
        public DocumentThemeDetailViewModel(IFeatureAccessService featureAccessService, IFileService fileService, IFilePickerService filePickerService)
        {
            _featureAccessService = featureAccessService;
            _fileService = fileService;
            _filePickerService = filePickerService;

            _themeColors.AddRange(_defaultColorAsIntProper.Select(c => new ColorProperEntity { ColorAsInt = c }));
            _themeColors.AddRange(_moreColorsAsIntProper.Select(c => new ColorProperEntity { ColorAsInt = c }));
        }

        /// <summary>
        /// A null argument throws before any state changes. _tcs is created before OpenView so that
        /// a dismissal during opening or logo loading still has a task to complete. The returned
        /// task finishes only when DismissView runs, not when the logo load ends.
        /// </summary>
        public async Task<bool> Edit(DocumentFormatEntity documentFormat)
        {
            DocumentFormat = documentFormat ?? throw new System.ArgumentNullException(nameof(documentFormat));

            // Lets the default button track archiving; DismissView removes this handler.
            DocumentFormat.PropertyChanged += OnDocumentFormatPropertyChanged;

            _tcs = new TaskCompletionSource<bool>();
            OpenView();
            // HasLogo is nullable, so null is treated the same as false and no download is
            // attempted.
            if (DocumentFormat.HasLogo == true)
            {
                await LoadLogo();
            }

            return await _tcs.Task;
        }

        /// <summary>
        /// Downloads the preview into a temp file named by the format's Id, reads it and deletes
        /// it. If the download reports failure, ImageData is set to null. Because _imageData starts
        /// as null, that assignment is then no change, and the entity's Logo and HasLogo stay as
        /// they were.
        /// </summary>
        private async Task LoadLogo()
        {
            IsLogoLoading = true;
            var fileId = DocumentFormat.Id.ToString();
            var filePath = System.IO.Path.Combine(AppContext.Current.TempDirectory, fileId);

            // Clears any leftover file with this name, so bytes read below can only come from this
            // download.
            _fileService.DeleteFile(filePath);
            var imageData = await AttachmentHelper.DownloadAttachmentPreview(fileId, filePath, DownloadSize.Preview)
                            ? await _fileService.ReadBytesAsync(filePath, System.Threading.CancellationToken.None)
                            : null;
            ImageData = imageData;
            IsLogoLoading = false;

            // The temp copy is only needed long enough to read it into memory.
            _fileService.DeleteFile(filePath);
        }

        /// <summary>
        /// With save false, the format's dirty entities and dirty system options are reverted
        /// before closing. TrySetResult and the null check mean a second call, or a call before
        /// Edit, does not throw.
        /// </summary>
        public void DismissView(bool save = false)
        {
            if (!save)
            {
                RevertChanges();
            }
            DocumentFormat.PropertyChanged -= OnDocumentFormatPropertyChanged;
            _tcs?.TrySetResult(save);
            this.CloseView();
        }

        /// <summary>
        /// Returns false with the view still open when validation fails. A failed submit reports
        /// conflicts, then dismisses without saving, which reverts. HandleLogoChanged passes false
        /// here so the view stays open after a successful save.
        /// </summary>
        private async Task<bool> Save(bool shouldDismissView = true)
        {
            if (!Validator.Validate(DocumentFormat))
                return false;

            var hasSaved = await MellatraDomainContext.Default.SubmitChanges(GetEntitiesToSave(),
                 AppStrings.DocumentThemeSavingMessage);
            if (!hasSaved)
            {
                await HandleConflicts();
                DismissView();
                return false;
            }

            if (shouldDismissView)
            {
                DismissView(true);
            }
            return true;
        }

        /// <summary>
        /// Runs only after a failed submit. With no conflicted entity it returns silently. When the
        /// format's own conflict says the server copy was deleted, the format is removed from the
        /// local context and the deleted-variant message is shown.
        /// </summary>
        private async Task HandleConflicts()
        {
            if (GetEntitiesToSave().Where(e => e.EntityConflict != null).ToArray().Any())
            {
                bool conflictDeleted = DocumentFormat.EntityConflict?.IsDeleted == true;
                if (conflictDeleted)
                {
                    MellatraDomainContext.Default.DocumentFormats.Remove(DocumentFormat);
                }

                await AlertAsync(string.Format(conflictDeleted
                        ? AppStrings.UpdateConflictDeletedError
                        : AppStrings.UpdateConflictError,
                        AppStrings.DocumentFormat));
            }
        }

        /// <summary>
        /// The same set that RevertChanges undoes: the format's related dirty entities plus the
        /// system options when they are dirty. The == true test also covers a null SystemOptions.
        /// </summary>
        private List<Entity> GetEntitiesToSave()
        {
            var entitiesToSave = GetDocumentFormatEntitiesToSave();

            if (SystemOptions?.IsDirty == true)
                entitiesToSave.Add(SystemOptions);
            return entitiesToSave;
        }

        /// <summary>
        /// Unlike the save set, entities in the Deleted state are dropped before the list goes to
        /// RevertEntities.
        /// </summary>
        private void RevertChanges()
        {
            var entitiesToRevert = GetDocumentFormatEntitiesToSave();
            entitiesToRevert.RemoveAll(e => e.EntityState == EntityState.Deleted);

            if (SystemOptions?.IsDirty == true)
                entitiesToRevert.Add(SystemOptions);

            MellatraDomainContext.Default.RevertEntities(entitiesToRevert);
        }

        /// <summary>
        /// Only the system options change here, not the format entity. SystemOptions must be
        /// non-null. The three notifications let bindings re-read the default state that is derived
        /// from the options.
        /// </summary>
        private void SetDefault()
        {
            SystemOptions.DefaultDocumentFormatId = DocumentFormat.Id;
            this.RaisePropertyChanged("DocumentFormat");
            this.RaisePropertyChanged("DefaultButtonEnabled");
            this.RaisePropertyChanged("DefaultButtonText");
        }

        /// <summary>
        /// async void, so it is called like an event handler and nothing awaits it. A pending logo
        /// change must first be confirmed and saved, and cancelling or a failed save stops here.
        /// The entity changes only if the sub-editor reports a save.
        /// </summary>
        public async void EditJobServiceReportFormat()
        {
            if (!await HandleLogoChanged())
                return;

            var jsrParameters = NewJobServiceReportFormat(DocumentFormat);
            var viewModel = new DocumentThemeJobServiceReportViewModel(Workspace, DocumentFormat.Id, jsrParameters,
                                                                        DocumentFormat.IsArchived);
            var (save, updatedFormat) = await viewModel.Edit();
            if (save)
                UpdateDocumentJsrFormat(updatedFormat);
        }

        /// <summary>
        /// Copies the shared layout fields and the job service report fields into a fresh parameter
        /// object. The template type is fixed, a null HasLogo becomes false, and HasTemporaryLogo
        /// always starts false.
        /// </summary>
        private JobServiceReportThemeParameters NewJobServiceReportFormat(DocumentFormatEntity docFormat)
        {
            return new JobServiceReportThemeParameters
            {
                TemplateType = (int)TemplateType.EnvisionApp,
                HasLogo = docFormat.HasLogo ?? false,
                HasTemporaryLogo = false,
                LogoPosition = docFormat.LogoPosition,
                ContactDetails = docFormat.ContactDetails,
                UseLetterPaperSize = docFormat.UseLetterPaperSize,
                AccentColour = docFormat.AccentColour,
                JobServiceReportTitle = docFormat.JobServiceReportTitle,
                JobServiceReportFooter = docFormat.JobServiceReportFooter,
                JobServiceReportJobNumber = docFormat.JobServiceReportJobNumber,
                JobServiceReportCustomerLocation = docFormat.JobServiceReportCustomerLocation,
                JobServiceReportJobAddress = docFormat.JobServiceReportJobAddress,
                JobServiceReportReference = docFormat.JobServiceReportReference,
                JobServiceReportJobDescription = docFormat.JobServiceReportJobDescription,
                JobServiceReportTaskName = docFormat.JobServiceReportTaskName,
                JobServiceReportTaskDescription = docFormat.JobServiceReportTaskDescription,
                JobServiceReportTaskStaffMember = docFormat.JobServiceReportTaskStaffMember,
                JobServiceReportTimesheetStaffMember = docFormat.JobServiceReportTimesheetStaffMember,
                JobServiceReportTimesheetNote = docFormat.JobServiceReportTimesheetNote,
                JobServiceReportCostDescription = docFormat.JobServiceReportCostDescription,
                JobServiceReportCostQuantity = docFormat.JobServiceReportCostQuantity,
                JobServiceReportJobNoteDescription = docFormat.JobServiceReportJobNoteDescription,
                JobServiceReportJobNoteThumbnail = docFormat.JobServiceReportJobNoteThumbnail,
                JobServiceReportTask = docFormat.JobServiceReportTask,
                JobServiceReportTimesheet = docFormat.JobServiceReportTimesheet,
                JobServiceReportCost = docFormat.JobServiceReportCost,
                JobServiceReportJobNote = docFormat.JobServiceReportJobNote,
            };
        }

        /// <summary>
        /// Writes back only the JobServiceReport* fields; the shared fields passed in (logo,
        /// contact details, paper size, accent colour) are not copied to the entity.
        /// </summary>
        private void UpdateDocumentJsrFormat(JobServiceReportThemeParameters updatedFormat)
        {
            DocumentFormat.JobServiceReportTitle = updatedFormat.JobServiceReportTitle;
            DocumentFormat.JobServiceReportFooter = updatedFormat.JobServiceReportFooter;
            DocumentFormat.JobServiceReportJobNumber = updatedFormat.JobServiceReportJobNumber;
            DocumentFormat.JobServiceReportCustomerLocation = updatedFormat.JobServiceReportCustomerLocation;
            DocumentFormat.JobServiceReportJobAddress = updatedFormat.JobServiceReportJobAddress;
            DocumentFormat.JobServiceReportReference = updatedFormat.JobServiceReportReference;
            DocumentFormat.JobServiceReportJobDescription = updatedFormat.JobServiceReportJobDescription;
            DocumentFormat.JobServiceReportTaskName = updatedFormat.JobServiceReportTaskName;
            DocumentFormat.JobServiceReportTaskDescription = updatedFormat.JobServiceReportTaskDescription;
            DocumentFormat.JobServiceReportTaskStaffMember = updatedFormat.JobServiceReportTaskStaffMember;
            DocumentFormat.JobServiceReportTimesheetStaffMember = updatedFormat.JobServiceReportTimesheetStaffMember;
            DocumentFormat.JobServiceReportTimesheetNote = updatedFormat.JobServiceReportTimesheetNote;
            DocumentFormat.JobServiceReportCostDescription = updatedFormat.JobServiceReportCostDescription;
            DocumentFormat.JobServiceReportCostQuantity = updatedFormat.JobServiceReportCostQuantity;
            DocumentFormat.JobServiceReportJobNoteDescription = updatedFormat.JobServiceReportJobNoteDescription;
            DocumentFormat.JobServiceReportJobNoteThumbnail = updatedFormat.JobServiceReportJobNoteThumbnail;
            DocumentFormat.JobServiceReportTask = updatedFormat.JobServiceReportTask;
            DocumentFormat.JobServiceReportTimesheet = updatedFormat.JobServiceReportTimesheet;
            DocumentFormat.JobServiceReportCost = updatedFormat.JobServiceReportCost;
            DocumentFormat.JobServiceReportJobNote = updatedFormat.JobServiceReportJobNote;
        }

        /// <summary>
        /// Opens the colour picker with seven swatches per row and the current accent colour
        /// preselected.
        /// </summary>
        public void OnColorCellTapped()
        {
            var selectableColorViewModel = new SelectableColorViewModel(Workspace)
            {
                Caption = AppStrings.ThemeColor,
                ColorsPerRow = 7,
            };

            //get color entity that is the same as color option
            var proper = _themeColors;
            var currentColor = DocumentFormat.AccentColour;
            // Matches by value, so the preselection works even though palette entries are separate
            // objects from anything on the entity.
            var selectedColor = _themeColors.FirstOrDefault(color => color.ColorAsInt == currentColor);

            // If the current colour is not in the palette, it is appended so the picker can show
            // it as selected. For example, an accent colour outside the 49 built-in values grows
            // the list to 50, and it stays at 50 for later taps.
            if (selectedColor == null)
            {
                selectedColor = new ColorProperEntity { ColorAsInt = currentColor };
                proper.Add(selectedColor);
            }

            var selectedEntities = new List<Entity> { selectedColor };

            selectableColorViewModel.SelectItem(proper, selectedEntities, OnColorSelected);
        }

        /// <summary>
        /// Takes the first selected entry. Nothing changes when the selection is empty or the entry
        /// has no ColorAsInt value.
        /// </summary>
        private void OnColorSelected(IEnumerable<Entity> selectedEntities)
        {
            var selectedColor = (ColorProperEntity)selectedEntities.FirstOrDefault();
            if (selectedColor != null && selectedColor.ColorAsInt is int color)
            {
                DocumentFormat.AccentColour = color;
            }
        }

        /// <summary>
        /// Same flow as the job service report editor: confirm and save any logo change, open the
        /// sub-editor on a copy, and copy back only on save.
        /// </summary>
        public async void EditInvoiceFormat()
        {
            if (!await HandleLogoChanged())
                return;

            var invoiceParameters = NewInvoiceFormat(DocumentFormat);
            var viewModel = new DocumentThemeInvoicesViewModel(Workspace, DocumentFormat.Id, invoiceParameters, DocumentFormat.IsArchived);
            var (save, updatedFormat) = await viewModel.Edit();
            if (save)
                UpdateDocumentInvoiceFormat(updatedFormat);
        }

        /// <summary>
        /// Besides the invoice fields, passes the description, contact details, paper size and
        /// accent colour, with the same fixed template type and logo defaults as the other
        /// builders.
        /// </summary>
        private InvoiceThemeParameters NewInvoiceFormat(DocumentFormatEntity docFormat)
        {
            return new InvoiceThemeParameters
            {
                TemplateType = (int)TemplateType.EnvisionApp,
                HasLogo = docFormat.HasLogo ?? false,
                HasTemporaryLogo = false,
                LogoPosition = docFormat.LogoPosition,
                Description = docFormat.Description,
                ContactDetails = docFormat.ContactDetails,
                UseLetterPaperSize = docFormat.UseLetterPaperSize,
                AccentColour = docFormat.AccentColour,
                InvoiceTitle = docFormat.InvoiceTitle,
                DraftInvoiceTitle = docFormat.DraftInvoiceTitle,
                InvoiceFooter = docFormat.InvoiceFooter,
                InvoicePrintJobNumber = docFormat.InvoicePrintJobNumber,
                InvoicePrintCustomerLocation = docFormat.InvoicePrintCustomerLocation,
                InvoicePrintJobAddress = docFormat.InvoicePrintJobAddress,
                InvoicePrintReference = docFormat.InvoicePrintReference,
                InvoicePrintQuantity = docFormat.InvoicePrintQuantity,
                InvoicePrintUnitPrice = docFormat.InvoicePrintUnitPrice,
                InvoicePrintDiscount = docFormat.InvoicePrintDiscount,
                InvoicePrintAmount = docFormat.InvoicePrintAmount,
                InvoicePrintTaxAmount = docFormat.InvoicePrintTaxAmount,
                InvoicePrintDescription = docFormat.InvoicePrintDescription,
                InvoiceDescriptionPosition = docFormat.InvoiceDescriptionPosition,
                InvoicePrintLines = docFormat.InvoicePrintLines,
                InvoicePrintPaymentAdvice = docFormat.InvoicePrintPaymentAdvice,
                InvoicePaymentRemindersDefault = docFormat.InvoicePaymentRemindersDefault,
            };
        }

        /// <summary>
        /// Only the invoice-specific fields are written back to the entity.
        /// </summary>
        private void UpdateDocumentInvoiceFormat(InvoiceThemeParameters updatedFormat)
        {
            DocumentFormat.InvoiceTitle = updatedFormat.InvoiceTitle;
            DocumentFormat.DraftInvoiceTitle = updatedFormat.DraftInvoiceTitle;
            DocumentFormat.InvoiceFooter = updatedFormat.InvoiceFooter;
            DocumentFormat.InvoicePrintJobNumber = updatedFormat.InvoicePrintJobNumber;
            DocumentFormat.InvoicePrintCustomerLocation = updatedFormat.InvoicePrintCustomerLocation;
            DocumentFormat.InvoicePrintJobAddress = updatedFormat.InvoicePrintJobAddress;
            DocumentFormat.InvoicePrintReference = updatedFormat.InvoicePrintReference;
            DocumentFormat.InvoicePrintQuantity = updatedFormat.InvoicePrintQuantity;
            DocumentFormat.InvoicePrintUnitPrice = updatedFormat.InvoicePrintUnitPrice;
            DocumentFormat.InvoicePrintDiscount = updatedFormat.InvoicePrintDiscount;
            DocumentFormat.InvoicePrintAmount = updatedFormat.InvoicePrintAmount;
            DocumentFormat.InvoicePrintTaxAmount = updatedFormat.InvoicePrintTaxAmount;
            DocumentFormat.InvoicePrintDescription = updatedFormat.InvoicePrintDescription;
            DocumentFormat.InvoiceDescriptionPosition = updatedFormat.InvoiceDescriptionPosition;
            DocumentFormat.InvoicePrintLines = updatedFormat.InvoicePrintLines;
            DocumentFormat.InvoicePrintPaymentAdvice = updatedFormat.InvoicePrintPaymentAdvice;
            DocumentFormat.InvoicePaymentRemindersDefault = updatedFormat.InvoicePaymentRemindersDefault;
        }


        /// <summary>
        /// Same flow as the invoice editor, using the quote sub-editor and the estimate fields.
        /// </summary>
        public async void EditQuoteFormat()
        {
            if (!await HandleLogoChanged())
                return;

            var quoteParameters = NewQuoteFormat(DocumentFormat);
            var viewModel = new DocumentThemeQuotesViewModel(Workspace, DocumentFormat.Id, quoteParameters, DocumentFormat.IsArchived);
            var (save, updatedFormat) = await viewModel.Edit();
            if (save)
                UpdateDocumentQuoteFormat(updatedFormat);
        }

        /// <summary>
        /// Mirrors NewInvoiceFormat, with the Estimate* fields plus the group printing options.
        /// </summary>
        private EstimateThemeParameters NewQuoteFormat(DocumentFormatEntity docFormat)
        {
            return new EstimateThemeParameters
            {
                TemplateType = (int)TemplateType.EnvisionApp,
                HasLogo = docFormat.HasLogo ?? false,
                HasTemporaryLogo = false,
                LogoPosition = docFormat.LogoPosition,
                Description = docFormat.Description,
                ContactDetails = docFormat.ContactDetails,
                UseLetterPaperSize = docFormat.UseLetterPaperSize,
                AccentColour = docFormat.AccentColour,
                EstimateTitle = docFormat.EstimateTitle,
                DraftEstimateTitle = docFormat.DraftEstimateTitle,
                EstimateFooter = docFormat.EstimateFooter,
                EstimatePrintJobNumber = docFormat.EstimatePrintJobNumber,
                EstimatePrintCustomerLocation = docFormat.EstimatePrintCustomerLocation,
                EstimatePrintJobAddress = docFormat.EstimatePrintJobAddress,
                EstimatePrintReference = docFormat.EstimatePrintReference,
                EstimatePrintQuantity = docFormat.EstimatePrintQuantity,
                EstimatePrintUnitPrice = docFormat.EstimatePrintUnitPrice,
                EstimatePrintDiscount = docFormat.EstimatePrintDiscount,
                EstimatePrintAmount = docFormat.EstimatePrintAmount,
                EstimatePrintDescription = docFormat.EstimatePrintDescription,
                EstimateDescriptionPosition = docFormat.EstimateDescriptionPosition,
                EstimatePrintLines = docFormat.EstimatePrintLines,
                EstimatePrintGroups = docFormat.EstimatePrintGroups,
                EstimatePrintGroupDetail = docFormat.EstimatePrintGroupDetail,
                EstimatePrintGroupTotal = docFormat.EstimatePrintGroupTotal,
                EstimateRemindersDefault = docFormat.EstimateRemindersDefault,
            };
        }

        /// <summary>
        /// Only the estimate-specific fields are written back to the entity.
        /// </summary>
        private void UpdateDocumentQuoteFormat(EstimateThemeParameters updatedFormat)
        {
            DocumentFormat.EstimateTitle = updatedFormat.EstimateTitle;
            DocumentFormat.DraftEstimateTitle = updatedFormat.DraftEstimateTitle;
            DocumentFormat.EstimateFooter = updatedFormat.EstimateFooter;
            DocumentFormat.EstimatePrintJobNumber = updatedFormat.EstimatePrintJobNumber;
            DocumentFormat.EstimatePrintCustomerLocation = updatedFormat.EstimatePrintCustomerLocation;
            DocumentFormat.EstimatePrintJobAddress = updatedFormat.EstimatePrintJobAddress;
            DocumentFormat.EstimatePrintReference = updatedFormat.EstimatePrintReference;
            DocumentFormat.EstimatePrintQuantity = updatedFormat.EstimatePrintQuantity;
            DocumentFormat.EstimatePrintUnitPrice = updatedFormat.EstimatePrintUnitPrice;
            DocumentFormat.EstimatePrintDiscount = updatedFormat.EstimatePrintDiscount;
            DocumentFormat.EstimatePrintAmount = updatedFormat.EstimatePrintAmount;
            DocumentFormat.EstimatePrintDescription = updatedFormat.EstimatePrintDescription;
            DocumentFormat.EstimateDescriptionPosition = updatedFormat.EstimateDescriptionPosition;
            DocumentFormat.EstimatePrintLines = updatedFormat.EstimatePrintLines;
            DocumentFormat.EstimatePrintGroups = updatedFormat.EstimatePrintGroups;
            DocumentFormat.EstimatePrintGroupDetail = updatedFormat.EstimatePrintGroupDetail;
            DocumentFormat.EstimatePrintGroupTotal = updatedFormat.EstimatePrintGroupTotal;
            DocumentFormat.EstimateRemindersDefault = updatedFormat.EstimateRemindersDefault;
        }

        /// <summary>
        /// Opens the purchase order sub-editor directly, with no logo-change check first and
        /// without passing the format id.
        /// </summary>
        public async void EditPurchaseOrderFormat()
        {
            var purchaseOrderParameters = NewPurchaseOrderFormat(DocumentFormat);
            var viewModel = new DocumentThemePurchaseOrderViewModel(Workspace, purchaseOrderParameters, DocumentFormat.IsArchived);
            var (save, updatedFormat) = await viewModel.Edit();
            if (save)
                UpdateDocumentPurchaseFormat(updatedFormat);
        }

        /// <summary>
        /// Passes only the logo fields and the purchase order fields; description, contact details,
        /// paper size and accent colour are not included.
        /// </summary>
        private PurchaseOrderThemeParameters NewPurchaseOrderFormat(DocumentFormatEntity docFormat)
        {
            return new PurchaseOrderThemeParameters
            {
                TemplateType = (int)TemplateType.EnvisionApp,
                HasLogo = docFormat.HasLogo ?? false,
                HasTemporaryLogo = false,
                LogoPosition = docFormat.LogoPosition,
                PurchaseOrderTitle = docFormat.PurchaseOrderTitle,
                DraftPurchaseOrderTitle = docFormat.DraftPurchaseOrderTitle,
                PurchaseOrderFooter = docFormat.PurchaseOrderFooter,
                PurchaseOrderPrintJobNumber = docFormat.PurchaseOrderPrintJobNumber,
                PurchaseOrderPrintJobAddress = docFormat.PurchaseOrderPrintJobAddress,
                PurchaseOrderPrintReference = docFormat.PurchaseOrderPrintReference,
                PurchaseOrderPrintQuantity = docFormat.PurchaseOrderPrintQuantity,
                PurchaseOrderPrintUnitPrice = docFormat.PurchaseOrderPrintUnitPrice,
                PurchaseOrderPrintDiscount = docFormat.PurchaseOrderPrintDiscount,
                PurchaseOrderPrintAmount = docFormat.PurchaseOrderPrintAmount,
                PurchaseOrderPrintDescription = docFormat.PurchaseOrderPrintDescription,
                PurchaseOrderDescriptionPosition = docFormat.PurchaseOrderDescriptionPosition,
                PurchaseOrderPrintProductCode = docFormat.PurchaseOrderPrintProductCode,
            };
        }

        /// <summary>
        /// Only the purchase order fields are written back to the entity.
        /// </summary>
        private void UpdateDocumentPurchaseFormat(PurchaseOrderThemeParameters updatedFormat)
        {
            DocumentFormat.PurchaseOrderTitle = updatedFormat.PurchaseOrderTitle;
            DocumentFormat.DraftPurchaseOrderTitle = updatedFormat.DraftPurchaseOrderTitle;
            DocumentFormat.PurchaseOrderFooter = updatedFormat.PurchaseOrderFooter;
            DocumentFormat.PurchaseOrderPrintJobNumber = updatedFormat.PurchaseOrderPrintJobNumber;
            DocumentFormat.PurchaseOrderPrintJobAddress = updatedFormat.PurchaseOrderPrintJobAddress;
            DocumentFormat.PurchaseOrderPrintReference = updatedFormat.PurchaseOrderPrintReference;
            DocumentFormat.PurchaseOrderPrintQuantity = updatedFormat.PurchaseOrderPrintQuantity;
            DocumentFormat.PurchaseOrderPrintUnitPrice = updatedFormat.PurchaseOrderPrintUnitPrice;
            DocumentFormat.PurchaseOrderPrintDiscount = updatedFormat.PurchaseOrderPrintDiscount;
            DocumentFormat.PurchaseOrderPrintAmount = updatedFormat.PurchaseOrderPrintAmount;
            DocumentFormat.PurchaseOrderPrintDescription = updatedFormat.PurchaseOrderPrintDescription;
            DocumentFormat.PurchaseOrderDescriptionPosition = updatedFormat.PurchaseOrderDescriptionPosition;
            DocumentFormat.PurchaseOrderPrintProductCode = updatedFormat.PurchaseOrderPrintProductCode;
        }

        /// <summary>
        /// Only IsArchived matters here, because DefaultButtonEnabled depends on it;
        /// DefaultButtonText is raised alongside it.
        /// </summary>
        private void OnDocumentFormatPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(DocumentFormat.IsArchived))
                return;
            this.RaisePropertyChanged("DefaultButtonEnabled");
            this.RaisePropertyChanged("DefaultButtonText");
        }

        /// <summary>
        /// Only an Ok result changes the logo and sets the changed flag. Error and oversize results
        /// show an alert, the size message including the configured megabyte limit. Any other
        /// status leaves everything as it was.
        /// </summary>
        private async Task OnUploadLogoTapped()
        {
            var result = await _filePickerService.PickPhoto("");
            switch (result.Status)
            {
                case FilePickStatus.Ok:
                    ImageData = result.FileData;
                    _hasLogoChanged = true;
                    break;
                case FilePickStatus.Error:
                    await AlertAsync(AppStrings.NoteAttachmentIncorrectFormatError);
                    break;
                case FilePickStatus.MaxSizeExceeded:
                    await AlertAsync(string.Format(AppStrings.NoteAttachmentSizeError, AppSettings.MaximumAttachmentSizeInMegaByte));
                    break;
            }
        }

        /// <summary>
        /// Clearing sets HasLogo false through the ImageData setter. The changed flag is set even
        /// when there was no logo to remove.
        /// </summary>
        private void OnRemoveLogoTapped()
        {
            ImageData = null;
            _hasLogoChanged = true;
        }

        /// <summary>
        /// async void wrapper so a view event handler can start the upload flow.
        /// </summary>
        public async void OnLogoTapped()
        {
            await OnUploadLogoTapped();
        }

        /// <summary>
        /// Returns true at once when the logo is untouched. Otherwise the user must confirm, and
        /// only then is the format saved while the view stays open. Cancelling returns false
        /// without saving, and a failed save has already dismissed the view.
        /// </summary>
        private async Task<bool> HandleLogoChanged()
        {
            if (!_hasLogoChanged)
                return true;
            var isOKToProceed = await ConfirmAsync(AppStrings.DocumentThemesLogoSaveConfirmTitle,
                AppStrings.DocumentThemesLogoSaveConfirmMessage, MessageBoxButtons.OKCancel);
            return isOKToProceed && await Save(false);
        }

        /// <summary>
        /// Gathers the dirty entities tied to the format through its DocumentFormatId key. ToList
        /// gives a fresh list that callers can add to or remove from without touching the context.
        /// </summary>
        private List<Entity> GetDocumentFormatEntitiesToSave()
        {
            return MellatraDomainContext.Default.GetRelatedDirtyEntities(DocumentFormat, "DocumentFormatId").ToList();
        }

        /// <summary>
        /// The view's own CloseView call, made from DismissView, is always allowed through. Any
        /// other close request with unsaved format or option changes is blocked, and validation
        /// failure also keeps the view open. With no changes, the view closes without reverting
        /// anything.
        /// </summary>
        protected override bool OnDismissViewRequested(object requestor)
        {
            if (requestor == this)
                return true;

            if (DocumentFormat?.IsAddedOrModified == true ||
                SystemOptions?.IsAddedOrModified == true)
            {

                if (!Validator.Validate(DocumentFormat))
                    return false;

                // Save closes the view itself once the submit completes, reporting conflicts and
                // reverting on failure, so this dismissal waits for it.
                _ = Save();
                return false;
            }
            return true;
        }
    }
}
