/*
 * Code-behind for a document theme page. It forwards taps on the color, logo and per-document
 * format cells to the view model, and shows a logo from the view model's raw image bytes. The logo
 * is redrawn when ImageChanged fires, from the page appearing until it is disposed, and again
 * whenever the page is resized.
 */
using SkiaSharp;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

namespace JalneTia;

public partial class DocumentThemeDetailView : MauiView<DocumentThemeDetailViewModel>
{
    public DocumentThemeDetailView(DocumentThemeDetailViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        // The validation target is the view model's DocumentFormat, not the view model itself.
        ObjectToValidate = viewModel.DocumentFormat;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView(false);

        // Returning true stops the platform's default back navigation, leaving dismissal to the
        // view model.
        return true;
    }

    public void OnColorTapped(object sender, EventArgs e)
    {
        ViewModel.OnColorCellTapped();
    }

    public void OnInvoicesTapped(object sender, EventArgs e)
    {
        ViewModel.EditInvoiceFormat();
    }

    public void OnQuotesTapped(object sender, EventArgs e)
    {
        ViewModel.EditQuoteFormat();
    }

    public void OnPurchasesTapped(object sender, EventArgs e)
    {
        ViewModel.EditPurchaseOrderFormat();
    }

    public void OnJobServiceReportTapped(object sender, EventArgs e)
    {
        ViewModel.EditJobServiceReportFormat();
    }

    public void OnLogoTapped(object sender, EventArgs eventArgs)
    {
        ViewModel.OnLogoTapped();
    }

    private void OnLogoChanged()
    {
        if (ViewModel.ImageData != null)
        { 
            try
            {
                // The bytes are decoded only to read the pixel size. The height keeps the image's
                // aspect ratio: a view 300 wide with an 800x400 image gives 300*400/800 = 150.
                var bitmap = SKBitmap.Decode(ViewModel.ImageData);
                var pictureHeight = bitmap.Height;
                var pictureWidth = bitmap.Width;
                this.LogoView.HeightRequest = this.LogoView.Width * pictureHeight / pictureWidth;
                this.LogoView.Source = new StreamImageSource()
                {
                    Stream = _ => Task.FromResult((Stream)new MemoryStream(ViewModel.ImageData))
                };
            }
            catch (Exception)
            {
                // Bytes that fail to decode or size are cleared instead of shown.
                ViewModel.ImageData = null;
            }
        }
        else
        {
            this.LogoView.HeightRequest = 0;
            this.LogoView.Source = null;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.ImageChanged += OnLogoChanged;
    }

    protected override void OnDispose()
    {
        base.OnDispose();
        ViewModel.ImageChanged -= OnLogoChanged;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Recomputes the logo height for the new width.
        OnLogoChanged();
    }
}
