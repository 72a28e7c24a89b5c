/*
 * A screen made of a toolbar and a content holder, both found by id in its inflated layout;
 * DialogView passes these two to its ConfigureDialog hook.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidView = Android.Views.View;

namespace JalneTia
{
	public class ToolBarContentView : MonoDroidView<ToolBarContentViewModel>
	{
		public ToolBar ToolBar { get; set; }
		public ContentHolder ContentHolder { get; set; }

		public ToolBarContentView(MainActivity mainActivity, ToolBarContentViewModel viewModel) : base(mainActivity, viewModel)
		{
			SetContentView(Resource.Layout.ToolBarContentView);

			ToolBar = FindViewById<ToolBar>(Resource.Id.toolBar);
			ContentHolder = FindViewById<ContentHolder>(Resource.Id.contentHolder);
		}
	}
}
