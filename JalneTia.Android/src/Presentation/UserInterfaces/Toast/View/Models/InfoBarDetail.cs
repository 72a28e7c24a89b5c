/*
 * Describes one toast: an optional icon, optional title and message lines, and a display duration
 * that defaults to two seconds.
 */
using Microsoft.Maui.Controls;

namespace JalneTia.Presentation.UserInterfaces.Toast.View.Models;

public class InfoBarDetail
{
	public ImageSource? Icon { get; set; }

	public InfoBarTextDetail? TitleDetail { get; set; }

	public InfoBarTextDetail? MessageDetail { get; set; }

	public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2);
}
