/*
 * Generic pick list for any item type. The toolbar buttons depend on the view model's cancel,
 * back, multi-select, add-new and presentation-style flags. The list is filled from
 * ItemSelections. Single-select finishes on the first tap through SelectSingleItemCompleted.
 * Multi-select relies on ticks bound two-way to IsSelected and finishes through the Done or
 * Forward button. Subclasses change the row type, the binding and the click handling through the
 * virtual On* methods; the private list event handlers only forward to them.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace JalneTia
{
	public class SelectItemView<T>: ToolBarContentView<SelectItemViewModel<T>>
	{
        public ListView ListView { get; set; }

		public SelectItemView (MainActivity mainActivity, SelectItemViewModel<T> viewModel) : base(mainActivity, viewModel)
		{
		}

		protected override void InitializeToolBar (ToolBar toolBar)
		{
			toolBar.Title = ViewModel.Caption;

			// Cancel wins when both AllowCancel and AllowBack are set. Either one routes to
			// CancelSelectItems. Without them, a workspace page still gets a Back button, but it
			// only pops the page.
			if (ViewModel.AllowCancel || ViewModel.AllowBack)
			{
                var button = new ToolBarButton(Context, ViewModel.AllowCancel ? SystemButtonType.Cancel : SystemButtonType.Back, () => OnCancelButtonClicked());
                toolBar.LeftView = button;
			}
			else if (ViewModel.PresentationStyle == ViewPresentationStyle.Workspace)
			{
                var button = new ToolBarButton(Context, SystemButtonType.Back, () => OnBackButtonClicked());
                toolBar.LeftView = button;
			}

			var rightViews = new List<ToolBarButton>();

			if (ViewModel.AllowMultiSelect)
			{
				// Multi-select gets a completion button unless this is a workspace page that
				// allows neither cancel nor back. It shows Forward when there is a next step and
				// Done otherwise.
				if (ViewModel.PresentationStyle != ViewPresentationStyle.Workspace || ViewModel.AllowCancel || ViewModel.AllowBack)
				{
				    var buttonType = ViewModel.HasNextStep ? SystemButtonType.Forward : SystemButtonType.Done;

                    var button = new ToolBarButton(Context, buttonType, () => OnDoneButtonClicked());
                    rightViews.Add(button);
				}
			}

			if (ViewModel.AllowAddNew)
			{
                var button = new ToolBarButton(Context, SystemButtonType.Add, () => OnAddButtonClicked());
                rightViews.Add(button);
			}

			toolBar.RightViews = rightViews;
		}

		protected override void InitializeContent (ContentHolder contentHolder)
		{
			ListView = new ListView(Context);
			InitializeListView(ListView);
			contentHolder.SetContentView(ListView);
		}

		/// <summary>
		/// The hardware back key cancels when cancel or back is allowed. Otherwise it completes the
		/// selection with false, the same call the Done button makes.
		/// </summary>
		protected override void OnDialogBackPressed()
		{
			if (ViewModel.AllowCancel || ViewModel.AllowBack)
			{
				ViewModel.CancelSelectItems();
				return;
			}

			ViewModel.SelectItemsCompleted(false);
		}		

		protected virtual void InitializeListView (ListView listView)
		{
			listView.GetItemView += listView_GetItemView;
			listView.BindItemView += listView_BindItemView;
			listView.ItemClick += listView_ItemClick;
			listView.IsNoItemsHintVisible = ViewModel.ShowNoItemsCaption;
			listView.NoItemsHint = ViewModel.NoItemsCaption;
			// If there are no selections at set-up, the list is hidden and the page background is
			// painted instead. This is checked only once, so items added later do not unhide the
			// list.
			listView.ItemsSource = ViewModel.ItemSelections;

			if (ViewModel.ItemSelections.Any()) return;

			listView.Visibility = ViewStates.Gone;
			SetBackgroundColor(ColorHelper.Paper);
		}

		private void listView_GetItemView(object sender, GetListItemEventArgs e)
		{
			OnGetItemView(e);
		}

		protected virtual void OnGetItemView (GetListItemEventArgs e)
		{
			if (ViewModel.AllowMultiSelect)
			{
				e.View = new ListTickView(Context);
			}
			else
			{
				e.View = new ListRadioTickView(Context);
			}
		}

		private void listView_BindItemView(object sender, BindListItemEventArgs e)
		{
			OnBindItemView(e);
		}

		/// <summary>
		/// Expects e.Item to be an ItemSelection&lt;T&gt; and e.View to be a ListTickView, and
		/// throws an invalid cast otherwise. The bindings are cleared first so a reused row stops
		/// following its previous item.
		/// </summary>
		protected virtual void OnBindItemView (BindListItemEventArgs e)
		{
			var itemSelection = (ItemSelection<T>)e.Item;
			var view = (ListTickView)e.View;

			view.LegacyBindings.Clear();

			if (ViewModel.ItemDisplayMember != null)
			{
				// Binds to the named member through the path "Item.<member>"; for example, member
				// "Name" gives "Item.Name".
				view.LegacyBindings.Add("Text", itemSelection, "Item." + ViewModel.ItemDisplayMember);
			}
			else
			{
				// Without a display member, the text is a one-time ToString snapshot and is not
				// updated afterwards.
				view.Text = itemSelection.Item.ToString();
			}

			view.LegacyBindings.Add("IsChecked", itemSelection, "IsSelected", LegacyBindingMode.TwoWay);

			if (ViewModel.ShowSelectionHighlightColour)
			{
                // Highlighting applies only to items that implement ISelectionItem; other items
                // keep default colours.
                var selectionItem = itemSelection.Item as ISelectionItem;
                if (selectionItem != null)
                {
                    view.LegacyBindings.Add("BackgroundColor", itemSelection, "IsSelected",
                                     LegacyBindingMode.OneWay, new SelectionItemToColorTypeConverter(selectionItem));
                }
			}
		}

		private void listView_ItemClick(object sender, ListItemClickEventArgs e)
		{
            // A click on a disabled accessory row is ignored; any other view always passes the
            // click on.
            var accessoryView = e.View as ListAccessoryView;
            if (accessoryView != null)
            {
                if (accessoryView.IsEnabled)
                {
                    OnItemClick(e);
                }
            }
            else
            {
                OnItemClick(e);
            }
		}

		protected virtual void OnItemClick (ListItemClickEventArgs e)
		{
			// In multi-select, taps are handled by the two-way tick binding, so nothing is done
			// here.
			if (ViewModel.AllowMultiSelect) return;

			var itemSelection = e.Item as ItemSelection<T>;
			if (itemSelection == null) return;

			ViewModel.SelectSingleItemCompleted(itemSelection.Item, false);
			// Clears the selection after reporting the item, so the row's two-way tick binding
			// unticks it.
			itemSelection.IsSelected = false;
		}
        
        private void OnCancelButtonClicked()
        {
            ViewModel.CancelSelectItems();
        }

        private void OnBackButtonClicked()
        {
            PopFromWorkspace(true);
        }

		private void OnDoneButtonClicked()
		{
			ViewModel.SelectItemsCompleted(false);
		}

        private void OnAddButtonClicked()
        {
            ViewModel.RaiseAddNew();
        }
    }
}
