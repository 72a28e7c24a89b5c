using System.Windows.Input;
using Mellatra.Core.Extensions;

namespace JalneTia.Common.Views.Common.Controls.Modern.ListViews;

public partial class ListLoadMoreView : Grid
{
    /* =========================
     * 1. Bindable Properties
     * ========================= */

    /// <summary>
    /// Text hiển thị trên button (ví dụ: "Tải thêm").
    /// </summary>
    public static readonly BindableProperty LoadTextProperty =
        BindableProperty.Create(
            nameof(LoadText),
            typeof(string),
            typeof(ListLoadMoreView));

    public string LoadText
    {
        get => (string)GetValue(LoadTextProperty);
        set => SetValue(LoadTextProperty, value);
    }
    /// <summary>
    /// Text hiển thị khi đang tải (ví dụ: "Đang tải...").
    /// </summary>
    public static readonly BindableProperty LoadingTextProperty =
        BindableProperty.Create(
            nameof(LoadingText),
            typeof(string),
            typeof(ListLoadMoreView));
    public string LoadingText
    {
        get => (string)GetValue(LoadingTextProperty);
        set => SetValue(LoadingTextProperty, value);
    }
    /// <summary>
    /// Command được gọi khi click Load More.
    /// Có thể là void hoặc async/Task.
    /// </summary>
    public static readonly BindableProperty LoadCommandProperty =
        BindableProperty.Create(
            nameof(LoadCommand),
            typeof(ICommand),
            typeof(ListLoadMoreView));

    public ICommand LoadCommand
    {
        // Stays null until bound, and OnClicked checks for that before using it.
        get => (ICommand)GetValue(LoadCommandProperty);
        set => SetValue(LoadCommandProperty, value);
    }

    /// <summary>
    /// Parameter đi kèm Load More (nếu cần).
    /// </summary>
    public static readonly BindableProperty LoadCommandParameterProperty =
        BindableProperty.Create(
            nameof(LoadCommandParameter),
            typeof(object),
            typeof(ListLoadMoreView));

    public object LoadCommandParameter
    {
        // No cast is needed here: any object, including null, is passed as it stands to both
        // CanExecute and RunAsync.
        get => GetValue(LoadCommandParameterProperty);
        set => SetValue(LoadCommandParameterProperty, value);
    }

    /* =========================
     * 2. Constructor
     * ========================= */

    public ListLoadMoreView()
    {
        // Creates NormalState and LoadingState and wires OnClicked. SetLoadingState needs those
        // fields, so this must run first.
        InitializeComponent();
    }

    /* =========================
     * 3. UI Events
     * ========================= */

    private async void OnClicked(object sender, EventArgs e)
    {
        // With no command bound, or when CanExecute rejects the parameter, the tap does nothing
        // and the button stays visible. CanExecute is checked on every tap, with the same
        // parameter the command receives.
        if (LoadCommand == null || !LoadCommand.CanExecute(LoadCommandParameter))
            return;

        // Chuyển sang LoadingState
        SetLoadingState(true);

        try
        {
            // Chạy async / sync tùy loại Command
            await LoadCommand.RunAsync(LoadCommandParameter);
        }
        catch (Exception ex)
        {
            ex.HandleException();
        }
        finally
        {
            // Trả về NormalState
            SetLoadingState(false);
        }
    }

    /* =========================
     * 4. UI State Helper
     * ========================= */

    private void SetLoadingState(bool isLoading)
    {
        // The button and the loading grid share cell (0,0), so exactly one is shown at a time.
        // Hiding the button while loading means no second tap can start another load until the
        // command finishes.
        NormalState.IsVisible = !isLoading;
        LoadingState.IsVisible = isLoading;
    }
}
