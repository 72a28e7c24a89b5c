/*
 * Generic pick-list screen that shows the view model's ItemSelections as tick rows and reports the
 * choice back through SelectItemViewModel<T>. The toolbar buttons depend on the view model's flags
 * for cancel, back, multi-select, add-new and next-step. In single-select mode a tap completes the
 * choice at once. In multi-select mode OnItemClick does nothing, and a Done or Next button
 * finishes. The list handlers forward to protected virtual On... methods, so subclasses can
 * replace how rows are created, bound or clicked.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Content;
using Android.Views;
using Color = Android.Graphics.Color;

namespace JalneTia
{
  public class SelectItemView<T> : ToolBarContentView<SelectItemViewModel<T>>
  {
    public ListView ListView { get; set; }

    public SelectItemView(MainActivity mainActivity, SelectItemViewModel<T> viewModel) : base(mainActivity, viewModel)
    {
    }

    protected override void InitializeToolBar(ToolBar toolBar)
    {
      toolBar.Title = this.ViewModel.Caption;

      //Left view
      if (this.ViewModel.AllowCancel || this.ViewModel.AllowBack)
      {
        // Cancel wins when both flags are set; either button runs CancelSelectItems.
        var cancelButtonType = this.ViewModel.AllowCancel ? SystemButtonType.Cancel : SystemButtonType.Back;
        var button = new ToolBarButton(this.Context, cancelButtonType, this.ViewModel.CancelSelectItems);
        toolBar.LeftView = button;
      }
      else if (this.ViewModel.ViewPresentationStyle == ViewPresentationStyle.Default)
      {
        // With neither cancel nor back allowed, a plain back button that pops the screen is added,
        // and only in the Default presentation style.
        ToolBarButton backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
        toolBar.LeftView = backButton;
      }

      //Right views
      List<ToolBarButton> rightViews = new List<ToolBarButton>();


      if (this.ViewModel.AllowMultiSelect)
      {
        // In multi-select the finishing button is added when the style is not Default or a cancel
        // or back button exists. In Default style with neither flag, only the pop-back button is
        // shown.
        if ((this.ViewModel.ViewPresentationStyle != ViewPresentationStyle.Default || this.ViewModel.AllowCancel ||
             this.ViewModel.AllowBack))
        {
          // Next is used when the view model has a further step, otherwise Done; both call
          // SelectItemsCompleted.
          SystemButtonType rightButtonType = this.ViewModel.HasNextStep ? SystemButtonType.Next : SystemButtonType.Done;
          ToolBarButton doneButton = new ToolBarButton(Context, rightButtonType, () => this.ViewModel.SelectItemsCompleted());
          rightViews.Add(doneButton);
        }
      }

      if (this.ViewModel.AllowAddNew)
      {
        ToolBarButton addButton = new ToolBarButton(Context, SystemButtonType.Add, () => this.ViewModel.RaiseAddNew());
        rightViews.Add(addButton);
      }

      toolBar.RightViews = rightViews;
    }

    protected override void InitializeContent(ContentHolder contentHolder)
    {
      this.ListView = new ListView(Context);
      this.InitializeListView(this.ListView);
      contentHolder.SetContentView(this.ListView);
    }

    protected override void OnDialogBackPressed()
    {
      // A back press in dialog mode cancels when cancel or back is allowed; otherwise it calls
      // SelectItemsCompleted.
      if (this.ViewModel.AllowCancel || this.ViewModel.AllowBack)
      {
        this.ViewModel.CancelSelectItems();
      }
      else
      {
        this.ViewModel.SelectItemsCompleted();
      }
    }

    protected virtual void InitializeListView(ListView listView)
    {
      listView.GetItemView += this.listView_GetItemView;
      listView.BindItemView += this.listView_BindItemView;
      listView.ItemClick += this.listView_ItemClick;
      listView.IsNoItemsHintVisible = this.ViewModel.ShowNoItemsCaption;
      listView.NoItemsHint = this.ViewModel.NoItemsCaption;
      listView.ItemsSource = this.ViewModel.ItemSelections;

      // This is true when ItemSelections has at least one entry. An empty source at set-up hides
      // the list and paints this view's own background instead.
      var isNoItemsHintVisible = this.ViewModel.ItemSelections.Any();

      if (!isNoItemsHintVisible)
      {
        listView.Visibility = ViewStates.Gone; //this is required for SegmentedControl to hide correctly.
        this.SetBackgroundColor(ColorHelper.Paper);
      }
    }

    private void listView_GetItemView(object sender, GetListItemEventArgs e)
    {
      this.OnGetItemView(e);
    }

    protected virtual void OnGetItemView(GetListItemEventArgs e)
    {
      // Multi-select uses a tick row, and single-select uses a radio-style tick row.
      if (this.ViewModel.AllowMultiSelect)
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
      this.OnBindItemView(e);
    }

    protected virtual void OnBindItemView(BindListItemEventArgs e)
    {
      // Rows are reused, so the bindings left from an earlier selection are cleared before the new
      // ones are added.
      var itemSelection = (ItemSelection<T>)e.Item;
      var itemView = (ListTickView)e.View;
      itemView.Bindings.Clear();

      // With a display member the text follows Item.<member>; for example, a member "Name" gives
      // the path "Item.Name". Without one, the text is a single ToString of the item and does not
      // track later changes.
      if (this.ViewModel.ItemDisplayMember != null)
      {
        itemView.Bindings.Add(nameof(itemView.Text), itemSelection, $"{nameof(itemSelection.Item)}.{this.ViewModel.ItemDisplayMember}", BindingMode.OneWay);
      }
      else
      {
        itemView.Text = itemSelection.Item.ToString();
      }

      // IsChecked is bound to IsSelected without an explicit mode, so the binding's default mode
      // applies.
      itemView.Bindings.Add(nameof(itemView.IsChecked), itemSelection, nameof(itemSelection.IsSelected));

      // Highlighting only applies to items that implement ISelectionItem. The converter returns
      // the item's HighlightColour when the item is selected and null otherwise.
      if (this.ViewModel.ShowSelectionHighlightColour)
      {
        var thisCast = itemSelection.Item as ISelectionItem;

        if (thisCast != null)
        {
          itemView.Bindings.Add("BackgroundColor", itemSelection, nameof(itemSelection.IsSelected), BindingMode.OneWay,
                                new SelectionItemToColorTypeConverter(thisCast));
        }
      }
    }

    private void listView_ItemClick(object sender, ListItemClickEventArgs e)
    {
      // Accessory-view rows are passed on only while enabled; all other rows are always passed on.
      var accessoryView = e.View as ListAccessoryView;

      if (accessoryView != null)
      {
        if (accessoryView.IsEnabled)
        {
          this.OnItemClick(e);
        }
      }
      else
      {
        this.OnItemClick(e);
      }
    }

    protected virtual void OnItemClick(ListItemClickEventArgs e)
    {
      // Multi-select taps are not handled here; only single-select completes on a tap.
      if (this.ViewModel.AllowMultiSelect)
      {
        return;
      }

      var itemSelection = e.Item as ItemSelection<T>;

      if (itemSelection == null)
      {
        return;
      }

      this.ViewModel.SelectSingleItemCompleted(itemSelection.Item);
      // After the item is reported, its selection flag is reset, which leaves the row unticked.
      itemSelection.IsSelected = false;
    }
  }
}
