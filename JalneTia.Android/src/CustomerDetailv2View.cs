/*
 * Builds the customer screen: a tab bar switches a content holder between a detail table and five
 * list views for the customer's notes, locations, jobs, invoices and estimates. The constructor
 * creates every child view once, then OnBind attaches toolbar buttons, tabs, bindings and view
 * model events, and OnUnbind detaches them in the same groups. Each tab button carries its child
 * view as its value, and choosing a tab puts that view into the content holder. A failed
 * validation switches to the detail table and scrolls to the first field with errors. Coach marks
 * are set up on show and on each workspace layout change, and removed on hide.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Views;

using AndroidX.Core.Content;

using JalneTia.Common;

namespace JalneTia
{
	public class CustomerDetailv2View : MonoDroidView<CustomerDetailv2ViewModel>
	{
		/// <summary>
		/// Found in UpdateToolBarButtons; UpdateToolBarTitle reads this field, so the buttons must
		/// be updated first, as OnBind does.
		/// </summary>
		private ToolBar _toolBar;
		private TabBar _tabBar;
		private ContentHolder _contentHolder;
		/// <summary>
		/// Created in code rather than taken from the layout; it is the first tab's view and the
		/// target of validation scrolling.
		/// </summary>
		private CustomerDetailv2TableView _customerDetailTableView;
		private RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView> _notesListView;
		private RecyclerListView<CustomerLocationEntity, CustomerLocationListItemView> _customerLocationsListView;
		private RecyclerListView<JobEntity, JobListStatusView> _jobsListView;
		private RecyclerListView<EstimateEntity, EstimateListStatusView> _estimatesListView;
		private RecyclerListView<InvoiceEntity, InvoiceListStatusView> _invoicesListView;

		#region Properties

		public bool IsCacheable => true;

		#endregion

		#region Constructors

		/// <summary>
		/// Every child view is created before OnBind runs, because UpdateTabBar passes those
		/// instances to the tab buttons as their values. The constructor calls OnBind itself, so
		/// bindings are live as soon as it returns.
		/// </summary>
		public CustomerDetailv2View(MainActivity mainActivity, CustomerDetailv2ViewModel viewModel) : base(mainActivity, viewModel)
		{
			SetContentView(Resource.Layout.CustomerDetailv2View);

			InitializeTabBar();
			InitializeContentHolder();
			InitializeDetailTableView();
			InitializeNotesListView();
			InitializeCustomerLocationsListView();
			InitializeJobsListView();
			InitializeInvoicesListView();
			InitializeEstimatesListView();

			this.OnBind();
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Events are added on each call, so calling this twice without OnUnbind between would run
		/// the Saved and ValidationFailed handlers twice.
		/// </summary>
		protected override void OnBind()
		{
			ViewModel.Saved += ViewModel_Saved;
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;

			UpdateToolBarButtons();
			UpdateToolBarTitle();
			UpdateTabBar();
			BindDetailTableView();
			BindNotesListView();
			BindCustomerLocationsListView();
			BindJobsListView();
			BindInvoicesListView();
			BindEstimatesListView();
		}

		protected override void OnUnbind()
		{
			ViewModel.Saved -= ViewModel_Saved;
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;

			_customerDetailTableView.Unbind();

			UnbindNotesListView();
			UnbindCustomerLocationsListView();
			UnbindJobsListView();
			UnbindInvoicesListView();
			UnbindEstimatesListView();

			base.OnUnbind();
		}

		private void UpdateToolBarButtons()
		{
			// A customer in the Added state gets no options button; ViewModel_Saved rebuilds the
			// buttons so they follow the entity state after each save.
			var isNewItem = ViewModel.Customer.EntityState == EntityState.Added;

			_toolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);

			var leftViews = new List<Android.Views.View>();
			var backButton = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
			{
				ViewModel.Cancel();
			});
			leftViews.Add(backButton);

			var rightViews = new List<Android.Views.View>();
			var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () =>
			{
				ViewModel.Save();
			});
			rightViews.Add(saveButton);

			if (!isNewItem)
			{
				var infoButton = new ToolBarButton(Context, SystemButtonType.Action, () =>
				{
					ViewModel.ShowOptions();
				});

				rightViews.Add(infoButton);
			}

			// Both lists are replaced whole, so calling this again does not stack buttons.
			_toolBar.LeftViews = leftViews;
			_toolBar.RightViews = rightViews;
		}

		private void UpdateToolBarTitle()
		{
			// Only phones change the title; other device types keep whatever title the toolbar
			// already has.
			if (DeviceType == DeviceType.Phone)
			{
				// Clearing first keeps repeated calls from OnSizeChanged from stacking Title
				// bindings, and leaves the title empty in portrait.
				_toolBar.Bindings.Clear();
				_toolBar.Title = null;

				// Only show the title if the device is in landscape mode, i.e. the title textview is wide enough to see it,
				// because when in portrait mode there is not enough space on the toolbar to show it.
				if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
				{
					// Bound through the view model path, so the title follows edits to the
					// customer name while in landscape.
					_toolBar.Bindings.Add("Title", ViewModel, "Customer.CustomerName");
				}
			}
		}

		private void InitializeContentHolder()
		{
			_contentHolder = FindViewById<ContentHolder>(Resource.Id.ContentHolder);
		}

		private void InitializeTabBar()
		{
			_tabBar = FindViewById<TabBar>(Resource.Id.TabBar);
			_tabBar.SetThemeColour(false);
			_tabBar.ShowBottomBorder = true;

			// The selected value is the view given as the last AddButton argument; a null value is
			// ignored and the holder keeps its current view.
			_tabBar.SelectedValueChanged += (s, e) =>
			{
				if (_tabBar.SelectedValue == null) return;
				SetActiveView((Android.Views.View)_tabBar.SelectedValue);
			};
		}

		private void UpdateTabBar()
		{
			// Layout is suspended while buttons are rebuilt, and the finally block resumes it even
			// if adding a button throws.
			_tabBar.SuspendLayout();

			try
			{
				// Removing the old buttons first keeps a repeated OnBind from duplicating tabs.
				_tabBar.RemoveAllButtons();

				// Each tab action reports a screen named from the view model plus a suffix, e.g. a
				// ScreenName of "Customer Detail" gives "Customer Detail/Customer".
				_tabBar.AddButton(AppStrings.Customer, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_customer_systema_black), () =>
				{
					ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Customer");
				}, _customerDetailTableView);

				_tabBar.AddButton(AppStrings.CustomerNotes, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_note_systema_outline_black), () =>
				{
					ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Notes");
				}, _notesListView);

				_tabBar.AddButton(AppStrings.CustomerLocations, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_location_black), () =>
				{
					ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Locations");
				}, _customerLocationsListView);

				// The jobs, invoices and estimates tabs depend on the staff member's role, but
				// their list views are created and bound for every role.
				if (AppContext.Current.StaffMember.Role.CanAccessJobs)
				{
					_tabBar.AddButton(AppStrings.Jobs, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_job_systema_outline_black), () =>
					{
						ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Jobs");
					}, _jobsListView);
				}

				if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
				{
					_tabBar.AddButton(AppStrings.Invoices, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_invoice_systema_outline_black), () =>
					{
						ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Invoices");
					}, _invoicesListView);
				}

				if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
				{
					_tabBar.AddButton(AppStrings.Estimates, ContextCompat.GetDrawable(Context, Resource.Drawable.icon_estimate_step_effeciency_outline_black), () =>
					{
						// The estimates tab reports its screen with the "/Quotes" suffix.
						ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Quotes");
					}, _estimatesListView);
				}
			}
			finally
			{
				_tabBar.ResumeLayout();
			}

			// The detail tab is always added first, so index 0 starts each bind on the detail
			// table.
			_tabBar.SelectedIndex = 0;
		}

		private void InitializeDetailTableView()
		{
			_customerDetailTableView = new CustomerDetailv2TableView(Context);

			// Lets the table ask this view to rebuild its coach marks.
			_customerDetailTableView.OnRefreshCoachMarks = SetupCoachMarks;
		}

		private void BindDetailTableView()
		{
			_customerDetailTableView.Bind(this.ViewModel);
		}

		private void InitializeNotesListView()
		{
			// BindListItem puts the entity on a reused row, and ItemClickAction reads it back from
			// that row, so a click edits whatever the row shows at that moment.
			_notesListView = new RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView>(Context)
			{
				BindListItem = delegate (CustomerNoteListItemView listItem, CustomerNoteEntity item) { listItem.CustomerNote = item; },
				ItemClickAction = (listItem) => { ViewModel.EditCustomerNote(listItem.CustomerNote); },
				NoItemsHint = AppStrings.NoCustomerNotes,
				AddButtonText = AppStrings.AddNewCustomerNote,
				ShowSecondaryButton = false,
			};
		}

		private void BindNotesListView()
		{
			// Each list is bound before its adapter and list bindings are added, the same order
			// every list here follows.
			_notesListView.Bind();

			_notesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "CustomerNotes");

			// With CanUpdate true the add button shows and the empty hint is hidden by the
			// inverted converter; with CanUpdate false there is no add button and an empty list
			// shows its hint.
			_notesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			_notesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());

			// Unsubscribing with the same method group in UnbindNotesListView works because
			// delegates compare equal by target and method.
			_notesListView.AddButtonClick += ViewModel.AddNewCustomerNote; ;

			// Starting at the top keeps a rebound list from showing the scroll position left by an
			// earlier customer.
			_notesListView.ScrollToTop();
		}

		private void UnbindNotesListView()
		{
			_notesListView.AddButtonClick -= ViewModel.AddNewCustomerNote;

			_notesListView.Unbind();
		}

		private void InitializeCustomerLocationsListView()
		{
			_customerLocationsListView = new RecyclerListView<CustomerLocationEntity, CustomerLocationListItemView>(Context)
			{
				BindListItem = delegate (CustomerLocationListItemView listItem, CustomerLocationEntity item) { listItem.CustomerLocation = item; },
				ItemClickAction = (listItem) => { ViewModel.EditCustomerLocation(listItem.CustomerLocation); },
				NoItemsHint = AppStrings.NoCustomerLocations,
				AddButtonText = AppStrings.AddNewCustomerLocation,
				ShowSecondaryButton = false,
			};
		}

		private void BindCustomerLocationsListView()
		{
			_customerLocationsListView.Bind();

			_customerLocationsListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "CustomerLocations");

			_customerLocationsListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			_customerLocationsListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());

			_customerLocationsListView.AddButtonClick += ViewModel.AddNewCustomerLocation; ;

			_customerLocationsListView.ScrollToTop();
		}

		private void UnbindCustomerLocationsListView()
		{
			_customerLocationsListView.AddButtonClick -= ViewModel.AddNewCustomerLocation;

			_customerLocationsListView.Unbind();
		}

		private void InitializeJobsListView()
		{
			// Jobs, invoices and estimates each get a secondary button for adding from a template,
			// labelled with the item's type name.
			_jobsListView = new RecyclerListView<JobEntity, JobListStatusView>(Context)
			{
				BindListItem = delegate (JobListStatusView listItem, JobEntity item) { listItem.BoundEntity = item; },
				ItemClickAction = (listItem) => { ViewModel.EditJob(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoJobs,
				AddButtonText = AppStrings.AddNewJob,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.JobTypeName),
			};
		}

		private void BindJobsListView()
		{
			_jobsListView.Bind();

			_jobsListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Jobs");

			_jobsListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			// The template button follows CanUpdate the same way as the add button.
			_jobsListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			_jobsListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());

			_jobsListView.AddButtonClick += ViewModel.AddNewJob;
			_jobsListView.SecondaryButtonClick += ViewModel.AddNewJobFromTemplate;

			_jobsListView.ScrollToTop();
		}

		private void UnbindJobsListView()
		{
			_jobsListView.AddButtonClick -= ViewModel.AddNewJob;
			_jobsListView.SecondaryButtonClick -= ViewModel.AddNewJobFromTemplate;

			_jobsListView.Unbind();
		}

		private void InitializeInvoicesListView()
		{
			_invoicesListView = new RecyclerListView<InvoiceEntity, InvoiceListStatusView>(Context)
			{
				BindListItem = delegate (InvoiceListStatusView listItem, InvoiceEntity item) { listItem.BoundEntity = item; },
				ItemClickAction = (listItem) => { ViewModel.EditInvoice(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoInvoices,
				AddButtonText = AppStrings.AddNewInvoice,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.InvoiceTypeName),
			};
		}

		private void BindInvoicesListView()
		{
			_invoicesListView.Bind();

			_invoicesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Invoices");

			_invoicesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			_invoicesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
			_invoicesListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);

			// Named private handlers are used so the same delegates can be removed in
			// UnbindInvoicesListView.
			_invoicesListView.AddButtonClick += InvoicesListViewOnAddButtonClick;
			_invoicesListView.SecondaryButtonClick += InvoicesListViewOnSecondaryButtonClick;

			_invoicesListView.ScrollToTop();
		}

		private void InvoicesListViewOnAddButtonClick()
		{
			ViewModel.AddNewInvoice();
		}

		private void InvoicesListViewOnSecondaryButtonClick()
		{
			ViewModel.AddNewInvoiceFromTemplate();
		}

		private void UnbindInvoicesListView()
		{
			_invoicesListView.AddButtonClick -= InvoicesListViewOnAddButtonClick;
			_invoicesListView.SecondaryButtonClick -= InvoicesListViewOnSecondaryButtonClick;

			_invoicesListView.Unbind();
		}

		private void InitializeEstimatesListView()
		{
			_estimatesListView = new RecyclerListView<EstimateEntity, EstimateListStatusView>(Context)
			{
				BindListItem = delegate (EstimateListStatusView listItem, EstimateEntity item) { listItem.BoundEntity = item; },
				ItemClickAction = (listItem) => { ViewModel.EditEstimate(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoEstimates,
				AddButtonText = AppStrings.AddNewEstimate,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.EstimateTypeName),
			};
		}

		private void BindEstimatesListView()
		{
			_estimatesListView.Bind();

			_estimatesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Estimates");

			_estimatesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);
			_estimatesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.OneWay, new InvertedBooleanConverter());
			_estimatesListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay);

			_estimatesListView.AddButtonClick += EstimatesListViewOnAddButtonClick;
			_estimatesListView.SecondaryButtonClick += EstimatesListViewOnSecondaryButtonClick;

			_estimatesListView.ScrollToTop();
		}

		private void EstimatesListViewOnAddButtonClick()
		{
			ViewModel.AddNewEstimate();
		}

		private void EstimatesListViewOnSecondaryButtonClick()
		{
			ViewModel.AddNewEstimateFromTemplate();
		}

		private void UnbindEstimatesListView()
		{
			_estimatesListView.AddButtonClick -= EstimatesListViewOnAddButtonClick;
			_estimatesListView.SecondaryButtonClick -= EstimatesListViewOnSecondaryButtonClick;

			_estimatesListView.Unbind();
		}

		private void SetActiveView(Android.Views.View view)
		{
			// Focus is dropped before the holder swaps its content.
			this.ClearCurrentFocus();
			_contentHolder.SetContentView(view);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Flattens every section's items in order, keeps the list items that report errors and
		/// takes the first; if none has an error, the tab and scroll position stay as they are.
		/// </summary>
		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			var itemsWithErrors = _customerDetailTableView.Sections.SelectMany(
				section => section.Items)
				.OfType<ListItemView>()
				.Where(item => item.HasErrors);

			var firstItemWithErrors = itemsWithErrors.FirstOrDefault();

			if (firstItemWithErrors == null) return;

			this.ClearCurrentFocus();

			// The detail table is made the selected tab value before scrolling, so the item being
			// scrolled to is in the view on screen.
			_tabBar.SelectedValue = _customerDetailTableView;

			_customerDetailTableView.SmoothScrollToItem(firstItemWithErrors);
		}

		private void ViewModel_Saved(object sender, EventArgs e)
		{
			// Rebuilt after saving because the options button depends on the entity state.
			this.UpdateToolBarButtons();
		}

		#endregion Events

		#region Overrides

		/// <summary>
		/// A rotation changes the size, so the title is checked again against the new orientation.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			this.UpdateToolBarTitle();
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData(null);

			// Coach mark updates are switched on before the marks are set up and switched off
			// again in OnHide.
			CoachMarkViewManager.UpdatesEnabled = true;

			SetupCoachMarks();

			(Workspace as global::Android.Views.View)?.LayoutChange += OnWorkspaceLayoutChange;

			// Only a selected tab view that is a ViewGroup gets the focus request.
			if (_tabBar.SelectedValue is ViewGroup view)
			{
				view.RequestFocusBlockDescendants();
			}

			base.OnShow();
		}

		protected override void OnHide()
		{
			(Workspace as global::Android.Views.View)?.LayoutChange -= OnWorkspaceLayoutChange;

			CoachMarkViewManager.UpdatesEnabled = false;
			// Existing marks are removed after updates are switched off, so a hidden screen leaves
			// no marks behind.
			CoachMarkViewManager.CleanCoachMarks();

			base.OnHide();
		}

		#endregion

		#region Coach Mark

		/// <summary>
		/// Rebuilding on every workspace layout change keeps the marks placed on views that have
		/// moved.
		/// </summary>
		private void OnWorkspaceLayoutChange(object sender, EventArgs e)
		{
			SetupCoachMarks();
		}

		private void SetupCoachMarks()
		{
			SetupCustomerNameCoachMark();
		}

		private void SetupCustomerNameCoachMark()
		{
			// A new coach mark is built on each call and anchored to the detail table's frame and
			// the customer name label.
			var coachMark = ViewModel.CreateHighLightCoachMark();
			coachMark.FieldName = UserCoachMarkNames.CustomerName;
			CoachMarkViewManager.SetupCoachMarkForView(coachMark, _customerDetailTableView.FrameLayoutView, _customerDetailTableView.CustomerName.LabelTextView);
		}

		#endregion
	}
}
