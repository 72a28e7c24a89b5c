/*
 * Lays out a page with a floating add button above a freemium banner, both bound to a
 * FreemiumSchedulerViewModel taken from the page's ViewModel. Content is rebuilt by Render on
 * every OnAppearing, and subclasses may override Render. Commands are created on first read and
 * forward to the view model or to the messaging service, which is resolved once in the
 * constructor.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Layouts;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Freemium;
using JalneTia.Common.Pages.Common.Controls.Interfaces;

namespace JalneTia;
public abstract class BaseFreemiumSchedulerView : NativeContentPage, IOverlayNativeContentPage
{
    private readonly IMessagingService _messagingService;

    private ICommand? _learnMoreFreemiumInfoCommand;
    /// <summary>
    /// The ??= creates the command on first read and returns that same instance on every later
    /// read.
    /// </summary>
    public ICommand LearnMoreFreemiumInfoCommand => _learnMoreFreemiumInfoCommand ??= new RelayCommand(NavigateToStartTrialTab);

    private ICommand? _freemiumBannerDismissedCommand;
    public ICommand FreemiumBannerDismissedCommand => _freemiumBannerDismissedCommand ??= new RelayCommand(OnFreemiumBannerDismissed);

    private ICommand? _addScheduleItemCommand;
    public ICommand AddScheduleItemCommand => _addScheduleItemCommand ??= new AsyncRelayCommand(AddScheduleItemAsync);

    /// <summary>
    /// This is evaluated on each read and is null when ViewModel is another type. The bindings in
    /// Render use whatever value it has when OnAppearing runs.
    /// </summary>
    public FreemiumSchedulerViewModel? FreemiumSchedulerViewModel => ViewModel as FreemiumSchedulerViewModel;

    protected BaseFreemiumSchedulerView(IView nativeView) : base(nativeView)
    {
        _messagingService = AppContext.GetService<IMessagingService>();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Content is replaced on every appearance, so the controls and their bindings are
        // recreated each time the page is shown.
        Content = Render();
    }

    protected virtual View Render()
    {
        // The star row takes the space left over and holds the button at its bottom end. The auto
        // row below it is sized to the banner.
        var grid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new(GridLength.Star)
            },
            RowDefinitions = new RowDefinitionCollection
            {
                new(GridLength.Star),
                new(GridLength.Auto)
            }
        };

        grid.Children.Add(RenderFloatingActionButton()
            .Column(0)
            .Row(0)
            .End()
            .Bottom());
        grid.Children.Add(RenderFreemiumBanner()
            .Column(0)
            .Row(1)
            .FillHorizontal()
            .Bottom());

        return grid;
    }

    MauiFloatingActionButton RenderFloatingActionButton()
    {
        var button = new MauiFloatingActionButton
        {
            ParentPage = this
        }
        .Margin(16)
        .Bind(MauiFloatingActionButton.CommandProperty, nameof(AddScheduleItemCommand), source: this);

        // The button is shown only when ShowFreemiumBanner and ShouldShowFab are both true, as
        // combined by AllTrueMultiConverter.
        button.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
        {
            Bindings = new Collection<BindingBase>
            {
                new Microsoft.Maui.Controls.Binding(nameof(FreemiumSchedulerViewModel.ShowFreemiumBanner), source: FreemiumSchedulerViewModel),
                new Microsoft.Maui.Controls.Binding(nameof(FreemiumSchedulerViewModel.ShouldShowFab), source: FreemiumSchedulerViewModel)
            },
            Converter = new AllTrueMultiConverter()
        });

        return button;
    }

    /// <summary>
    /// The banner shows ReferralRewardAmount and is visible while ShowFreemiumBanner is true. Its
    /// learn-more and dismiss actions run this page's commands.
    /// </summary>
    FreemiumBannerView RenderFreemiumBanner()
        => new FreemiumBannerView()
            .Bind(FreemiumBannerView.RewardAmountProperty, nameof(FreemiumSchedulerViewModel.ReferralRewardAmount), source: FreemiumSchedulerViewModel)
            .Bind(VisualElement.IsVisibleProperty,  nameof(FreemiumSchedulerViewModel.ShowFreemiumBanner), source: FreemiumSchedulerViewModel)
            .Bind(FreemiumBannerView.LearnMoreCommandProperty, nameof(LearnMoreFreemiumInfoCommand), source: this)
            .Bind(FreemiumBannerView.DismissedCommandProperty, nameof(FreemiumBannerDismissedCommand), source: this);

    public void OnFreemiumBannerDismissed()
    {
        FreemiumSchedulerViewModel.OnFreemiumBannerDismissed();
    }

    public void NavigateToStartTrialTab()
    {
        _messagingService.Send(new NavigateToFreemiumTabMessage());
    }


    public async Task AddScheduleItemAsync()
    {
        await FreemiumSchedulerViewModel.AddNewAsync();
    }
}
