/*
 * One line of toast text. Null color or size arguments keep the defaults,
 * StyleHelper.LightTextColor and 14. default(InfoBarTextDetail) skips those initializers, leaving
 * null text and color and size 0.
 */
using Microsoft.Maui.Graphics;

namespace JalneTia.Presentation.UserInterfaces.Toast.View.Models;

public struct InfoBarTextDetail
{
	public string Text { get; }

	public Color TextColor { get; } = StyleHelper.LightTextColor;

	public int TextSize { get; } = 14;

	public InfoBarTextDetail(string text, Color? textColor = null, int? textSize = null)
	{
		Text = text;

		if (textColor is not null)
		{
			TextColor = textColor;
		}

		if (textSize is not null)
		{
			TextSize = textSize.Value;
		}
	}
}
