/*
 * A MAUI form field that shows, captures, downloads and clears one signature, held as a signer
 * name plus image bytes. When its binding context changes it queues a download of the stored
 * signature attachment if a signer is known but no image is held. Signing goes through the capture
 * service, whose callback writes the result into the bindable properties and queues an upload on
 * the shared FormStateManager; reset clears them and drops that upload. FieldId, SubFieldId,
 * SignatureFileName and FormStateManager must be set before loading or signing, since both build
 * their requests from them.
 */
using JalneTia.Common.Application.Utilities.Signature.Interfaces;
using JalneTia.Common.Application.Utilities.Signature.Models.Requests;
using JalneTia.Common.Models.Signatures;

namespace JalneTia;

public partial class FormSignatureElementView : ContentView, IFormEntryElementView
{
    public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay);
    /// <summary>
    /// SignedBy, SignatureData and CanUpdate share one change callback, so a change to any of them
    /// recomputes which buttons, name and image are shown.
    /// </summary>
    public static readonly BindableProperty SignedByProperty = BindableProperty.Create(nameof(SignedBy), typeof(string), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnSignatureComponentPropertyChanged);
    public static readonly BindableProperty SignatureLoadedProperty = BindableProperty.Create(nameof(SignatureLoaded), typeof(bool), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay);
    public static readonly BindableProperty LoadingSignatureProperty = BindableProperty.Create(nameof(LoadingSignature), typeof(bool), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay);
    public static readonly BindableProperty SignatureDataProperty = BindableProperty.Create(nameof(SignatureData), typeof(byte[]), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnSignatureComponentPropertyChanged);
    public static readonly BindableProperty SignedDateProperty = BindableProperty.Create(nameof(SignedDate), typeof(DateTime), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay);
    public static readonly BindableProperty CanUpdateProperty = BindableProperty.Create(nameof(CanUpdate), typeof(bool), typeof(FormSignatureElementView), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnSignatureComponentPropertyChanged);

    private readonly ISignatureCaptureService _signatureCaptureService;

    public FormSignatureElementView()
    {
        _signatureCaptureService = AppContext.GetService<ISignatureCaptureService>();
        
        InitializeComponent();
        // The inner SignatureView binds to this control's own properties, while this control's
        // BindingContext stays whatever the form assigns.
        this.SignatureView.BindingContext = this;
        // Runs with defaults: no data and no signer, so only the add button shows, enabled only if
        // CanUpdate is true.
        this.RefreshSignatureViewState();
    }

    public string FieldId { get; set; }

    public FormStateManager FormStateManager { get; set; }

    public string SignatureFileName { get; set; }
    public string SubFieldId { get; set; }

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    public string SignedBy
    {
        get => (string)GetValue(SignedByProperty);
        set => SetValue(SignedByProperty, value);
    }

    public bool SignatureLoaded
    {
        get => (bool)GetValue(SignatureLoadedProperty);
        set => SetValue(SignatureLoadedProperty, value);
    }

    public bool LoadingSignature
    {
        get => (bool)GetValue(LoadingSignatureProperty);
        set => SetValue(LoadingSignatureProperty, value);
    }

    public byte[] SignatureData
    {
        get => (byte[])GetValue(SignatureDataProperty);
        set => SetValue(SignatureDataProperty, value);
    }

    public DateTime SignedDate
    {
        get => (DateTime)GetValue(SignedDateProperty);
        set => SetValue(SignedDateProperty, value);
    }

    public bool CanUpdate
    {
        get => (bool)GetValue(CanUpdateProperty);
        set => SetValue(CanUpdateProperty, value);
    }

    protected override void OnBindingContextChanged() {
        base.OnBindingContextChanged();
        // Queued instead of called inline, so the load runs later on the UI thread, after this
        // override has returned.
        MainThread.BeginInvokeOnMainThread(() => this.LoadSignature());
    }

    public async void LoadSignature()
    {
        // A download happens only when a signer is recorded but no image is held. A reopened form
        // with a name and no bytes fetches the file, while a freshly captured signature already
        // has bytes and is skipped.
        if (string.IsNullOrEmpty(SignedBy) || SignatureData != null)
            return;

        this.LoadingSignature = true;
        this.SignatureLoaded = false;
        (bool success, byte[] data) = await FormRequests.DownloadFormAttachment(new FormFileInfo
        {
            FieldId = this.FieldId,
            FileName = this.SignatureFileName,
            FormId = this.FormStateManager.Form.Id,
            SubFieldId = this.SubFieldId,
        });

        // On failure SignatureData stays null, yet SignatureLoaded still becomes true below, so
        // the loading state ends either way.
        if (success)
            this.SignatureData = data;

        this.LoadingSignature = false;
        this.SignatureLoaded = true;
    }

    private void RefreshSignatureViewState()
    {
        this.SignatureLoaded = true;

        this.AddSignatureButton.IsEnabled = this.CanUpdate;
        // The add button shows only when neither name nor image exists. In every other case the
        // holder shows, and reset shows if CanUpdate. For example, a name with a failed download
        // shows the name, hides the image and offers reset.
        this.AddSignatureButton.IsVisible = this.SignatureData == null && this.SignedBy == null;

        this.SignatureHolder.IsVisible = this.SignatureData != null || this.SignedBy != null;
        this.SignatureName.IsVisible = this.SignedBy != null;
        this.SignatureImageView.IsVisible = this.SignatureData != null;

        this.ResetSignatureButton.IsVisible = this.AddSignatureButton.IsVisible == false && this.CanUpdate;
    }

    public void OnSignButtonClicked(object sender, EventArgs eventArgs)
    {
        var captureRequest = new SignatureCaptureRequest
        {
            DefaultName = this.SignedBy,
            SignedFunc = (response) =>
            {
                this.OnSignatureEntered(response);
                return Task.CompletedTask;
            }
        };

        // The result arrives later through SignedFunc, so this handler returns before the user has
        // signed.
        _signatureCaptureService.CaptureSignature(captureRequest);
    }

    private void OnSignatureEntered(SignatureActionResponse response)
    {
        this.SignatureLoaded = response.SignatureData != null;
        this.SignatureData = response.SignatureData;
        this.SignedBy = response.Name;
        this.SignedDate = DateTimeHelper.GetNow();

        // Only queued here; the manager sends it elsewhere. Form must be set whenever a manager is
        // present, because Form.Id is read without a null check. Signing again adds another entry
        // for the same field.
        this.FormStateManager?.AttachmentsToUpload?.Add(new FormUploadFile
        {
            Data = response.SignatureData,
            FieldId = this.FieldId,
            FileName = this.SignatureFileName,
            SubFieldId = this.SubFieldId,
            FormId = this.FormStateManager.Form.Id,
        });
    }

    public void OnResetButtonClicked(object sender, EventArgs eventArgs)
    {
        this.SignatureLoaded = false;
        this.SignatureData = null;
        this.SignedBy = null;
        // Removes every queued upload whose FieldId and SubFieldId both match this field, so
        // signing after a reset leaves only the new upload queued.
        this.FormStateManager?.AttachmentsToUpload?.RemoveAll(a => a.FieldId == this.FieldId && a.SubFieldId == this.SubFieldId);
    }

    /// <summary>
    /// Property-change callbacks are static, so this hands the change to the view that owns the
    /// property.
    /// </summary>
    private static void OnSignatureComponentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((FormSignatureElementView)bindable).RefreshSignatureViewState();
    }
}
