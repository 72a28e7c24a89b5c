/*
 * Builds and binds the Android screen for viewing and editing one invoice, as a scrolling table of
 * sections driven by an InvoiceDetailViewModel. InitializeTableView creates every control and
 * section, and OnBind then attaches bindings, so the fields must exist before OnBind runs. The
 * toolbar buttons and the phone title are rebuilt from view-model state whenever that state, or
 * the view's size, changes. Coach marks are placed while the view is shown and are refreshed on
 * each table layout pass, on state changes and when the description binding updates. OnHide and
 * OnUnbind detach the handlers that OnShow and OnBind attached.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using EasyCoachMark;
using JalneTia.Framework;
using JalneTia.Framework.Bindings;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	/// <summary>
	/// Invoice detail screen; the generic base supplies ViewModel, ToolBar, TableView and the
	/// Workspace used for back navigation.
	/// </summary>
	public class InvoiceDetailView : ToolBarTableView<InvoiceDetailViewModel>
	{
		/// <summary>
		/// Invoice number, status, creator and creation date controls exist only while the
		/// RichTextOnInvoices setting is off, and are null otherwise; OnBind checks the same
		/// setting before binding them.
		/// </summary>
		private ListLabelledTextView _invoiceNumber;
		private ListLabelledTextView _status;
		private ListLabelledTextView _createdBy;
		private ListLabelledTextView _createdOn;
		private ListSearchablePickList _customer;
		private ListPickList _customerLocation;
		private ListPickList _priceGroup;
		private ListDatePicker _date;
		private ListDatePicker _dueDate;
		private ListLabelledEditText _customerRef;
		private ListPickList _documentFormat;
		/// <summary>
		/// Typed as an interface because InitializeTableView picks either a plain multiline editor
		/// or a rich-text compact editor, depending on the RichTextOnInvoices toggle.
		/// </summary>
		private IMultilineTextEditor _description;
		private ListPickList _taxCalculationMethod;
		private TableViewListSection _invoiceLines;
		private TableViewListSection _totalItems;
		private ListLabelledCheckBox _usePayNow;
		private ListLabelledCheckBoxWithDescription _passSurcharge;
		private ListLabelledCheckBox _paymentReminder;
		/// <summary>
		/// Holds the pay-now and surcharge checkboxes, the surcharge info box and the reminder
		/// checkbox; the whole section is shown or hidden through PaymentOptionsEnabled.
		/// </summary>
		private TableViewSection _paymentOptions;
		private TableViewListSection _invoicePayments;
		private TableViewListSection _invoiceCreditNotes;
		private TableViewListSection _invoiceNotes;
		private TableViewSection _activityLog;
		private DetailOverviewControl _overviewControl;
		/// <summary>
		/// Shown only for country code "GB", and then only while payment details are included; for
		/// every other country it stays Gone.
		/// </summary>
		private InfoView _surchargeInfoBox;

		public override bool IsCacheable => true;

		/// <summary>
		/// Binds straight away, so the view is usable once construction returns.
		/// </summary>
		public InvoiceDetailView(MainActivity mainActivity, InvoiceDetailViewModel viewModel) : base(mainActivity, viewModel)
		{
			OnBind();
		}

		/// <summary>
		/// Attaches every binding and event handler; OnUnbind removes both event subscriptions
		/// added here.
		/// </summary>
		protected override void OnBind()
		{
			ViewModel.ShouldShowBanner = true;
			// StateChanged and ValidationFailed are the view model's two ways of driving this
			// view: one rebuilds the toolbar and coach marks, the other scrolls to the first
			// invalid field.
			ViewModel.StateChanged += OnInvoiceStateChanged;
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;

			UpdateToolBarTitle();
			UpdateToolBarButtons();
			BindDetailOverview();
			// This must test the same setting that InitializeTableView used to create these four
			// controls; if it did not, it would dereference null fields.
			if (!AppSettings.IsFeatureEnabled(Feature.RichTextOnInvoices))
			{
				_invoiceNumber.Bindings.Add("Text", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.InvoiceNumber)}");
				_status.Bindings.Add("Text", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.StatusCaption)}");
				_createdBy.Bindings.Add("Text", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CreatedBy)}");
				// The date is turned into display text by the converter, and the binding is
				// refreshed on layout.
				_createdOn.Bindings.Add("Text", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CreatedOn)}", BindingMode.TwoWayAndUpdateOnLayout, new DateTimeToStringTypeConverter());
			}

			_customer.Bindings.Add("SelectedItem", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.Customer)}");
			// CanUpdate gates editing across the form; the same flag enables fields and shows the
			// add buttons, so a read-only invoice shows neither.
			_customer.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
			_customer.Bindings.Add("IsAddButtonVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			// The location choices come from the currently selected customer, so a new customer
			// selection changes the list.
			_customerLocation.Bindings.Add("ItemsSource", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.Customer)}.{nameof(CustomerEntity.CustomerLocations)}");
			_customerLocation.Bindings.Add("SelectedItem", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CustomerLocation)}");
			_customerLocation.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
			_customerLocation.Bindings.Add("IsAddButtonVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			_priceGroup.Bindings.Add("SelectedItem", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.PriceGroup)}");
			_priceGroup.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			_date.Bindings.Add("Value", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.InvoiceDate)}");
			_date.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			_dueDate.Bindings.Add("Value", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.DueDate)}");
			_dueDate.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			_customerRef.Bindings.Add("Text", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CustomerRef)}");
			_customerRef.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			// Only staff whose role can reach settings get the add-format button; this is read
			// once at bind time, not bound.
			_documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
			_documentFormat.Bindings.Add("SelectedItem", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.DocumentFormat)}");
			_documentFormat.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			// The bound property is chosen by GetInvoiceDescriptionBinding, and SetupCoachMarks
			// runs after each update so the description coach mark follows the field as its text
			// changes.
			_description.Bindings.AddWithUpdateCallback("Text", ViewModel.Invoice, GetInvoiceDescriptionBinding(), SetupCoachMarks);
			_description.Bindings.Add("IsEnabled", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");

			if (FeatureToggleHelper.IsFeatureEnabled(Feature.RichTextOnInvoices))
			{
				// With rich text on, the editor's EntrySize is derived from whether Description
				// has content, through the converter.
				_description.Bindings.Add(
					nameof(IMultilineTextEditor.EntrySize),
					ViewModel.Invoice,
					nameof(InvoiceEntity.Description),
					BindingMode.TwoWayAndUpdateOnLayout,
					new StringHasContentToMultilineEntrySizeTypeConverter());
			}

			// The direct assignment fills the list at once; the binding below also follows the
			// view model's TaxCalculationMethods property.
			_taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
			_taxCalculationMethod.Bindings.Add("ItemsSource", ViewModel, "TaxCalculationMethods");
			_taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel.Invoice, "SelectedTaxCalculationMethod");
			_taxCalculationMethod.Bindings.Add("IsEnabled", ViewModel.Invoice, "CanUpdate");

			_invoiceLines.Bindings.Add("ItemsSource", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.InvoiceLines)}", BindingMode.TwoWayAndUpdateOnLayout);
			_invoiceLines.Bindings.Add("IsAddButtonVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}");
			// The inverted flag shows the empty-list hint only when the invoice can't be updated;
			// for example CanUpdate true shows the add button and hides the hint, and CanUpdate
			// false does the reverse.
			_invoiceLines.Bindings.Add("IsNoItemsHintVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdate)}", BindingMode.TwoWayAndUpdateOnLayout, new InvertedBooleanConverter());

			_totalItems.Bindings.Add("ItemsSource", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.TotalItems)}", BindingMode.TwoWayAndUpdateOnLayout);

			_usePayNow.Bindings.Add("IsChecked", ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails));
			_usePayNow.Bindings.Add("IsVisible", ViewModel.Invoice, nameof(InvoiceEntity.ShowPayNow));
			_usePayNow.Bindings.Add("IsEnabled", ViewModel.Invoice, nameof(InvoiceEntity.AllowModifyCreditCardToggle));
			_passSurcharge.Bindings.Add("IsChecked", ViewModel.Invoice, nameof(InvoiceEntity.IncludeSurcharge));
			// The surcharge description is computed from the invoice total by a converter built
			// with the start-up surcharge settings, so it follows Total rather than a text
			// property.
			_passSurcharge.Bindings.Add(nameof(_passSurcharge.Description), ViewModel.Invoice, nameof(InvoiceEntity.Total), BindingMode.TwoWayAndUpdateOnLayout, new SurchargeConverter(AppContext.Current.StartUpDataHelper.StartupData.SurchargeInfo));
			// The surcharge checkbox is only visible while the pay-now option is checked.
			_passSurcharge.Bindings.Add("IsVisible", ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails), BindingMode.TwoWayAndUpdateOnLayout);
			_passSurcharge.Bindings.Add("IsEnabled", ViewModel.Invoice, nameof(InvoiceEntity.AllowModifyCreditCardToggle));

			// Only for this country code is the regulation info box bound; everywhere else it is
			// hidden once and never bound.
			if (AppContext.Current.SystemOptions.Country.Code == "GB")
			{
				_surchargeInfoBox.Bindings.Add("Visibility", ViewModel.Invoice, nameof(InvoiceEntity.IncludePaymentDetails), BindingMode.TwoWayAndUpdateOnLayout, new ViewStatesFromBooleanConverter());
			}
			else
			{
				_surchargeInfoBox.Visibility = ViewStates.Gone;
			}

			_paymentReminder.Bindings.Add("IsChecked", ViewModel.Invoice, nameof(InvoiceEntity.AutomaticReminderEnabled));
			_paymentReminder.Bindings.Add("IsVisible", ViewModel, nameof(InvoiceDetailViewModel.IsPaymentReminderAvailable));
			_paymentReminder.Bindings.Add("IsEnabled", ViewModel.Invoice, nameof(InvoiceEntity.AllowModifyPaymentReminderToggle));

			_paymentOptions.Bindings.Add("IsVisible", ViewModel.Invoice, nameof(InvoiceEntity.PaymentOptionsEnabled), BindingMode.TwoWayAndUpdateOnLayout);

			_invoicePayments.Bindings.Add("ItemsSource", ViewModel.Invoice, nameof(InvoiceEntity.InvoicePayments), BindingMode.TwoWayAndUpdateOnLayout);
			_invoicePayments.Bindings.Add("IsAddButtonVisible", ViewModel.Invoice, nameof(InvoiceEntity.CanTryAddPayments));
			_invoicePayments.Bindings.Add("IsNoItemsHintVisible", ViewModel.Invoice, nameof(InvoiceEntity.ShowNoPaymentCaptionVisible));

			_invoiceCreditNotes.Bindings.Add("ItemsSource", ViewModel.Invoice, nameof(InvoiceEntity.InvoiceCreditNoteAllocations), BindingMode.TwoWayAndUpdateOnLayout);
			_invoiceCreditNotes.Bindings.Add("IsVisible", ViewModel.Invoice, nameof(InvoiceEntity.CanViewCreditNotes));
			// The no-items hint and the section both follow CanViewCreditNotes, with no inversion.
			_invoiceCreditNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel.Invoice, nameof(InvoiceEntity.CanViewCreditNotes), BindingMode.TwoWayAndUpdateOnLayout);

			_invoiceNotes.Bindings.Add("ItemsSource", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.InvoiceNotes)}", BindingMode.TwoWayAndUpdateOnLayout);
			_invoiceNotes.Bindings.Add("IsAddButtonVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdateNotes)}", BindingMode.TwoWayAndUpdateOnLayout);
			// As with invoice lines, the empty hint is shown only when notes can't be added.
			_invoiceNotes.Bindings.Add("IsNoItemsHintVisible", ViewModel, $"{nameof(InvoiceDetailViewModel.Invoice)}.{nameof(InvoiceEntity.CanUpdateNotes)}", BindingMode.TwoWayAndUpdateOnLayout, new InvertedBooleanConverter());

			// A new, unsaved invoice has no activity log, so the section is hidden; this is set
			// once at bind time.
			_activityLog.IsVisible = ViewModel.Invoice.EntityState != EntityState.New;

			// Rows may have appeared or vanished through the visibility bindings above, so the
			// table is told to refresh, then returns to the top.
			TableView.NotifyItemsChanged();
			TableView.ScrollToTop();
		}

		/// <summary>
		/// Fills the summary header at the top; for a new invoice the header is hidden and nothing
		/// is bound.
		/// </summary>
		private void BindDetailOverview()
		{
			_overviewControl.Visibility = ViewModel.Invoice.EntityState == EntityState.New ? ViewStates.Gone : ViewStates.Visible;
			if (ViewModel.Invoice.EntityState == EntityState.New)
			{
				return;
			}

			// The left badge gets its style here with empty text; the text itself comes from the
			// InvoiceNumber binding below.
			_overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);
			_overviewControl.Bindings.Add("MainTitle", ViewModel.Invoice, nameof(InvoiceEntity.CustomerContactName));
			// The converter is given a function returning the current invoice, so the badge can
			// use more of the invoice than the Status value it is bound to.
			_overviewControl.Bindings.Add("RightBadgeProperties", ViewModel.Invoice, nameof(InvoiceEntity.Status), BindingMode.TwoWayAndUpdateOnLayout, new InvoiceStatusFromInvoiceToBadgePropertiesConverter(() => ViewModel.Invoice));
			_overviewControl.Bindings.Add("LeftBadgeText", ViewModel.Invoice, nameof(InvoiceEntity.InvoiceNumber));
			_overviewControl.Bindings.Add("FirstRowOfDetails", ViewModel.Invoice, nameof(InvoiceEntity.CustomerLocationAddress));
			_overviewControl.Bindings.Add("SecondRowOfDetails", ViewModel.Invoice, nameof(InvoiceEntity.DateString));

			// Each quick-action button's disabled state comes from a customer contact field
			// through a converter; the tap handlers are set regardless of that state.
			_overviewControl.Bindings.Add(nameof(_overviewControl.FirstButtonDisabled), ViewModel.Invoice, nameof(InvoiceEntity.CustomerEmail), BindingMode.TwoWayAndUpdateOnLayout, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.FirstButtonTapped = () => ViewModel.Email();

			_overviewControl.Bindings.Add(nameof(_overviewControl.SecondButtonDisabled), ViewModel.Invoice, nameof(InvoiceEntity.CustomerCallingPhoneNumber), BindingMode.TwoWayAndUpdateOnLayout, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.SecondButtonTapped = () => ViewModel.ShowCallingOptions();

			_overviewControl.Bindings.Add(nameof(_overviewControl.ThirdButtonDisabled), ViewModel.Invoice, nameof(InvoiceEntity.CustomerMobileNumber), BindingMode.TwoWayAndUpdateOnLayout, new InvertedStringHasContentToBooleanTypeConverter());
			_overviewControl.ThirdButtonTapped = () => ViewModel.ShowMessagingOptions();

			// The add-payment button is disabled exactly when CanTryAddPayments is false, matching
			// the add button in the payments section.
			_overviewControl.Bindings.Add(nameof(_overviewControl.FourthButtonDisabled), ViewModel.Invoice, nameof(InvoiceEntity.CanTryAddPayments), BindingMode.TwoWayAndUpdateOnLayout, new InvertedBooleanConverter());
			_overviewControl.FourthButtonTapped = () => ViewModel.AddNewInvoicePayment();
		}

		/// <summary>
		/// Picks the invoice property the description editor binds to: Description, or
		/// FormattedDescription when the FormattedInvoiceDescription toggle is on.
		/// </summary>
		private string GetInvoiceDescriptionBinding()
		{
			if (!FeatureToggleHelper.IsFeatureEnabled(Feature.FormattedInvoiceDescription))
			{
				return nameof(InvoiceEntity.Description);
			}

			return nameof(InvoiceEntity.FormattedDescription);
		}

		/// <summary>
		/// Removes the handlers attached in OnBind before the base class unbinds, so a cached view
		/// no longer reacts to this view model.
		/// </summary>
		protected override void OnUnbind()
		{
			ViewModel.ShouldShowBanner = true;
			ViewModel.StateChanged -= OnInvoiceStateChanged;
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;

			base.OnUnbind();
		}

		/// <summary>
		/// Buttons depend on view-model state, so the toolbar is filled by the same method that
		/// state changes call.
		/// </summary>
		protected override void InitializeToolBar(ToolBar toolBar)
		{
			UpdateToolBarButtons();
		}

		/// <summary>
		/// Creates every section in display order: overview, details, lines, totals, payment
		/// options, payments, credits, notes, activity log and, when rich text is off, audit
		/// information.
		/// </summary>
		protected override void InitializeTableView(TableView tableView)
		{
			var tableViewSection1 = new TableViewSection(Context);
			_overviewControl = new DetailOverviewControl(Context);
			_overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
			_overviewControl.SetSecondButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
			_overviewControl.SetThirdButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
			// Each quick action takes an active and a disabled image plus a caption; the disabled
			// image shows while the matching Disabled flag is true.
			_overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleAdd.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleAdd.ToBitmapDrawable(Context), AppStrings.InvoicePayment);
			tableViewSection1.Add(_overviewControl);
			tableView.Sections.Add(tableViewSection1);

			var tableViewSection2 = new TableViewSection(Context, AppStrings.InvoiceDetails);
			tableView.Sections.Add(tableViewSection2);

			// Invoice number and status rows are only built while the RichTextOnInvoices setting
			// is off; OnBind checks the same setting.
			if (!AppSettings.IsFeatureEnabled(Feature.RichTextOnInvoices))
			{
				_invoiceNumber = new ListLabelledTextView(Context, AppStrings.InvoiceNumber);
				_invoiceNumber.IsEnabled = false;
				tableViewSection2.Add(_invoiceNumber);

				_status = new ListLabelledTextView(Context, AppStrings.InvoiceStatus);
				_status.IsEnabled = false;
				tableViewSection2.Add(_status);
			}

			_customer = new ListSearchablePickList(Context, AppStrings.Customer);
			_customer.DisplayPath = "CustomerName";
			_customer.Hint = AppStrings.Required;
			_customer.SearchHint = AppStrings.SearchForCustomer;
			_customer.NoItemsHint = AppStrings.CustomerNotFound;
			_customer.IsNoItemsHintVisible = true;
			_customer.IsMultiline = true;
			_customer.ListViewItemViewType = typeof(InvoiceCustomerListItemView);
			// Searching goes through the view model, and results come back through the callback in
			// the event args; with no callback the search is skipped.
			_customer.Search += async (object s, SearchItemsEventArgs e) =>
			{
				var callback = e.Callback;
				if (callback != null)
				{
					var customers = await ViewModel.SearchForCustomer(e.SearchText);
					callback(customers);
				}
			};
			// The picker is popped from the workspace before the view model starts adding a
			// customer.
			_customer.AddButtonClick += (s, e) =>
			{
				_customer.PopFromWorkspace(false);

				ViewModel.AddNewCustomer();
			};

			tableViewSection2.Add(_customer);

			_customerLocation = new ListPickList(Context, AppStrings.CustomerLocation);
			_customerLocation.DisplayPath = "LocationName";
			_customerLocation.IsMultiline = true;
			_customerLocation.AllowUnselect = true;
			// Same pattern as the customer picker, but for a new location of the selected
			// customer.
			_customerLocation.AddButtonClick += (s, e) =>
			{
				_customerLocation.PopFromWorkspace(false);

				ViewModel.AddNewCustomerLocation();
			};

			tableViewSection2.Add(_customerLocation);

			_priceGroup = new ListPickList(Context, AppStrings.PriceGroup);
			// Price groups are read once from the domain context at creation, unlike document
			// formats, which are supplied through a function.
			_priceGroup.ItemsSource = MellatraDomainContext.Default.ActivePriceGroups;
			_priceGroup.DisplayPath = "Description";
			tableViewSection2.Add(_priceGroup);

			_date = new ListDatePicker(Context, AppStrings.InvoiceDate);
			_date.Hint = AppStrings.Required;
			tableViewSection2.Add(_date);

			_dueDate = new ListDatePicker(Context, AppStrings.DueDate);
			_dueDate.Hint = AppStrings.Required;
			tableViewSection2.Add(_dueDate);

			_customerRef = new ListLabelledEditText(Context, AppStrings.CustomerReference);
			_customerRef.Orientation = Android.Widget.Orientation.Vertical;
			tableViewSection2.Add(_customerRef);

			_documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
			_documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
			_documentFormat.DisplayPath = "Description";
			// Assigned rather than added, so this replaces any earlier handler; the list is
			// refreshed only when the view model reports that a format was added.
			_documentFormat.AddButtonClick = async (object sender, EventArgs args) =>
			{
				if (await ViewModel.AddNewDocumentFormat())
				{
					_documentFormat.Refresh();
				}
			};
			tableViewSection2.Add(_documentFormat);

			// The editor type follows FeatureToggleHelper here, while the audit and number rows
			// follow AppSettings; both read the RichTextOnInvoices feature.
			_description = !FeatureToggleHelper.IsFeatureEnabled(Feature.RichTextOnInvoices)
				? MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description)
				: new ListLabelledRichTextCompactEditor(Context, AppStrings.Description, AppStrings.Optional);
			_description.IsMultiline = true;
			_description.EntrySize = MultilineEntrySize.Small;
			_description.Orientation = Android.Widget.Orientation.Vertical;
			// The interface's GetView supplies the Android view that the section holds.
			tableViewSection2.Add(_description.GetView());

			_taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
			_taxCalculationMethod.DisplayPath = "Description";
			tableViewSection2.Add(_taxCalculationMethod);

			// Each row uses InvoiceLineListItemView; tapping a row opens that line for editing
			// through the view model.
			_invoiceLines = new TableViewListSection(Context, AppStrings.InvoiceLines, true);
			_invoiceLines.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceLineListItemView);
			_invoiceLines.ItemClick += (s, e) =>
			{
				ViewModel.EditInvoiceLine((InvoiceLineEntity)e.Item);
			};
			_invoiceLines.AddButtonText = AppStrings.AddNewInvoiceLine;
			_invoiceLines.AddButtonClick += (s, e) => ViewModel.AddNewInvoiceLine();
			_invoiceLines.NoItemsHint = AppStrings.NoInvoiceLines;
			tableView.Sections.Add(_invoiceLines);

			_totalItems = new TableViewListSection(Context, AppStrings.InvoiceTotals, true);
			_totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);
			tableView.Sections.Add(_totalItems);

			_usePayNow = new ListLabelledCheckBox(Context) { LabelText = AppStrings.IncludeCreditCardPaymentOption, IsLabelTextMultiline = true };
			_passSurcharge = new ListLabelledCheckBoxWithDescription(Context) { LabelText = AppStrings.PassSurchargeToCustomer, IsLabelTextMultiline = true };
			_paymentReminder = new ListLabelledCheckBox(Context) { LabelText = AppStrings.PaymentReminderText };
			// The collection initialiser adds the two checkboxes first; the info box and reminder
			// are appended after them, which sets their order in the section.
			_paymentOptions = new TableViewSection(Context, AppStrings.PaymentOptions) { _usePayNow, _passSurcharge };
			_surchargeInfoBox = new InfoView(Context) { InfoText = AppStrings.SurchargeRegulationInfoUK, InfoLinkText = AppStrings.LearnMore, InfoLink = @"https://help.example/hc/en-us/articles/360033458194#unitedkingdomsurchargeregulations_1_12" };
			_paymentOptions.Add(_surchargeInfoBox);
			_paymentOptions.Add(_paymentReminder);
			tableView.Sections.Add(_paymentOptions);

			_invoicePayments = new TableViewListSection(Context, AppStrings.InvoicePayments, true);
			_invoicePayments.GetItemViewType += (s, e) => e.ViewType = typeof(InvoicePaymentListItemView);
			_invoicePayments.ItemClick += (s, e) =>
			{
				ViewModel.EditInvoicePayment((InvoicePaymentEntity)e.Item);
			};
			_invoicePayments.AddButtonText = AppStrings.AddNewInvoicePayment;
			_invoicePayments.AddButtonClick += (s, e) => ViewModel.AddNewInvoicePayment();
			_invoicePayments.NoItemsHint = AppStrings.NoInvoicePayments;
			tableView.Sections.Add(_invoicePayments);

			_invoiceCreditNotes = new TableViewListSection(Context, AppStrings.InvoiceCredits, true);
			_invoiceCreditNotes.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceCreditNoteListItemView);
			// Credits are only listed here; this section never offers an add button.
			_invoiceCreditNotes.IsAddButtonVisible = false;
			_invoiceCreditNotes.NoItemsHint = AppStrings.NoInvoiceCredits;
			tableView.Sections.Add(_invoiceCreditNotes);

			_invoiceNotes = new TableViewListSection(Context, AppStrings.InvoiceNotes, true);
			_invoiceNotes.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceNoteListItemView);
			_invoiceNotes.ItemClick += (s, e) =>
			{
				ViewModel.EditInvoiceNote((InvoiceNoteEntity)e.Item);
			};
			_invoiceNotes.AddButtonText = AppStrings.AddNewInvoiceNote;
			_invoiceNotes.AddButtonClick += (s, e) => ViewModel.AddNewInvoiceNote();
			_invoiceNotes.NoItemsHint = AppStrings.NoInvoiceNotes;
			tableView.Sections.Add(_invoiceNotes);

			// The only row is a button that opens the activity log through the view model.
			_activityLog = new TableViewSection(Context, AppStrings.ActivityLogTitle)
			{
				new ListButton(Context, SystemButtonType.Default, AppStrings.ViewLogMessage, () => ViewModel.ViewActivityLog())
			};
			tableView.Sections.Add(_activityLog);

			// The audit section and its two rows exist only while rich text is off, matching the
			// bindings in OnBind.
			if (!AppSettings.IsFeatureEnabled(Feature.RichTextOnInvoices))
			{
				var sectionHeader = new TableViewSection(Context, AppStrings.AuditInformation);
				tableView.Sections.Add(sectionHeader);

				_createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy);
				_createdBy.IsEnabled = false;
				sectionHeader.Add(_createdBy);

				_createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn);
				_createdOn.IsEnabled = false;
				sectionHeader.Add(_createdOn);
			}
		}

		/// <summary>
		/// Rebuilds both toolbar button lists from scratch each time, so it can be called after any
		/// state change; for example AllowSave true, AllowApprove false, Status 2 and Status not 3
		/// outside the test group gives Save, Email, More and Preview on the right and Cancel on
		/// the left.
		/// </summary>
		private void UpdateToolBarButtons()
		{
			var rightButtonViews = new System.Collections.Generic.List<ToolBarButton>();
			var leftButtonViews = new System.Collections.Generic.List<ToolBarButton>();

			// Save and Back are mutually exclusive: an editable invoice gets Save (and later
			// Cancel), otherwise Back appears only if the workspace has views to go back to.
			if (ViewModel.AllowSave)
			{
				var saveButton = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.SaveCaption, () => ViewModel.Save());
				rightButtonViews.Add(saveButton);
			}
			else if (Workspace.Views.Length > 0)
			{
				var backButton = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace());
				leftButtonViews.Add(backButton);
			}

			if (ViewModel.AllowApprove)
			{
				// Phones use the view model's own caption; larger devices use the fixed
				// approve-invoice string.
				var approveText = DeviceType == Framework.Enums.DeviceType.Phone ? ViewModel.ApproveCaption : AppStrings.ApproveInvoice;
				var approveButton = new ToolBarButton(Context, SystemButtonType.Success, approveText, () => ViewModel.Approve());
				rightButtonViews.Add(approveButton);
			}
			else if (ViewModel.Invoice.Status == 2)
			{
				var emailButton = new ToolBarButton(Context, SystemButtonType.Success, AppStrings.EmailInvoiceCaption, () => ViewModel.Email());
				rightButtonViews.Add(emailButton);
			}

			// The options button is always added, after any save, approve or email button.
			var moreButton = new ToolBarButton(Context, SystemButtonType.Action, () => ViewModel.ShowOptions());
			rightButtonViews.Add(moreButton);

			// Preview is hidden for status 3 and for members of the named test group.
			if (!TestifyTestHelper.IsPartOfTestGroup("TES-295", 0) && ViewModel.Invoice.Status != 3)
			{
				rightButtonViews.Add(new ToolBarButton(Context, SystemButtonType.Preview, () => ViewModel.Print()));
			}

			if (ViewModel.AllowSave)
			{
				var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
				leftButtonViews.Add(cancelButton);
			}

			// Assigning fresh lists replaces whatever buttons were shown before.
			ToolBar.RightViews = rightButtonViews;
			ToolBar.LeftViews = leftButtonViews;
		}

		/// <summary>
		/// Only phones get a toolbar title; in portrait it stays empty and in landscape it is bound
		/// to the invoice's number-and-status caption.
		/// </summary>
		private void UpdateToolBarTitle()
		{
			if (DeviceType != Framework.Enums.DeviceType.Phone)
			{
				return;
			}

			// Clearing existing toolbar bindings first stops a landscape binding from outliving a
			// switch back to portrait.
			ToolBar.Bindings.Clear();
			ToolBar.Title = null;

			if (ServiceManager.DeviceService.DeviceOrientation == Framework.Enums.DeviceOrientation.Landscape)
			{
				ToolBar.Bindings.Add("Title", ViewModel, "Invoice.InvoiceNumberAndStatusCaption", BindingMode.TwoWayAndUpdateOnLayout);
			}
		}

		/// <summary>
		/// Scrolls to the first row reporting errors, in section order then row order; for example
		/// with rows A (valid), B (error) and C (error) it scrolls to B, and with no error rows
		/// nothing happens.
		/// </summary>
		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			ListItemView item = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().Where(t => t.HasErrors).FirstOrDefault();
			if (item == null)
			{
				return;
			}

			// Focus is cleared before scrolling, so the focused row doesn't hold the scroll
			// position.
			this.ClearCurrentFocus();
			TableView.SmoothScrollToItem(item);
		}

		/// <summary>
		/// A state change can alter which buttons apply and where controls sit, so both are
		/// rebuilt.
		/// </summary>
		private void OnInvoiceStateChanged(object sender, EventArgs e)
		{
			UpdateToolBarButtons();
			SetupCoachMarks();
		}

		/// <summary>
		/// A rotation changes the view size, which is how the phone title notices landscape or
		/// portrait.
		/// </summary>
		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			UpdateToolBarTitle();
		}

		/// <summary>
		/// Sends screen data, then switches on coach-mark updates, places them and keeps them in
		/// place on every table layout until OnHide.
		/// </summary>
		protected override void OnShow()
		{
			base.OnShow();
			this.ViewModel.SendScreenData();

			CoachMarkViewManager.UpdatesEnabled = true;
			SetupCoachMarks();
			// Layout changes move the target controls, so each pass repositions the coach marks.
			TableView.LayoutChange += OnTableViewLayoutSubviews;
		}

		protected override void OnHide()
		{
			// Unsubscribing before cleaning ensures no later layout pass recreates marks after
			// they are removed.
			TableView.LayoutChange -= OnTableViewLayoutSubviews;
			CoachMarkViewManager.UpdatesEnabled = false;
			CoachMarkViewManager.CleanCoachMarks();
			base.OnHide();
		}

		private void OnTableViewLayoutSubviews(object sender, EventArgs e)
		{
			SetupCoachMarks();
		}

		#region Coach Marks

		/// <summary>
		/// Places both coach marks; it can be called repeatedly from layout, state changes and the
		/// description binding.
		/// </summary>
		private void SetupCoachMarks()
		{
			SetupDescriptionCoachMark();
			SetupAddLineItemCoachMark();
		}

		private void SetupDescriptionCoachMark()
		{
			// The view model creates the coach mark; the view only names it and anchors it to the
			// description label inside the table's frame layout.
			var description = ViewModel.CreateHighLightCoachMark();
			description.FieldName = UserCoachMarkNames.OnlinePayment;

			CoachMarkViewManager.SetupCoachMarkForView(
					description,
					TableView.FrameLayoutView,
					_description.LabelTextView);
		}

		private void SetupAddLineItemCoachMark()
		{
			// A fixed offset from the add button's left edge for the arrow mark, passed as the
			// custom margin.
			var customLeftMargin = new System.Drawing.PointF(85f, 11f);
			var addLineItem = ViewModel.CreateLeftArrowCoachMark();
			// The mark is anchored to the add button of the invoice lines section, so that section
			// must already be created.
			addLineItem.FieldName = UserCoachMarkNames.LinkTimeInTimesheetWithJob;

			CoachMarkViewManager.SetupCoachMarkForView(
					addLineItem,
					TableView.FrameLayoutView,
					_invoiceLines.AddButton,
					customLeftMargin);
		}
		#endregion
	}
}
