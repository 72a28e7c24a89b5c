/*
 * Builds the job detail screen as a tab bar over a content holder, where each tab shows one part
 * of the bound job: the detail form, notes, forms, time entries, costs, schedule, invoices,
 * estimates, purchase orders, supplier invoices and service reports. The constructor reads the
 * feature flags once, inflates the layout, creates each enabled list view and then calls OnBind.
 * OnBind subscribes to view model events, builds the toolbar and tabs, and binds each created view
 * to ViewModel.Job; OnUnbind removes those subscriptions and bindings. The same flags gate
 * creation, binding, tab buttons and unbinding, and staff role permissions further decide which
 * tabs, buttons and totals footers appear.
 */
using AndroidX.Core.Content;

namespace JalneTia
{
    
    /// <summary>
    /// Screen view for one job. Each tab's content view is created once and kept in a field, and
    /// the tab bar stores that view as the tab's value, so switching tabs swaps existing views in
    /// and out of the content holder instead of rebuilding them.
    /// </summary>
    public class JobDetailView : MonoDroidView<JobDetailViewModel>
	{
		/// <summary>
		/// Resolved from the application container in the constructor and read only there, to fill
		/// the feature flags below.
		/// </summary>
		readonly Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService _featureAccessService;

		/// <summary>
		/// Fetched again from the layout by every UpdateToolBarButtons call, which
		/// UpdateToolBarTitle relies on having run first.
		/// </summary>
		ToolBar _toolBar;
		/// <summary>
		/// Each button's value is the content view for that tab; selecting a button hands that
		/// value to SetActiveView.
		/// </summary>
		TabBar _tabBar;
		/// <summary>
		/// Single host for the active tab's content; SetActiveView replaces whatever it held.
		/// </summary>
		ContentHolder _contentHolder;

		JobDetailTableView _jobDetailTableView;

		RecyclerListView<JobNoteEntity, JobNoteListItemView> _notesTableView;
		RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView> _jobServiceReportsTableView;

		RecyclerListView<FormEntity, FormListItemView> _formsTableView;

		/// <summary>
		/// Time entry list, with a totals footer built in InitializeTimesheetsListView. Stays null
		/// when timesheets are not available.
		/// </summary>
		RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView> _timesheetsListView;
		ContentHolder _timesheetsTotalsSection;
		ListLabelledTextView _timesheetEntriesTotalHours;
		ListLabelledTextView _timesheetEntriesTotalCost;
		ListLabelledTextView _timesheetEntriesTotalAmount;
		ListLabelledTextView _timesheetEntriesGrossProfit;
		ListLabelledTextView _timesheetEntriesToInvoice;

		/// <summary>
		/// Created only when the staff role can access reports, so it can be null;
		/// UnbindMaterialsTableView uses null-conditional access for that reason.
		/// </summary>
		ListPickList _taxCalculationMethod;
		/// <summary>
		/// Costs tab: two item sections plus a header of action controls and an optional totals
		/// footer, all rebuilt by InitializeMaterialsTableView.
		/// </summary>
		SectionRecyclerListView _materialsTableView;
		Section<JobProductEntity> _productsSection;
		Section<JobMiscCostEntity> _miscCostsSection;
		ContentHolder _materialsActionSection;
		ListButton _addProductButton;
		ListButton _addMiscCostButton;
		/// <summary>
		/// Created only when the role passes CheckCanAccessPurchases, otherwise null.
		/// </summary>
		ListButton _copyMaterialsFromSupplierInvoice;
		/// <summary>
		/// Created only when the role has CanAccessEstimates, otherwise null.
		/// </summary>
		ListButton _copyMaterialsFromEstimate;
		/// <summary>
		/// Created with its four total labels only when the role has CanAccessReports; otherwise
		/// these fields stay null.
		/// </summary>
		ContentHolder _materialsTotalsSection;
		ListLabelledTextView _materialsTotalCost;
		ListLabelledTextView _materialsTotalAmount;
		ListLabelledTextView _materialsGrossProfit;
		ListLabelledTextView _materialsToInvoice;

		RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView> _scheduleListView;

		RecyclerListView<InvoiceEntity, InvoiceListStatusView> _invoicesListView;

		RecyclerListView<EstimateEntity, EstimateListStatusView> _estimatesListView;

		RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView> _purchaseOrdersListView;

		RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView> _supplierInvoicesListView;

		/// <summary>
		/// Shared text colour for every read-only totals label in the time and costs footers.
		/// </summary>
		readonly Android.Graphics.Color _textColor;
		/// <summary>
		/// Feature flags captured once per view instance. Because they are readonly, constructor,
		/// OnBind, UpdateTabBar and OnUnbind all see the same values, and a view that was never
		/// created is never bound, shown or unbound.
		/// </summary>
		readonly bool _isFormsAndCertificatesAvailable;
		readonly bool _isTimesheetsAvailable;
		readonly bool _isJobCostsAvailable;
		readonly bool _isPurchaseOrdersAvailable;
		readonly bool _isCostsAndBillsAvailable;
		readonly bool _isJobServiceReportsAvailable;

		// Lifecycle

		public JobDetailView(MainActivity mainActivity, JobDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
			// Feature access is checked once here; a change in access while this view lives only
			// takes effect in a new instance.
			_featureAccessService = AppContext.GetService<Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService>();
			_isFormsAndCertificatesAvailable = _featureAccessService.IsFormsAndCertificatesAvailable();
			_isTimesheetsAvailable = _featureAccessService.CanAccessTimesheets();
			_isJobCostsAvailable = _featureAccessService.IsJobCostsAvailable();
			_isPurchaseOrdersAvailable = _featureAccessService.CanAccessPurchaseOrders();
			_isCostsAndBillsAvailable = _featureAccessService.CanAccessCostsAndBills();
			_isJobServiceReportsAvailable = _featureAccessService.IsJobServiceReportsAvailable();

			_textColor = ColorHelper.CountTextColor;

			// The layout must be set before InitializeTabBar and InitializeContentHolder, because
			// both look up their views by id inside it.
			SetContentView(Resource.Layout.JobDetailView);

			// Every list view has to exist before OnBind runs, because UpdateTabBar passes these
			// instances as tab values and the Bind methods attach bindings to them.
			InitializeTabBar();
			InitializeContentHolder();
			InitializeDetailTableView();
			InitializeNotesListView();

			if (_isFormsAndCertificatesAvailable)
			{
				InitializeFormsListView();
			}

			if (_isTimesheetsAvailable)
			{
				InitializeTimesheetsListView();
			}

			if (_isJobCostsAvailable)
			{
				InitializeMaterialsTableView();
			}

			InitializeScheduleListView();
			InitializeInvoicesListView();
			InitializeEstimatesListView();

			if (_isPurchaseOrdersAvailable)
			{
				InitializePurchaseOrdersListView();
			}

			if (_isCostsAndBillsAvailable)
            {
				InitializeSupplierInvoicesListView();
            }

			if (_isJobServiceReportsAvailable)
            {
				InitializeJobServiceReportsListView();
            }

			// Binding is started from the constructor, so a new instance is fully wired to its
			// view model as soon as it is built.
			OnBind();
		}

		/// <summary>
		/// Wires the view to the current view model. Order matters: event handlers first, then the
		/// materials view is rebuilt, then the toolbar (which sets _toolBar for
		/// UpdateToolBarTitle), then tabs (which reference the list view instances), and finally
		/// the per-tab bindings.
		/// </summary>
		protected override void OnBind()
		{
			ViewModel.ShouldShowBanner = true;

			// Each handler added here has a matching removal in OnUnbind, so repeated bind and
			// unbind cycles do not stack subscriptions.
			ViewModel.Saved += OnJobSaved;
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;
			ViewModel.TimerStopped += ViewModel_TimerStopped;
			ViewModel.GoToJobNotes += GoToJobNotes;

			if (_isJobCostsAvailable)
			{
			    // The costs view is created again here, replacing the instance built in the
			    // constructor, so the following UpdateTabBar and BindMaterialsTableView work on
			    // the freshly created sections, buttons and footer.
			    InitializeMaterialsTableView();
			}

			UpdateToolBarButtons();
			UpdateToolBarTitle();
			UpdateTabBar();
			BindDetailTableView();
			BindNotesListView();

			if (_isFormsAndCertificatesAvailable)
			{
				BindFormListView();
			}

			if (_isTimesheetsAvailable)
			{
				BindTimesheetsListView();
			}

			if (_isJobCostsAvailable)
			{
				BindMaterialsTableView();
			}

			BindScheduleListView();
			BindInvoicesListView();
			BindEstimatesListView();

			if (_isPurchaseOrdersAvailable)
			{
				BindPurchaseOrdersListView();
			}

			if (_isCostsAndBillsAvailable)
			{
				BindSupplierInvoicesListView();
			}

			if (_isJobServiceReportsAvailable)
            {
				BindJobServiceReportListView();
            }
		}


		/// <summary>
		/// Reverses OnBind: removes the four view model event handlers, then unbinds each list view
		/// under the same feature flags used to create it, before handing over to the base class.
		/// </summary>
		protected override void OnUnbind()
		{
			ViewModel.ShouldShowBanner = true;

			ViewModel.Saved -= OnJobSaved;
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
			ViewModel.TimerStopped -= ViewModel_TimerStopped;
			ViewModel.GoToJobNotes -= GoToJobNotes;

			UnbindJobDetailTableView();
			UnbindNotesListView();
			if (_isFormsAndCertificatesAvailable)
			{
				UnbindFormsListView();
			}
			if (_isTimesheetsAvailable)
			{
				UnbindTimesheetsListView();
			}
			if (_isJobCostsAvailable)
			{
				UnbindMaterialsTableView();
			}
			UnbindScheduleListView();
			UnbindInvoicesListView();
			UnbindEstimatesListView();
			if (_isPurchaseOrdersAvailable)
            {
				UnbindPurchaseOrdersListView();
            }
			if (_isCostsAndBillsAvailable)
            {
				UnbindSupplierInvoicesListView();
            }
			if (_isJobServiceReportsAvailable)
            {
				UnbindJobServiceReportsListView();
            }

			// Base unbinding runs last, after this view has detached its own handlers while
			// ViewModel is still reachable.
			base.OnUnbind();
		}

		void UnbindJobDetailTableView()
		{
			_jobDetailTableView.Unbind();
		}

		/// <summary>
		/// Rebuilds the toolbar button sets from scratch on each call: Cancel on the left, Save and
		/// Options on the right, and a Print button only when ViewModel.Job.IsAdded is false.
		/// Called from OnBind and again after every save, so the Print button follows the job's
		/// IsAdded value.
		/// </summary>
		void UpdateToolBarButtons()
		{
			_toolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);

			var leftButtons = new List<View>();

			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel())
												.SetAutomationIdForView("Cancel");
			leftButtons.Add(cancelButton);

			var rightButtons = new List<View>();

			var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save())
											   .SetAutomationIdForView("Save");
			rightButtons.Add(saveButton);

			var actionButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions())
												   .SetAutomationIdForView("Options");
			rightButtons.Add(actionButton);

			// Example: while IsAdded is true the right side holds two buttons; once it reads false
			// after a save, OnJobSaved rebuilds it with three.
			if (!ViewModel.Job.IsAdded)
				rightButtons.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.PrintJobsheetReport())
				    .SetAutomationIdForView("Print"));

			_toolBar.LeftViews = leftButtons;
			_toolBar.RightViews = rightButtons;
		}

		/// <summary>
		/// On phones the title shows the job number and status only in landscape. Tablets return at
		/// once and keep whatever title they have. Re-run from OnSizeChanged so a rotation switches
		/// the title on or off.
		/// </summary>
		void UpdateToolBarTitle()
		{
			if (DeviceType != DeviceType.Phone)
				return;

			// Old bindings are cleared before the title is reset, otherwise an earlier landscape
			// binding would keep writing the caption after a switch to portrait.
			_toolBar.LegacyBindings.Clear();
			_toolBar.Title = null;

			// In portrait nothing is added, so the title stays null.
			if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
				_toolBar.LegacyBindings.Add(nameof(ToolBar.Title),
					ViewModel,
					$"{nameof(ViewModel.Job)}.{nameof(JobEntity.JobNumberAndStatusCaption)}",
					LegacyBindingMode.OneWay);
		}

		void InitializeContentHolder()
		{
			_contentHolder = FindViewById<ContentHolder>(Resource.Id.ContentHolder);
		}

		void InitializeTabBar()
		{
			_tabBar = FindViewById<TabBar>(Resource.Id.TabBar);
			_tabBar.SetThemeColour(false);
			_tabBar.ShowBottomBorder = true;

			// Setting SelectedValue in code (GoToJobNotes, ViewModel_TimerStopped,
			// ViewModel_ValidationFailed) selects a tab by its content view; the handler then puts
			// that view in the content holder.
			_tabBar.SelectedValueChanged += (s, e) =>
			{
				// A null selection is ignored, leaving the current content in place.
				if (_tabBar.SelectedValue == null)
					return;

				SetActiveView((View)_tabBar.SelectedValue);
			};
		}

		/// <summary>
		/// Rebuilds all tab buttons in a fixed order: Job, Notes, then Forms, Time, Costs if their
		/// features are enabled, Schedule, then Invoices and Quotes if the staff role allows, then
		/// Purchase Order, Bills and Reports if their features are enabled. Example: with every
		/// flag off and no staff role, three tabs remain: Job, Notes and Schedule.
		/// </summary>
		void UpdateTabBar()
		{
			// Layout is suspended while buttons are removed and added, and the finally block
			// resumes it even if adding a button throws.
			_tabBar.SuspendLayout();

			try
			{
				var analytics = ServiceManager.AnalyticsService;

				_tabBar.RemoveAllButtons();

				AddJobDetailTableViewButton(_tabBar, analytics);

				// Each button's click lambda sends an analytics screen name made of
				// ViewModel.ScreenName plus a suffix, for example "…/Note"; the fourth argument is
				// the view shown for the tab.
				_tabBar.AddButton(AppStrings.JobNotes, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_note),
								  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Note"); }, _notesTableView, "Notes");

				if (_isFormsAndCertificatesAvailable)
				{
					_tabBar.AddButton(AppStrings.Forms, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_form),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Form"); }, _formsTableView, "Forms");
				}

				if (_isTimesheetsAvailable)
				{
					_tabBar.AddButton(AppStrings.Time, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_time),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Time"); }, _timesheetsListView, "Time");
				}

				if (_isJobCostsAvailable)
				{
					_tabBar.AddButton(AppStrings.Costs, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_cost),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Costs"); }, _materialsTableView, "Costs");
				}

				_tabBar.AddButton(AppStrings.Schedule, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_schedule),
								  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Schedule"); }, _scheduleListView, "Schedule");

				// The invoice and estimate lists are always created and bound, but their tabs
				// appear only when the staff role has a non-null Role with the matching
				// permission.
				if (CurrentStaffMemberCanAccessInvoices())
					_tabBar.AddButton(AppStrings.Invoices, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_invoice),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Invoices"); }, _invoicesListView, "Invoices");

				if (CurrentStaffMemberCanAccessEstimates())
					_tabBar.AddButton(AppStrings.Estimates, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_quote),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Quotes"); }, _estimatesListView, "Quotes");

				if (_isPurchaseOrdersAvailable)
				{
					_tabBar.AddButton(AppStrings.PurchaseOrdersShort, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_purchase),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Purchase Order"); },
									  _purchaseOrdersListView, "Purchase Order");
				}

				if (_isCostsAndBillsAvailable)
				{
					_tabBar.AddButton(AppStrings.SupplierInvoices,
									  ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_bill),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Bills"); }, _supplierInvoicesListView,
									  "Bills");
				}

				if (_isJobServiceReportsAvailable)
				{
					_tabBar.AddButton(AppStrings.Reports, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_report),
									  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Job Service Reports"); }, _jobServiceReportsTableView, "Reports");
				}

			}
			finally
			{
				_tabBar.ResumeLayout();
			}

			// Index 0 is always the Job tab, because AddJobDetailTableViewButton runs first, so
			// each rebuild opens on the job details.
			_tabBar.SelectedIndex = 0;
		}

		/// <summary>
		/// Adds the Job tab, whose content is the detail table view; kept separate so it is always
		/// the first button.
		/// </summary>
		void AddJobDetailTableViewButton(TabBar tabBar, IGoogleAnalyticsService analytics)
		{
			tabBar.AddButton(AppStrings.Job, ContextCompat.GetDrawable(Context, Resource.Drawable.tb_icons_job),
							  () => { analytics.SendScreen($"{ViewModel.ScreenName}/Job"); }, _jobDetailTableView, "Job");
		}

		/// <summary>
		/// True only when the staff member has a role and that role passes CheckCanAccessPurchases;
		/// the null check short-circuits first.
		/// </summary>
		static bool CurrentStaffMemberCanAccessPurchases()
		{
			return IsStaffMemberRoleValid() && AppContext.Current.StaffMember.Role.CheckCanAccessPurchases();
		}

		/// <summary>
		/// Guards the permission helpers below: with a null Role every one of them returns false
		/// instead of dereferencing it.
		/// </summary>
		static bool IsStaffMemberRoleValid()
		{
			return AppContext.Current.StaffMember.Role != null;
		}

		static bool CurrentStaffMemberCanAccessEstimates()
		{
			return IsStaffMemberRoleValid() && AppContext.Current.StaffMember.Role.CanAccessEstimates;
		}

		static bool CurrentStaffMemberCanAccessInvoices()
		{
			return IsStaffMemberRoleValid() && AppContext.Current.StaffMember.Role.CanAccessInvoices;
		}



		/// <summary>
		/// The detail table is created once; BindDetailTableView and UnbindJobDetailTableView
		/// attach it to and detach it from the view model.
		/// </summary>
		void InitializeDetailTableView()
		{
			_jobDetailTableView = new JobDetailTableView(Context);
		}

		void BindDetailTableView()
		{
			_jobDetailTableView.Bind(ViewModel);
		}

		/// <summary>
		/// Notes list: each row gets its note entity, and a tap opens that note through the view
		/// model. There is no secondary button.
		/// </summary>
		void InitializeNotesListView()
		{
			_notesTableView = new RecyclerListView<JobNoteEntity, JobNoteListItemView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.JobNote = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditJobNote(listItem.JobNote),
				NoItemsHint = AppStrings.NoJobNotes,
				AddButtonText = AppStrings.AddNewJobNote,
				ShowSecondaryButton = false
			};
		}

		/// <summary>
		/// Created only when forms and certificates are available; a tap opens the tapped form for
		/// editing.
		/// </summary>
		void InitializeFormsListView()
		{
			_formsTableView = new RecyclerListView<FormEntity, FormListItemView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.BoundEntity = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditForm(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoForms,
				AddButtonText = AppStrings.AddNewForm,
				ShowSecondaryButton = false
			};
		}

		/// <summary>
		/// Created only when job service reports are available; a tap opens the tapped report for
		/// editing.
		/// </summary>
		void InitializeJobServiceReportsListView()
        {
			_jobServiceReportsTableView = new RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.JobServiceReport = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditJobServiceReport(listItem.JobServiceReport),
				NoItemsHint = AppStrings.NoJobServiceReports,
				AddButtonText = AppStrings.AddNewJobServiceReport,
				ShowSecondaryButton = false
			};
		}

		/// <summary>
		/// Same binding pattern as the other lists: Items follows Job.JobNotes one way, the add
		/// button follows Job.CanUpdate, and the empty hint uses the inverted CanUpdate, so an
		/// empty editable job shows the add button and an empty read-only job shows the hint.
		/// Example: CanUpdate false gives no add button and the "no notes" hint.
		/// </summary>
		void BindNotesListView()
		{
			_notesTableView.Bind();
			_notesTableView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.Items), ViewModel.Job, nameof(JobEntity.JobNotes), LegacyBindingMode.OneWay);
			_notesTableView.LegacyBindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_notesTableView.LegacyBindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			// Subscribed with a method group; UnbindNotesListView removes the same target and
			// method, which delegate equality matches.
			_notesTableView.AddButtonClick += ViewModel.AddNewJobNote;

			// Each bind starts the list at the top instead of keeping an old scroll position.
			_notesTableView.ScrollToTop();
		}

		void BindFormListView()
		{
			_formsTableView.Bind();
			_formsTableView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.Items), ViewModel.Job, nameof(JobEntity.Forms), LegacyBindingMode.OneWay);
			_formsTableView.LegacyBindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_formsTableView.LegacyBindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_formsTableView.AddButtonClick += ViewModel.AddNewForm;

			_formsTableView.ScrollToTop();
		}

		/// <summary>
		/// Binds the report list to Job.JobServiceReports with the same add button and empty hint
		/// rules as the notes list.
		/// </summary>
		void BindJobServiceReportListView()
        {
			_jobServiceReportsTableView.Bind();
			_jobServiceReportsTableView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.Items), 
				ViewModel.Job, 
				nameof(JobEntity.JobServiceReports), 
				LegacyBindingMode.OneWay);
			_jobServiceReportsTableView.LegacyBindings.Add(nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_jobServiceReportsTableView.LegacyBindings.Add(
				nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.ShowNoItemsHintIfNoItems), 
				ViewModel.Job, 
				nameof(JobEntity.CanUpdate), 
				LegacyBindingMode.OneWay, 
				new InvertedBooleanConverter());
			_jobServiceReportsTableView.AddButtonClick += ViewModel.AddNewJobServiceReport;

			_jobServiceReportsTableView.ScrollToTop();
		}

		/// <summary>
		/// Removes the add handler before unbinding the list, mirroring BindNotesListView.
		/// </summary>
		void UnbindNotesListView()
		{
			_notesTableView.AddButtonClick -= ViewModel.AddNewJobNote;
			_notesTableView.Unbind();
		}

		void UnbindFormsListView()
		{
			_formsTableView.AddButtonClick -= ViewModel.AddNewForm;
			_formsTableView.Unbind();
		}

		void UnbindJobServiceReportsListView()
        {
			_jobServiceReportsTableView.AddButtonClick -= ViewModel.AddNewJobServiceReport;
			_jobServiceReportsTableView.Unbind();
		}

		/// <summary>
		/// Builds the time entry list and a footer of read-only totals: a section header plus
		/// labels for hours, cost, charges, gross profit and amount to invoice, stacked vertically.
		/// The footer is attached here, but whether it shows is decided in BindTimesheetsListView.
		/// </summary>
		void InitializeTimesheetsListView()
		{
			_timesheetsListView = new RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.TimesheetEntry = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditTimesheetEntry(listItem.TimesheetEntry),
				NoItemsHint = AppStrings.NoTimesheetEntries,
				AddButtonText = AppStrings.AddTimesheetEntry,
				ShowSecondaryButton = false
			};

			_timesheetsTotalsSection = new ContentHolder(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };

			var innerSection = new LinearLayout(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), Orientation = Orientation.Vertical };

			var headerView = new TableViewSectionHeaderView(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), Text = AppStrings.TimesheetsTimeTotals };
			innerSection.AddView(headerView);

			// IsEnabled is false so the totals act as display labels; the automation id names each
			// total for UI tests.
			_timesheetEntriesTotalHours = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalHours) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalHours");
			innerSection.AddView(_timesheetEntriesTotalHours);

			_timesheetEntriesTotalCost = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalCost) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalCost");
			innerSection.AddView(_timesheetEntriesTotalCost);

			_timesheetEntriesTotalAmount = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalAmount) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalCharges");
			innerSection.AddView(_timesheetEntriesTotalAmount);

			_timesheetEntriesGrossProfit = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesGrossProfit) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalProfit");
			innerSection.AddView(_timesheetEntriesGrossProfit);

			_timesheetEntriesToInvoice = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesToInvoice) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalToInvoice");
			innerSection.AddView(_timesheetEntriesToInvoice);

			_timesheetsTotalsSection.AddView(innerSection);

			_timesheetsListView.FooterView = _timesheetsTotalsSection;
		}

		/// <summary>
		/// Binds the entries list and then each totals label one way to its Job total, through a
		/// duration or currency converter.
		/// </summary>
		void BindTimesheetsListView()
		{
			_timesheetsListView.Bind();
			_timesheetsListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.Items), ViewModel.Job, nameof(JobEntity.TimesheetEntries), LegacyBindingMode.OneWay);
			_timesheetsListView.LegacyBindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_timesheetsListView.LegacyBindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_timesheetsListView.AddButtonClick += ViewModel.AddNewTimesheetEntry;
			// The totals footer shows only for staff whose role can access reports.
			_timesheetsListView.ShowFooter = AppContext.Current.StaffMember.Role.CanAccessReports;

			_timesheetEntriesTotalHours.LegacyBindings.Add(nameof(ListLabelledTextView.Text), 
				ViewModel.Job, 
				nameof(JobEntity.TimesheetEntriesTotalHours), 
				LegacyBindingMode.OneWay, 
				new DurationToStringTypeConverter());

			_timesheetEntriesTotalCost.LegacyBindings.Add(nameof(ListLabelledTextView.Text),
				ViewModel.Job,
				nameof(JobEntity.TimesheetEntriesTotalCost),
				LegacyBindingMode.OneWay,
				new CurrencyToStringTypeConverter());
			// In customer mode cost and gross profit are hidden, while hours, charges and amount
			// to invoice stay visible.
			_timesheetEntriesTotalCost.Visibility = AppContext.Current.UserSettings.IsCustomerMode ?
                                         ViewStates.Gone : ViewStates.Visible;

			_timesheetEntriesTotalAmount.LegacyBindings.Add(nameof(ListLabelledTextView.Text),
				ViewModel.Job,
				nameof(JobEntity.TimesheetEntriesTotalAmount),
				LegacyBindingMode.OneWay,
				new CurrencyToStringTypeConverter());

			_timesheetEntriesGrossProfit.LegacyBindings.Add(nameof(ListLabelledTextView.Text),
				ViewModel.Job,
				nameof(JobEntity.TimesheetEntriesGrossProfit),
				LegacyBindingMode.OneWay,
				new CurrencyToStringTypeConverter());
			_timesheetEntriesGrossProfit.Visibility = AppContext.Current.UserSettings.IsCustomerMode ?
			                                       ViewStates.Gone : ViewStates.Visible;

			_timesheetEntriesToInvoice.LegacyBindings.Add(nameof(ListLabelledTextView.Text),
				ViewModel.Job,
				nameof(JobEntity.TimesheetEntriesToInvoice),
				LegacyBindingMode.OneWay,
				new CurrencyToStringTypeConverter());

			_timesheetsListView.ScrollToTop();
		}

		/// <summary>
		/// Only the add handler and list bindings are removed here; the totals label bindings are
		/// not cleared.
		/// </summary>
		void UnbindTimesheetsListView()
		{
			_timesheetsListView.AddButtonClick -= ViewModel.AddNewTimesheetEntry;
			_timesheetsListView.Unbind();
		}

		/// <summary>
		/// Builds the costs tab: a products section and a misc costs section, each hiding its
		/// header when empty and opening the tapped row for editing. A header holds the tax method
		/// picker, add buttons and copy buttons, and an optional totals footer. Every call replaces
		/// all these fields with new instances.
		/// </summary>
		void InitializeMaterialsTableView()
		{
			_materialsTableView = new SectionRecyclerListView(Context) { ShowHeader = true };

			_productsSection = new Section<JobProductEntity>(Context)
			{
				NoItemsHint = AppStrings.NoJobProducts,
				CreateItem = (context) => new JobProductListItemView(Context),
				BindListItem = (itemView, entity) => { ((JobProductListItemView)itemView).JobProduct = (JobProductEntity)entity; },
				ItemClickAction = (itemView) => ViewModel.EditJobProduct(((JobProductListItemView)itemView).JobProduct),
				HeaderString = AppStrings.JobProducts,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = true
			};
			_materialsTableView.AddSection(_productsSection);

			_miscCostsSection = new Section<JobMiscCostEntity>(Context)
			{
				NoItemsHint = AppStrings.NoJobMiscCost,
				CreateItem = (context) => new JobMiscCostListItemView(Context),
				BindListItem = (itemView, entity) => { ((JobMiscCostListItemView)itemView).JobMiscCost = (JobMiscCostEntity)entity; },
				ItemClickAction = (itemView) => ViewModel.EditJobMiscCost(((JobMiscCostListItemView)itemView).JobMiscCost),
				HeaderString = AppStrings.JobMiscCosts,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = true
			};
			_materialsTableView.AddSection(_miscCostsSection);

			_materialsActionSection = new ContentHolder(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };

			var innerSection = new LinearLayout(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), Orientation = Orientation.Vertical };

			// The tax method picker is created only for roles that can access reports;
			// BindMaterialsTableView repeats this check before touching it.
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
				{
					DisplayPath = nameof(TaxCalculationMethod.Description)
				};
				// A click on the row opens the picker's choices by calling PerformItemClick.
				_taxCalculationMethod.Click += (object sender, System.EventArgs args) => { _taxCalculationMethod.PerformItemClick(); };
				innerSection.AddView(_taxCalculationMethod);
			}

			_addProductButton = new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddJobProduct, ViewModel.AddNewJobProduct).SetAutomationIdForView("PriceListItemCost");
			innerSection.AddView(_addProductButton);

			_addMiscCostButton = new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddJobMiscCost, ViewModel.AddNewJobMiscCost).SetAutomationIdForView("MiscCost");
			innerSection.AddView(_addMiscCostButton);

			// Copy buttons are created only for the matching role permission, and
			// BindMaterialsTableView checks the same permissions before binding them.
			if (AppContext.Current.StaffMember.Role.CheckCanAccessPurchases())
			{
				_copyMaterialsFromSupplierInvoice = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyMaterialsFromSupplierInvoice, ViewModel.SelectSupplierInvoiceAndCopyToMaterials).SetAutomationIdForView("CopyMaterialsFromBill");
				innerSection.AddView(_copyMaterialsFromSupplierInvoice);
			}

			if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_copyMaterialsFromEstimate = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyMaterialsFromEstimate, ViewModel.SelectEstimateAndCopyToMaterials).SetAutomationIdForView("CopyMaterialsFromQuote");
				innerSection.AddView(_copyMaterialsFromEstimate);
			}

			_materialsActionSection.AddView(innerSection);

			_materialsTableView.HeaderView = _materialsActionSection;

			// The totals footer and its four labels exist only for roles that can access reports;
			// otherwise ShowFooter is left unset and the label fields stay null.
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_materialsTableView.ShowFooter = true;

				_materialsTotalsSection = new ContentHolder(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) };

				var innerSectiontwo = new LinearLayout(Context) { LayoutParameters = new Android.Views.ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent), Orientation = Orientation.Vertical };

				var headerView = new TableViewSectionHeaderView(Context, AppStrings.JobCostTotals);
				innerSectiontwo.AddView(headerView);

				_materialsTotalCost = new ListLabelledTextView(Context, AppStrings.MaterialsTotalCost) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalCost");
				innerSectiontwo.AddView(_materialsTotalCost);

				_materialsTotalAmount = new ListLabelledTextView(Context, AppStrings.MaterialsTotalAmount) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalCharges");
				innerSectiontwo.AddView(_materialsTotalAmount);

				_materialsGrossProfit = new ListLabelledTextView(Context, AppStrings.MaterialsGrossProfit) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalProfit");
				innerSectiontwo.AddView(_materialsGrossProfit);

				_materialsToInvoice = new ListLabelledTextView(Context, AppStrings.MaterialsToInvoice) { TextColor = _textColor, IsEnabled = false }.SetAutomationIdForView("TotalToInvoice");
				innerSectiontwo.AddView(_materialsToInvoice);


				_materialsTotalsSection.AddView(innerSectiontwo);

				_materialsTableView.FooterView = _materialsTotalsSection;
			}
		}

		/// <summary>
		/// Binds the costs tab under the same role checks used when it was built, so only controls
		/// that were created are touched. Items follow Job.JobProducts and Job.JobMiscCosts; the
		/// tax method is two-way bound to Job.TaxCalculationMethod; every action button's
		/// visibility follows CanUpdate.
		/// </summary>
		void BindMaterialsTableView()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				// The picker's choices come from a static list on the view model type.
				_taxCalculationMethod.ItemsSource = JobDetailViewModel.TaxCalculationMethods;
				_taxCalculationMethod.LegacyBindings.Add(nameof(ListPickList.SelectedItem), ViewModel.Job, nameof(JobEntity.TaxCalculationMethod), LegacyBindingMode.TwoWay);
				_taxCalculationMethod.LegacyBindings.Add(nameof(ListPickList.IsEnabled), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.TwoWay);
			}

			_productsSection.LegacyBindings.Add(nameof(Section<JobProductEntity>.ItemSource), ViewModel.Job, nameof(JobEntity.JobProducts), LegacyBindingMode.OneWay);
			_productsSection.LegacyBindings.Add(nameof(Section<JobProductEntity>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter()); ;
			// ViewStatesFromBooleanConverter turns CanUpdate into a visibility, so the add buttons
			// vanish for jobs that cannot be updated.
			_addProductButton.LegacyBindings.Add(nameof(View.Visibility), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.TwoWay, new ViewStatesFromBooleanConverter());

			_miscCostsSection.LegacyBindings.Add(nameof(Section<JobMiscCostEntity>.ItemSource), ViewModel.Job, nameof(JobEntity.JobMiscCosts), LegacyBindingMode.OneWay);
			_miscCostsSection.LegacyBindings.Add(nameof(Section<JobMiscCostEntity>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter()); ;
			_addMiscCostButton.LegacyBindings.Add(nameof(View.Visibility), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.TwoWay, new ViewStatesFromBooleanConverter());

			if (AppContext.Current.StaffMember.Role.CheckCanAccessPurchases())
			{
				_copyMaterialsFromSupplierInvoice.LegacyBindings.Add(nameof(View.Visibility), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			}
			if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_copyMaterialsFromEstimate.LegacyBindings.Add(nameof(View.Visibility), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			}

			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_materialsTotalCost.LegacyBindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(JobEntity.MaterialsTotalCost), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				// As on the time tab, customer mode hides cost and gross profit but keeps charges
				// and amount to invoice.
				_materialsTotalCost.Visibility = AppContext.Current.UserSettings.IsCustomerMode ?
                                         ViewStates.Gone : ViewStates.Visible;

				_materialsTotalAmount.LegacyBindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(JobEntity.MaterialsTotalAmount), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());

				_materialsGrossProfit.LegacyBindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(JobEntity.MaterialsGrossProfit), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
				_materialsGrossProfit.Visibility = AppContext.Current.UserSettings.IsCustomerMode ?
										 ViewStates.Gone : ViewStates.Visible;

				_materialsToInvoice.LegacyBindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(JobEntity.MaterialsToInvoice), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
			}

			// Scrolled to the top on each bind, like the other lists.
			_materialsTableView.ScrollToTop();
		}

		/// <summary>
		/// Clears bindings on every costs control with null-conditional calls, because
		/// role-dependent controls may never have been created, then unbinds the list.
		/// </summary>
		void UnbindMaterialsTableView()
		{
			_taxCalculationMethod?.LegacyBindings?.Clear();
			_productsSection?.LegacyBindings?.Clear();
			_addProductButton?.LegacyBindings?.Clear();
			_miscCostsSection?.LegacyBindings?.Clear();
			_addMiscCostButton?.LegacyBindings?.Clear();
			_copyMaterialsFromSupplierInvoice?.LegacyBindings?.Clear();
			_materialsTotalCost?.LegacyBindings?.Clear();
			_materialsTotalAmount?.LegacyBindings?.Clear();
			_materialsGrossProfit?.LegacyBindings?.Clear();
			_materialsToInvoice?.LegacyBindings?.Clear();

			_materialsTableView.Unbind();
		}

		/// <summary>
		/// Schedule list: a tap opens the scheduler at that item, and the add button is labelled to
		/// open the scheduler, not to add a row.
		/// </summary>
		void InitializeScheduleListView()
		{
			_scheduleListView = new RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.ScheduleItem = item;
				},
				ItemClickAction = (listItem) => ViewModel.OpenSchedulerAtScheduleItem(listItem.ScheduleItem),
				NoItemsHint = AppStrings.NoAppointments,
				AddButtonText = AppStrings.OpenScheduler,
				ShowSecondaryButton = false
			};
		}

		/// <summary>
		/// Items follow Job.ActiveScheduleItems; the add button and empty hint follow CanUpdate as
		/// in the other lists.
		/// </summary>
		void BindScheduleListView()
		{
			_scheduleListView.Bind();
			_scheduleListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.Items), ViewModel.Job, nameof(JobEntity.ActiveScheduleItems), LegacyBindingMode.OneWay);
			_scheduleListView.LegacyBindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_scheduleListView.LegacyBindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_scheduleListView.AddButtonClick += ViewModel.OpenScheduler;

			_scheduleListView.ScrollToTop();
		}

		void UnbindScheduleListView()
		{
			_scheduleListView.AddButtonClick -= ViewModel.OpenScheduler;
			_scheduleListView.Unbind();
		}

		/// <summary>
		/// Invoice list with a secondary button for adding from a template; its label fills the
		/// invoice type name into a shared format string.
		/// </summary>
		void InitializeInvoicesListView()
		{
			_invoicesListView = new RecyclerListView<InvoiceEntity, InvoiceListStatusView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.BoundEntity = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditInvoice(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoInvoices,
				AddButtonText = AppStrings.AddNewInvoice,
				SecondaryButtonText = String.Format(AppStrings.AddNewItemFromTemplate, AppStrings.InvoiceTypeName)
			};
		}

		/// <summary>
		/// Besides the common bindings, the secondary button's visibility follows the view model's
		/// CanAddNewItemFromTemplate, not the job.
		/// </summary>
		void BindInvoicesListView()
		{
			_invoicesListView.Bind();
			_invoicesListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.Items), ViewModel.Job, nameof(JobEntity.Invoices), LegacyBindingMode.OneWay);
			_invoicesListView.LegacyBindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_invoicesListView.LegacyBindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowSecondaryButton), ViewModel, nameof(JobDetailViewModel.CanAddNewItemFromTemplate));
			_invoicesListView.LegacyBindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			// Wired through named forwarding methods, so UnbindInvoicesListView can remove exactly
			// these handlers.
			_invoicesListView.AddButtonClick += InvoicesListViewOnAddButtonClick;
			_invoicesListView.SecondaryButtonClick += InvoicesListViewOnSecondaryButtonClick;

			_invoicesListView.ScrollToTop();
		}

		/// <summary>
		/// Forwards the add button to the view model.
		/// </summary>
		void InvoicesListViewOnAddButtonClick()
		{
			ViewModel.AddNewInvoice();
		}

		/// <summary>
		/// Forwards the template button to the view model.
		/// </summary>
		void InvoicesListViewOnSecondaryButtonClick()
		{
			ViewModel.AddNewInvoiceFromTemplate();
		}

		void UnbindInvoicesListView()
		{
			_invoicesListView.AddButtonClick -= InvoicesListViewOnAddButtonClick;
			_invoicesListView.SecondaryButtonClick -= InvoicesListViewOnSecondaryButtonClick;
			_invoicesListView.Unbind();
		}

		/// <summary>
		/// Estimate list, built like the invoice list with its own template button text.
		/// </summary>
		void InitializeEstimatesListView()
		{
			_estimatesListView = new RecyclerListView<EstimateEntity, EstimateListStatusView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.BoundEntity = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditEstimate(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoEstimates,
				AddButtonText = AppStrings.AddNewEstimate,
				SecondaryButtonText = String.Format(AppStrings.AddNewItemFromTemplate, AppStrings.EstimateTypeName)
			};
		}

		/// <summary>
		/// The template button visibility follows CanAddNewItemFromTemplate, as for invoices; its
		/// handlers are view model method groups removed again in UnbindEstimatesListView.
		/// </summary>
		void BindEstimatesListView()
		{
			_estimatesListView.Bind();
			_estimatesListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.Items), ViewModel.Job, nameof(JobEntity.Estimates), LegacyBindingMode.OneWay);
			_estimatesListView.LegacyBindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_estimatesListView.LegacyBindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowSecondaryButton), ViewModel, nameof(JobDetailViewModel.CanAddNewItemFromTemplate));
			_estimatesListView.LegacyBindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_estimatesListView.AddButtonClick += ViewModel.AddNewEstimate;
			_estimatesListView.SecondaryButtonClick += ViewModel.AddNewEstimateFromTemplate;

			_estimatesListView.ScrollToTop();
		}

		void UnbindEstimatesListView()
		{
			_estimatesListView.AddButtonClick -= ViewModel.AddNewEstimate;
			_estimatesListView.SecondaryButtonClick -= ViewModel.AddNewEstimateFromTemplate;
			_estimatesListView.Unbind();
		}

		/// <summary>
		/// Purchase order list; created only when purchase orders are available.
		/// </summary>
		void InitializePurchaseOrdersListView()
		{
			_purchaseOrdersListView = new RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					// Set on every bind, before the entity, so each row, recycled or new, shows
					// its sent-to-supplier state.
					listItem.ShowIsSentToSupplier = true;
					listItem.BoundEntity = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditPurchaseOrder(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoPurchaseOrders,
				AddButtonText = AppStrings.AddNewPurchaseOrder,
				ShowSecondaryButton = false
			};
		}

		/// <summary>
		/// Binds Items to Job.PurchaseOrders with the usual add button and empty hint rules.
		/// </summary>
		void BindPurchaseOrdersListView()
		{
			_purchaseOrdersListView.Bind();
			_purchaseOrdersListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.Items), ViewModel.Job, nameof(JobEntity.PurchaseOrders), LegacyBindingMode.OneWay);
			_purchaseOrdersListView.LegacyBindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_purchaseOrdersListView.LegacyBindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_purchaseOrdersListView.AddButtonClick += ViewModel.AddNewPurchaseOrder;

			_purchaseOrdersListView.ScrollToTop();
		}

		void UnbindPurchaseOrdersListView()
		{
			_purchaseOrdersListView.AddButtonClick -= ViewModel.AddNewPurchaseOrder;
			_purchaseOrdersListView.Unbind();
		}

		/// <summary>
		/// Supplier invoice list, whose secondary button uploads a bill.
		/// </summary>
		void InitializeSupplierInvoicesListView()
		{
			_supplierInvoicesListView = new RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.BoundEntity = item;
				},
				ItemClickAction = (listItem) => ViewModel.EditSupplierInvoice(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoSupplierInvoices,
				AddButtonText = AppStrings.AddNewSupplierInvoice,
				SecondaryButtonText = AppStrings.UploadBill
			};
		}

		/// <summary>
		/// Uses the usual CanUpdate rules for the add button and empty hint; the upload button's
		/// visibility follows the view model's CanUploadBillFile.
		/// </summary>
		void BindSupplierInvoicesListView()
		{
			_supplierInvoicesListView.Bind();
			_supplierInvoicesListView.Adapter.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.Items), ViewModel.Job, nameof(JobEntity.SupplierInvoices), LegacyBindingMode.OneWay);
			_supplierInvoicesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.ShowAddButton), ViewModel.Job, nameof(JobEntity.CanUpdate));
			_supplierInvoicesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(JobEntity.CanUpdate), LegacyBindingMode.OneWay, new InvertedBooleanConverter());
			_supplierInvoicesListView.AddButtonClick += ViewModel.AddNewSupplierInvoice;
			_supplierInvoicesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.ShowSecondaryButton), ViewModel, nameof(JobDetailViewModel.CanUploadBillFile));
			_supplierInvoicesListView.SecondaryButtonClick += ViewModel.UploadBill;
			_supplierInvoicesListView.ScrollToTop();
		}

		/// <summary>
		/// Removes both button handlers added in BindSupplierInvoicesListView before unbinding.
		/// </summary>
		void UnbindSupplierInvoicesListView()
		{
            _supplierInvoicesListView.AddButtonClick -= ViewModel.AddNewSupplierInvoice;
			_supplierInvoicesListView.SecondaryButtonClick -= ViewModel.UploadBill;
			_supplierInvoicesListView.Unbind();
		}

		/// <summary>
		/// Focus is cleared before the content swap, so focus is not left on a view being taken out
		/// of the holder.
		/// </summary>
		void SetActiveView(View view)
		{
			this.ClearCurrentFocus();

			_contentHolder.SetContentView(view);
		}

		/// <summary>
		/// Raised by the view model to switch to the Notes tab.
		/// </summary>
		void GoToJobNotes(object sender, System.EventArgs e)
		{
			_tabBar.SelectedValue = _notesTableView;
		}

		/// <summary>
		/// When a timer stops, the Time tab is selected so the resulting entry can be seen.
		/// </summary>
		void ViewModel_TimerStopped(object sender, System.EventArgs e)
		{
			_tabBar.SelectedValue = _timesheetsListView;
		}

		/// <summary>
		/// Finds the first detail row with errors, in section and row order, switches to the Job
		/// tab and scrolls to it. If no row reports errors, the current tab and scroll stay as they
		/// are.
		/// </summary>
		void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			// OfType keeps only ListItemView rows, since only those expose HasErrors.
			var listItemWithFirstError = _jobDetailTableView.Sections.SelectMany((section) => section.Items).OfType<ListItemView>().FirstOrDefault((item) => item.HasErrors);

			if (listItemWithFirstError == null)
				return;

			this.ClearCurrentFocus();

			// The tab switch comes before scrolling so the detail table is in the content holder
			// when it scrolls.
			_tabBar.SelectedValue = _jobDetailTableView;

			_jobDetailTableView.SmoothScrollToItem(listItemWithFirstError);
		}

		/// <summary>
		/// After a save the toolbar is rebuilt, because the Print button depends on Job.IsAdded.
		/// </summary>
		void OnJobSaved(object sender, System.EventArgs e)
		{
			UpdateToolBarButtons();
		}

		/// <summary>
		/// A size change, including rotation, can change orientation, so the phone title is
		/// recomputed after the base handling.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);

			UpdateToolBarTitle();
		}

		/// <summary>
		/// When shown, a selected view group asks for focus while blocking its children, so the
		/// screen does not open with a field already focused.
		/// </summary>
		protected override void OnShow()
		{
			if (_tabBar.SelectedValue is ViewGroup viewGroup)
				viewGroup.RequestFocusBlockDescendants();
		}
	}
}
