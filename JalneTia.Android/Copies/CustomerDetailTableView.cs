/*
 * Builds and drives an editable customer detail form as a table of sections: an overview card with
 * four action buttons, then customer, contact, physical address, postal address, financial,
 * delivery method and custom sections. The constructor only creates and configures the rows, with
 * change notifications suspended. Bind later casts the supplied object to the customer view model,
 * attaches bindings from every row to that view model or its Customer, and wires button taps and
 * lookups to view model methods. The view model is shared state for all callbacks, so it must be
 * bound before rows are used. Bind and OnUnbind must pair up, because Bind subscribes to the view
 * model's ValidationFailed event and OnUnbind removes that subscription.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Implements IBind, so a caller builds the view once and then hands it a
    /// CustomerDetailViewModel through Bind. Every row is a field so that Bind can reach it after
    /// the constructor has added it to a section.
    /// </summary>
    public class CustomerDetailTableView : TableView, IBind
    {
        /// <summary>
        /// Null until Bind runs. The constructor's lambdas for address search, copy address and the
        /// add buttons read this field at tap time, not at construction, so they use whichever view
        /// model was bound last.
        /// </summary>
        private CustomerDetailViewModel _viewModel;

        /// <summary>
        /// Header card at the top of the form. It shows the customer's name, contact and physical
        /// address, and its four buttons run navigate, email, call and message actions on the view
        /// model.
        /// </summary>
        private DetailOverviewControl _overviewControl;

        /// <summary>
        /// Raised from the CustomerName binding's update callback set up in Bind. Owners hook it to
        /// refresh coach marks whenever the name row is updated.
        /// </summary>
        public Action OnRefreshCoachMarks;

        /// <summary>
        /// Public, unlike the other rows, so code outside this class can reach the name field
        /// directly.
        /// </summary>
        public ListLabelledEditText CustomerName;
        private ListLabelledEditText _contactPerson;
        private ListPhoneNumberEditText _phone;
        private ListPhoneNumberEditText _fax;
        private ListPhoneNumberEditText _mobile;
        private ListLabelledEditText _email;
        /// <summary>
        /// Searchable lookup whose results come from the view model's SearchForAddressAsync. It is
        /// bound to Customer.PhysicalGeoAddress, while the street, city, region, postcode and
        /// country rows below are bound separately.
        /// </summary>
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
        private ListPickList _priceGroup;
        private ListPickList _dueDateScheduleType;
        private ListPickList _dateOfFollowingMonth;
        /// <summary>
        /// Numeric row for the days-after-invoice form of the due-date schedule. It shares the
        /// financial section with the two day-of-month pickers, and Bind makes one of the three
        /// visible according to the schedule type.
        /// </summary>
        private ListLabelledNumberEdit _dueDateDaysAfterInvoiceDate;
        private ListPickList _dateOfCurrentMonth;
        private ListPickList _documentFormat;
        private ListPickList _taxCalculationMethod;
        private ListPickList _cisEnabled;
        private ListPickList _drcEnabled;
        private ListPickList _invoiceDeliveryMethod;
        private ListPickList _estimateDeliveryMethod;
        private ListPickList _jobServiceReportDeliveryMethod;
        private ListLabelledEditText _custom1;
        private ListLabelledEditText _custom2;
        private ListLabelledEditText _custom3;
        private ListLabelledEditText _custom4;

        /// <summary>
        /// Only builds and configures rows; no customer data is present until Bind. Sections are
        /// added to Sections in display order, and that order also sets the order in which
        /// ViewModel_ValidationFailed looks for the first row with an error.
        /// </summary>
        public CustomerDetailTableView(Context context) : base(context)
        {
            // Batches the many section and row additions below. The matching ResumeItemsChanged
            // sits in the finally block, so notifications resume even if building a row throws.
            SuspendItemsChanged();

            try
            {
                // A fresh collection, so the sections added below are the only ones the table
                // holds.
                Sections = new TableViewSectionCollection();

                var overviewSection = new TableViewSection(Context);

                // All four buttons take an active and a disabled bitmap plus a caption. Bind later
                // ties each button's disabled state to whether the matching customer value exists.
                _overviewControl = new DetailOverviewControl(Context);
                _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
                _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
                _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
                _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
                overviewSection.Add(_overviewControl);

                Sections.Add(overviewSection);

                // Added to Sections before its rows are added. This works because rows are added
                // to the section object itself, and notifications stay suspended until the end.
                var basicDetailsSection = new TableViewSection(Context, AppStrings.CustomerInformation);

                Sections.Add(basicDetailsSection);

                CustomerName = new ListLabelledEditText(Context, AppStrings.CustomerName);
                CustomerName.Hint = AppStrings.Required;
                basicDetailsSection.Add(CustomerName);

                _contactPerson = new ListLabelledEditText(Context, AppStrings.Contact);
                basicDetailsSection.Add(_contactPerson);

                var contactDetailsSection = new TableViewSection(Context, AppStrings.ContactInformation);
                Sections.Add(contactDetailsSection);

                _phone = new ListPhoneNumberEditText(Context, AppStrings.Phone);
                contactDetailsSection.Add(_phone);

                _fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber);
                contactDetailsSection.Add(_fax);

                _mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile);
                contactDetailsSection.Add(_mobile);

                _email = new ListLabelledEditText(Context, AppStrings.EmailAddress);
                // Sets the email keyboard and text variation for this row only. The phone, fax and
                // mobile rows use their own phone-number row type.
                _email.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
                contactDetailsSection.Add(_email);

                var physicalDetailsSection = new TableViewSection(Context, AppStrings.PhysicalAddress);
                Sections.Add(physicalDetailsSection);

                // DisplayPath names the property of each search result that is shown, and UseAsync
                // makes the list await SearchAsync instead of filtering items it already holds.
                _findPhysicalAddress = new AddressSearchablePickList(Context, AppStrings.FindAddress);
                _findPhysicalAddress.DisplayPath = "FormattedAddress";
                _findPhysicalAddress.UseAsync = true;
                // Forwards the typed text to the view model and returns its results to the pick
                // list. It reads _viewModel when a search runs, so searching only works after
                // Bind.
                _findPhysicalAddress.SearchAsync += async (searchText) =>
                {
                    return await _viewModel.SearchForAddressAsync(searchText);
                };
                _findPhysicalAddress.SearchHint = AppStrings.FindAddress;
                _findPhysicalAddress.NoItemsHint = AppStrings.AddressNotFound;
                _findPhysicalAddress.IsNoItemsHintVisible = true;
                _findPhysicalAddress.IsMultiline = true;
                physicalDetailsSection.Add(_findPhysicalAddress);

                _physicalStreet = new ListLabelledEditText(Context, AppStrings.StreetAddress);
                _physicalStreet.IsMultiline = true;
                _physicalStreet.EntrySize = MultilineEntrySize.Large;
                _physicalStreet.Orientation = Orientation.Vertical;
                physicalDetailsSection.Add(_physicalStreet);

                _physicalCity = new ListLabelledEditText(Context, AppStrings.City);
                physicalDetailsSection.Add(_physicalCity);

                _physicalRegion = new ListLabelledEditText(Context, AppStrings.Region);
                physicalDetailsSection.Add(_physicalRegion);

                _physicalPostCode = new ListLabelledEditText(Context, AppStrings.PostalCode);
                physicalDetailsSection.Add(_physicalPostCode);

                _physicalCountry = new ListLabelledEditText(Context, AppStrings.Country);
                physicalDetailsSection.Add(_physicalCountry);

                var postalDetailsSection = new TableViewSection(Context, AppStrings.PostalAddress);
                Sections.Add(postalDetailsSection);

                // The null-conditional call means a tap before Bind does nothing. Copying is left
                // to the view model, and the postal rows then show the copied values through their
                // bindings.
                _copyPhysicalAddress = new ListButton(Context, SystemButtonType.Default, AppStrings.CopyPhysicalAddress, () =>
                {
                    _viewModel?.CopyPhysicalAddressToPostalAddress();
                });
                postalDetailsSection.Add(_copyPhysicalAddress);

                _postalStreet = new ListLabelledEditText(Context, AppStrings.StreetAddressOrPoBox);
                _postalStreet.IsMultiline = true;
                _postalStreet.EntrySize = MultilineEntrySize.Large;
                _postalStreet.Orientation = Orientation.Vertical;
                postalDetailsSection.Add(_postalStreet);

                _postalCity = new ListLabelledEditText(Context, AppStrings.City);
                postalDetailsSection.Add(_postalCity);

                _postalRegion = new ListLabelledEditText(Context, AppStrings.Region);
                postalDetailsSection.Add(_postalRegion);

                _postalPostCode = new ListLabelledEditText(Context, AppStrings.PostalCode);
                postalDetailsSection.Add(_postalPostCode);

                _postalCountry = new ListLabelledEditText(Context, AppStrings.Country);
                postalDetailsSection.Add(_postalCountry);

                var financialDetailsSection = new TableViewSection(Context, AppStrings.FinancialInformation);
                Sections.Add(financialDetailsSection);

                _priceGroup = new ListPickList(Context, AppStrings.PriceGroup);
                // A function, not a fixed list, so the pick list reads the active price groups
                // from the domain context each time it loads. The Refresh call after adding a
                // group then picks up the new entry.
                _priceGroup.ItemsSourceFunc = () => MellatraDomainContext.Default.ActivePriceGroups;
                _priceGroup.DisplayPath = "Description";

                // The add button and its handler exist only for staff whose role can access
                // settings. The role is checked once, at construction, not again at bind time.
                if (AppContext.Current.StaffMember.Role.CanAccessSettings)
                {
                    _priceGroup.IsAddButtonVisible = true;
                    // Refreshes the list only when AddNewPriceGroup reports success. A cancelled
                    // or failed add leaves the current items unchanged.
                    _priceGroup.AddButtonClick = async (sender, args) =>
                    {
                        if (await _viewModel.AddNewPriceGroup())
                        {
                            _priceGroup.Refresh();
                        }
                    };
                }
                financialDetailsSection.Add(_priceGroup);

                _dueDateScheduleType = new ListPickList(Context, AppStrings.DueDateScheduleType);
                _dueDateScheduleType.DisplayPath = "Description";
                _dueDateScheduleType.IsMultiline = true;
                financialDetailsSection.Add(_dueDateScheduleType);

                _dateOfFollowingMonth = new ListPickList(Context, AppStrings.DayOfMonth);
                _dateOfFollowingMonth.DisplayPath = "Description";
                financialDetailsSection.Add(_dateOfFollowingMonth);

                // Whole days only: negatives are refused, the format has zero decimal places, and
                // ClearWhenZero false keeps a 0 visible instead of clearing the field.
                _dueDateDaysAfterInvoiceDate = new ListLabelledNumberEdit(Context, AppStrings.DaysAfterInvoiceDate);
                _dueDateDaysAfterInvoiceDate.AllowNegatives = false;
                _dueDateDaysAfterInvoiceDate.DecimalFormat = new DecimalFormat(0);
                _dueDateDaysAfterInvoiceDate.ClearWhenZero = false;
                financialDetailsSection.Add(_dueDateDaysAfterInvoiceDate);

                _dateOfCurrentMonth = new ListPickList(Context, AppStrings.DayOfMonth);
                _dateOfCurrentMonth.DisplayPath = "Description";
                financialDetailsSection.Add(_dateOfCurrentMonth);

                _documentFormat = new ListPickList(Context, AppStrings.DocumentFormat);
                // Like the price group list, items are read from the domain context through a
                // function, so Refresh after a successful add reloads them.
                _documentFormat.ItemsSourceFunc = () => MellatraDomainContext.Default.ActiveDocumentFormats;
                _documentFormat.DisplayPath = "Description";
                // The handler is attached for every user, but the add button's visibility is set
                // from the role later in Bind, so users without settings access never see the
                // button.
                _documentFormat.AddButtonClick = async (sender, args) =>
                {
                    if (await _viewModel.AddNewDocumentFormat())
                    {
                        _documentFormat.Refresh();
                    }
                };
                financialDetailsSection.Add(_documentFormat);

                _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId);
                _taxCalculationMethod.DisplayPath = "Description";
                financialDetailsSection.Add(_taxCalculationMethod);

                _cisEnabled = new ListPickList(Context, AppStrings.ContractorCISEnabled);
                _cisEnabled.DisplayPath = "Description";
                // Changes the label and value colours whenever the enabled state flips. Bind
                // drives that state from the view model's CanEditCISSection, so this handler
                // recolours the row on each change.
                _cisEnabled.IsEnabledChanged += (s, e) =>
                {
                    if (_cisEnabled.IsEnabled)
                    {
                        _cisEnabled.LabelTextColor = ColorHelper.TextColor;
                        _cisEnabled.TextColor = ColorHelper.TextColor;
                    }
                    else
                    {
                        _cisEnabled.LabelTextColor = ColorHelper.DisabledTextColor;
                        _cisEnabled.TextColor = ColorHelper.DisabledTextColor;
                    }
                };
                financialDetailsSection.Add(_cisEnabled);

                _drcEnabled = new ListPickList(Context, AppStrings.DomesticReverseChargedEnabled);
                _drcEnabled.DisplayPath = "Description";
                // Same recolouring as the CIS row, but Bind takes this row's enabled state from
                // the Customer, not from the view model.
                _drcEnabled.IsEnabledChanged += (s, e) =>
                {
                    if (_drcEnabled.IsEnabled)
                    {
                        _drcEnabled.LabelTextColor = ColorHelper.TextColor;
                        _drcEnabled.TextColor = ColorHelper.TextColor;
                    }
                    else
                    {
                        _drcEnabled.LabelTextColor = ColorHelper.DisabledTextColor;
                        _drcEnabled.TextColor = ColorHelper.DisabledTextColor;
                    }
                };
                financialDetailsSection.Add(_drcEnabled);

                var deliveryMethodsSection = new TableViewSection(Context, AppStrings.DeliveryMethods);
                Sections.Add(deliveryMethodsSection);

                _invoiceDeliveryMethod = new ListPickList(Context, AppStrings.Invoices);
                _invoiceDeliveryMethod.DisplayPath = "Description";
                _invoiceDeliveryMethod.InfoText = AppStrings.InvoiceDeliveryMethodInfo;
                deliveryMethodsSection.Add(_invoiceDeliveryMethod);

                _estimateDeliveryMethod = new ListPickList(Context, AppStrings.Estimates);
                _estimateDeliveryMethod.DisplayPath = "Description";
                _estimateDeliveryMethod.InfoText = AppStrings.EstimateDeliveryMethodInfo;
                deliveryMethodsSection.Add(_estimateDeliveryMethod);

                _jobServiceReportDeliveryMethod = new ListPickList(Context, AppStrings.JobServiceReports);
                _jobServiceReportDeliveryMethod.DisplayPath = "Description";
                _jobServiceReportDeliveryMethod.InfoText = AppStrings.JobServiceReportDeliveryMethodInfo;
                deliveryMethodsSection.Add(_jobServiceReportDeliveryMethod);

                // Section visibility is fixed once, at construction. Bind still controls each
                // delivery row's own IsVisible through CanUpdateEmailMode, so a row shows only if
                // both allow it.
                deliveryMethodsSection.IsVisible = LanguageHelper.CanAccessLanguageHiddenFeature();

                var customSection = new TableViewSection(Context, AppStrings.CustomInformation);
                Sections.Add(customSection);

                // Labels come from the system options' job custom display names and are read once
                // here, so a later change to those options does not relabel a view that has
                // already been built.
                _custom1 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
                customSection.Add(_custom1);

                _custom2 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
                customSection.Add(_custom2);

                _custom3 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
                customSection.Add(_custom3);

                _custom4 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);
                customSection.Add(_custom4);
            }
            finally
            {
                // Ends the batch begun by SuspendItemsChanged; being in finally, it also runs when
                // construction fails partway.
                ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Must run after construction and before any row is used. The cast throws if item is a
        /// different type, and a null item fails at the event subscription. Bindings whose source
        /// is _viewModel.Customer hold the Customer instance present now, while the "Customer.X"
        /// path bindings reach Customer through the view model.
        /// </summary>
        public void Bind(object item)
        {
            _viewModel = (CustomerDetailViewModel)item;
            // Each Bind adds one subscription, and OnUnbind removes one, so every Bind needs a
            // matching unbind to avoid duplicate handlers scrolling the form.
            _viewModel.ValidationFailed += ViewModel_ValidationFailed;

            // The three text rows of the overview card are display-only, so they use one-way
            // bindings from the Customer.
            _overviewControl.Bindings.Add("MainTitle", _viewModel.Customer, nameof(_viewModel.Customer.CustomerName), BindingMode.OneWay);
            _overviewControl.Bindings.Add("FirstRowOfDetails", _viewModel.Customer, nameof(_viewModel.Customer.Contact), BindingMode.OneWay);
            _overviewControl.Bindings.Add("SecondRowOfDetails", _viewModel.Customer, nameof(_viewModel.Customer.FormattedPhysicalAddress), BindingMode.OneWay);

            // The converter turns the formatted physical address string into the navigate button's
            // disabled flag. The email, phone and mobile buttons below follow the same pattern
            // with their own Customer values.
            _overviewControl.Bindings.Add("FirstButtonDisabled", _viewModel.Customer, nameof(_viewModel.Customer.FormattedPhysicalAddress), BindingMode.TwoWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () =>
            {
                _viewModel.GetDirectionsToCustomer();
            };

            _overviewControl.Bindings.Add("SecondButtonDisabled", _viewModel.Customer, nameof(_viewModel.Customer.Email), BindingMode.TwoWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () =>
            {
                _viewModel.NewEmail();
            };

            _overviewControl.Bindings.Add("ThirdButtonDisabled", _viewModel.Customer, nameof(_viewModel.Customer.CallingPhoneNumber), BindingMode.TwoWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () =>
            {
                _viewModel.ShowCallingOptions();
            };

            _overviewControl.Bindings.Add("FourthButtonDisabled", _viewModel.Customer, nameof(_viewModel.Customer.MobileNumber), BindingMode.TwoWay, new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FourthButtonTapped = () =>
            {
                _viewModel.ShowMessagingOptions();
            };

            // The converter is built with ViewStates.Gone and ViewStates.Visible and maps
            // IsNewCustomer onto the whole overview card's visibility.
            _overviewControl.Bindings.Add("Visibility", _viewModel.Customer, nameof(_viewModel.Customer.IsNewCustomer), BindingMode.TwoWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));

            // The update callback runs OnRefreshCoachMarks, and the null-conditional call makes an
            // unset handler harmless.
            CustomerName.Bindings.AddWithUpdateCallback(
                    "Text",
                    _viewModel.Customer,
                    nameof(_viewModel.Customer.CustomerName),
                    () =>
                    {
                        OnRefreshCoachMarks?.Invoke();
                    },
                    false);
            // Most rows bind IsEnabled to Customer.CanUpdate, so one flag on the customer switches
            // the whole form between editable and read-only.
            CustomerName.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _contactPerson.Bindings.Add("Text", _viewModel, "Customer.Contact", BindingMode.OneWay);
            _contactPerson.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // The phone, fax and mobile rows bind through _viewModel.Customer with plain property
            // names, not through a path from the view model.
            _phone.Bindings.Add("Text", _viewModel.Customer, "PhoneNumber", BindingMode.OneWay);
            _phone.Bindings.Add("IsEnabled", _viewModel.Customer, "CanUpdate", BindingMode.OneWay);
            // Phone and mobile get the view model's template options; fax does not, so it offers
            // none.
            _phone.GetTemplateOptions = _viewModel.GetTemplateOptions;

            _fax.Bindings.Add("Text", _viewModel.Customer, "FaxNumber", BindingMode.OneWay);
            _fax.Bindings.Add("IsEnabled", _viewModel.Customer, "CanUpdate", BindingMode.OneWay);

            _mobile.Bindings.Add("Text", _viewModel.Customer, "MobileNumber", BindingMode.OneWay);
            _mobile.Bindings.Add("IsEnabled", _viewModel.Customer, "CanUpdate", BindingMode.OneWay);
            _mobile.GetTemplateOptions = _viewModel.GetTemplateOptions;

            _email.Bindings.Add("Text", _viewModel, "Customer.Email", BindingMode.OneWay);
            _email.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // The lookup row is hidden rather than disabled when the customer cannot be updated.
            // The copy-address button below is handled the same way.
            _findPhysicalAddress.Bindings.Add("SelectedItem", _viewModel, "Customer.PhysicalGeoAddress", BindingMode.OneWay);
            _findPhysicalAddress.Bindings.Add("IsVisible", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _physicalStreet.Bindings.Add("Text", _viewModel, "Customer.PhysicalAddressStreet", BindingMode.OneWay);
            _physicalStreet.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _physicalCity.Bindings.Add("Text", _viewModel, "Customer.PhysicalAddressCity", BindingMode.OneWay);
            _physicalCity.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _physicalRegion.Bindings.Add("Text", _viewModel, "Customer.PhysicalAddressRegion", BindingMode.OneWay);
            _physicalRegion.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _physicalPostCode.Bindings.Add("Text", _viewModel, "Customer.PhysicalAddressPostalCode", BindingMode.OneWay);
            _physicalPostCode.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _physicalCountry.Bindings.Add("Text", _viewModel, "Customer.PhysicalAddressCountry", BindingMode.OneWay);
            _physicalCountry.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // Hidden, not disabled, when CanUpdate is false, so read-only customers never see a
            // copy action.
            _copyPhysicalAddress.Bindings.Add("IsVisible", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _postalStreet.Bindings.Add("Text", _viewModel, "Customer.PostalAddressStreet", BindingMode.OneWay);
            _postalStreet.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _postalCity.Bindings.Add("Text", _viewModel, "Customer.PostalAddressCity", BindingMode.OneWay);
            _postalCity.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _postalRegion.Bindings.Add("Text", _viewModel, "Customer.PostalAddressRegion", BindingMode.OneWay);
            _postalRegion.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _postalPostCode.Bindings.Add("Text", _viewModel, "Customer.PostalAddressPostalCode", BindingMode.OneWay);
            _postalPostCode.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _postalCountry.Bindings.Add("Text", _viewModel, "Customer.PostalAddressCountry", BindingMode.OneWay);
            _postalCountry.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _priceGroup.Bindings.Add("SelectedItem", _viewModel, "Customer.PriceGroup", BindingMode.OneWay);
            _priceGroup.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // The item list is assigned before the SelectedItem binding is added, so the list is
            // in place when the first selected value arrives. The other pick lists with fixed
            // sources follow the same order.
            _dueDateScheduleType.ItemsSource = _viewModel.DueDateScheduleTypes;
            _dueDateScheduleType.Bindings.Add("SelectedItem", _viewModel, "Customer.DueDateScheduleType", BindingMode.OneWay);
            _dueDateScheduleType.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // Both day-of-month pickers share DaysOfMonth and bind to the same
            // Customer.DueDateDayOfMonth. They differ only in which schedule type makes them
            // visible.
            _dateOfFollowingMonth.ItemsSource = _viewModel.DaysOfMonth;
            _dateOfFollowingMonth.Bindings.Add("SelectedItem", _viewModel, "Customer.DueDateDayOfMonth", BindingMode.OneWay);
            // The three due-date rows bind IsVisible to the same DueDateScheduleTypeId, each with
            // a converter built from a different number: 1 here, 2 for days after invoice, and 3
            // for the current-month picker.
            _dateOfFollowingMonth.Bindings.Add("IsVisible", _viewModel, "Customer.DueDateScheduleTypeId", BindingMode.TwoWay, new IntegerToBooleanTypeConverter(1));
            _dateOfFollowingMonth.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // The converter carries the customer's integer DueDateOrdinal into the number row's
            // Value.
            _dueDateDaysAfterInvoiceDate.Bindings.Add("Value", _viewModel, "Customer.DueDateOrdinal", BindingMode.OneWay, new IntegerToDecimalTypeConverter());
            _dueDateDaysAfterInvoiceDate.Bindings.Add("IsVisible", _viewModel, "Customer.DueDateScheduleTypeId", BindingMode.TwoWay, new IntegerToBooleanTypeConverter(2));
            _dueDateDaysAfterInvoiceDate.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _dateOfCurrentMonth.ItemsSource = _viewModel.DaysOfMonth;
            _dateOfCurrentMonth.Bindings.Add("SelectedItem", _viewModel, "Customer.DueDateDayOfMonth", BindingMode.OneWay);
            _dateOfCurrentMonth.Bindings.Add("IsVisible", _viewModel, "Customer.DueDateScheduleTypeId", BindingMode.TwoWay, new IntegerToBooleanTypeConverter(3));
            _dateOfCurrentMonth.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // Shows the add button only for roles with settings access; the handler attached in
            // the constructor does the add and refresh.
            _documentFormat.IsAddButtonVisible = AppContext.Current.StaffMember.Role.CanAccessSettings;
            _documentFormat.Bindings.Add("SelectedItem", _viewModel, "Customer.DocumentFormat", BindingMode.OneWay);
            _documentFormat.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _taxCalculationMethod.ItemsSource = _viewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add("SelectedItem", _viewModel, "Customer.TaxCalculationMethod", BindingMode.OneWay);
            _taxCalculationMethod.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // Enabled state and visibility come from the view model's CanEditCISSection and
            // ShowCISSection, while the selected option comes from the Customer. The enabled
            // binding triggers the recolouring handler set in the constructor.
            _cisEnabled.ItemsSource = YesNoOptions.Basic;
            _cisEnabled.Bindings.Add("IsEnabled", _viewModel, "CanEditCISSection", BindingMode.TwoWay);
            _cisEnabled.Bindings.Add("Visibility", _viewModel, "ShowCISSection", BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
            _cisEnabled.Bindings.Add("SelectedItem", _viewModel.Customer, "CISEnabledOption", BindingMode.OneWay);

            _drcEnabled.ItemsSource = YesNoOptions.Basic;
            // Unlike the CIS row, enabled state, visibility and selection all come from the
            // Customer.
            _drcEnabled.Bindings.Add("IsEnabled", _viewModel.Customer, "CanEditDomesticReverseChargedEntry", BindingMode.TwoWay);
            _drcEnabled.Bindings.Add("Visibility", _viewModel.Customer, "ShowDomesticReverseChargedEntry", BindingMode.TwoWay, new ViewStatesFromBooleanConverter());
            _drcEnabled.Bindings.Add("SelectedItem", _viewModel.Customer, "DRCEnabledOption", BindingMode.OneWay);

            // The three delivery rows share CustomerEmailModes as items and each selects its own
            // Customer mode property.
            _invoiceDeliveryMethod.ItemsSource = _viewModel.CustomerEmailModes;
            _invoiceDeliveryMethod.Bindings.Add("SelectedItem", _viewModel.Customer, "CustomerInvoiceEmailMode", BindingMode.OneWay);
            _invoiceDeliveryMethod.Bindings.Add("IsEnabled", _viewModel.Customer, nameof(Customer.CanUpdate), BindingMode.OneWay);
            _invoiceDeliveryMethod.Bindings.Add("IsVisible", _viewModel, "CanUpdateEmailMode", BindingMode.OneWay);

            _estimateDeliveryMethod.ItemsSource = _viewModel.CustomerEmailModes;
            _estimateDeliveryMethod.Bindings.Add("SelectedItem", _viewModel.Customer, "CustomerEstimateEmailMode", BindingMode.OneWay);
            _estimateDeliveryMethod.Bindings.Add("IsEnabled", _viewModel.Customer, nameof(Customer.CanUpdate), BindingMode.OneWay);
            _estimateDeliveryMethod.Bindings.Add("IsVisible", _viewModel, "CanUpdateEmailMode", BindingMode.OneWay);

            _jobServiceReportDeliveryMethod.ItemsSource = _viewModel.CustomerEmailModes;
            _jobServiceReportDeliveryMethod.Bindings.Add("SelectedItem", _viewModel.Customer, "CustomerJobServiceReportEmailMode", BindingMode.OneWay);
            _jobServiceReportDeliveryMethod.Bindings.Add("IsEnabled", _viewModel.Customer, nameof(Customer.CanUpdate), BindingMode.OneWay);
            _jobServiceReportDeliveryMethod.Bindings.Add("IsVisible", _viewModel, "CanUpdateEmailMode", BindingMode.OneWay);

            // Bound to Customer.Custom1 to Custom4, though the labels come from the job custom
            // display names read in the constructor.
            _custom1.Bindings.Add("Text", _viewModel, "Customer.Custom1", BindingMode.OneWay);
            _custom1.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _custom2.Bindings.Add("Text", _viewModel, "Customer.Custom2", BindingMode.OneWay);
            _custom2.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _custom3.Bindings.Add("Text", _viewModel, "Customer.Custom3", BindingMode.OneWay);
            _custom3.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            _custom4.Bindings.Add("Text", _viewModel, "Customer.Custom4", BindingMode.OneWay);
            _custom4.Bindings.Add("IsEnabled", _viewModel, "Customer.CanUpdate", BindingMode.OneWay);

            // Once all bindings are attached, the table is told its items changed and is scrolled
            // to the top, so each bound customer opens at the overview card.
            NotifyItemsChanged();
            ScrollToTop();
        }

        /// <summary>
        /// Removes the handler added in Bind before the base class unbinds. This assumes Bind has
        /// run; otherwise _viewModel is null here.
        /// </summary>
        protected override void OnUnbind()
        {
            _viewModel.ValidationFailed -= ViewModel_ValidationFailed;

            base.OnUnbind();
        }

        /// <summary>
        /// Moves the user to the first row with an error. If no row reports an error, it returns
        /// without changing focus or scroll position.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // Flattens the sections in the order they were added, so the first match is the
            // top-most row with an error. Items that are not ListItemView are skipped. For
            // example, if both the customer name and email rows have errors, the name row is
            // chosen.
            var firstItemWithError = Sections.SelectMany(section => section.Items).OfType<ListItemView>().Where(item => item.HasErrors).FirstOrDefault();
            if (firstItemWithError == null)
            {
                return;
            }

            // Clears the current focus before the smooth scroll to the row with the error.
            this.ClearCurrentFocus();
            SmoothScrollToItem(firstItemWithError);
        }
    }
}
