/*
 * Holds the editable Id, Description and Rate of a tax rate shown as a modal page, and exposes
 * Cancel and Save commands for the view to bind. Subclasses supply Save. The base only wires in
 * the repository, navigation, messaging and busy indicator services that subclasses use. Closing
 * goes through DismissView. A dismissal requested by anything other than this view model goes
 * ahead only after validation passes, and Save is started first.
 */
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Settings;
using Mellatra.Core.Application.Settings.Models;
using Mellatra.Core.Data.Repositories.Common.Response;
using Mellatra.Core.Data.Repositories.Settings.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using JalneTia.Common.Framework.Helpers;


namespace JalneTia;

public class BaseTaxRateDetailViewModel : ViewModel
{
    protected readonly IBusyIndicatorService _busyIndicatorService;
    protected readonly IMessagingService _messagingService;
    protected readonly IPageNavigationService _pageNavigationService;

    protected readonly ITaxRateSettingRepository _taxRateSettingRepository;

    public Guid Id
    {
        get => _id;
        set => SetProperty(ref _id, value);
    }

    [ValueRequired]
    [Description(typeof(AppStrings), nameof(AppStrings.DisplayName))]
    public string Description
    {
        get => _description;
        set => SetProperty(ref _description, value);
    }

    public decimal Rate
    {
        get => _rate;
        set => SetProperty(ref _rate, value);
    }

    private CommunityToolkit.Mvvm.Input.IAsyncRelayCommand _cancelCommand;
    /// <summary>
    /// Created on first access and cached, so every binding gets the same command instance.
    /// </summary>
    public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand CancelCommand =>
        _cancelCommand ??= new AsyncRelayCommand(() => Cancel());

    private CommunityToolkit.Mvvm.Input.IAsyncRelayCommand _saveCommand;

    public CommunityToolkit.Mvvm.Input.IAsyncRelayCommand SaveCommand =>
        _saveCommand ??= new AsyncRelayCommand(() => Save());

    private Guid _id;

    private string _description;

    private decimal _rate;

    public BaseTaxRateDetailViewModel(ITaxRateSettingRepository taxRateSettingRepository,
        IPageNavigationService pageNavigationService, IMessagingService messagingService,
        IBusyIndicatorService busyIndicatorService)
    {
        _taxRateSettingRepository = taxRateSettingRepository;
        _pageNavigationService = pageNavigationService;
        _messagingService = messagingService;
        _busyIndicatorService = busyIndicatorService;
    }

    protected virtual Task Save()
    {
        return null;
    }

    public virtual async Task Cancel()
    {
        await DismissView();
    }

    protected Task DismissView()
    {
        // Passes itself as the requestor, so OnDismissViewRequested recognises the request as its
        // own and closes without validating.
        return _pageNavigationService.DismissModalAsync(this, TransitionAnimation.Slide);
    }

    /// <summary>
    /// Returning true lets the dismissal go ahead. A request from this view model closes at once.
    /// Any other requestor is refused while Validate fails; otherwise Save is started and the view
    /// is allowed to close.
    /// </summary>
    protected override bool OnDismissViewRequested(object requestor)
    {
        if (requestor == this)
            return true;

        if (!Validate())
            return false;

        Save();

        return true;
    }

    public bool Validate()
    {
        return Validator.Validate(this);
    }
}
