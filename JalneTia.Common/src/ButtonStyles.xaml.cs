/*
 * Builds a resource dictionary of button styles: the XAML content loads first, then a code-built
 * action button style, cached in a static field, is stored under ActionButtonKey.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;

using static JalneTia.StyleHelper;
using static JalneTia.ButtonStyles;

namespace JalneTia;

public partial class ButtonStyles : ResourceDictionary
{
	public const string PrimaryButtonKey = "PrimaryButton";
	
	public const string ActionButtonKey = "ActionButton";
	public const string GraphicalActionSheetButtonKey = "GraphicalActionSheetButton";

	public const int StandardCornerRadius = 8;
	public const int StandardButtonHeight = 50;
	public const int StandardButtonFontSize = 17;

	private static Style<Button> _actionButton;
	/// <summary>
	/// The style is built on first access and then reused, so every ButtonStyles instance shares
	/// one Style&lt;Button&gt;.
	/// </summary>
	public static Style<Button> ActionButton => _actionButton ?? (_actionButton = new Style<Button>(
		(Button.HeightRequestProperty, StandardButtonHeight),
		(Button.FontSizeProperty, StandardButtonFontSize),
		(Button.BackgroundProperty, Blueprint),
		(Button.TextColorProperty, White),
		(Button.CornerRadiusProperty, StandardCornerRadius)));

	public ButtonStyles()
	{
		InitializeComponent();
		
		// This runs after InitializeComponent, so the code-built style is set once the XAML
		// resources exist.
		this[ActionButtonKey] = ActionButton.MauiStyle;
	}
}
