/*
 * Lists purchase orders or supplier invoices, switched by a four-button radio bar in the toolbar
 * that is bound to the view model's Filter. The search box, the paged "show next" button and the
 * pull-to-refresh override all call back into the view model, and each event's callback waits for
 * the async reload. Rows are built by two handlers that test the same Filter condition: one picks
 * a purchase order or supplier invoice row view type, the other binds the matching entity. Tapping
 * a row, or the floating action button, hands control to the view model to edit or add a purchase.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Lottie.Forms;
using JalneTia.Common;
using Xamarin.Forms.Platform.Android;
using Java.Lang;
using SearchView = Android.Widget.SearchView;

namespace JalneTia
{
  public class PurchasesListView : ToolBarSearchViewListView<PurchasesListViewModel>
  {      
    public PurchasesListView(MainActivity mainActivity, PurchasesListViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }

    #region Overrides
    /// <summary>
    /// Returning true requests the floating action button that InitializeFab wires up.
    /// </summary>
    protected override bool UseFloatingActionButton
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// async void: the override returns as soon as the await starts, so callers cannot wait for the
    /// refresh to finish.
    /// </summary>
    protected override async void RefreshList()
    {
      await ViewModel.RefreshPurchases();
    }


    /// <summary>
    /// Detaches the handler attached in InitializeFab and unbinds the radio bar created in
    /// InitializeToolBar, so both must have run before unbinding.
    /// </summary>
    protected override void OnUnbind()
    {
        FloatingActionButton.Click -= OnFloatingActionClicked;
      _radioBarFilter.Unbind();

      base.OnUnbind();
    }
    #endregion


    #region Initialize
    protected override void InitializeToolBar(ToolBar toolBar)
    {
      // The radio bar is kept in a field so OnUnbind can release its Filter binding.
      _radioBarFilter = new RadioBar(Context);
      _radioBarFilter.AddButton(AppStrings.DraftPurchaseOrders, null, PurchasesListFilter.DraftPurchaseOrders);
      _radioBarFilter.AddButton(AppStrings.AllPurchaseOrders, null, PurchasesListFilter.AllPurchaseOrders);
      _radioBarFilter.AddButton(AppStrings.DraftSupplierInvoices, null, PurchasesListFilter.DraftSupplierInvoices);
      _radioBarFilter.AddButton(AppStrings.AllSupplierInvoices, null, PurchasesListFilter.AllSupplierInvoices);
      _radioBarFilter.Bindings.Add("SelectedValue", ViewModel, "Filter");
      // On each touch the screen name is sent with the selected filter appended. For example, with
      // screen name "Purchases" the text is "Purchases - " followed by SelectedValue.ToString().
      _radioBarFilter.Touch += (s, e) =>
      {
        ViewModel.SendScreenData($"{ViewModel.ScreenName} - {_radioBarFilter.SelectedValue.ToString()}");
      };

      // Layout is suspended while the title view and fill setting change, then resumed once.
      toolBar.SuspendLayout();
      toolBar.AllowTitleViewToFillRemainingSpace = true;
      toolBar.TitleView = _radioBarFilter;
      toolBar.ResumeLayout();
    }

    protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
    {
      // search
      searchViewToolBar.Search += async (s, e) =>
      {
        // The search callback is invoked only after the reload completes.
        await ViewModel.RefreshPurchases();
        e.Callback();
      };

      //search view.
      searchViewToolBar.Bindings.Add("Text", ViewModel, "SearchText");
      searchViewToolBar.Bindings.Add("Hint", ViewModel, "SearchCaption", BindingMode.OneWay);
    }

    protected override void InitializeListView(ListView listView)
    {
      // list view
      listView.EnableClickThrottling = true;
      //content area binding
      listView.Bindings.Add("NoItemsHint", ViewModel, "NoItemsCaption", BindingMode.OneWay);
      listView.IsNoItemsHintVisible = true;
      // load more button
      listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
      listView.Bindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible");
      listView.RequestMoreItems += async (s, e) =>
      {
        // Waits for the next page to load before signalling the list through the callback.
        await ViewModel.GetMorePurchases();
        e.Callback();
      };

      //item bindings.
      listView.GetItemViewType += (s, e) =>
      {
          // Both draft and all purchase order filters use the purchase order row view. Every other
          // Filter value, including both supplier invoice filters, falls through to the supplier
          // invoice row view.
          if (ViewModel.Filter == PurchasesListFilter.AllPurchaseOrders || ViewModel.Filter == PurchasesListFilter.DraftPurchaseOrders)
          {
              e.ViewType = typeof(PurchaseListStatusView);
          }
          else
          {
              e.ViewType = typeof(SupplierInvoiceListStatusView);
          }
      };

      listView.BindItemView += (s, e) =>
      {
          // This must test the same condition as GetItemViewType so each row view receives its
          // matching entity type. If the item is not of that type, the "as" cast yields null and
          // BoundEntity is cleared.
          if (ViewModel.Filter == PurchasesListFilter.AllPurchaseOrders || ViewModel.Filter == PurchasesListFilter.DraftPurchaseOrders)
          {
              var purchase = e.Item as PurchaseOrderEntity;
              var listView = e.View as PurchaseListStatusView;
              if (listView != null)
              {
                  listView.BoundEntity = purchase;
              }
          }
          else
          {
              var purchaseInvoice = e.Item as SupplierInvoiceEntity;
              var listView = e.View as SupplierInvoiceListStatusView;
              if (listView != null)
              {
                  listView.BoundEntity = purchaseInvoice;
              }
          }

      };

      listView.ItemClick += (s, e) =>
      {
        // The item is cast directly to Entity, so an item of any other type throws here.
        var entity = (Entity)e.Item;
        ViewModel.EditPurchase(entity);
      };

      listView.ItemsSource = ViewModel.Purchases;
    }

    protected override void InitializeFab()
    {
      // The click handler is attached only after the base has set up the button.
      base.InitializeFab();

      FloatingActionButton.Click += OnFloatingActionClicked;
    }
    #endregion

    private void OnFloatingActionClicked(object sender, EventArgs e)
    {
      ViewModel.AddNewPurchase();
    }

    #region Private Methods

    protected override void OnShow()
    {
      ViewModel.SendScreenData();
      base.OnShow();
    }

    #endregion

    #region Variable

    RadioBar _radioBarFilter;

    #endregion
  }
}
