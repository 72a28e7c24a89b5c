/*
 * Shows one customer as a tab bar over a content holder, with six tab views: a detail table and
 * five list views (notes, locations, jobs, invoices, estimates). The constructor builds every
 * child view once and then calls OnBind. OnBind hooks view-model events, builds the toolbar and
 * tabs, and binds each child to the view model's Customer. OnUnbind detaches the same handlers and
 * unbinds the same children. The Jobs, Invoices and Estimates tabs appear only when the staff
 * member's role allows them. A failed validation switches back to the detail tab and scrolls to
 * the first field with an error.
 */
using Android.Content.Res;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Graphics;
using AndroidX.Core.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.Chip;

namespace JalneTia;

public class CustomerDetailView 
	: MonoDroidView<CustomerDetailViewModel>
{
	#region Fields

	/// <summary>
	/// Assigned in UpdateToolBarButtons, not in the constructor, so UpdateToolBarTitle relies on
	/// UpdateToolBarButtons having run first.
	/// </summary>
	private ToolBar _toolBar;
	private TabBar _tabBar;
	/// <summary>
	/// Shows the view of the selected tab, one view at a time, through SetActiveView.
	/// </summary>
	private ContentHolder _contentHolder;

	/// <summary>
	/// Serves as the first tab's content and as the tab value that ViewModel_ValidationFailed
	/// selects to jump back to the customer fields.
	/// </summary>
	private CustomerDetailTableView _customerDetailTableView;

	/// <summary>
	/// Each list view is created once in the constructor, bound in OnBind and unbound in OnUnbind.
	/// The tab bar uses the list view itself as the tab value.
	/// </summary>
	private RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView> _notesListView;
	private RecyclerListView<CustomerLocationEntity, CustomerLocationListItemView> _customerLocationsListView;
	private RecyclerListView<JobEntity, JobListStatusView> _jobsListView;
	private RecyclerListView<EstimateEntity, EstimateListStatusView> _estimatesListView;
	private RecyclerListView<InvoiceEntity, InvoiceListStatusView> _invoicesListView;

#endregion

#region Constructor

	/// <summary>
	/// The layout must be set before any FindViewById lookup. Every child view must exist before
	/// OnBind, because UpdateTabBar passes them as tab values and the Bind methods use them.
	/// </summary>
	public CustomerDetailView(MainActivity mainActivity, CustomerDetailViewModel viewModel) : base(mainActivity, viewModel)
	{
		// Set our view from the "main" layout resource
		SetContentView(Resource.Layout.CustomerDetailView);

		InitializeTabBar();

		InitializeContentHolder();

		InitializeDetailTableView();

		InitializeNotesListView();

		InitializeCustomerLocationsListView();

		InitializeJobsListView();

		InitializeInvoicesListView();

		InitializeEstimatesListView();

		// Runs only after every Initialize call, so all fields are non-null when bindings and tabs
		// are built.
		OnBind();
	}

#endregion

#region Methods

	/// <summary>
	/// UpdateToolBarButtons must come before UpdateToolBarTitle, because it assigns _toolBar. The
	/// tabs are rebuilt before the lists are bound, and each subscription made here has a matching
	/// removal in OnUnbind.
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
	/// The view-model handlers are removed first, so events raised after unbinding do not reach
	/// this view. base.OnUnbind runs last, after every child is unbound.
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

	#region Toolbar

	/// <summary>
	/// Rebuilds the toolbar buttons from scratch. A customer in the Added state gets only Cancel
	/// and Save. Any other customer also gets an Action button that opens the options. This method
	/// runs again on Saved, so the Action button appears once saving moves the customer out of the
	/// Added state.
	/// </summary>
	private void UpdateToolBarButtons()
	{
		var isNewEntity = ViewModel.Customer.EntityState == EntityState.Added;

		_toolBar = FindViewById<ToolBar>(Resource.Id.toolBar);

		var leftButtonList = new List<View>();

		var cancelToolBarButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
		leftButtonList.Add(cancelToolBarButton);

		var rightButtonList = new List<View>();
		var saveToolBarButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save());
		rightButtonList.Add(saveToolBarButton);

		if (!isNewEntity)
		{
			var actionToolBarButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
			rightButtonList.Add(actionToolBarButton);
		}

		_toolBar.LeftViews = leftButtonList;
		_toolBar.RightViews = rightButtonList;
	}

	/// <summary>
	/// Runs only on phones. In portrait the title is bound one-way to the customer's name. In
	/// landscape the title is left null.
	/// </summary>
	private void UpdateToolBarTitle()
	{
		if (DeviceType != DeviceType.Phone)
			return;

		// Clearing first stops repeated calls from size changes from stacking duplicate title
		// bindings.
		_toolBar.LegacyBindings.Clear();
		_toolBar.Title = null;

		if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
		{
			_toolBar.LegacyBindings.Add(nameof(_toolBar.Title), ViewModel, $"{nameof(ViewModel.Customer)}.{nameof(ViewModel.Customer.CustomerName)}", LegacyBindingMode.OneWay);
		}
	}

#endregion

#region TabBar

	private void InitializeContentHolder()
	{
		_contentHolder = FindViewById<ContentHolder>(Resource.Id.contentHolder);
	}

	/// <summary>
	/// Each tab's value is the view it shows. Selecting a tab with a non-null value swaps that view
	/// into the content holder. The null check skips selections that have no view.
	/// </summary>
	private void InitializeTabBar()
	{
		_tabBar = FindViewById<TabBar>(Resource.Id.tabBar);
		_tabBar.SetThemeColour(false);
		_tabBar.ShowBottomBorder = true;

		_tabBar.SelectedValueChanged += (s, e) =>
		{
			if (_tabBar.SelectedValue != null)
			{
				SetActiveView((View)_tabBar.SelectedValue);
			}
		};
	}

	/// <summary>
	/// Removing all buttons first lets this method run again without duplicating tabs. Layout stays
	/// suspended while the buttons are added. The finally block resumes layout even if AddButton
	/// throws. Each tab carries a title, an icon, an analytics action that sends ScreenName plus a
	/// suffix, its view, and a tag string.
	/// </summary>
	private void UpdateTabBar()
	{
		_tabBar.SuspendLayout();

		try
		{
			_tabBar.RemoveAllButtons();

			// Using view controllers directly (but they are just a view) rather than a string constant would be better, but this also works
			_tabBar.AddButton(
				AppStrings.Customer,
				AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_profile_hollow),
				() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Customer"),
				_customerDetailTableView,
				"Customer");

			_tabBar.AddButton(
				AppStrings.CustomerNotes,
				AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_notes_horizontal),
				() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Notes"),
				_notesListView,
				"Notes");

			_tabBar.AddButton(
				AppStrings.CustomerLocations,
				AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_location_map_two),
				() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Locations"),
				_customerLocationsListView,
				"Locations");

			// The Customer, Notes and Locations tabs are always added. The next three tabs depend
			// on the role. With no role access the bar has three tabs, and with full access it has
			// six.
			if (AppContext.Current.StaffMember.Role.CanAccessJobs)
			{
				_tabBar.AddButton(
					AppStrings.Jobs,
					AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_calendar_hollow),
					() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Jobs"),
					_jobsListView,
					"Jobs");
			}

			if (AppContext.Current.StaffMember.Role.CanAccessInvoices)
			{
				_tabBar.AddButton(
					AppStrings.Invoices,
					AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_payment_purchase),
					() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Invoices"),
					_invoicesListView,
					"Invoices");
			}

			// The Estimates tab reports the analytics suffix "Quotes" and uses "Quotes" as its
			// tag, not "Estimates".
			if(AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_tabBar.AddButton(
					AppStrings.Estimates,
					AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_payment_cash_hollow),
					() => ServiceManager.AnalyticsService.SendScreen($"{ViewModel.ScreenName}/Quotes"),
					_estimatesListView,
					"Quotes");
			}
		}
		finally
		{
			_tabBar.ResumeLayout();
		}

		// Index 0 is always the Customer tab, because it is added first and is never gated by
		// role.
		_tabBar.SelectedIndex = 0;
	}

#endregion

#region Detail

	/// <summary>
	/// Only constructs the table. Binding to the view model happens later, in BindDetailTableView.
	/// </summary>
	private void InitializeDetailTableView()
	{
		_customerDetailTableView = new CustomerDetailTableView(Context);
	}

	private void BindDetailTableView()
	{
		_customerDetailTableView.Bind(ViewModel);
	}

#endregion

#region CustomerNote

	/// <summary>
	/// Recycled rows get their note through BindListItem. A tap edits the note held by the row, not
	/// one looked up by position. Notes have no template button, so the secondary button is off.
	/// </summary>
	private void InitializeNotesListView()
	{
		_notesListView = new RecyclerListView<CustomerNoteEntity, CustomerNoteListItemView>(Context)
		{
			BindListItem = (listItem, item) =>
			{
				listItem.CustomerNote = item;
			},
			ItemClickAction = listItem => ViewModel.EditCustomerNote(listItem.CustomerNote),
			NoItemsHint = AppStrings.NoCustomerNotes,
			AddButtonText = AppStrings.AddNewCustomerNote,
			ShowSecondaryButton = false,
		};
	}

	/// <summary>
	/// The rows track Customer.CustomerNotes one-way on the Customer instance current at bind time.
	/// ShowAddButton is read from CanUpdate only once. The empty hint is the inverse of CanUpdate:
	/// with CanUpdate true the add button shows and the hint flag is false, and with CanUpdate
	/// false the hint shows instead. The AddButtonClick handler added here is the one removed in
	/// UnbindNotesListView.
	/// </summary>
	private void BindNotesListView()
	{
		_notesListView.Bind();
		_notesListView.Adapter.LegacyBindings.Add("Items", this.ViewModel.Customer, nameof(this.ViewModel.Customer.CustomerNotes), LegacyBindingMode.OneWay);
		
		_notesListView.LegacyBindings.Add(nameof(_notesListView.ShowAddButton), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneTime);
		_notesListView.LegacyBindings.Add(nameof(_notesListView.ShowNoItemsHintIfNoItems), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());

		_notesListView.AddButtonClick += ViewModel.AddNewCustomerNote;
		_notesListView.ScrollToTop();
	}

	/// <summary>
	/// Removes the same method-group handler that BindNotesListView added, before unbinding the
	/// list itself.
	/// </summary>
	private void UnbindNotesListView()
	{
		_notesListView.AddButtonClick -= ViewModel.AddNewCustomerNote;

		_notesListView.Unbind();
	}

#endregion

#region CustomerLocation

	/// <summary>
	/// Same setup as the notes list, with location rows, and a tap edits the row's location.
	/// </summary>
	private void InitializeCustomerLocationsListView()
	{
		_customerLocationsListView = new RecyclerListView<CustomerLocationEntity, CustomerLocationListItemView>(Context)
		{
			BindListItem = (listItem, item) =>
			{
				listItem.CustomerLocation = item;
			},
			ItemClickAction = listItem => ViewModel.EditCustomerLocation(listItem.CustomerLocation),
			NoItemsHint = AppStrings.NoCustomerLocations,
			AddButtonText = AppStrings.AddNewCustomerLocation,
			ShowSecondaryButton = false,
		};
	}

	/// <summary>
	/// Same binding pattern as the notes list, with Customer.CustomerLocations as the source of the
	/// items.
	/// </summary>
	private void BindCustomerLocationsListView()
	{
		_customerLocationsListView.Bind();
		_customerLocationsListView.Adapter.LegacyBindings.Add("Items", this.ViewModel.Customer, nameof(this.ViewModel.Customer.CustomerLocations), LegacyBindingMode.OneWay);
		
		_customerLocationsListView.LegacyBindings.Add(nameof(_customerLocationsListView.ShowAddButton), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneTime);
		_customerLocationsListView.LegacyBindings.Add(nameof(_customerLocationsListView.ShowNoItemsHintIfNoItems), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());

		_customerLocationsListView.AddButtonClick += ViewModel.AddNewCustomerLocation;
		_customerLocationsListView.ScrollToTop();
	}

	private void UnbindCustomerLocationsListView()
	{
		_customerLocationsListView.AddButtonClick -= ViewModel.AddNewCustomerLocation;

		_customerLocationsListView.Unbind();
	}

#endregion

#region Jobs

	/// <summary>
	/// Unlike notes and locations, jobs also have a secondary button, labelled with
	/// AddNewItemFromTemplate formatted with the job type name.
	/// </summary>
	private void InitializeJobsListView()
	{
		_jobsListView = new RecyclerListView<JobEntity, JobListStatusView>(Context)
		{
			BindListItem = (listItem, item) =>
			{
				listItem.BoundEntity = item;
			},
			ItemClickAction = listItem => ViewModel.EditJob(listItem.BoundEntity),
			NoItemsHint = AppStrings.NoJobs,
			AddButtonText = AppStrings.AddNewJob,
			SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.JobTypeName),
		};
	}

	/// <summary>
	/// The secondary button's visibility is read once from the view model's
	/// CanAddNewItemFromTemplate, not from the customer. Both click events forward to view-model
	/// methods, and UnbindJobsListView removes those same handlers.
	/// </summary>
	private void BindJobsListView()
	{
		_jobsListView.Bind();
		_jobsListView.Adapter.LegacyBindings.Add("Items", this.ViewModel.Customer, nameof(this.ViewModel.Customer.Jobs), LegacyBindingMode.OneWay);
		
		_jobsListView.LegacyBindings.Add(nameof(_jobsListView.ShowAddButton), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneTime);
		_jobsListView.LegacyBindings.Add(nameof(_jobsListView.ShowSecondaryButton), this.ViewModel, nameof(this.ViewModel.CanAddNewItemFromTemplate), LegacyBindingMode.OneTime);
		_jobsListView.LegacyBindings.Add(nameof(_jobsListView.ShowNoItemsHintIfNoItems), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());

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

#endregion

#region Invoices

	/// <summary>
	/// Same shape as the jobs list, with invoice rows and an invoice template button label.
	/// </summary>
	private void InitializeInvoicesListView()
	{
		_invoicesListView = new RecyclerListView<InvoiceEntity, InvoiceListStatusView>(Context)
		{
			BindListItem = (listItem, item) =>
			{
				listItem.BoundEntity = item;
			},
			ItemClickAction = listItem => ViewModel.EditInvoice(listItem.BoundEntity),
			NoItemsHint = AppStrings.NoInvoices,
			AddButtonText = AppStrings.AddNewInvoice,
			SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.InvoiceTypeName),
		};
	}

	/// <summary>
	/// The click events go through private forwarding methods, not view-model method groups.
	/// UnbindInvoicesListView must remove those same two methods.
	/// </summary>
	private void BindInvoicesListView()
	{
		_invoicesListView.Bind();
		_invoicesListView.Adapter.LegacyBindings.Add("Items", this.ViewModel.Customer, nameof(this.ViewModel.Customer.Invoices), LegacyBindingMode.OneWay);
		
		_invoicesListView.LegacyBindings.Add(nameof(_invoicesListView.ShowAddButton), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneTime);
		_invoicesListView.LegacyBindings.Add(nameof(_invoicesListView.ShowNoItemsHintIfNoItems), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
		_invoicesListView.LegacyBindings.Add(nameof(_invoicesListView.ShowSecondaryButton), this.ViewModel, nameof(this.ViewModel.CanAddNewItemFromTemplate), LegacyBindingMode.OneTime);

		_invoicesListView.AddButtonClick += InvoicesListViewOnAddButtonClick;
		_invoicesListView.SecondaryButtonClick += InvoicesListViewOnSecondaryButtonClick;
		_invoicesListView.ScrollToTop();
	}

	private void InvoicesListViewOnAddButtonClick()
	{
		this.ViewModel.AddNewInvoice();
	}

	private void InvoicesListViewOnSecondaryButtonClick()
	{
		this.ViewModel.AddNewInvoiceFromTemplate();
	}

	private void UnbindInvoicesListView()
	{
		_invoicesListView.AddButtonClick -= InvoicesListViewOnAddButtonClick;
		_invoicesListView.SecondaryButtonClick -= InvoicesListViewOnSecondaryButtonClick;

		_invoicesListView.Unbind();
	}

#endregion

#region Estimates

	/// <summary>
	/// Same shape as the jobs list, with estimate rows and an estimate template button label.
	/// </summary>
	private void InitializeEstimatesListView()
	{
		_estimatesListView = new RecyclerListView<EstimateEntity, EstimateListStatusView>(Context)
		{
			BindListItem = (listItem, item) =>
			{
				listItem.BoundEntity = item;
			},
			ItemClickAction = listItem => ViewModel.EditEstimate(listItem.BoundEntity),
			NoItemsHint = AppStrings.NoEstimates,
			AddButtonText = AppStrings.AddNewEstimate,
			SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.EstimateTypeName),
		};
	}

	/// <summary>
	/// Same bindings as the invoices list, with Customer.Estimates as the source of the items and
	/// private forwarding methods for both buttons.
	/// </summary>
	private void BindEstimatesListView()
	{
		_estimatesListView.Bind();
		_estimatesListView.Adapter.LegacyBindings.Add("Items", this.ViewModel.Customer, nameof(this.ViewModel.Customer.Estimates), LegacyBindingMode.OneWay);

		_estimatesListView.LegacyBindings.Add(nameof(_estimatesListView.ShowAddButton), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneTime);
		_estimatesListView.LegacyBindings.Add(nameof(_estimatesListView.ShowNoItemsHintIfNoItems), this.ViewModel.Customer, nameof(this.ViewModel.Customer.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
		_estimatesListView.LegacyBindings.Add(nameof(_estimatesListView.ShowSecondaryButton), this.ViewModel, nameof(this.ViewModel.CanAddNewItemFromTemplate), LegacyBindingMode.OneTime);

		_estimatesListView.AddButtonClick += EstimatesListViewOnAddButtonClick;
		_estimatesListView.SecondaryButtonClick += EstimatesListViewOnSecondaryButtonClick;
		_estimatesListView.ScrollToTop();
	}

	private void EstimatesListViewOnAddButtonClick()
	{
		this.ViewModel.AddNewEstimate();
	}

	private void EstimatesListViewOnSecondaryButtonClick()
	{
		this.ViewModel.AddNewEstimateFromTemplate();
	}

	private void UnbindEstimatesListView()
	{
		_estimatesListView.AddButtonClick -= EstimatesListViewOnAddButtonClick;
		_estimatesListView.SecondaryButtonClick -= EstimatesListViewOnSecondaryButtonClick;

		_estimatesListView.Unbind();
	}

#endregion

	/// <summary>
	/// Clears focus before the swap, so focus does not remain on a view in the tab that is being
	/// hidden.
	/// </summary>
	private void SetActiveView(View view)
	{
		this.ClearCurrentFocus();

		_contentHolder.SetContentView(view);
	}

#region Click Handlers

	/// <summary>
	/// Searches every section of the detail table in order and takes the first ListItemView whose
	/// HasErrors is true. If no such item exists, the current tab is left unchanged. Otherwise
	/// focus is cleared and the Customer tab is selected by its value, the detail table. The table
	/// then scrolls to that item.
	/// </summary>
	private void ViewModel_ValidationFailed(object sender, System.EventArgs e)
	{
		var firstListItemWithError = _customerDetailTableView
			.Sections
			.SelectMany(section => section.Items)
			.OfType<ListItemView>()
			.Where(item => item.HasErrors)
			.FirstOrDefault();

		if (firstListItemWithError == null)
		{
			return;
		}

		this.ClearCurrentFocus();

		_tabBar.SelectedValue = _customerDetailTableView;
		_customerDetailTableView.SmoothScrollToItem(firstListItemWithError);
	}

	/// <summary>
	/// Rebuilds the buttons so they reflect the customer's entity state after saving.
	/// </summary>
	private void ViewModel_Saved(object sender, System.EventArgs e)
	{
		UpdateToolBarButtons();
	}

#endregion

	/// <summary>
	/// Re-evaluates the toolbar title after every size change, so a rotation between portrait and
	/// landscape adds or removes the name binding.
	/// </summary>
	protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
	{
		base.OnSizeChanged(w, h, oldw, oldh);

		UpdateToolBarTitle();
	}

	/// <summary>
	/// When the selected tab's view is a ViewGroup, that view takes focus for itself before
	/// base.OnShow runs.
	/// </summary>
	protected override void OnShow()
	{
		if (_tabBar.SelectedValue is ViewGroup viewGroup)
		{
			viewGroup.RequestFocusBlockDescendants();
		}

		base.OnShow();
	}

#endregion
}
