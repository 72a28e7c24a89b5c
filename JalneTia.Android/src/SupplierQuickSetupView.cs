/*
 * Builds the quick setup form for a new supplier. InitializeTableView creates every field in
 * sections for supplier details, contact details, physical and postal address, and financial
 * settings. OnBind then binds each field to a path under the view model's Supplier. The
 * constructor calls OnBind, so the fields must already exist by the time the base constructor
 * returns. The toolbar buttons hand Cancel and Save to the view model, and when the view model
 * reports a failed validation the screen scrolls to the first field flagged with errors. OnUnbind
 * removes the validation handler that OnBind adds.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Text;
using JalneTia.Common;

namespace JalneTia
{
	public class SupplierQuickSetupView : ToolBarTableView<SupplierQuickSetupViewModel>
	{
		#region Private member variables

		/// <summary>
		/// The field controls are kept so that OnBind and the validation handler can reach them
		/// after InitializeTableView has placed them in the table.
		/// </summary>
		private ListLabelledEditText _supplierName;
		private ListLabelledEditText _contactPerson;
		private ListPhoneNumberEditText _phone;
		private ListPhoneNumberEditText _fax;
		private ListPhoneNumberEditText _mobile;
		private ListLabelledEditText _email;

		private AddressSearchablePickList _findPhysicalAddress;
		private ListLabelledEditText _physicalStreet;
		private ListLabelledEditText _physicalCity;
		private ListLabelledEditText _physicalRegion;
		private ListLabelledEditText _physicalPostCode;
		private ListLabelledEditText _physicalCountry;

		private ListButton _copyPhysicalAddress;
		private ListLabelledEditText _postalStreet;
		private ListLabelledEditText _postalCity;
		private ListLabelledEditText _postalRegion;
		private ListLabelledEditText _postalPostCode;
		private ListLabelledEditText _postalCountry;

		private ListPickList _dueDateScheduleType;
		private ListPickList _dateOfFollowingMonth;
		private ListLabelledNumberEdit _dueDateDaysAfterInvoiceDate;
		private ListPickList _dateOfCurrentMonth;
		private ListPickList _documentFormat;
		private ListPickList _taxCalculationMethod;
		
		private ListLabelledTextView _cisEnabled;
		private ListLabelledTextView _cisRate;
		
		#endregion

		public bool IsCacheable => true;

		#region Constructors

		public SupplierQuickSetupView(MainActivity mainActivity, SupplierQuickSetupViewModel viewModel) : base(mainActivity, viewModel)
		{
			// Binding here relies on InitializeTableView having already filled the fields; if it
			// has not, the first Bindings.Add call hits a null field.
			OnBind();
		}

		#endregion

		/// <summary>
		/// Binds the ViewModel.
		/// </summary>
		protected override void OnBind()
		{
			//Hook up event handler
			ViewModel.ValidationFailed += ViewModel_ValidationFailed;
			
			// These paths start at the view model and go through Supplier, so the view model is
			// the binding source; the CIS bindings further down differ, because they take the
			// supplier object itself as source.
			_supplierName.Bindings.Add("Text", ViewModel, "Supplier.SupplierName");
			_contactPerson.Bindings.Add("Text", ViewModel, "Supplier.Contact");
			_phone.Bindings.Add("Text", ViewModel, "Supplier.PhoneNumber");
			_fax.Bindings.Add("Text", ViewModel, "Supplier.FaxNumber");
			_mobile.Bindings.Add("Text", ViewModel, "Supplier.MobileNumber");
			_email.Bindings.Add("Text", ViewModel, "Supplier.Email");

			// The address search stores its chosen result in PhysicalGeoAddress. The street, city,
			// region, code and country fields are bound separately, so a picked address and typed
			// values meet only in the view model.
			_findPhysicalAddress.Bindings.Add("SelectedItem", ViewModel, "Supplier.PhysicalGeoAddress");
			_physicalStreet.Bindings.Add("Text", ViewModel, "Supplier.PhysicalAddressStreet");
			_physicalCity.Bindings.Add("Text", ViewModel, "Supplier.PhysicalAddressCity");
			_physicalRegion.Bindings.Add("Text", ViewModel, "Supplier.PhysicalAddressRegion");
			_physicalPostCode.Bindings.Add("Text", ViewModel, "Supplier.PhysicalAddressPostalCode");
			_physicalCountry.Bindings.Add("Text", ViewModel, "Supplier.PhysicalAddressCountry");
            
			_postalStreet.Bindings.Add("Text", ViewModel, "Supplier.PostalAddressStreet");
			_postalCity.Bindings.Add("Text", ViewModel, "Supplier.PostalAddressCity");
			_postalRegion.Bindings.Add("Text", ViewModel, "Supplier.PostalAddressRegion");
			_postalPostCode.Bindings.Add("Text", ViewModel, "Supplier.PostalAddressPostalCode");
			_postalCountry.Bindings.Add("Text", ViewModel, "Supplier.PostalAddressCountry");

			// The schedule type picker writes the chosen type. The three detail controls below all
			// read DueDateScheduleTypeId for IsVisible, and each passes a different constant (1, 2
			// or 3) to its converter, so which detail control shows depends on that id.
			_dueDateScheduleType.Bindings.Add("SelectedItem", ViewModel, "Supplier.DueDateScheduleType");
			// The following-month and current-month pickers share the DaysOfMonth list and both
			// bind to DueDateDayOfMonth, so either one edits the same value.
			_dateOfFollowingMonth.Bindings.Add("SelectedItem", ViewModel, "Supplier.DueDateDayOfMonth");
			_dateOfFollowingMonth.Bindings.Add("IsVisible", ViewModel, "Supplier.DueDateScheduleTypeId", BindingMode.OneWay, new IntegerToBooleanTypeConverter(1));
			// Value is bound two-way through an integer-to-decimal converter, so typed day counts
			// flow back into the integer DueDateOrdinal.
			_dueDateDaysAfterInvoiceDate.Bindings.Add("Value", ViewModel, "Supplier.DueDateOrdinal", BindingMode.TwoWay, new IntegerToDecimalTypeConverter());
			_dueDateDaysAfterInvoiceDate.Bindings.Add("IsVisible", ViewModel, "Supplier.DueDateScheduleTypeId", BindingMode.OneWay, new IntegerToBooleanTypeConverter(2));
			_dateOfCurrentMonth.Bindings.Add("SelectedItem", ViewModel, "Supplier.DueDateDayOfMonth");
			_dateOfCurrentMonth.Bindings.Add("IsVisible", ViewModel, "Supplier.DueDateScheduleTypeId", BindingMode.OneWay, new IntegerToBooleanTypeConverter(3));

			// The add button shows only for staff whose role can access settings; the role is read
			// once, at bind time.
			_documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
			_documentFormat.Bindings.Add("SelectedItem", ViewModel, "Supplier.DocumentFormat");

            
			// The tax methods list is assigned before its SelectedItem binding is added, so the
			// bound method has items to be matched against.
			_taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
			_taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel, "Supplier.TaxCalculationMethod");
			
			// These four bindings take the Supplier object present at this moment as source, with
			// property names from nameof, and run one way into read-only rows.
			_cisEnabled.Bindings.Add("Visibility", ViewModel.Supplier, nameof(ViewModel.Supplier.CISEnabled), BindingMode.OneWay, new ViewStatesFromBooleanConverter());
			_cisEnabled.Bindings.Add("Text", ViewModel.Supplier, nameof(ViewModel.Supplier.CISEnabled), BindingMode.OneWay, new BooleanToStringConverter());
			
			// The rate row takes both its visibility and its text from the nullable CISRate,
			// through separate converters.
			_cisRate.Bindings.Add("Visibility", ViewModel.Supplier, nameof(ViewModel.Supplier.CISRate), BindingMode.OneWay, new IsNullToViewStatesConverter());
			_cisRate.Bindings.Add("Text", ViewModel.Supplier, nameof(ViewModel.Supplier.CISRate), BindingMode.OneWay, new NullableDecimalToPercentageTextConverter());

			// Once every binding is added, the table is refreshed and scrolled to the top, so a
			// rebound form opens at its first section.
			TableView.NotifyItemsChanged();
			TableView.ScrollToTop();
		}
		
		/// <summary>
		/// Unbinds the ViewModel.
		/// </summary>
		protected override void OnUnbind()
		{
			//Clean up event handler
			ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
			
			// The handler is removed before the base unbind, so a later validation failure no
			// longer reaches this view.
			base.OnUnbind();
		}

		/// <summary>
		/// Initializes the ToolBar with the ViewModel.
		/// </summary>
		/// <param name="toolBar">toolbar.</param>
		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.NewSupplier;

			// Both buttons only call into the view model; this view does no checking of its own.
			ToolBarButton leftButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
			{
				ViewModel.Cancel();
			});
			toolBar.LeftView = leftButton;

			ToolBarButton rightButton = new ToolBarButton(Context, SystemButtonType.Save, delegate
			{
				ViewModel.Save();
			});
			toolBar.RightView = rightButton;
		}

		/// <summary>
		/// Initializes the views in the TableView.
		/// </summary>
		/// <param name="tableView">table view; Android.Widget.TableView.</param>
		protected override void InitializeTableView(TableView tableView)
		{
			/* Supplier Information
			 * --------------
			 * Supplier Name:					[ text      ]
			 * Contact:							[ text      ]
			 */
			TableViewSection supplierInformationSection = new TableViewSection(Context, AppStrings.SupplierInformation);
			tableView.Sections.Add(supplierInformationSection);

			_supplierName = new ListLabelledEditText(Context, AppStrings.SupplierName);
			// Required is only hint text on the name field; nothing in this view enforces it.
			_supplierName.Hint = AppStrings.Required;
			supplierInformationSection.Add(_supplierName);

			_contactPerson = new ListLabelledEditText(Context, AppStrings.Contact);
			supplierInformationSection.Add(_contactPerson);

			/* Contact Information
			 * -------------
			 * Phone:							[ 999-999-999... ]
			 * Fax:								[ 999-999-999... ]
			 * Mobile:							[ 999-999-999... ]
			 * Email:							[ email         ]
			 */
			TableViewSection contactInformationSection = new TableViewSection(Context, AppStrings.ContactInformation);
			tableView.Sections.Add(contactInformationSection);

			_phone = new ListPhoneNumberEditText(Context, AppStrings.Phone);
			contactInformationSection.Add(_phone);

			_fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber);
			contactInformationSection.Add(_fax);

			_mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile);
			contactInformationSection.Add(_mobile);

			_email = new ListLabelledEditText(Context, AppStrings.EmailAddress);
			// The email input type asks for an email-style keyboard on this field only.
			_email.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
			contactInformationSection.Add(_email);

			/* Physical Address
			 * ----------------
			 * Find Address						[ --Search and select from dropdown-- ]
			 * -- OR --
			 * Street:							[ text      ]
			 * City:							[ text      ]
			 * Region:							[ text      ]
			 * Code:							[ text      ]
			 * Country:							[ text      ]
			 */
			TableViewSection physicalAddressSection = new TableViewSection(Context, AppStrings.PhysicalAddress);
			tableView.Sections.Add(physicalAddressSection);

			_findPhysicalAddress = new AddressSearchablePickList(Context, AppStrings.FindAddress);
			_findPhysicalAddress.DisplayPath = "FormattedAddress";
			_findPhysicalAddress.UseAsync = true;
			// Searching runs asynchronously: each query text goes to the view model, and the
			// awaited results fill the list, shown by FormattedAddress. When no results come back,
			// the not-found hint is shown.
			_findPhysicalAddress.SearchAsync += async delegate (string searchText)
			{
				return await ViewModel.SearchForAddressAsync(searchText);
			};
			_findPhysicalAddress.SearchHint = AppStrings.FindAddress;
			_findPhysicalAddress.NoItemsHint = AppStrings.AddressNotFound;
			_findPhysicalAddress.IsNoItemsHintVisible = true;
			_findPhysicalAddress.IsMultiline = true;
			physicalAddressSection.Add(_findPhysicalAddress);

			_physicalStreet = new ListLabelledEditText(Context, AppStrings.StreetAddress);
			// Street fields are multiline, large and stacked vertically, so long addresses have
			// room to wrap.
			_physicalStreet.IsMultiline = true;
			_physicalStreet.EntrySize = MultilineEntrySize.Large;
			_physicalStreet.Orientation = Android.Widget.Orientation.Vertical;
			physicalAddressSection.Add(_physicalStreet);

			_physicalCity = new ListLabelledEditText(Context, AppStrings.City);
			physicalAddressSection.Add(_physicalCity);

			_physicalRegion = new ListLabelledEditText(Context, AppStrings.Region);
			physicalAddressSection.Add(_physicalRegion);

			_physicalPostCode = new ListLabelledEditText(Context, AppStrings.PostalCode);
			physicalAddressSection.Add(_physicalPostCode);

			_physicalCountry = new ListLabelledEditText(Context, AppStrings.Country);
			physicalAddressSection.Add(_physicalCountry);

			/* Postal Address
			 * --------------
			 * [ Copy physical address button                 ]
			 * -- OR --
			 * Street/PO Box:					[ text      ]
			 * City:							[ text      ]
			 * Region:							[ text      ]
			 * Code:							[ text      ]
			 * Country:							[ text      ]
			 */
			TableViewSection postalAddressSection = new TableViewSection(Context, AppStrings.PostalAddress);
			tableView.Sections.Add(postalAddressSection);

			_copyPhysicalAddress = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyPhysicalAddress, delegate
			{
				// The null-conditional call makes a click do nothing when there is no view model.
				ViewModel?.CopyPhysicalAddressToPostalAddress();
			});
			postalAddressSection.Add(_copyPhysicalAddress);

			_postalStreet = new ListLabelledEditText(Context, AppStrings.StreetAddressOrPoBox);
			_postalStreet.IsMultiline = true;
			_postalStreet.EntrySize = MultilineEntrySize.Large;
			_postalStreet.Orientation = Android.Widget.Orientation.Vertical;
			postalAddressSection.Add(_postalStreet);

			_postalCity = new ListLabelledEditText(Context, AppStrings.City);
			postalAddressSection.Add(_postalCity);

			_postalRegion = new ListLabelledEditText(Context, AppStrings.Region);
			postalAddressSection.Add(_postalRegion);

			_postalPostCode = new ListLabelledEditText(Context, AppStrings.PostalCode);
			postalAddressSection.Add(_postalPostCode);

			_postalCountry = new ListLabelledEditText(Context, AppStrings.Country);
			postalAddressSection.Add(_postalCountry);

			/* Due Date
			 * --------
			 * Due Date:						[  Confirmation of delivery ]
			 */
			TableViewSection financialInformationSection = new TableViewSection(Context, AppStrings.FinancialInformation);
			tableView.Sections.Add(financialInformationSection);

			_dueDateScheduleType = new ListPickList(Context, AppStrings.DueDateScheduleType);
			// DueDateScheduleTypes supplies the choices, shown by Description, and long
			// descriptions may wrap.
			_dueDateScheduleType.ItemsSource = ViewModel.DueDateScheduleTypes;
			_dueDateScheduleType.DisplayPath = "Description";
			_dueDateScheduleType.IsMultiline = true;
			financialInformationSection.Add(_dueDateScheduleType);

			_dateOfFollowingMonth = new ListPickList(Context, AppStrings.DayOfMonth);
			_dateOfFollowingMonth.ItemsSource = ViewModel.DaysOfMonth;
			_dateOfFollowingMonth.DisplayPath = "Description";
			financialInformationSection.Add(_dateOfFollowingMonth);

			_dueDateDaysAfterInvoiceDate = new ListLabelledNumberEdit(Context, AppStrings.DaysAfterInvoiceDate);
			// Days after the invoice date cannot be negative, are formatted with DecimalFormat(0),
			// and a zero stays on screen instead of being cleared.
			_dueDateDaysAfterInvoiceDate.AllowNegatives = false;
			_dueDateDaysAfterInvoiceDate.DecimalFormat = new DecimalFormat(0);
			_dueDateDaysAfterInvoiceDate.ClearWhenZero = false;
			financialInformationSection.Add(_dueDateDaysAfterInvoiceDate);

			_dateOfCurrentMonth = new ListPickList(Context, AppStrings.DayOfMonth);
			_dateOfCurrentMonth.ItemsSource = ViewModel.DaysOfMonth;
			_dateOfCurrentMonth.DisplayPath = "Description";
			financialInformationSection.Add(_dateOfCurrentMonth);

			_documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
			// A function is given instead of a fixed list, so the active formats are read from the
			// domain context when needed; this lets Refresh pick up a format added through the
			// button.
			_documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
			_documentFormat.DisplayPath = "Description";
			_documentFormat.AddButtonClick = async delegate (object sender, EventArgs args)
			{
				// The list is refreshed only when the view model reports that a new format was
				// added.
				if (await ViewModel.AddNewDocumentFormat())
					_documentFormat.Refresh();
			};
			financialInformationSection.Add(_documentFormat);
			
			_taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
			_taxCalculationMethod.DisplayPath = "Description";
			financialInformationSection.Add(_taxCalculationMethod);

			// The CIS rows are disabled and greyed out; their values come only from the one-way
			// bindings in OnBind.
			_cisEnabled = new ListLabelledTextView(Context, AppStrings.SubContractorCISEnabled)
			{
				Enabled = false,
				LabelTextColor = ColorHelper.DisabledTextColor,
				TextColor = ColorHelper.DisabledTextColor
			};
			financialInformationSection.Add(_cisEnabled);
			
			_cisRate = new ListLabelledTextView(Context, AppStrings.SubContractorCISDeductionRate)
			{
				Enabled = false,
				LabelTextColor = ColorHelper.DisabledTextColor,
				TextColor = ColorHelper.DisabledTextColor
			};
			financialInformationSection.Add(_cisRate);
		}
		
		/// <summary>
		/// Handles the validation failed event.
		/// </summary>
		/// <param name="sender">object.</param>
		/// <param name="e">event arguments; System.EventArgs.</param>
		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			// Sections are searched in order, and the items within each section in order, so the
			// control found is the topmost flagged one; items that are not ListItemView are
			// skipped.
			ListItemView firstErrorControl = TableView.Sections
				.SelectMany(section => section.Items)
				.OfType<ListItemView>()
				.Where(item => item.HasErrors)
				.FirstOrDefault();

			// If no control reports errors, focus and scroll position are left as they are.
			if (firstErrorControl == null)
				return;

			/*
			 * From https://bugzilla.xamarin.com/56/56787/bug.html
			 * You will get this if you call:
			 * - InputMethodManager.HideSoftInputFromWindow() or
			 * - InputMethodManager.ShowSoftInput() after the Activity's WindowManager has already removed the window.
			 */
			this.ClearCurrentFocus();

			// Scroll the first control with an error to visible
			TableView.SmoothScrollToItem(firstErrorControl);
		}

		protected override void OnShow()
		{
			// Screen data is sent before the base OnShow runs.
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
