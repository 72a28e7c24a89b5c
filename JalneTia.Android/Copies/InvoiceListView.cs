/*
 * Builds the Android screen that lists invoices, with a filter bar as the toolbar title, a search
 * bar, a paged list, and a floating button that starts a new invoice. The base class calls the
 * Initialize hooks, and each hook wires controls to the view model through bindings and event
 * handlers. Showing the screen subscribes to workspace layout changes and turns coach mark updates
 * on, and hiding it undoes both. Unbinding relies on InitializeToolBar and InitializeFab having
 * run first, because it detaches what they attached.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Views;
using EasyCoachMark;
using JalneTia.Common;
using System.Windows.Input;
using Android.Widget;
using JalneTia.Common.Converters;
using ListView = JalneTia.Controls.ListView;

namespace JalneTia
{
	/// <summary>
	/// List of invoices workspace view
	/// </summary>
	public class InvoiceListView : ToolBarSearchViewListView<InvoiceListViewModel>
	{
		#region private fields

		/// <summary>
		/// Created in InitializeToolBar and unbound in OnUnbind, so it is null until the toolbar
		/// has been initialized.
		/// </summary>
		RadioBar _radioBarFilter;

		#endregion

		protected override bool UseFloatingActionButton
		{
			get { return true; }
		}


		#region Constructors

		public InvoiceListView ( MainActivity mainActivity, InvoiceListViewModel viewModel ) : base( mainActivity, viewModel )
		{
			
		}
		#endregion

		#region methods

		/// <summary>
		/// Refreshing is left to the view model, and the rows come from ViewModel.Invoices, which
		/// InitializeListView sets as the list's items source.
		/// </summary>
		protected async override void RefreshList()
		{
			await ViewModel.RefreshInvoices ();
		}

		protected override void OnUnbind()
		{
			// Removes the handler that InitializeFab added, so the button no longer calls into the
			// view model after unbinding.
			FloatingActionButton.Click -= OnFloatingActionClicked;
			_radioBarFilter.Unbind ();
			base.OnUnbind ();
		}


		protected override void InitializeToolBar(ToolBar toolBar)
		{

			_radioBarFilter = new RadioBar (Context);

			// Each button's third argument becomes SelectedValue when tapped, so tapping the
			// overdue button sets Filter to InvoiceListFilter.Overdue.
			_radioBarFilter.AddButton (AppStrings.DraftInvoices, null, InvoiceListFilter.Draft);
			_radioBarFilter.AddButton (AppStrings.UnpaidInvoices, null, InvoiceListFilter.Unpaid);
			_radioBarFilter.AddButton (AppStrings.OverdueInvoices, null, InvoiceListFilter.Overdue);
			_radioBarFilter.AddButton (AppStrings.AllInvoices, null, InvoiceListFilter.All);
		
			// Two-way binding: the bar shows the view model's Filter, and a tap on the bar writes
			// Filter back and reports the screen name here.
			_radioBarFilter.Bindings.Add ("SelectedValue", ViewModel, "Filter", Xamarin.CrossBindings.BindingMode.TwoWay ) ;

			_radioBarFilter.Touch += (s, e) => {
				// The enum's name is appended, so the Overdue filter reports the screen name
				// followed by " - Overdue".
				ViewModel.SendScreenData( ViewModel.ScreenName + " - " + (InvoiceListFilter) _radioBarFilter.SelectedValue ) ;
			};

			// Using our custom RadioBar as a title view
			toolBar.SuspendLayout ();
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			toolBar.TitleView = _radioBarFilter;

			var btnMore = new ToolBarButton (Context);
			btnMore.StyleTransparentButtonWithImage (Resource.Drawable.icon_more_dots);
			btnMore.Click += (sender, args)=> 
			{
				ViewModel.ShowOptions();
			};
			toolBar.RightView = btnMore;
				
			toolBar.ResumeLayout ();
		}

		protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
		{
			// Searchbar defaults
			searchViewToolBar.Hint = AppStrings.SearchByInvoiceNumberOrCustomer;
			// e.Callback runs only after RefreshInvoices has been awaited, so the search bar
			// learns that the search finished once the list is reloaded.
			searchViewToolBar.Search += async(s, e) => {
				await ViewModel.RefreshInvoices () ;
				e.Callback();
			};
			searchViewToolBar.Bindings.Add ("Text", ViewModel, "SearchText", Xamarin.CrossBindings.BindingMode.TwoWay);
		}

		protected override void InitializeListView(ListView listView)
		{
			listView.EnableClickThrottling = true;

			// List View defaults
			listView.NoItemsHint = AppStrings.NoInvoices;
			listView.IsNoItemsHintVisible = true;
			// This is built once, so with PageSize 20 the button reads the ShowNext text followed
			// by " 20", and a later change to PageSize does not update it.
			listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} { ViewModel.PageSize }";

			listView.Bindings.Add ("IsRequestMoreItemsButtonVisible", ViewModel, "IsLoadMoreVisible", Xamarin.CrossBindings.BindingMode.OneWay);

			listView.RequestMoreItems += async (s, e) => {
				await ViewModel.GetMoreInvoices () ;
				e.Callback();
			};

			// Boilerplate list view item binding
			listView.GetItemViewType += (s, e) => {
				// Every row uses the same view type, so every recycled view can be cast to
				// InvoiceListStatusView in BindItemView.
				e.ViewType = typeof(InvoiceListStatusView);
			};

			// Boilerplate list view item binding
			listView.BindItemView += (s, e) => {
				// The cast assumes the items source holds only InvoiceEntity objects.
				var invoiceEntity = (InvoiceEntity)e.Item;
				var invoiceView = ((InvoiceListStatusView)e.View);
				invoiceView.BoundEntity = invoiceEntity;
			};

			// Navigate to the selected invoice details view
			listView.ItemClick += (s, e) => {
				var invoiceEntity = (InvoiceEntity)e.Item;
				ViewModel.EditInvoice(invoiceEntity);
			};
			// Set after all handlers are attached, so the first rows bind through them.
			listView.ItemsSource = ViewModel.Invoices;
		}

		protected override void InitializeFab()
		{
			base.InitializeFab();
			FloatingActionButton.Click += OnFloatingActionClicked;
		}

        async void OnFloatingActionClicked(object sender, EventArgs e)
        {
            // Records the invoices-list coach mark status as false before the new invoice flow
            // starts.
            UserCoachMarkManager.Instance.UpdateCoachMarkStatus(UserCoachmarkKeys.InvoicesList, false);
            await ViewModel.AddNewInvoice();
        }


        protected override void OnShow()
        {

            // Sends the screen name without a filter suffix, unlike a tap on the filter bar.
            ViewModel.SendScreenData();

            // Paired with the removal in OnHide, so the handler is attached only while the screen
            // is visible.
            Workspace.LayoutChange += WorkspaceLayoutChange;

            CoachMarkViewManager.UpdatesEnabled = true;
            SetupAddQuoteCoachMark();
            base.OnShow();
        }

        protected override void OnHide()
        {
            Workspace.LayoutChange -= WorkspaceLayoutChange;
            CoachMarkViewManager.UpdatesEnabled = false;
            CoachMarkViewManager.CleanCoachMarks();

            base.OnHide();
        }

        void WorkspaceLayoutChange(object sender, Android.Views.View.LayoutChangeEventArgs e)
        {
            SetupAddQuoteCoachMark();
        }

        protected void SetupAddQuoteCoachMark()
        {

            // The pointer sits 30 to the right when the button is moved to the left, and 60 to the
            // left otherwise, and always 20 up.
            PointF coachMarkPointerOffset = new PointF(FabMoveToLeft ? 30 : -60, -20);

            // The coach mark is attached to the button's grandparent view, and layout changes
            // repeat this call so it follows the button.
            CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateFabButtonCoachMark(), (ViewGroup)FloatingActionButton.Parent.Parent, FloatingActionButton, coachMarkPointerOffset, null);
        }

        #endregion
    }
}
