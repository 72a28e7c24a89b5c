/*
 * Renders the task detail screen: a navigation bar with Cancel and Save, then a scrolling list of
 * cells. The cells are bound two-way or one-way to ViewModel.Task and to ViewModel flags. Save,
 * delete and staff assignment run through the view model inside busy-indicator and toast feedback.
 * Delete first asks for confirmation in a dialog. Tap handlers attached to the cells while
 * rendering are detached again in OnDispose.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;
using JalneTia.Common.Presentation.Components.DatePicker;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request;
using Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia;

public class ToDoDetailView : MauiView<ToDoDetailViewModel>
{
    private readonly IBusyIndicatorService _busyIndicatorService;
    private readonly IDialogService _dialogService;
    private readonly IToastService _toastService;

    /// <summary>
    /// Limits the delayed editor focus in OnAppearing to the first time the page appears.
    /// </summary>
    private bool _isFirstLoad = true;

    /// <summary>
    /// Hides the base property behind a typed view of the same object. This gives nameof access to
    /// the task's property names used as binding paths below.
    /// </summary>
    private new Common.Application.Tasks.Models.ToDoDetailViewData ObjectToValidate { get => (Common.Application.Tasks.Models.ToDoDetailViewData)base.ObjectToValidate; set => base.ObjectToValidate = value; }

    /// <summary>
    /// Assigned only when RenderDescription runs. FocusEditor reads it to move focus into the
    /// description.
    /// </summary>
    public ListMultilineEntryText Description;
    public ListColorViewCell ColorPicker;
    public ListTextViewCell StaffList;

    /// <summary>
    /// Except for AssignStaffCommand, each read builds a new command instance, so CanExecute or
    /// running state does not carry over between reads.
    /// </summary>
    public IAsyncRelayCommand SaveCommand => new AsyncRelayCommand(OnSaveAsync);
    public IAsyncRelayCommand CancelCommand => new AsyncRelayCommand(OnCancelAsync);
    public IAsyncRelayCommand DeleteCommand => new AsyncRelayCommand(OnDeleteAsync);
    /// <summary>
    /// Built once in the constructor, unlike the other commands. OnStaffTapped therefore checks
    /// CanExecute on the same instance it then runs.
    /// </summary>
    public IAsyncRelayCommand AssignStaffCommand { get; }

    public ToDoDetailView(ToDoDetailViewModel viewModel) : base(viewModel)
    {
        _toastService = AppContext.GetService<IToastService>();
        _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
        _dialogService = AppContext.GetService<IDialogService>();
        AssignStaffCommand = new AsyncRelayCommand(OnAssignStaffAsync);

        BindingContext = ViewModel;
        // The task is assigned before Render, and the bindings below take ViewModel.Task as their
        // source.
        ObjectToValidate = ViewModel.Task;

        Content = Render();
    }

    /// <summary>
    /// Because this is async void, anything FocusEditor throws is not seen by the caller. Later
    /// appearances return before reaching the focus step.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (!_isFirstLoad)
            return;

        _isFirstLoad = false;

        await FocusEditor();
    }

    /// <summary>
    /// Only a new task, not one in edit state, gets focus. The 500 ms wait comes before GetFocus,
    /// and the null check covers a body that has not been rendered.
    /// </summary>
    private async Task FocusEditor()
    {
        if (ViewModel.IsEditState)
            return;

        await Task.Delay(500);
        Description?.GetFocus();
    }

    #region UI
    private View Render()
    {
        return new Grid
        {
            RowDefinitions = Rows.Define(
                Auto,
                Star
            ),

            Children =
            {
                RenderNavigationBar().Row(0),
                RenderBody().Row(1)
            }
        };
    }

    /// <summary>
    /// Column 0 holds Cancel and column 2 holds Save; both are bound to this page's commands.
    /// </summary>
    private View RenderNavigationBar()
    {
        return new GridNavigationBar
        {
            Title = AppStrings.TaskDetailTitle,

            BottomBorderVisible = true,
            BackgroundColor     = StyleHelper.NavigationBackgroundColor,
            TitleTextColor      = StyleHelper.TextColor,

            Children =
            {
                new ToolbarButton()
                    .Column(0)
                    .Start()
                    .Margins(left: 12)
                    .Text(AppStrings.Cancel)
                    .TextColor(StyleHelper.TextColor)
                    .BackgroundColor(StyleHelper.Aluminium)
                    .BindCommand(nameof(CancelCommand), source: this),

                new ToolbarButton()
                    .Column(2)
                    .End()
                    .Margins(right: 12)
                    .Text(AppStrings.Save)
                    .TextColor(StyleHelper.LightTextColor)
                    .BackgroundColor(StyleHelper.Blueprint)
                    .BindCommand(nameof(SaveCommand), source: this)
                    .Bind(
                        IsEnabledProperty,
                        nameof(ObjectToValidate.Description),
                        convert: (string s) => !string.IsNullOrWhiteSpace(s),
                        source: ViewModel.Task
                    )
                    .Bind(
                        BackgroundColorProperty,
                        nameof(ObjectToValidate.Description),
                        convert: (string s) => !string.IsNullOrWhiteSpace(s)
                            ? StyleHelper.Blueprint
                            : StyleHelper.BlueprintLight,
                        source: ViewModel.Task
                    ),
            }
        };
    }

    /// <summary>
    /// Row 0 is star-sized for the description, and row 1 is a one-unit separator line. The
    /// remaining rows size to their cells, and hidden cells take no space.
    /// </summary>
    private View RenderBody()
    {
        return new ScrollView
        {
            Content = new Grid
            {
                RowDefinitions = Rows.Define(
                    Star,
                    1,
                    Auto,
                    Auto,
                    Auto,
                    Auto,
                    Auto,
                    Auto,
                    Auto,
                    Auto
                ),

                Children =
                {
                    RenderDescription().Row(0),
                    RenderBorder().Row(1),
                    RenderDueDatePicker().Row(2),
                    RenderStaffList().Row(3),
                    RenderCreatedDate().Row(4),
                    RenderCompletedDate().Row(5),
                    RenderColorPicker().Row(6),
                    RenderDoneSwitch().Row(7),
                    RenderEnteredBy().Row(8),
                    RenderDeleteButton().Row(9),
                }
            }
        };
    }

    // Description
    private View RenderDescription()
    {
        // TwoWay keeps the entered text in ViewModel.Task.Description, which also drives the Save
        // button state.
        Description = new ListMultilineEntryText
        {
            PlaceholderText = AppStrings.TaskDetailDescriptionCaption,
            ShouldHideBottomDividerLine = true
        }
        .Fill()
        .BackgroundColor(StyleHelper.White)
        .Bind(
            BaseListItem.DetailTextProperty,
            nameof(ObjectToValidate.Description),
            Microsoft.Maui.Controls.BindingMode.TwoWay,
            source: ViewModel.Task
        );

        return Description;
    }

    // Border
    private View RenderBorder()
    {
        return new BoxView()
            .Fill()
            .BackgroundColor(StyleHelper.Aluminium);
    }

    // Due Date Picker
    private View RenderDueDatePicker()
    {
        return new ModernDatePicker
        {
            Title = AppStrings.TaskDetailDueDateCaption,
            DateFormat = DateTimeFormat.RelativeLongDate
        }
        .FillHorizontal()
        .Bind(
            ModernDatePicker.DateProperty,
            nameof(ObjectToValidate.DueDate),
            Microsoft.Maui.Controls.BindingMode.TwoWay,
            source: ViewModel.Task
        );
    }

    // Staff List
    private View RenderStaffList()
    {
        // Caption, enabled state and visibility all come from the view model rather than the task.
        // The tap handler is attached after the bindings and removed in OnDispose.
        StaffList = new ListTextViewCell
        {
            TitleText = AppStrings.Staff,
            AccessoryViewType = AccessoryViewType.Disclosure
        }
        .FillHorizontal()
        .Bind(
            ListTextViewCell.DetailTextProperty,
            nameof(ViewModel.StaffCaption),
            source: ViewModel
        )
        .Bind(
            VisualElement.IsEnabledProperty,
            nameof(ViewModel.CanAssignStaff),
            source: ViewModel
        )
        .Bind(
            VisualElement.IsVisibleProperty,
            nameof(ViewModel.IsStaffVisible),
            source: ViewModel
        );

        StaffList.OnTapped += OnStaffTapped;

        return StaffList;
    }

    /// <summary>
    /// ExecuteAsync is not awaited, so the tap returns at once while staff assignment runs.
    /// </summary>
    private void OnStaffTapped(object sender, EventArgs e)
    {
        if (AssignStaffCommand.CanExecute(null))
            AssignStaffCommand.ExecuteAsync(null);
    }

    // Created Date
    private View RenderCreatedDate()
    {
        // Read-only, and shown only in edit state. A null CreatedOn displays as an empty string.
        return new ListTextViewCell
        {
            TitleText = AppStrings.TaskDetailCreatedDateCaption
        }
        .IsEnabled(false)
        .Bind(
            ListTextViewCell.DetailTextProperty,
            nameof(ObjectToValidate.CreatedOn),
            convert: (DateTime? d) => d.HasValue ? DateTimeHelper.Format(d.Value, DateTimeFormat.RelativeLongDate) : "",
            source: ViewModel.Task
        )
        .Bind(
            VisualElement.IsVisibleProperty,
            nameof(ViewModel.IsEditState),
            source: ViewModel
        );
    }

    // Completed Date
    private View RenderCompletedDate()
    {
        // Visible only while CompletedDate has a value, so a task without a completion date shows
        // no row.
        return new ListTextViewCell
        {
            TitleText = AppStrings.TaskDetailCompletedDateCaption
        }
        .IsEnabled(false)
        .Bind(
            ListTextViewCell.DetailTextProperty,
            nameof(ObjectToValidate.CompletedDate),
            convert: (DateTime? d) => d.HasValue ? DateTimeHelper.Format(d.Value, DateTimeFormat.RelativeLongDate) : "",
            source: ViewModel.Task
        )
        .Bind(
            VisualElement.IsVisibleProperty,
            nameof(ObjectToValidate.CompletedDate),
            convert: (DateTime? d) => d.HasValue,
            source: ViewModel.Task
        );
    }

    // Color Picker
    private View RenderColorPicker()
    {
        // A task with no TagColor shows ViewModel.DefaultColor. For example, null becomes
        // DefaultColor, while a set value passes through unchanged.
        ColorPicker = new ListColorViewCell
        {
            TitleText = AppStrings.TaskDetailTagColorCaption,
            AccessoryViewType = AccessoryViewType.Disclosure,
            IsColorProper = true
        }
        .FillHorizontal()
        .Bind(
            ListColorViewCell.ColorAsIntProperty,
            nameof(ObjectToValidate.TagColor),
            convert: new Func<int?, int?>(color => color ?? ViewModel.DefaultColor),
            source: ViewModel.Task
        );

        // The handler belongs to the view model. It must be unsubscribed in OnDispose together
        // with the staff handler.
        ColorPicker.OnTapped += ViewModel.OnColorCellTapped;

        return ColorPicker;
    }

    // Done Switch Cell
    private View RenderDoneSwitch()
    {
        // Two-way binding to IsDone, shown only when editing an existing task.
        return new ListSwitchCell
        {
            TitleText = AppStrings.Done
        }
        .Bind(
            ListSwitchCell.IsCellToggledProperty,
            nameof(ObjectToValidate.IsDone),
            Microsoft.Maui.Controls.BindingMode.TwoWay,
            source: ViewModel.Task
        )
        .Bind
        (
            VisualElement.IsVisibleProperty,
            nameof(ViewModel.IsEditState),
            source: ViewModel
        );
    }

    // Who entered
    private View RenderEnteredBy()
    {
        return new ListTextViewCell
        {
            TitleText = AppStrings.EnteredBy
        }
        .IsEnabled(false)
        .Bind(
            ListTextViewCell.DetailTextProperty,
            nameof(ObjectToValidate.EnteredBy),
            source: ViewModel.Task
        )
        .Bind
        (
            VisualElement.IsVisibleProperty,
            nameof(ViewModel.IsEnteredByVisible),
            source: ViewModel
        );
    }

    // Delete Button
    private View RenderDeleteButton()
    {
        // Shown only while ViewModel.CanDelete is true; the tap opens the confirmation dialog in
        // OnDeleteAsync.
        return new Button()
            .FillHorizontal()
            .Text(AppStrings.TaskDetailDeleteTaskCaption)
            .TextColor(StyleHelper.Laser)
            .FontSize(17)
            .Height(44)
            .Margins(
                top: 16,
                left: 0,
                bottom: 16,
                right: 0
            )
            .BackgroundColor(Colors.Transparent)
            .BindCommand(nameof(DeleteCommand), source: this)
            .Bind(
                VisualElement.IsVisibleProperty,
                nameof(ViewModel.CanDelete),
                source: ViewModel
            );
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// The busy indicator covers the whole save. IsEditState picks EditAsync for an existing task
    /// or AddAsync for a new one. The indicator is hidden before the result is checked, and a toast
    /// appears only when the call returned true.
    /// </summary>
    private async Task OnSaveAsync()
    {
        await _busyIndicatorService.ShowAsync(AppStrings.TaskDetailSavingMessage);
        bool result;

        if (ViewModel.IsEditState)
        {
            result = await ViewModel.EditAsync();
        }
        else
        {
            result = await ViewModel.AddAsync();
        }

        await _busyIndicatorService.HideAsync();

        if (result)
            _toastService.Show(AppStrings.TaskDetailSaveToast);
    }

    private async Task OnCancelAsync()
    {
        await ViewModel.CloseViewAsync();
    }

    /// <summary>
    /// Deletion runs only from the dialog's positive button. The negative button has no command,
    /// and tapping outside also cancels, so either way nothing is deleted.
    /// </summary>
    private async Task OnDeleteAsync()
    {
        var request = new ConfirmDialogRequest
        {
            Title = AppStrings.TaskDetailDeleteTaskCaption,
            Message = AppStrings.TaskDetailDeleteTaskAlert,

            PositiveButton = new ConfirmDialogOptionButton
            {
                Caption = AppStrings.Delete,

                Command = new AsyncRelayCommand(async () =>
                {
                    // Same pattern as saving: indicator shown, DeleteAsync awaited, indicator
                    // hidden, and a toast shown only on a true result.
                    await _busyIndicatorService.ShowAsync(AppStrings.TaskDetailDeletingMessage);
                    var result = await ViewModel.DeleteAsync();
                    await _busyIndicatorService.HideAsync();

                    if (result)
                        _toastService.Show(AppStrings.TaskDetailDeleteToast);
                })
            },

            NegativeButton = new ConfirmDialogOptionButton
            {
                Caption = AppStrings.No
            },

            EnableTapOutsideToCancel = true
        };

        await _dialogService.ConfirmAsync(request);
    }

    private async Task OnAssignStaffAsync()
    {
        await ViewModel.AssignStaffAsync();
    }
    #endregion

    /// <summary>
    /// Hardware back runs the same close path as Cancel; returning true suppresses the default back
    /// behaviour.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // Execute starts a new command instance without awaiting it, so CloseViewAsync completes
        // after this method has returned.
        CancelCommand.Execute(null);

        return true;
    }

    /// <summary>
    /// The null checks cover fields that are set only once rendering has run. Detaching the
    /// handlers stops the cells from calling into this page or the view model after disposal.
    /// </summary>
    protected override void OnDispose()
    {
        base.OnDispose();

        if (ColorPicker != null)
            ColorPicker.OnTapped -= ViewModel.OnColorCellTapped;

        if (StaffList != null)
            StaffList.OnTapped -= OnStaffTapped;
    }
}
