/*
 * Builds the Android job detail screen as a tab bar over a content holder, where each tab's value
 * is the view it shows. The constructor creates the tab views once, and OnBind then binds them to
 * the view model's Job through property bindings and button events and rebuilds the tab bar.
 * OnUnbind removes those handlers so the same instance can be bound again. Role flags, feature
 * toggles and app options decide which views, buttons and totals exist, so the same checks must
 * agree across the initialize, bind, unbind and tab-bar code. View model events switch tabs, and
 * show, hide, save and layout changes refresh the coach marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;

namespace JalneTia
{
	public class JobDetailView : MonoDroidView<JobDetailViewModel>
	{
		/// <summary>
		/// Marks the view as cacheable. Because OnBind and OnUnbind can then run more than once on
		/// one instance, each event subscription made in a Bind method is undone in the matching
		/// Unbind method.
		/// </summary>
		public override bool IsCacheable { get { return true; } }

		/// <summary>
		/// Looked up from the inflated layout on every UpdateToolBarButtons call rather than once
		/// in the constructor.
		/// </summary>
		ToolBar _toolBar;
		/// <summary>
		/// Each tab's selected value is the View to display, as registered in UpdateTabBar.
		/// </summary>
		TabBar _tabBar;
		/// <summary>
		/// Hosts whichever tab view is active. SetActiveView replaces its content on every tab
		/// change.
		/// </summary>
		ContentHolder _contentHolder;

		/// <summary>
		/// The Job tab. It is also the target of validation-failure scrolling and supplies the
		/// label views that coach marks are anchored to.
		/// </summary>
		JobDetailTableView _jobDetailTableView;

		RecyclerListView<JobNoteEntity, JobNoteListItemView> _notesTableView;
		/// <summary>
		/// Created only when job service reports are available in the system options, so it stays
		/// null otherwise. Every use is guarded by that same check.
		/// </summary>
		RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView> _jobServiceReportsTableView;

		/// <summary>
		/// Created only when forms are accessible, so it stays null otherwise. Every use is guarded
		/// by that same check.
		/// </summary>
		RecyclerListView<FormEntity, FormListItemView> _formsTableView;

		RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView> _timesheetsListView;

		/// <summary>
		/// Footer of the time tab holding the five read-only totals rows below. It is shown only
		/// for roles that can access reports.
		/// </summary>
		ContentHolder _timesheetsTotalsSection;
		ListLabelledTextView _timesheetEntriesTotalHours;
		ListLabelledTextView _timesheetEntriesTotalCost;
		ListLabelledTextView _timesheetEntriesTotalAmount;
		ListLabelledTextView _timesheetEntriesGrossProfit;
		ListLabelledTextView _timesheetEntriesToInvoice;

		/// <summary>
		/// Created only for roles that can access reports, so it can be null. That is why unbinding
		/// reaches it with null-conditional access.
		/// </summary>
		ListPickList _taxCalculationMethod;

		/// <summary>
		/// The costs tab: two item sections, a header of action buttons and, for report-capable
		/// roles, a footer of totals. A new instance replaces it each time
		/// InitializeMaterialsTableView runs.
		/// </summary>
		SectionRecyclerListView _materialsTableView;
		Section<JobProductEntity> _productsSection;
		Section<JobMiscCostEntity> _miscCostsSection;
		ContentHolder _materialsActionSection;

		ListButton _addProductButton;
		ListButton _addMiscCostButton;
		/// <summary>
		/// Each copy button exists only when the role allows purchases or estimates respectively,
		/// and stays null otherwise.
		/// </summary>
		ListButton _copyMaterialsFromSupplierInvoice;
		ListButton _copyMaterialsFromEstimate;

		/// <summary>
		/// Null unless the role could access reports when the materials view was last built.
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
		/// Label colour shared by every totals row. It is set before any initializer reads it.
		/// </summary>
		readonly Color _textColor;

		/// <summary>
		/// Inflates the layout, then creates every tab view before OnBind runs, because
		/// UpdateTabBar passes those views as tab values and the binding code dereferences them.
		/// The forms and job service report views are built only under the same conditions that
		/// later guard their binding and their tabs.
		/// </summary>
		public JobDetailView(MainActivity mainActivity, JobDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
			// Must be assigned before InitializeTimesheetsListView and
			// InitializeMaterialsTableView, which give it to every totals label.
			_textColor = ColorHelper.CountTextColor;

			// Supplies the ToolBar, TabBar and ContentHolder that the following initializers find
			// by id.
			SetContentView(Resource.Layout.MainScreen);

			InitializeTabBar();
			InitializeContentHolder();
			InitializeDetailTableView();
			InitializeNotesListView();
			if (AppContext.Current.CanAccessForms)
			{
				InitializeFormsListView();
			}
			InitializeTimesheetsListView();
			InitializeMaterialsTableView();
			InitializeScheduleListView();
			InitializeInvoicesListView();
			InitializeEstimatesListView();
			InitializePurchaseOrdersListView();
			InitializeSupplierInvoicesListView();

			if (AppContext.Current.SystemOptions.IsJobServiceReportAvailable())
			{
				InitializeJobServiceReportsListView();
			}

			// Binds immediately so the first display already reflects the view model's job.
			OnBind();
		}

		/// <summary>
		/// Subscribes to view model events and binds each tab view. Every subscription made here is
		/// removed in OnUnbind; adding one without its removal would make that handler run one
		/// extra time per rebind.
		/// </summary>
		protected override void OnBind()
		{
			ViewModel.ShouldShowBanner = true;

			ViewModel.Saved += OnJobSaved;
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;
			ViewModel.TimerStopped += ViewModel_TimerStopped;
			ViewModel.GoToJobNotes += GoToJobNotes;

			// Rebuilds the costs view, its sections and its buttons on every bind, so the
			// role-dependent buttons and totals follow the current role. It must run before
			// UpdateTabBar, which registers whatever instance _materialsTableView holds, and
			// before BindMaterialsTableView, which binds that instance.
			InitializeMaterialsTableView();
			UpdateToolBarButtons();
			UpdateToolBarTitle();
			// Runs after all tab views exist. Its final selection of index 0 puts the Job tab into
			// the content holder.
			UpdateTabBar();
			BindDetailTableView();
			BindNotesListView();
			if (AppContext.Current.CanAccessForms)
			{
				BindFormListView();
			}
			BindTimesheetsListView();
			BindMaterialsTableView();
			BindScheduleListView();
			BindInvoicesListView();
			BindEstimatesListView();
			BindPurchaseOrdersListView();
			BindSupplierInvoicesListView();
			if (AppContext.Current.SystemOptions.IsJobServiceReportAvailable())
			{
				BindJobServiceReportListView();
			}
		}

		/// <summary>
		/// Mirrors OnBind: each event handler and list binding added there is removed here, under
		/// the same availability checks, before the base class finishes unbinding.
		/// </summary>
		protected override void OnUnbind()
		{
			ViewModel.ShouldShowBanner = true;

			ViewModel.Saved -= OnJobSaved;
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
			ViewModel.TimerStopped -= ViewModel_TimerStopped;
			ViewModel.GoToJobNotes -= GoToJobNotes;

			_jobDetailTableView.Unbind();
			UnbindNotesListView();
			if (AppContext.Current.CanAccessForms)
			{
				UnbindFormsListView();
			}
			UnbindTimesheetsListView();
			UnbindMaterialsTableView();
			UnbindScheduleListView();
			UnbindInvoicesListView();
			UnbindEstimatesListView();
			UnbindPurchaseOrdersListView();
			UnbindSupplierInvoicesListView();
			if (AppContext.Current.SystemOptions.IsJobServiceReportAvailable())
			{
				UnbindJobServiceReportsListView();
			}
			base.OnUnbind();
		}

		/// <summary>
		/// Rebuilds both button lists from scratch on each call, so it can run again after a save
		/// to add or drop the print button. Cancel sits on the left; save, options and, when
		/// allowed, print sit on the right.
		/// </summary>
		void UpdateToolBarButtons()
		{
			_toolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);

			var leftViews = new List<View>();
			var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
			leftViews.Add(cancelButton);

			var rightViews = new List<View>();
			var saveButton = new ToolBarButton(Context, SystemButtonType.Save, () => ViewModel.Save());
			rightViews.Add(saveButton);
			var optionsButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
			rightViews.Add(optionsButton);
			var isJobSheetFeatureEnabled = FeatureToggleHelper.IsFeatureEnabled(Feature.JobSheetDesignFeature);
			// Only a job whose state is not New can be printed. For example, a brand-new job shows
			// two right-side buttons. After a save leaves its state other than New, OnJobSaved
			// calls back here, and a third button, print, appears if the job sheet feature is
			// enabled.
			var isJobPrintable = ViewModel.Job.EntityState != EntityState.New;
			if (isJobSheetFeatureEnabled && isJobPrintable)
			{
				var printButton = new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.PrintJobsheetReport());
				rightViews.Add(printButton);
			}

			_toolBar.LeftViews = leftViews;
			_toolBar.RightViews = rightViews;
		}

		/// <summary>
		/// Only phones change the title; other devices keep whatever title they already have.
		/// Clearing the bindings and the title first stops repeated calls from stacking bindings.
		/// In landscape the title then follows Job.JobNumberAndStatusCaption one way; in portrait
		/// it stays null.
		/// </summary>
		void UpdateToolBarTitle()
		{
			if (DeviceType != DeviceType.Phone)
			{
				return;
			}

			_toolBar.Bindings.Clear();
			_toolBar.Title = null;

			if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
			{
				_toolBar.Bindings.Add(nameof(ToolBar.Title), ViewModel, "Job.JobNumberAndStatusCaption", BindingMode.OneWay);
			}
		}

		void InitializeContentHolder()
		{
			_contentHolder = FindViewById<ContentHolder>(Resource.Id.ContentHolder);
		}

		/// <summary>
		/// The selection handler casts the selected value to the View to display. A null selection
		/// is ignored rather than cast.
		/// </summary>
		void InitializeTabBar()
		{
			_tabBar = FindViewById<TabBar>(Resource.Id.TabBar);
			_tabBar.SetThemeColour(false);
			_tabBar.ShowBottomBorder = true;
			_tabBar.SelectedValueChanged += (s, e) =>
			{
				if (_tabBar.SelectedValue == null)
				{
					return;
				}

				SetActiveView((View)_tabBar.SelectedValue);
			};
		}

		/// <summary>
		/// Removes and re-adds every tab, each pairing a title, an icon, an analytics screen
		/// callback and the view shown when the tab is selected. Layout is suspended during the
		/// rebuild and resumed in the finally block, so an exception cannot leave the tab bar
		/// suspended.
		/// </summary>
		void UpdateTabBar()
		{
			_tabBar.SuspendLayout();

			try
			{
				var analytics = ServiceManager.AnalyticsService;
				_tabBar.RemoveAllButtons();
				_tabBar.AddButton(AppStrings.Job, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_job_details), () => analytics.SendScreen($"{ViewModel.ScreenName}/Job"), _jobDetailTableView);
				_tabBar.AddButton(AppStrings.JobNotes, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_notes), () => analytics.SendScreen($"{ViewModel.ScreenName}/Note"), _notesTableView);
				// The order of the AddButton calls is the tab order, so optional tabs shift later
				// indices. For example, without forms access the Time tab sits at index 2 instead
				// of 3.
				if (AppContext.Current.CanAccessForms)
				{
					_tabBar.AddButton(AppStrings.Forms, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_forms), () => analytics.SendScreen($"{ViewModel.ScreenName}/Form"), _formsTableView);
				}
				_tabBar.AddButton(AppStrings.Time, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_timer), () => analytics.SendScreen($"{ViewModel.ScreenName}/Time"), _timesheetsListView);
				_tabBar.AddButton(AppStrings.Costs, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_products), () => analytics.SendScreen($"{ViewModel.ScreenName}/Costs"), _materialsTableView);
				_tabBar.AddButton(AppStrings.Schedule, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_scheduler), () => analytics.SendScreen($"{ViewModel.ScreenName}/Schedule"), _scheduleListView);
				if (CurrentStaffMemberCanAccessInvoices())
				{
					_tabBar.AddButton(AppStrings.Invoices, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_invoices), () => analytics.SendScreen($"{ViewModel.ScreenName}/Invoices"), _invoicesListView);
				}
				if (CurrentStaffMemberCanAccessEstimates())
				{
					_tabBar.AddButton(AppStrings.Estimates, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_quotes), () => analytics.SendScreen($"{ViewModel.ScreenName}/Quotes"), _estimatesListView);
				}
				// The single purchases permission adds two tabs: purchase orders and supplier
				// invoices.
				if (CurrentStaffMemberCanAccessPurchases())
				{
					_tabBar.AddButton(AppStrings.PurchaseOrdersShort, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_purchase_orders), () => analytics.SendScreen($"{ViewModel.ScreenName}/Purchase Order"), _purchaseOrdersListView);
					_tabBar.AddButton(AppStrings.SupplierInvoices, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_bills), () => analytics.SendScreen($"{ViewModel.ScreenName}/Bills"), _supplierInvoicesListView);
				}
				if (AppContext.Current.SystemOptions.IsJobServiceReportAvailable())
				{
					_tabBar.AddButton(AppStrings.Reports, ContextCompat.GetDrawable(Context, Resource.Drawable.ic_toolbar_report), () => analytics.SendScreen($"{ViewModel.ScreenName}/Job Service Reports"), _jobServiceReportsTableView);
				}
			}
			finally
			{
				_tabBar.ResumeLayout();
			}

			// Selecting index 0 after every rebuild always lands on the Job tab, whatever optional
			// tabs follow it.
			_tabBar.SelectedIndex = 0;
		}

		/// <summary>
		/// Each role helper returns false when the staff member has no role, so a null role hides
		/// the matching tabs instead of being dereferenced.
		/// </summary>
		static bool CurrentStaffMemberCanAccessPurchases()
		{
			return IsStaffMemberRoleValid() && AppContext.Current.StaffMember.Role.CheckCanAccessPurchases();
		}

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
		/// Gives the details table a callback to make this view redo its coach marks.
		/// </summary>
		void InitializeDetailTableView()
		{
			_jobDetailTableView = new JobDetailTableView(Context);
			_jobDetailTableView.OnRefreshCoachMark = SetupCoachMarks;
		}

		void BindDetailTableView()
		{
			_jobDetailTableView.Bind(ViewModel);
		}

		/// <summary>
		/// Each row receives its note through BindListItem, and tapping a row passes that note to
		/// the view model's editor. Only the primary add button is used.
		/// </summary>
		void InitializeNotesListView()
		{
			_notesTableView = new RecyclerListView<JobNoteEntity, JobNoteListItemView>(Context)
			{
				BindListItem = (listItem, item) => listItem.JobNote = item,
				ItemClickAction = listItem => ViewModel.EditJobNote(listItem.JobNote),
				NoItemsHint = AppStrings.NoJobNotes,
				AddButtonText = AppStrings.AddNewJobNote,
				ShowSecondaryButton = false
			};
		}

		void InitializeFormsListView()
		{
			_formsTableView = new RecyclerListView<FormEntity, FormListItemView>(Context)
			{
				BindListItem = (listItem, item) => listItem.Form = item,
				ItemClickAction = listItem => ViewModel.EditForm(listItem.Form),
				NoItemsHint = AppStrings.NoForms,
				AddButtonText = AppStrings.AddNewForm,
				ShowSecondaryButton = false
			};
		}

		void InitializeJobServiceReportsListView()
		{
			_jobServiceReportsTableView = new RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>(Context)
            {
				BindListItem = (listItem, item) => listItem.JobServiceReport = item,
				ItemClickAction = listItem => ViewModel.EditJobServiceReport(listItem.JobServiceReport),
				NoItemsHint = AppStrings.NoJobServiceReports,
				AddButtonText = AppStrings.AddNewJobServiceReport,
				ShowSecondaryButton = false
			};
		}
		/// <summary>
		/// The list's Items follow Job.JobNotes one way through the adapter, while the add button
		/// and the empty hint use CanUpdate in opposite senses. For example, CanUpdate true shows
		/// the add button and no hint; false hides the button and shows the hint when the list is
		/// empty.
		/// </summary>
		void BindNotesListView()
		{
			_notesTableView.Bind();
			_notesTableView.Adapter.Bindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.Items), ViewModel.Job, nameof(Job.JobNotes), BindingMode.OneWay);
			_notesTableView.Bindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_notesTableView.Bindings.Add(nameof(RecyclerListView<JobNoteEntity, JobNoteListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_notesTableView.AddButtonClick += ViewModel.AddNewJobNote;
			// Scrolling to the top on every bind stops a reused view from keeping its earlier
			// scroll position.
			_notesTableView.ScrollToTop();
		}

		void BindFormListView()
		{
			_formsTableView.Bind();
			_formsTableView.Adapter.Bindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.Items), ViewModel.Job, nameof(Job.Forms), BindingMode.OneWay);
			// Forms use CanCreateForm for the add button, while the empty hint still follows the
			// inverse of CanUpdate, so the two are not tied together.
			_formsTableView.Bindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.ShowAddButton), ViewModel.Job, nameof(Job.CanCreateForm));
			_formsTableView.Bindings.Add(nameof(RecyclerListView<FormEntity, FormListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_formsTableView.AddButtonClick += ViewModel.AddNewForm;
			_formsTableView.ScrollToTop();
		}

		void  BindJobServiceReportListView()
		{
			_jobServiceReportsTableView.Bind();
			_jobServiceReportsTableView.Adapter.Bindings.Add(nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.Items), ViewModel.Job, nameof(Job.JobServiceReports), BindingMode.OneWay);
			// As with forms, the add button follows its own creation flag,
			// CanCreateJobServiceReport, rather than CanUpdate.
			_jobServiceReportsTableView.Bindings.Add(nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.ShowAddButton), ViewModel.Job, nameof(Job.CanCreateJobServiceReport));
			_jobServiceReportsTableView.Bindings.Add(nameof(RecyclerListView<JobServiceReportEntity, JobServiceReportListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_jobServiceReportsTableView.AddButtonClick += ViewModel.AddNewJobServiceReport;
			_jobServiceReportsTableView.ScrollToTop();
		}
		/// <summary>
		/// Removes the same method group added in BindNotesListView. Without this removal, a rebind
		/// would run AddNewJobNote twice per click.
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
			/// Builds the list plus a footer: a header and five disabled labelled rows stacked
			/// vertically inside a content holder. The rows are kept in fields so that
			/// BindTimesheetsListView can bind their text.
			/// </summary>
			void InitializeTimesheetsListView()
		{
			_timesheetsListView = new RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>(Context)
			{
				BindListItem = (listItem, item) => listItem.TimesheetEntry = item,
				ItemClickAction = listItem => ViewModel.EditTimesheetEntry(listItem.TimesheetEntry),
				NoItemsHint = AppStrings.NoTimesheetEntries,
				AddButtonText = AppStrings.AddTimesheetEntry,
				ShowSecondaryButton = false
			};

			_timesheetsTotalsSection = new ContentHolder(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
			};
			var timesheetsTotalsSectionLinerLayout = new LinearLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent), Orientation = Orientation.Vertical };
			var headerView = new TableViewSectionHeaderView(Context)
			{
				LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent),
				Text = AppStrings.TimesheetsTimeTotals
			};
			timesheetsTotalsSectionLinerLayout.AddView(headerView);
			_timesheetEntriesTotalHours = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalHours) { TextColor = _textColor, IsEnabled = false };
			timesheetsTotalsSectionLinerLayout.AddView(_timesheetEntriesTotalHours);
			_timesheetEntriesTotalCost = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalCost) { TextColor = _textColor, IsEnabled = false };
			timesheetsTotalsSectionLinerLayout.AddView(_timesheetEntriesTotalCost);
			_timesheetEntriesTotalAmount = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesTotalAmount) { TextColor = _textColor, IsEnabled = false };
			timesheetsTotalsSectionLinerLayout.AddView(_timesheetEntriesTotalAmount);
			_timesheetEntriesGrossProfit = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesGrossProfit) { TextColor = _textColor, IsEnabled = false };
			timesheetsTotalsSectionLinerLayout.AddView(_timesheetEntriesGrossProfit);
			_timesheetEntriesToInvoice = new ListLabelledTextView(Context, AppStrings.TimesheetEntriesToInvoice) { TextColor = _textColor, IsEnabled = false };
			timesheetsTotalsSectionLinerLayout.AddView(_timesheetEntriesToInvoice);
			_timesheetsTotalsSection.AddView(timesheetsTotalsSectionLinerLayout);
			_timesheetsListView.FooterView = _timesheetsTotalsSection;
		}

		/// <summary>
		/// Besides the list bindings, shows the totals footer only for roles that can access
		/// reports and binds each total to its Job property. Hours go through a duration converter
		/// and the other totals through a currency converter.
		/// </summary>
		void BindTimesheetsListView()
		{
			_timesheetsListView.Bind();
			_timesheetsListView.Adapter.Bindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.Items), ViewModel.Job, nameof(Job.TimesheetEntries), BindingMode.OneWay);
			_timesheetsListView.Bindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_timesheetsListView.Bindings.Add(nameof(RecyclerListView<TimesheetEntryEntity, JobTimesheetListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_timesheetsListView.AddButtonClick += ViewModel.AddNewTimesheetEntry;
			// Read from the role on every bind, so a role change takes effect the next time the
			// view is bound.
			_timesheetsListView.ShowFooter = AppContext.Current.StaffMember.Role.CanAccessReports;
			_timesheetEntriesTotalHours.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.TimesheetEntriesTotalHours), BindingMode.OneWay, new DurationToStringTypeConverter());
			_timesheetEntriesTotalCost.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.TimesheetEntriesTotalCost), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			// The cost and gross profit rows are hidden in customer mode, leaving hours, amount
			// and to-invoice visible. The materials totals follow the same rule.
			_timesheetEntriesTotalCost.Visibility = AppContext.Current.UserSettings.IsCustomerMode ? ViewStates.Gone : ViewStates.Visible;
			_timesheetEntriesTotalAmount.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.TimesheetEntriesTotalAmount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			_timesheetEntriesGrossProfit.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.TimesheetEntriesGrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			_timesheetEntriesGrossProfit.Visibility = AppContext.Current.UserSettings.IsCustomerMode ? ViewStates.Gone : ViewStates.Visible;
			_timesheetEntriesToInvoice.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.TimesheetEntriesToInvoice), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			_timesheetsListView.ScrollToTop();
		}

		void UnbindTimesheetsListView()
		{
			_timesheetsListView.AddButtonClick -= ViewModel.AddNewTimesheetEntry;
			_timesheetsListView.Unbind();
		}

		/// <summary>
		/// Builds the costs tab from a product section and a misc cost section, whose delegates
		/// cast the item view and entity to that section's types. It adds a header of action
		/// buttons and, for report roles, a totals footer. The section add buttons are turned off;
		/// adding goes through the header buttons instead.
		/// </summary>
		void InitializeMaterialsTableView()
		{
			_materialsTableView = new SectionRecyclerListView(Context) { ShowHeader = true };

			_productsSection = new Section<JobProductEntity>(Context)
			{
				NoItemsHint = AppStrings.NoJobProducts,
				CreateItem = context => new JobProductListItemView(Context),
				BindListItem = (itemView, entity) => ((JobProductListItemView)itemView).JobProduct = (JobProductEntity)entity,
				ItemClickAction = itemView => ViewModel.EditJobProduct(((JobProductListItemView)itemView).JobProduct),
				HeaderString = AppStrings.JobProducts,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = true
			};
			// The order of the sections here is their display order: products, then misc costs.
			_materialsTableView.AddSection(_productsSection);

			_miscCostsSection = new Section<JobMiscCostEntity>(Context)
			{
				NoItemsHint = AppStrings.NoJobMiscCost,
				CreateItem = context => new JobMiscCostListItemView(Context),
				BindListItem = (itemView, entity) => ((JobMiscCostListItemView)itemView).JobMiscCost = (JobMiscCostEntity)entity,
				ItemClickAction = itemView => ViewModel.EditJobMiscCost(((JobMiscCostListItemView)itemView).JobMiscCost),
				HeaderString = AppStrings.JobMiscCosts,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = true
			};
			_materialsTableView.AddSection(_miscCostsSection);

			_materialsActionSection = new ContentHolder(Context) { LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) };
			var materialsActionSectionLinerLayout = new LinearLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent), Orientation = Orientation.Vertical };

			// The tax method picker exists only for report roles. It shows each method's
			// Description and opens its list on click.
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
				{
					DisplayPath = nameof(ITaxCalculationMethodEntity.Description)
				};
				_taxCalculationMethod.Click += (sender, args) => _taxCalculationMethod.PerformItemClick();
				materialsActionSectionLinerLayout.AddView(_taxCalculationMethod);
			}

			// Each button calls its view model method directly. Its visibility is bound to
			// CanUpdate later, in BindMaterialsTableView.
			_addProductButton = new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddJobProduct, ViewModel.AddNewJobProduct);
			materialsActionSectionLinerLayout.AddView(_addProductButton);
			_addMiscCostButton = new ListButton(Context, SystemButtonType.AddItem, AppStrings.AddJobMiscCost, ViewModel.AddNewJobMiscCost);
			materialsActionSectionLinerLayout.AddView(_addMiscCostButton);
			if (AppContext.Current.StaffMember.Role.CheckCanAccessPurchases())
			{
				_copyMaterialsFromSupplierInvoice = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyMaterialsFromSupplierInvoice, ViewModel.SelectSupplierInvoiceAndCopyToMaterials);
				materialsActionSectionLinerLayout.AddView(_copyMaterialsFromSupplierInvoice);
			}
			if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_copyMaterialsFromEstimate = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyMaterialsFromEstimate, ViewModel.SelectEstimateAndCopyToMaterials);
				materialsActionSectionLinerLayout.AddView(_copyMaterialsFromEstimate);
			}
			_materialsActionSection.AddView(materialsActionSectionLinerLayout);
			// The action buttons sit above both sections as the list header.
			_materialsTableView.HeaderView = _materialsActionSection;

			// Without report access no footer is built, so the totals fields stay null and
			// BindMaterialsTableView skips them under the same check.
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_materialsTableView.ShowFooter = true;
				_materialsTotalsSection = new ContentHolder(Context)
				{
					LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
				};
				var materialsTotalsSectionLinerLayout = new LinearLayout(Context) { LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent), Orientation = Orientation.Vertical };

				var headerView = new TableViewSectionHeaderView(Context, AppStrings.JobCostTotals);
				materialsTotalsSectionLinerLayout.AddView(headerView);
				_materialsTotalCost = new ListLabelledTextView(Context, AppStrings.MaterialsTotalCost) { TextColor = _textColor, IsEnabled = false };
				materialsTotalsSectionLinerLayout.AddView(_materialsTotalCost);
				_materialsTotalAmount = new ListLabelledTextView(Context, AppStrings.MaterialsTotalAmount) { TextColor = _textColor, IsEnabled = false };
				materialsTotalsSectionLinerLayout.AddView(_materialsTotalAmount);
				_materialsGrossProfit = new ListLabelledTextView(Context, AppStrings.MaterialsGrossProfit) { TextColor = _textColor, IsEnabled = false };
				materialsTotalsSectionLinerLayout.AddView(_materialsGrossProfit);
				_materialsToInvoice = new ListLabelledTextView(Context, AppStrings.MaterialsToInvoice) { TextColor = _textColor, IsEnabled = false };
				materialsTotalsSectionLinerLayout.AddView(_materialsToInvoice);
				_materialsTotalsSection.AddView(materialsTotalsSectionLinerLayout);
				_materialsTableView.FooterView = _materialsTotalsSection;
			}
		}

		/// <summary>
		/// The role checks here must match those in InitializeMaterialsTableView, because the
		/// controls they guard exist only when those checks passed.
		/// </summary>
		void BindMaterialsTableView()
		{
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
				// Two-way binding, so picking a method writes it to Job.TaxCalculationMethod and a
				// change there updates the picker. Editing is enabled only while the job can be
				// updated.
				_taxCalculationMethod.Bindings.Add(nameof(ListPickList.SelectedItem), ViewModel.Job, nameof(Job.TaxCalculationMethod), BindingMode.TwoWay);
				_taxCalculationMethod.Bindings.Add(nameof(ListPickList.IsEnabled), ViewModel.Job, nameof(Job.CanUpdate));
			}
			_productsSection.Bindings.Add(nameof(Section<JobProductEntity>.ItemSource), ViewModel.Job, nameof(Job.JobProducts), BindingMode.OneWay);
			_productsSection.Bindings.Add(nameof(Section<JobProductEntity>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			// Each action button is shown only while CanUpdate is true, with the converter turning
			// that boolean into a visibility state.
			_addProductButton.Bindings.Add(nameof(CoordinatorButton.Visibility), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			_miscCostsSection.Bindings.Add(nameof(Section<JobMiscCostEntity>.ItemSource), ViewModel.Job, nameof(Job.JobMiscCosts), BindingMode.OneWay);
			_miscCostsSection.Bindings.Add(nameof(Section<JobMiscCostEntity>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_addMiscCostButton.Bindings.Add(nameof(CoordinatorButton.Visibility), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			if (AppContext.Current.StaffMember.Role.CheckCanAccessPurchases())
			{
				_copyMaterialsFromSupplierInvoice.Bindings.Add(nameof(CoordinatorButton.Visibility), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			}
			if (AppContext.Current.StaffMember.Role.CanAccessEstimates)
			{
				_copyMaterialsFromEstimate.Bindings.Add(nameof(CoordinatorButton.Visibility), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
			}
			if (AppContext.Current.StaffMember.Role.CanAccessReports)
			{
				_materialsTotalCost.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.MaterialsTotalCost), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				_materialsTotalCost.Visibility = AppContext.Current.UserSettings.IsCustomerMode ? ViewStates.Gone : ViewStates.Visible;
				_materialsTotalAmount.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.MaterialsTotalAmount), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				_materialsGrossProfit.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.MaterialsGrossProfit), BindingMode.OneWay, new CurrencyToStringTypeConverter());
				_materialsGrossProfit.Visibility = AppContext.Current.UserSettings.IsCustomerMode ? ViewStates.Gone : ViewStates.Visible;
				_materialsToInvoice.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Job, nameof(Job.MaterialsToInvoice), BindingMode.OneWay, new CurrencyToStringTypeConverter());
			}
			_materialsTableView.ScrollToTop();
		}

		/// <summary>
		/// Clears every binding collection instead of removing bindings one by one. The
		/// null-conditional calls cover the controls that the role checks left null.
		/// </summary>
		void UnbindMaterialsTableView()
		{
			_taxCalculationMethod?.Bindings?.Clear();
			_productsSection?.Bindings?.Clear();
			_addProductButton?.Bindings?.Clear();
			_miscCostsSection?.Bindings?.Clear();
			_addMiscCostButton?.Bindings?.Clear();
			_copyMaterialsFromSupplierInvoice?.Bindings?.Clear();
			_copyMaterialsFromEstimate?.Bindings?.Clear();
			_materialsTotalCost?.Bindings?.Clear();
			_materialsTotalAmount?.Bindings?.Clear();
			_materialsGrossProfit?.Bindings?.Clear();
			_materialsToInvoice?.Bindings?.Clear();

			_materialsTableView.Unbind();
		}
		/// <summary>
		/// Here the add button opens the scheduler rather than creating an item, and tapping a row
		/// opens the scheduler at that appointment.
		/// </summary>
		void InitializeScheduleListView()
		{
			_scheduleListView = new RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>(Context)
			{
				BindListItem = (listItem, item) => listItem.ScheduleItem = item,
				ItemClickAction = listItem => ViewModel.OpenSchedulerAtScheduleItem(listItem.ScheduleItem),
				NoItemsHint = AppStrings.NoAppointments,
				AddButtonText = AppStrings.OpenScheduler,
				ShowSecondaryButton = false
			};
		}

		void BindScheduleListView()
		{
			_scheduleListView.Bind();
			_scheduleListView.Adapter.Bindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.Items), ViewModel.Job, nameof(Job.ScheduleItems), BindingMode.OneWay);
			_scheduleListView.Bindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_scheduleListView.Bindings.Add(nameof(RecyclerListView<ScheduleItemEntity, ScheduleItemListItemView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_scheduleListView.AddButtonClick += ViewModel.OpenScheduler;
			_scheduleListView.ScrollToTop();
		}

		void UnbindScheduleListView()
		{
			_scheduleListView.AddButtonClick -= ViewModel.OpenScheduler;
			_scheduleListView.Unbind();
		}

		/// <summary>
		/// Invoices and estimates also show a secondary button for creating an item from a
		/// template. Its text fills the type name into the shared AddNewItemFromTemplate format.
		/// </summary>
		void InitializeInvoicesListView()
		{
			_invoicesListView = new RecyclerListView<InvoiceEntity, InvoiceListStatusView>(Context)
			{
				BindListItem = (listItem, item) => listItem.BoundEntity = item,
				ItemClickAction = listItem => ViewModel.EditInvoice(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoInvoices,
				AddButtonText = AppStrings.AddNewInvoice,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.InvoiceTypeName)
			};
		}

		void BindInvoicesListView()
		{
			_invoicesListView.Bind();
			_invoicesListView.Adapter.Bindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.Items), ViewModel.Job, nameof(Job.Invoices), BindingMode.OneWay);
			_invoicesListView.Bindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			// The template button follows CanUpdate exactly as the add button does.
			_invoicesListView.Bindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowSecondaryButton), ViewModel.Job, nameof(Job.CanUpdate));
			_invoicesListView.Bindings.Add(nameof(RecyclerListView<InvoiceEntity, InvoiceListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			// Subscribed through named methods, which UnbindInvoicesListView removes using the
			// same references.
			_invoicesListView.AddButtonClick += InvoicesListViewOnAddButtonClick;
			_invoicesListView.SecondaryButtonClick += InvoicesListViewOnSecondaryButtonClick;
			_invoicesListView.ScrollToTop();
		}

		void InvoicesListViewOnAddButtonClick()
		{
			ViewModel.AddNewInvoice();
		}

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

		void InitializeEstimatesListView()
		{
			_estimatesListView = new RecyclerListView<EstimateEntity, EstimateListStatusView>(Context)
			{
				BindListItem = (listItem, item) => listItem.BoundEntity = item,
				ItemClickAction = listItem => ViewModel.EditEstimate(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoEstimates,
				AddButtonText = AppStrings.AddNewEstimate,
				SecondaryButtonText = string.Format(AppStrings.AddNewItemFromTemplate, AppStrings.EstimateTypeName)
			};
		}

		void BindEstimatesListView()
		{
			_estimatesListView.Bind();
			_estimatesListView.Adapter.Bindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.Items), ViewModel.Job, nameof(Job.Estimates), BindingMode.OneWay);
			_estimatesListView.Bindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_estimatesListView.Bindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowSecondaryButton), ViewModel.Job, nameof(Job.CanUpdate));
			_estimatesListView.Bindings.Add(nameof(RecyclerListView<EstimateEntity, EstimateListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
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

		void InitializePurchaseOrdersListView()
		{
			// Every row is told to show its sent-to-supplier state. The flag is set before the
			// entity, so it is already in place when the entity is assigned.
			_purchaseOrdersListView = new RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>(Context)
			{
				BindListItem = (listItem, item) =>
				{
					listItem.ShowIsSentToSupplier = true;
					listItem.BoundEntity = item;
				},
				ItemClickAction = listItem => ViewModel.EditPurchaseOrder(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoPurchaseOrders,
				AddButtonText = AppStrings.AddNewPurchaseOrder,
				ShowSecondaryButton = false
			};
		}

		void BindPurchaseOrdersListView()
		{
			_purchaseOrdersListView.Bind();
			_purchaseOrdersListView.Adapter.Bindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.Items), ViewModel.Job, nameof(Job.PurchaseOrders), BindingMode.OneWay);
			_purchaseOrdersListView.Bindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_purchaseOrdersListView.Bindings.Add(nameof(RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_purchaseOrdersListView.AddButtonClick += ViewModel.AddNewPurchaseOrder;
			_purchaseOrdersListView.ScrollToTop();
		}

		void UnbindPurchaseOrdersListView()
		{
			_purchaseOrdersListView.AddButtonClick -= ViewModel.AddNewPurchaseOrder;
			_purchaseOrdersListView.Unbind();
		}

		void InitializeSupplierInvoicesListView()
		{
			_supplierInvoicesListView = new RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>(Context)
			{
				BindListItem = (listItem, item) => listItem.BoundEntity = item,
				ItemClickAction = listItem => ViewModel.EditSupplierInvoice(listItem.BoundEntity),
				NoItemsHint = AppStrings.NoSupplierInvoices,
				AddButtonText = AppStrings.AddNewSupplierInvoice,
				ShowSecondaryButton = false
			};
		}

		void BindSupplierInvoicesListView()
		{
			_supplierInvoicesListView.Bind();
			_supplierInvoicesListView.Adapter.Bindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.Items), ViewModel.Job, nameof(Job.SupplierInvoices), BindingMode.OneWay);
			_supplierInvoicesListView.Bindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.ShowAddButton), ViewModel.Job, nameof(Job.CanUpdate));
			_supplierInvoicesListView.Bindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity, JobSupplierInvoiceListStatusView>.ShowNoItemsHintIfNoItems), ViewModel.Job, nameof(Job.CanUpdate), BindingMode.OneWay, new InvertedBooleanConverter());
			_supplierInvoicesListView.AddButtonClick += ViewModel.AddNewSupplierInvoice;
			_supplierInvoicesListView.ScrollToTop();
		}

		void UnbindSupplierInvoicesListView()
		{
			_supplierInvoicesListView.AddButtonClick -= ViewModel.AddNewSupplierInvoice;
			_supplierInvoicesListView.Unbind();
		}

		/// <summary>
		/// Clears focus first, so no control in the outgoing tab keeps focus once its view leaves
		/// the content holder.
		/// </summary>
		void SetActiveView(View view)
		{
			this.ClearCurrentFocus();
			_contentHolder.SetContentView(view);
		}

		/// <summary>
		/// Selects the notes tab by its view value when the view model asks to show notes.
		/// </summary>
		private void GoToJobNotes(object sender, EventArgs e)
		{
			_tabBar.SelectedValue = _notesTableView;
		}

		/// <summary>
		/// After a timer stops, selects the time tab by its view value.
		/// </summary>
		private void ViewModel_TimerStopped(object sender, EventArgs e)
		{
			_tabBar.SelectedValue = _timesheetsListView;
		}

		/// <summary>
		/// Searches the details sections in order and takes the first ListItemView reporting
		/// errors; other item types are dropped by OfType. If no item has errors, nothing changes.
		/// Otherwise the Job tab is selected before scrolling, so the table being scrolled is the
		/// one on screen.
		/// </summary>
		void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			var firstInvalidItem = _jobDetailTableView.Sections
				.SelectMany(section => section.Items)
				.OfType<ListItemView>()
				.FirstOrDefault(item => item.HasErrors);
			if (firstInvalidItem == null)
			{
				return;
			}

			this.ClearCurrentFocus();
			_tabBar.SelectedValue = _jobDetailTableView;
			_jobDetailTableView.SmoothScrollToItem(firstInvalidItem);
		}

		/// <summary>
		/// A save can change the job's state, so the toolbar is rebuilt (adding print once the job
		/// is no longer New) and the coach marks are placed again.
		/// </summary>
		private void OnJobSaved(object sender, EventArgs e)
		{
			UpdateToolBarButtons();
			SetupCoachMarks();
		}

		/// <summary>
		/// Size changes include rotation on phones, which decides whether the title is bound at
		/// all.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			UpdateToolBarTitle();
		}

		/// <summary>
		/// Sends screen analytics, turns coach mark updates on and places the marks, and listens
		/// for workspace layout changes until OnHide. The selected tab view then requests focus
		/// through RequestFocusBlockDescendants; a value that is not a ViewGroup makes the as-cast
		/// null, and the call is skipped.
		/// </summary>
		protected override void OnShow()
		{
			ViewModel.SendScreenData();

			CoachMarkViewManager.UpdatesEnabled = true;
			SetupCoachMarks();

			Workspace.LayoutChange += OnWorkspaceLayoutChange;

			(_tabBar.SelectedValue as ViewGroup)?.RequestFocusBlockDescendants();
		}

		/// <summary>
		/// Reverses OnShow: it stops layout notifications, disables coach mark updates and removes
		/// the existing marks before the base class hides the view.
		/// </summary>
		protected override void OnHide()
		{
			Workspace.LayoutChange -= OnWorkspaceLayoutChange;

			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		private void OnWorkspaceLayoutChange(object sender, EventArgs e)
		{
			SetupCoachMarks();
		}

		/// <summary>
		/// Runs from OnShow, from workspace layout changes, after job saves and from the details
		/// table's refresh callback. Both highlight marks are anchored on label views inside the
		/// details table's frame layout. The add customer tooltip is attached only when the
		/// AllowCreateCustomer feature is off.
		/// </summary>
		void SetupCoachMarks()
		{
			SetupCustomerCoachMark();
			SetupDescriptionCoachMark();
			if (!AppSettings.IsFeatureEnabled(Feature.AllowCreateCustomer))
			{
				SetupAddCustomerToolTip();
			}
		}

		/// <summary>
		/// Each call takes a fresh coach mark from the view model and tags it with its field name
		/// before placing it.
		/// </summary>
		void SetupCustomerCoachMark()
		{
			var coachMark = ViewModel.CreateHighLightCoachMark();
			coachMark.FieldName = UserCoachMarkNames.JobCustomer;
			CoachMarkViewManager.SetupCoachMarkForView(coachMark, _jobDetailTableView.FrameLayoutView, _jobDetailTableView.Customer.LabelTextView, null);
		}

		void SetupDescriptionCoachMark()
		{
			var coachMark = ViewModel.CreateHighLightCoachMark();
			coachMark.FieldName = UserCoachMarkNames.JobDescription;
			CoachMarkViewManager.SetupCoachMarkForView(coachMark, _jobDetailTableView.FrameLayoutView, _jobDetailTableView.Description.LabelTextView, null);
		}

		void SetupAddCustomerToolTip()
		{
			_jobDetailTableView.Customer.UserCoachMarkForPlusButton = ViewModel.CreateAddCustomerToolTip();
		}
	}
}
