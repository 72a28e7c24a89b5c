/*
 * Shows the view model's PaymentUrl in a hybrid web view below a title bar, and sends script
 * messages from the page to the view model's command. The constructor builds the whole layout
 * once, so the web view and loading fields are set before any navigation event or disposal. A
 * looping animation covers the page until a navigation succeeds and clears IsLoading. A failed
 * navigation shows a network error and dismisses the view. ShowDoneButton switches between a close
 * button in the bar and a Done button over the bottom of the page.
 */
using CommunityToolkit.Maui.Markup;
using JalneTia.Common.Pages.Common.Controls.HybridWebView;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;
using HybridWebView = JalneTia.Common.Pages.Common.Controls.HybridWebView.HybridWebView;
using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Interfaces;

namespace JalneTia;

public class WebPaymentView : MauiView<WebPaymentViewModel>
{
	/// <summary>
	/// Row members share values: NavBar, Full and Bar are 0, and WebView and Line are 1, so each
	/// grid uses only the names that fit its own layout.
	/// </summary>
	enum Row { NavBar, WebView, Full = 0, Bar = 0, Line }
	enum Column { Full }
	readonly IDialogService _dialogService;
	AnimationComponent? _loadingView;
	HybridWebView? _webView;
	public WebPaymentView(WebPaymentViewModel viewModel) : base(viewModel)
	{
		_dialogService = AppContext.GetService<IDialogService>();
		BindingContext = viewModel;
		Content = Render();
	}

	/// <summary>
	/// The Done button goes in the same row as the web view, so it sits over the page's bottom edge
	/// instead of taking its own row.
	/// </summary>
	View Render() =>
		new Grid
		{
			RowDefinitions = Rows.Define(
				(Row.NavBar, Auto),
				(Row.WebView, Star)),
			ColumnDefinitions = Columns.Define(
				(Column.Full, Star)),

			Children =
			{
				RenderNavigationBar()
					.Row(Row.NavBar),
				RenderWebView()
					.Row(Row.WebView),
				RenderDoneButton()
					.Row(Row.WebView)
			}
		}.BackgroundColor(StyleHelper.NavigationBackgroundColor);

	View RenderWebView()
	{
		var stackLay = new Grid
		{
			RowDefinitions = Rows.Define(
				(Row.Full, Star)),
			ColumnDefinitions = Columns.Define(
				(Column.Full, Star)),
		}.Fill();

		_loadingView = new AnimationComponent
		{
			AutoPlay = true,
			AnimationSource = "skeleton_loading_animation.json",
			RepeatMode = Common.Models.AnimationRepeatMode.Infinite,
		}.Fill().Padding(20, 10).Column(Column.Full).Row(Row.Full).BackgroundColor(Colors.Transparent).Bind(IsVisibleProperty, nameof(ViewModel.IsLoading), source: ViewModel);

		_webView = new HybridWebView
		{
			AutomationId = "Webview"
		}.Column(Column.Full).Row(Row.Full).Fill().Bind(WebView.SourceProperty, nameof(ViewModel.PaymentUrl), source: ViewModel).Bind(HybridWebView.OnJSCommandProperty, nameof(ViewModel.OnJSMessageReceivedCommand), source: ViewModel);

		_webView.Navigated += OnNavigated;

		stackLay.Children.Add(_webView);
		// Added after the web view so the animation is drawn on top of the page while it is
		// visible.
		stackLay.Children.Add(_loadingView);
		
		return stackLay;
	}
	/// <summary>
	/// This is async void because it is an event handler. Navigated can fire on every navigation,
	/// so a failure after the first load also dismisses the view.
	/// </summary>
	async void OnNavigated (object? sender, WebNavigatedEventArgs args)
    {
		if (args.Result is WebNavigationResult.Success)
		{
			ViewModel.IsLoading = false;
		}
		else
		{
			await _dialogService.AlertAsync(null, AppStrings.GenericNetworkErrorMessage);
			await ViewModel.DismissModalViewAsync(TransitionAnimation.Slide);
        }
    }
	View RenderNavigationBar()
	{
		return new Grid
		{
			RowDefinitions = Rows.Define(
				(Row.Bar, 44),
				(Row.Line, 1)),
			ColumnDefinitions = Columns.Define(
				(Column.Full, Star)),
			Children =
				{
						RenderTitle().Row(Row.Bar),
						RenderCloseButton().Row(Row.Bar),
						new BoxView { }
							.Row(Row.Line)
							.BackgroundColor(StyleHelper.Concrete)
							.FillHorizontal()
							.Height(1),
				}
		};
	}


	View RenderCloseButton()
	{
		var result = new ToolbarButton
		{
			AutomationId = "CloseButton",
			CornerRadius = 15,
			ImageSource = new FontSource
			{
				GlyphColor = StyleHelper.Coal,
				GlyphFontFamily = FontImageSourceType.FontAwesomeSolid,
				GlyphSize = 15,
				Glyph = "×"
			},
			Command = new Command(ViewModel.DismissView)
		}.BackgroundColor(StyleHelper.Paper).Height(30).Width(30).MinWidth(30).Padding(0).End().Margin(20, 7);
		// The converter inverts ShowDoneButton, so this button is visible only while the Done
		// button is hidden, and exactly one of the two shows at a time.
		result.Bind(IsVisibleProperty, nameof(ViewModel.ShowDoneButton),convert: (bool source)=> !source, source: ViewModel);
		return result;
		
		
	}

	View RenderTitle() =>
		new Label
		{
			AutomationId = "ToolbarTitle"
		}.FontSize(18d)
		.Bold().TextColor(StyleHelper.TextColor).Text(AppStrings.TakeOnsiteWebPaymentTitle).CenterVertical().FillHorizontal().TextCenterHorizontal();

	View RenderDoneButton()
	{
		var result = new Button
		{
			AutomationId = "DoneButton",
			BorderColor = StyleHelper.BlueprintNew,
			BorderWidth = 1.5,
			CornerRadius = 8
		}.FillHorizontal().Bottom().Margin(16, 10).Height(50)
			.BackgroundColor(Colors.White)
			.TextColor(StyleHelper.BlueprintNew).Text(AppStrings.Done).FontSize(17).BindCommand(nameof(ViewModel.DoneCommand), ViewModel);

		result.Bind(IsVisibleProperty, nameof(ViewModel.ShowDoneButton), source: ViewModel);
		return result;

	}
	protected override void OnDispose()
	{
		// The null-forgiving operator relies on the constructor having called Render, which sets
		// _webView.
		_webView!.Navigated -= OnNavigated;
		base.OnDispose();
	}
}
