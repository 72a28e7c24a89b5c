/*
 * Shows a signature capture page with a name entry, a drawing surface and an error box, under a
 * bar with Cancel, Reset and Done. Each time a stroke is finished, every line on the surface is
 * rendered through the drawing service into an 800 by 800 image, and the bytes go to
 * ViewModel.Signature. A version counter lets only the newest of several overlapping renders
 * write. Done validates the view model, shows its errors beside the name entry and in the error
 * box, and only on success releases the orientation, closes the view and calls
 * ViewModel.DoneAsync. Cancel and the back button follow the same release-and-close path without
 * validating.
 */
using System.Drawing;
using System.Linq.Expressions;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using GoogleApi.Entities.Common;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Platform;
using Mindscape.Raygun4Net;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using JalneTia.Common.Pages.Common.Controls.Properties.Platforms.iOS;
using JalneTia.Common.Presentation.DrawingView;
using IDeviceService = JalneTia.IDeviceService;

namespace JalneTia;

public class SignaturePadView : MauiView<SignaturePadViewModel>
{
    private readonly IDrawingViewService _drawingViewService;
    private readonly IDeviceService      _deviceService;

    /// <summary>
    /// Incremented at the start of each stroke render; a render stores its image only if no later
    /// render has started by the time its copy finishes.
    /// </summary>
    private int _signatureRenderVersion;

    private readonly Mellatra.Core.Infrastructure.Devices.Interfaces.IDeviceInfoService _deviceInfoService;

    protected override bool ShouldLockOrientationOnDefault => false;

    private ListEntryText                 NameEntryText           { get; }
    private DrawingView                   SignatureCaptureView    { get; }
    private ErrorBox                      SignatureErrorMessageView { get; }

    /// <summary>
    /// Used as both width and height of the requested signature image, so every saved image is
    /// asked for at 800 by 800.
    /// </summary>
    private const int RecommendedSignatureDimension = 800;

    public SignaturePadView(SignaturePadViewModel viewModel)
        : base(viewModel)
    {
        // Resolved before the controls are built, because the stroke command created in
        // CreateSignatureView uses the drawing service.
        _drawingViewService = AppContext.GetService<IDrawingViewService>();
        _deviceService = AppContext.GetService<IDeviceService>();
        _deviceInfoService = AppContext.GetService<Mellatra.Core.Infrastructure.Devices.Interfaces.IDeviceInfoService>(); 

        NameEntryText            = CreateNameEntryText();
        SignatureCaptureView     = CreateSignatureView();
        SignatureErrorMessageView = CreateErrorMessageView();

        // Must come after the three controls are created, since Render places them in the grid.
        Render();
    }

    private void Render()
    {
        // Cancel and Reset run as plain Commands that do not await their work; Done uses
        // AsyncRelayCommand, which awaits DoneAsync.
        var cancelCommand            = new Command(_ => CancelAsync());
        var resetSignatureCommand    = new Command(_ => ResetSignature());
        var doneCommand              = new AsyncRelayCommand(_ => DoneAsync());

        // The bar, name and error rows size to their content, and the signature row takes all
        // remaining height.
        Content = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            BackgroundColor = StyleHelper.White,

            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },       // Navigationbar
                new RowDefinition { Height = GridLength.Auto },       // Name
                new RowDefinition { Height = GridLength.Star },       // Signature
                new RowDefinition { Height = GridLength.Auto },       // Error message
            },

            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },     // Single column
            },

            Children =
            {
                CreateNavigationBar(
                    cancelCommand: cancelCommand,
                    resetSignatureCommand: resetSignatureCommand,
                    doneCommand: doneCommand).Row(0).Column(0),
                NameEntryText.Row(1).Column(0),
                SignatureCaptureView.Row(2).Column(0),
                SignatureErrorMessageView.Row(3).Column(0)
            }
        };
    }

    private View CreateNavigationBar(ICommand cancelCommand, ICommand resetSignatureCommand,
                                            ICommand doneCommand)
    {
        // The Reset button sets its own BindingContext to the view model, and its IsEnabled is
        // bound to Signature; a null or zero-length byte array disables it, and any non-empty
        // array enables it.
        return new GridNavigationBarNoTitle()
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            BackgroundColor = StyleHelper.White,
            BottomBorderVisible = true,

            Children =
            {
                new Label
                {
                    // The title spans all three columns, so it stays centred between the left
                    // button group and Done.
                    Text = AppStrings.Signature,
                    FontSize = 18,
                    TextColor = StyleHelper.Coal
                }.Column(0).ColumnSpan(3).Row(0).Center().CenterVertical(),

                new HorizontalStackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions   = LayoutOptions.Center,

                    Margin = new Thickness(12, 0, 0, 0),
                    Spacing = 4,

                    Children =
                    {
                        new CompactButton()
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            BackgroundColor = StyleHelper.Aluminium,

                            Text = AppStrings.Cancel,
                            TextColor = StyleHelper.Coal,
                            HeightRequest = 28,
                            MinimumWidthRequest = 60,

                            Command = cancelCommand
                        },
                        new CompactButton()
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            BindingContext = ViewModel,
                            BackgroundColor = StyleHelper.Aluminium,

                            Text = AppStrings.Reset,
                            TextColor = StyleHelper.Coal,
                            HeightRequest = 28,
                            MinimumWidthRequest = 60,

                            Command = resetSignatureCommand,
                        }.Bind(IsEnabledProperty, nameof(SignaturePadViewModel.Signature),
                               convert: (byte[]? signatureData) => signatureData?.Any() == true)
                    }
                }.Row(0).Column(0),

                new CompactButton
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = StyleHelper.Blueprint,

                    Text = AppStrings.Done,
                    TextColor = StyleHelper.White,
                    HeightRequest = 28,
                    MinimumWidthRequest = 60,
                    Margin = new Thickness(0, 0, 12, 0),

                    Command = doneCommand
                }.Row(0).Column(2)
            }
        };
    }

    private ListEntryText CreateNameEntryText()
    {
        // The name is bound two-way to ViewModel.Name, and RefreshErrorState writes this control's
        // validation text under that property name.
        var editText = new ListEntryText
        {
            BindingContext = ViewModel,
            TitleText = AppStrings.Name
        }.Bind(BaseListItem.DetailTextProperty, nameof(ViewModel.Name), Microsoft.Maui.Controls.BindingMode.TwoWay);

        // Keeps the iOS input accessory view shown above the keyboard for this entry.
        editText.EntryComponent.On<iOS>().SetInputAccessoryViewHidden(false);

        return editText;
    }

    private ErrorBox CreateErrorMessageView()
    {
        return new ErrorBox();
    }

    private DrawingView CreateSignatureView()
    {
        // Multi-line mode lets several strokes build one signature, and ShouldClearOnFinish false
        // leaves finished strokes on the surface so each render includes all of them.
        var signatureView = new DrawingView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions   = LayoutOptions.Fill,

            BackgroundColor = Colors.White,
            LineWidth             = 5,

            IsMultiLineModeEnabled = true,
            ShouldClearOnFinish   = false,
        };

        // AllowConcurrentExecutions lets a new stroke start a render while an earlier one is still
        // running, which is why the version check below is needed.
        signatureView.DrawingLineCompletedCommand = new AsyncRelayCommand(async (_) =>
        {
            // Example: stroke A takes version 1 and stroke B takes version 2 before A finishes;
            // when A's copy completes the counter is 2, so A discards its bytes and only B writes.
            var renderVersion = ++_signatureRenderVersion;
            // Get the lines. Apply proper line width.
            var lines = signatureView.Lines.Select(line =>
            {
                // Sets each stored line's width to the surface's LineWidth of 5 in place before
                // rendering.
                line.LineWidth = signatureView.LineWidth;
                return line;
            }).OfType<IDrawingLine>().ToArray();

            // The image is square at the recommended size, keeps the surface's background colour
            // and has 20 units of padding on every side.
            var signatureImageSize = new Microsoft.Maui.Graphics.Size(RecommendedSignatureDimension, RecommendedSignatureDimension);
            var signatureBackgroundColor = signatureView.BackgroundColor;
            var signatureImagePadding =new Microsoft.Maui.Thickness(20);

            using var memoryStream = new MemoryStream();

            // The rendered stream is disposed asynchronously when the lambda ends, after its bytes
            // have been copied.
            await using var streamToSave = _drawingViewService.GetImageStream(lines!, signatureImageSize,
                signatureBackgroundColor, signatureImagePadding);
            try
            {
                // The parameter is the cancellation token that AsyncRelayCommand passes in;
                // cancelling it ends the copy early.
                await streamToSave.CopyToAsync(memoryStream, _);
            }
            catch (OperationCanceledException)
            {
                // The next stroke's run cancels this one; that run's render takes its place.
                return;
            }

            if (renderVersion == _signatureRenderVersion)
            {
                // ToArray copies the whole buffer no matter where the stream position stands.
                ViewModel.Signature = memoryStream.ToArray();
            }
        }, AsyncRelayCommandOptions.AllowConcurrentExecutions);

        return signatureView;
    }

    /// <summary>
    /// Marks the back press as handled and starts the cancel path without awaiting it.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        CancelAsync();
        return true;
    }

    private void ResetSignature()
    {
        // Clearing the lines empties the drawing surface, and the null Signature disables the
        // Reset button again.
        SignatureCaptureView.Lines.Clear();
        this.ViewModel.Signature = null;
    }

    private async Task CancelAsync()
    {
        // Orientation is released and the view closed before the view model is told about the
        // cancel.
        await ReleaseOrientationAsync();
        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
        await ViewModel.CancelAsync();
    }

    private async Task DoneAsync()
    {
        // The error display is refreshed whether or not validation passed, so messages that no
        // longer apply are cleared.
        var validationPassed = ViewModel.Validate();
        RefreshErrorState();
        if (!validationPassed)
        {
            return;
        }

        await ReleaseOrientationAsync();
        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
        await ViewModel.DoneAsync();
    }

    private void RefreshErrorState()
    {
        // Maps each validated property name to the view that shows its errors; errors for any
        // other member are not shown here.
        var validateViews = new Dictionary<string, IValidateView>
        {
            { nameof(ViewModel.Name), NameEntryText },
            { nameof(ViewModel.Signature), SignatureErrorMessageView }
        };

        var errors = ViewModel.ValidationErrors;

        foreach (var validateView in validateViews)
        {
            // Example: two errors naming Name are joined as "first\nsecond"; with no matching
            // errors the text is set to null, which clears earlier messages.
            var errorMessages = errors
                                .Where(error => error.MemberNames.Any(propertyName => propertyName == validateView.Key))
                                .Select(error => error.ErrorMessage)
                                .ToArray();
            validateView.Value.ValidationText = errorMessages.Any()
                ? string.Join("\n", errorMessages)
                : null;
        }
    }

    private async Task ReleaseOrientationAsync()
    {
        // The orientation is only unlocked on phones; on any other form factor this returns at
        // once.
        if (_deviceInfoService.GetFormFactor() != Mellatra.Core.Infrastructure.Devices.Models.Enumerations.DeviceFormFactors.Phone)
        {
            return;
        }

        await Task.Delay(300); // Delay, else you'll see the popup-window rotating briefly
        _deviceService.UnlockOrientation();
    }
}
