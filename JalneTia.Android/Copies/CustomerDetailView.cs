/*
 * Shows one customer as a tabbed screen. The tabs are a detail table and lists of notes,
 * locations, jobs, invoices and estimates. The constructor finds the layout views, builds every
 * child view once and then calls OnBind. OnBind connects view model events, toolbar, tabs and list
 * bindings, and OnUnbind detaches the same handlers from each child. Each tab button carries its
 * child view as its value, and selecting a tab swaps that view into the content holder. OnShow and
 * OnHide turn coach-mark updates and the workspace layout handler on and off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
namespace JalneTia
{
	public class CustomerDetailView : MonoDroidView<CustomerDetailViewModel>
	{
		/// <summary>
		/// Assigned in UpdateToolBarButtons rather than the constructor, so UpdateToolBarTitle only
		/// works after that method has run.
		/// </summary>
		private ToolBar _toolBar;
		private TabBar _tabBar;
		private ContentHolder _contentHolder;

		/// <summary>
		/// Built once in the constructor and kept across bind/unbind cycles; each is also the value
		/// of its tab button.
		/// </summary>
		private CustomerDetailTableView _customerDetailTableView;
		private RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView> _notesListView;
		private RecyclerListView<CustomerLocationEntity, CustomerLocationListItemView> _customerLocationsListView;
		private RecyclerListView<JobEntity, JobListStatusView> _jobsListView;
		private RecyclerListView<EstimateEntity, EstimateListStatusView> _estimatesListView;
		private RecyclerListView<InvoiceEntity, InvoiceListStatusView> _invoicesListView;

		/// <summary>
		/// Always true; the child views outlive a bind, while handlers and bindings are attached
		/// per bind.
		/// </summary>
		public override bool IsCacheable { get { return true; } }

		public CustomerDetailView(MainActivity mainActivity, CustomerDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
			// Must come first, because every FindViewById in the Initialize methods below looks
			// inside this layout.
			SetContentView(Resource.Layout.CustomerDetailView);
			InitializeTabBar();
			InitializeContentHolder();
			InitializeDetailTableView();
			InitializeNotesListView();
			InitializeCustomerLocationsListView();
			InitializeJobsListView();
			InitializeInvoicesListView();
			InitializeEstimatesListView();
			// Runs last because UpdateTabBar stores the list fields as tab values and the Bind
			// methods dereference them; calling it earlier would hand null views to the tab bar.
			OnBind();
		}

		/// <summary>
		/// UpdateToolBarButtons must precede UpdateToolBarTitle, since it is what assigns _toolBar;
		/// UpdateTabBar then selects the detail table as the first visible tab.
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

		/// <summary>
		/// Removes the same handlers OnBind added, using the same method groups, so a cached view
		/// rebound later does not invoke them twice.
		/// </summary>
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

		/// <summary>
		/// Rebuilds both button lists from scratch on each call. Cancel and Save always appear;
		/// Options is added only when the customer's entity state is not New. The method runs again
		/// after each save, so Options can appear once the state changes.
		/// </summary>
		private void UpdateToolBarButtons()
		{
			var isNewCustomer = ViewModel.Customer.EntityState == EntityState.New;
			_toolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);

			var leftViews = new List<Android.Views.View>();
			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel() );
			leftViews.Add(cancelButton);

			var rightViews = new List<Android.Views.View>();
			var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save() );
			rightViews.Add(saveButton);

			if (!isNewCustomer)
			{
				var optionsButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions() );
				rightViews.Add(optionsButton);
			}

			_toolBar.LeftViews = leftViews;
			_toolBar.RightViews = rightViews;
		}

		/// <summary>
		/// Only phones set a title here; other device types keep whatever the toolbar has. On a
		/// phone the title is cleared, and in landscape it is bound to the customer name; in
		/// portrait it stays empty.
		/// </summary>
		private void UpdateToolBarTitle()
		{
			if (DeviceType != DeviceType.Phone)
			{
				return;
			}

			_toolBar.Bindings.Clear();
			_toolBar.Title = null;

			if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
			{
				_toolBar.Bindings.Add("Title", ViewModel, "Customer.CustomerName");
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
			// A tab's value is the child view to display, so a null selection is ignored rather
			// than passed to SetActiveView.
			_tabBar.SelectedValueChanged +=
				(s, e) =>
				{
					if (_tabBar.SelectedValue == null)
					{
						return;
					}

					// The cast holds because every AddButton call in UpdateTabBar passes an
					// Android view as the value.
					SetActiveView((Android.Views.View)_tabBar.SelectedValue);
				};
		}

		/// <summary>
		/// Recreates the buttons on every bind. Customer, Notes and Locations always appear, and
		/// Jobs, Invoices and Estimates appear only when the staff role allows them. A role without
		/// invoice access therefore shows Customer, Notes, Locations, Jobs, Estimates, and later
		/// indices shift. Each button's action sends ScreenName plus a suffix to analytics; the
		/// estimates tab sends "/Quotes".
		/// </summary>
		private void UpdateTabBar()
		{
			// Layout is suspended while buttons are removed and added, and the finally block
			// resumes it even if AddButton throws.
			_tabBar.SuspendLayout();
			try
			{
				_tabBar.RemoveAllButtons();
				_tabBar.AddButton(AppStrings.Customer, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.user_info), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Customer"), _customerDetailTableView);
				_tabBar.AddButton(AppStrings.CustomerNotes, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.notepad), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Notes"), _notesListView);
				_tabBar.AddButton(AppStrings.CustomerLocations, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.map_pin), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Locations"), _customerLocationsListView);
				if (AppContext.Current.StaffMember.Role.CanAccessJobs)
				{
					_tabBar.AddButton(AppStrings.Jobs, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.calendar), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Jobs"), _jobsListView);
				}

				if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
				{
					_tabBar.AddButton(AppStrings.Invoices, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.dollar), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Invoices"), _invoicesListView);
				}

				if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
				{
					_tabBar.AddButton(AppStrings.Estimates, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.checklist), () => ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Quotes"), _estimatesListView);
				}
			}
			finally
			{
				_tabBar.ResumeLayout();
			}

			// Index 0 is always the customer detail tab, whatever the role flags.
			_tabBar.SelectedIndex = 0;
		}

		private void InitializeDetailTableView()
		{
			_customerDetailTableView = new CustomerDetailTableView(Context);
			// Lets the table ask for coach marks to be placed again through the same
			// SetupCoachMarks used by OnShow.
			_customerDetailTableView.OnRefreshCoachMarks = SetupCoachMarks;
		}

		private void BindDetailTableView()
		{
			_customerDetailTableView.Bind(ViewModel);
		}

		private void InitializeNotesListView()
		{
			// Clicking a row reads the note back from the row view, which BindListItem set. Notes
			// have no secondary button.
			_notesListView = new RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView>(Context)
			{
				BindListItem = (CustomerNoteListItemView listItem, CustomerNoteEntity item) => listItem.CustomerNote = item,
				ItemClickAction = (CustomerNoteListItemView listItem) => { ViewModel.EditCustomerNote(listItem.CustomerNote); },
				NoItemsHint = AppStrings.NoCustomerNotes,
				AddButtonText = AppStrings.AddNewCustomerNote,
				ShowSecondaryButton = false
			};
		}

		private void BindNotesListView()
		{
			_notesListView.Bind();
			// The binding source is the Customer instance present at bind time, so it follows that
			// object until the next bind.
			_notesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "CustomerNotes");
			_notesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			// The hint uses the inverse of CanUpdate: an editable customer shows the add button
			// and no hint, and a read-only one shows the hint and no add button.
			_notesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
			// Removed in UnbindNotesListView with the same method group before the list unbinds.
			_notesListView.AddButtonClick += ViewModel.AddNewCustomerNote;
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
				BindListItem = (CustomerLocationListItemView listItem, CustomerLocationEntity item) => listItem.CustomerLocation = item,
				ItemClickAction = (CustomerLocationListItemView listItem) => { ViewModel.EditCustomerLocation(listItem.CustomerLocation); },
				NoItemsHint = AppStrings.NoCustomerLocations,
				AddButtonText = AppStrings.AddNewCustomerLocation,
				ShowSecondaryButton = false
			};
		}

		private void BindCustomerLocationsListView()
		{
			_customerLocationsListView.Bind();
			_customerLocationsListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "CustomerLocations");
			_customerLocationsListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			_customerLocationsListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
			_customerLocationsListView.AddButtonClick += ViewModel.AddNewCustomerLocation;
			_customerLocationsListView.ScrollToTop();
		}

		private void UnbindCustomerLocationsListView()
		{
			_customerLocationsListView.AddButtonClick -= ViewModel.AddNewCustomerLocation;
			_customerLocationsListView.Unbind();
		}

		private void InitializeJobsListView()
		{
			// The secondary button adds a job from a template; its label is the template text
			// formatted with the job type name.
			_jobsListView = new RecyclerListView<JobEntity, JobListStatusView>(Context)
			{
				BindListItem = (JobListStatusView listItem, JobEntity item) => listItem.BoundEntity = item,
				ItemClickAction = (JobListStatusView listItem) => { ViewModel.EditJob(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoJobs,
				AddButtonText = AppStrings.AddNewJob,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.JobTypeName)
			};
		}

		private void BindJobsListView()
		{
			_jobsListView.Bind();
			_jobsListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Jobs");
			_jobsListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			// Both add buttons are shown only while the customer can be updated.
			_jobsListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			_jobsListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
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
				BindListItem = (InvoiceListStatusView listItem, InvoiceEntity item) => listItem.BoundEntity = item,
				ItemClickAction = (InvoiceListStatusView listItem) => { ViewModel.EditInvoice(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoInvoices,
				AddButtonText = AppStrings.AddNewInvoice,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.InvoiceTypeName)
			};
		}

		private void BindInvoicesListView()
		{
			_invoicesListView.Bind();
			_invoicesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Invoices");
			_invoicesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			_invoicesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
			_invoicesListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			// Named forwarding handlers are used so that exactly these delegates can be detached
			// in UnbindInvoicesListView.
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
				BindListItem = (EstimateListStatusView listItem, EstimateEntity item) => listItem.BoundEntity = item,
				ItemClickAction = (EstimateListStatusView listItem) => { ViewModel.EditEstimate(listItem.BoundEntity); },
				NoItemsHint = AppStrings.NoEstimates,
				AddButtonText = AppStrings.AddNewEstimate,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.EstimateTypeName)
			};
		}

		private void BindEstimatesListView()
		{
			_estimatesListView.Bind();
			_estimatesListView.Adapter.Bindings.Add("Items", ViewModel.Customer, "Estimates");
			_estimatesListView.Bindings.Add("ShowAddButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			_estimatesListView.Bindings.Add("ShowNoItemsHintIfNoItems", ViewModel.Customer, "CanUpdate", BindingMode.TwoWay, new InvertedBooleanConverter());
			_estimatesListView.Bindings.Add("ShowSecondaryButton", ViewModel.Customer, "CanUpdate", BindingMode.OneWay);
			// Same pattern as invoices: named forwarders, removed again in
			// UnbindEstimatesListView.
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

		/// <summary>
		/// Focus is cleared before the content changes, so no focused control is left inside the
		/// view being replaced.
		/// </summary>
		private void SetActiveView(Android.Views.View view)
		{
			this.ClearCurrentFocus();
			_contentHolder.SetContentView(view);
		}

		/// <summary>
		/// Walks the detail table's sections and items in order and takes the first ListItemView
		/// reporting errors. If there is none, the current tab stays as it is. Otherwise it selects
		/// the customer tab and scrolls smoothly to that field.
		/// </summary>
		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			var item = _customerDetailTableView
				.Sections.SelectMany(section => section.Items)
				.OfType<ListItemView>()
				.FirstOrDefault(listItem => listItem.HasErrors);
			if (item == null)
			{
				return;
			}

			this.ClearCurrentFocus();
			_tabBar.SelectedValue = _customerDetailTableView;
			_customerDetailTableView.SmoothScrollToItem(item);
		}

		/// <summary>
		/// Rebuilds the toolbar so the Options button reflects the customer's entity state after
		/// the save.
		/// </summary>
		private void ViewModel_Saved(object sender, EventArgs e)
		{
			UpdateToolBarButtons();
		}

		/// <summary>
		/// A size change can mean a rotation, which decides whether a phone shows the landscape
		/// title.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			UpdateToolBarTitle();
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();
			// Updates are enabled before SetupCoachMarks so the coach mark it creates can be
			// applied.
			CoachMarkViewManager.UpdatesEnabled = true;
			SetupCoachMarks();
			// Attached here and detached in OnHide, so coach marks are recomputed only while the
			// screen is shown.
			Workspace.LayoutChange += OnWorkspaceLayoutChange;
			(_tabBar.SelectedValue as Android.Views.ViewGroup)?.RequestFocusBlockDescendants();
			base.OnShow();
		}

		protected override void OnHide()
		{
			// Undoes OnShow: the layout handler is detached, coach-mark updates are disabled and
			// existing marks are cleaned away.
			Workspace.LayoutChange -= OnWorkspaceLayoutChange;
			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		/// <summary>
		/// Layout changes move the anchor views, so the coach mark is placed again.
		/// </summary>
		private void OnWorkspaceLayoutChange(object sender, EventArgs e)
		{
			SetupCoachMarks();
		}

		private void SetupCoachMarks()
		{
			SetupCustomerNameCoachMark();
		}

		/// <summary>
		/// Creates a highlight coach mark from the view model, names it after the customer-name
		/// field and anchors it to the table's frame layout and that field's label.
		/// </summary>
		private void SetupCustomerNameCoachMark()
		{
			var userCoachMark = ViewModel.CreateHighLightCoachMark();
			userCoachMark.FieldName = UserCoachMarkNames.CustomerName;

			CoachMarkViewManager.SetupCoachMarkForView(
				userCoachMark,
				_customerDetailTableView.FrameLayoutView,
				_customerDetailTableView.CustomerName.LabelTextView);
		}
	}
}
