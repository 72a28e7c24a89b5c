/*
 * Builds a one-row list cell with a title and an optional required marker, a slot for a badge view
 * supplied from outside, right-aligned detail text and a chevron accessory. The constructor calls
 * Render once, and Render binds each child to this cell's bindable properties, so later property
 * changes update the existing views in place without rebuilding them. Taps on the cell go through
 * OnCellTapped, which raises OnTapped and then runs TapCommand. It clears CanInteract for the
 * whole run, which blocks further taps and switches the bound colours and the chevron.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using Mellatra.Core.Extensions;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;
using Text = Microsoft.Maui.Controls.Span;

namespace JalneTia;

public class ListTextViewCell : CellViewLayout
{
	/// <summary>
	/// Registered under the name AccessoryViewType. The default is None, which leaves the accessory
	/// image with no source and hidden.
	/// </summary>
	public static readonly BindableProperty AccessoryViewProperty =
		BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(ListTextViewCell),
				AccessoryViewType.None, Microsoft.Maui.Controls.BindingMode.TwoWay);

	/// <summary>
	/// The assigned view is shown inside the ContentView in column 1. A null value leaves that
	/// column empty, and because its width is Auto it collapses to nothing.
	/// </summary>
	public static readonly BindableProperty BadgeContainerProperty =
		BindableProperty.Create(nameof(BadgeContainer), typeof(View), typeof(ListTextViewCell),
				null, Microsoft.Maui.Controls.BindingMode.TwoWay);

	public static readonly BindableProperty TapCommandProperty =
		BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(ListTextViewCell), null, Microsoft.Maui.Controls.BindingMode.TwoWay);

	public static readonly BindableProperty TapCommandParameterProperty =
		BindableProperty.Create(nameof(TapCommandParameter), typeof(object), typeof(ListTextViewCell), null, Microsoft.Maui.Controls.BindingMode.TwoWay);

	public AccessoryViewType AccessoryViewType
	{
		get => (AccessoryViewType) GetValue(AccessoryViewProperty);
		set => SetValue(AccessoryViewProperty, value);
	}

	public View BadgeContainer
	{
		get => (View)GetValue(BadgeContainerProperty);
		set => SetValue(BadgeContainerProperty, value);
	}

	public event EventHandler OnTapped;

	public ICommand TapCommand
	{
		get => (ICommand)GetValue(TapCommandProperty);
		set => SetValue(TapCommandProperty, value);
	}

	public object TapCommandParameter
	{
		get => GetValue(TapCommandParameterProperty);
		set => SetValue(TapCommandParameterProperty, value);
	}

	public ListTextViewCell()
	{
		Content = Render();
	}

	View Render()
	{
		// The title, badge and accessory columns size to their content, and the detail column
		// takes the width that remains.
		var content = new Grid
		{
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)),
			RowDefinitions = new RowDefinitionCollection(
				new RowDefinition(GridLength.Star)),
			Children =
			{
				RenderTitleLabel()
					.Column(0)
					.Row(0)
					.CenterVertical(),

				RenderBadgeContainer()
					.Column(1)
					.Row(0)
					.CenterVertical(),

				RenderDetailLabel()
					.Column(2)
					.Row(0)
					.CenterVertical(),

				RenderAccessoryView()
					.Column(3)
					.Row(0)
					.CenterVertical()
			}
		}.Fill().Padding(12, 5);

		// The recognizer is attached to the whole grid, so a tap anywhere in the padded cell
		// reaches OnCellTapped.
		var tapGestureRecognizer = new TapGestureRecognizer();
		tapGestureRecognizer.Tapped += OnCellTapped;
		content.GestureRecognizers.Add(tapGestureRecognizer);

		return content;
	}

	/// <summary>
	/// The colour converter receives its tuple in the same order as the paths list: title colour,
	/// disabled colour, IsEnabled, CanInteract. The title colour is used only when both flags are
	/// true. For example, while a tap command is still running CanInteract is false, so the title
	/// shows DisabledTextColor. The second span's initial "*" is replaced by its binding, which
	/// gives " *" when IsRequired is set and an empty string otherwise.
	/// </summary>
	View RenderTitleLabel() =>
		new Label()
		{
			FormattedText = new FormattedString()
			{
				Spans =
				{
					new Text()
						.Bind(Text.TextProperty,
							source: this,
							path: nameof(TitleText))
						.Bind(Text.TextColorProperty,
							convert: ((Color, Color, bool, bool) parameter) =>
								parameter.Item3 && parameter.Item4 ? parameter.Item1 : parameter.Item2,
							mode: Microsoft.Maui.Controls.BindingMode.OneWay,
							source: this,
							paths: new[]
							{
								nameof(TitleTextColor),
								nameof(DisabledTextColor),
								nameof(IsEnabled),
								nameof(CanInteract)
							}),
					new Text { Text = "*", TextColor = StyleHelper.Laser }
						.Bind(Text.TextProperty,
							convert: (bool isRequired) =>
								isRequired ? " *" : string.Empty,
							mode: Microsoft.Maui.Controls.BindingMode.OneWay,
							source: this,
							path: nameof(IsRequired)),
				}
			}
		}
		.FontSize(17)
		.Margins(right: 4);

	View RenderBadgeContainer() =>
		new ContentView()
			.Bind(ContentView.ContentProperty,
				path: nameof(BadgeContainer),
				source: this)
			.Center();

	/// <summary>
	/// The label is hidden whenever DetailText is null or empty, so its 40-unit minimum width is
	/// not kept for an empty value.
	/// </summary>
	View RenderDetailLabel() =>
		new Label()
		{
			MinimumWidthRequest = 40
		}
		.TextEnd()
		.FontSize(17)
		.Bind(Label.TextProperty,
			path: nameof(DetailText),
			source: this)
		.Bind(Label.TextColorProperty,
			convert: ((Color, Color, bool, bool) parameter) =>
				parameter.Item3 && parameter.Item4 ? parameter.Item1 : parameter.Item2,
			mode: Microsoft.Maui.Controls.BindingMode.OneWay,
			source: this,
			paths: new[]
			{
				nameof(DetailTextColor),
				nameof(DisabledTextColor),
				nameof(IsEnabled),
				nameof(CanInteract)
			})
		.Bind(VisualElement.IsVisibleProperty,
			convert: (string detailText) => !string.IsNullOrEmpty(detailText),
			path: nameof(DetailText),
			source: this);

	/// <summary>
	/// The source is null for None. Visibility also needs both IsEnabled and CanInteract, so the
	/// chevron disappears while a tap is being handled.
	/// </summary>
	View RenderAccessoryView() =>
		new Image()
		{
		}
		.Margins(left: 11)
		.Size(width: 12, height: 12)
		.Bind(Image.SourceProperty,
			convert: (AccessoryViewType accessoryViewType) =>
			{
				if (accessoryViewType == AccessoryViewType.None) return null;

				return new FontSource
				{
					GlyphFontFamily = FontImageSourceType.FontAwesomeRegular,
					GlyphSize = 12,
					Glyph = "〉",
					GlyphColor = StyleHelper.Concrete
				};
			},
			path: nameof(AccessoryViewType),
			source: this)
		.Bind(IsVisibleProperty,
			convert: ((AccessoryViewType accessoryViewType, bool isEnabled, bool canInteract) parameter) =>
				parameter.accessoryViewType != AccessoryViewType.None && parameter.isEnabled && parameter.canInteract,
			paths: new[]
			{
				nameof(AccessoryViewType),
				nameof(IsEnabled),
				nameof(CanInteract)
			},
			source: this);

	/// <summary>
	/// This handler is async void because it serves as an event handler. The guard drops taps that
	/// arrive while the cell is disabled or a previous tap is still running.
	/// </summary>
	protected virtual async void OnCellTapped(object sender, EventArgs e)
	{
		if(!IsEnabled || !CanInteract)
			return;

		// This is cleared before any handler runs, so a second tap that arrives during the await
		// returns at the guard.
		CanInteract = false;

		try
		{
			OnTapped?.Invoke(this, e);
			// CanExecute is asked with TapCommandParameter, the same parameter the command
			// runs with.
			if (TapCommand != null && TapCommand.CanExecute(TapCommandParameter))
				await TapCommand.RunAsync(TapCommandParameter);
		}
		finally
		{
			// Running this in finally restores interaction even if OnTapped or the command throws.
			CanInteract = true;
		}
	}
}
