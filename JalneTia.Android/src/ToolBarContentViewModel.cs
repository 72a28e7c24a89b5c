/*
 * Adds nothing to ViewModel; ToolBarContentView is typed on it.
 */
using Android.Content;
using Android.Graphics;
using AndroidView = Android.Views.View;

namespace JalneTia
{
	public class ToolBarContentViewModel : ViewModel
	{
	}
}
