/*
 * Shows action items as tick rows: checkboxes when multi-select is allowed and radio-style rows
 * otherwise. Title, description, enabled state and selection are bound per row. Rows whose action
 * carries a coach mark are tracked in a list. After each workspace layout, a coach mark is placed
 * over every tracked row. Coach mark updates are switched on when the view is shown, and switched
 * off and cleaned up when it is hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Android.App;
using Android.Views;

using EasyCoachMark;
using AndroidX.Core.Content;

namespace JalneTia
{
	public class SelectActionItemView : SelectItemView<ActionItem>
	{
		/// <summary>
		/// Pairs each action with its row view for placing coach marks after layout. A row view is
		/// listed at most once, for the action it is currently bound to.
		/// </summary>
		private List<Tuple<ActionItem, ListTickMessageView>> _elementsWithCoachMarks;

		public SelectActionItemView(MainActivity mainActivity, SelectItemViewModel<ActionItem> viewModel)
			: base(mainActivity, viewModel)
		{
			_elementsWithCoachMarks = new List<Tuple<ActionItem, ListTickMessageView>>();
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			// Radio-style rows are used when only one action may be chosen.
			ListTickMessageView listItemView = ViewModel.AllowMultiSelect
				? new ListTickMessageView(Context)
				: new ListRadioTickMessageView(Context);

			var titleTextColor = ViewModel.HighlightItemTitle ? Resource.Color.ListTickMessageTitleHighlighted : Resource.Color.ListTickMessageTitle;

			listItemView.DisabledBackgroundColor = ColorHelper.FromHexString(StyleHelper.Aluminium);
			listItemView.SetTitleTextColor(ContextCompat.GetColorStateList(Context, titleTextColor));
			// When ShowNoItemsAccessory is set, both the check icon and the right accessory are
			// hidden.
			listItemView.ShowCheckIcon = !ViewModel.ShowNoItemsAccessory;

			if (ViewModel.ShowNoItemsAccessory)
			{
				listItemView.RightItemAccessoryType = ListItemAccessoryType.Gone;
			}

			e.View = listItemView;
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			ListTickMessageView view = (ListTickMessageView)e.View;
			ItemSelection<ActionItem> selection = (ItemSelection<ActionItem>)e.Item;
			ActionItem actionItem = selection.Item;

			// Rows are recycled, so this view's entry for a previously bound action is removed
			// before it is re-added for the new one.
			_elementsWithCoachMarks.RemoveAll(t => t.Item2 == view);
			if(actionItem.CoachMark != null)
			{
				_elementsWithCoachMarks.Add(new Tuple<ActionItem, ListTickMessageView>(actionItem, view));
			}

			view.Bindings.Clear();
			view.Bindings.Add(nameof(ListTickMessageView.TitleText), actionItem, nameof(ActionItem.Caption), BindingMode.OneWay);
			view.Bindings.Add(nameof(ListTickMessageView.DetailText), actionItem, nameof(ActionItem.Description), BindingMode.OneWay);
			view.Bindings.Add(nameof(ListTickMessageView.IsEnabled), actionItem, nameof(ActionItem.IsEnabled), BindingMode.OneWay);
			view.Bindings.Add(nameof(ListTickMessageView.IsChecked), selection, nameof(ItemSelection<ActionItem>.IsSelected));
		}

		protected override void OnShow()
		{
			base.OnShow();

			Workspace.LayoutChange += WorkspaceLayoutChange;
			// Updates are enabled after the layout handler is attached, so the next layout can
			// place coach marks at once.
			CoachMarkViewManager.UpdatesEnabled = true;
		}

		protected override void OnHide()
		{
			Workspace.LayoutChange -= WorkspaceLayoutChange;
			CoachMarkViewManager.UpdatesEnabled = false;
			// Cleaning after disabling updates removes the marks shown on screen, so they do not
			// remain over the next view.
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		private void WorkspaceLayoutChange(object sender, View.LayoutChangeEventArgs e)
		{
			PointF arrowOffset = new PointF(25, 17);
			foreach(var coachMarkData in _elementsWithCoachMarks)
			{
				// The coach mark is hosted in the list view's grandparent, and its frame is taken
				// from the tracked row view.
				CoachMarkViewManager.SetupCoachMarkForView(coachMarkData.Item1.CoachMark, (ViewGroup) ListView.Parent.Parent, coachMarkData.Item2, arrowOffset);
			}
		}
	}
}
