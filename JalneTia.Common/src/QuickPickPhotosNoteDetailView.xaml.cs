/*
 * Adds no behavior; the constructor only passes its view model to the base media-note detail view.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Media;

namespace JalneTia;

public class QuickPickPhotosNoteDetailView : QuickMediaNoteDetailView
{
	public QuickPickPhotosNoteDetailView(QuickPickPhotosNoteDetailViewModel viewModel) : base(viewModel)
	{
		
	}
}
