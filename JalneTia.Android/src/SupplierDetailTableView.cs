/*
 * Builds the supplier edit form as a sectioned table and ties each row to the bound view model's
 * supplier. The constructor creates every row once, in display order: an overview header with four
 * action buttons, a choose-from-contacts button, name and contact, physical and postal address
 * pickers, contact details, and a financial information link. Bind casts the item to
 * SupplierDetailViewModel, adds the property bindings and subscribes to ValidationFailed, and
 * OnUnbind removes that subscription. Callbacks created in the constructor read _viewModel only
 * when they fire, so Bind must run before the user can tap them.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using AndroidX.AppCompat.Widget;


namespace JalneTia
{
    public class SupplierDetailTableView : TableView, IBind
    {
        /// <summary>
        /// Null until Bind sets it; the null-forgiving initializer only satisfies the nullable
        /// check. The lambdas below capture this, not the value, so they reach whichever view model
        /// was bound most recently.
        /// </summary>
        private SupplierDetailViewModel _viewModel = null!;

        /// <summary>
        /// The header row for existing suppliers; Bind wires the disabled flags of its four buttons
        /// to the supplier's physical address, email, calling number and mobile number.
        /// </summary>
        private readonly DetailOverviewControl _overviewControl;
        public readonly ListLabelledEditText SupplierName;
        private readonly ListLabelledEditText _contactPerson;
        private readonly ListPhoneNumberEditText _phone;
        private readonly ListPhoneNumberEditText _fax;
        private readonly ListPhoneNumberEditText _mobile;
        private readonly ListLabelledEditText _email;
        /// <summary>
        /// The two pickers are configured alike; each one's secondary button copies from the other
        /// address.
        /// </summary>
        private readonly AddressSearchablePickList _findPhysicalAddress;
        private readonly AddressSearchablePickList _findPostalAddress;
        private readonly ListButton _chooseFromContacts;

        public SupplierDetailTableView(Context context) : base(context)
        {
            // Batches the many Add calls below. The finally block resumes notifications even if
            // building a row throws, so the table is never left suspended.
            SuspendItemsChanged();
            try
            {
                // Sections are added in on-screen order, and ViewModel_ValidationFailed relies on
                // that same order to find the topmost row in error.
                Sections = new TableViewSectionCollection();

                // Add details help fields at top of table
                {
                    var section = new TableViewSection(Context);

                    _overviewControl = new DetailOverviewControl(Context);
                    // Each button gets an active and a disabled drawable; its disabled flag and
                    // its tap action are assigned later, in Bind.
                    _overviewControl.SetFirstButton(
                        ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context),
                        ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context),
                        AppStrings.NavigateTitle);
                    _overviewControl.SetSecondButton(
                        ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context),
                        ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context),
                        AppStrings.EmailTitle);
                    _overviewControl.SetThirdButton(
                        ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context),
                        ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context),
                        AppStrings.CallTitle);
                    _overviewControl.SetFourthButton(
                        ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context),
                        ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context),
                        AppStrings.MessageTitle);
                    section.Add(_overviewControl);

                    Sections.Add(section);
                }

                // Add "Choose from device contacts" button
                {
                    {
                        // The lambda defers the call, so ChooseFromContacts runs on the view model
                        // bound at tap time. Bind ties this button's visibility to IsNewSupplier,
                        // opposite to the overview header.
                        _chooseFromContacts = new ListButton(Context, SystemButtonType.Default, AppStrings.ChooseFromContacts, () => _viewModel
                            .ChooseFromContacts()).SetAutomationIdForView("ChooseFromContacts");

                    }
                    Sections.Add(new TableViewSection(Context) { _chooseFromContacts });
                }

                var section1 = new TableViewSection(Context);
                Sections.Add(section1);

                SupplierName = new ListLabelledEditText(Context, AppStrings.SupplierName).SetAutomationIdForView(
                    nameof(SupplierName));
                SupplierName.Hint = AppStrings.Required;

                section1.Add(SupplierName);

                _contactPerson = new ListLabelledEditText(Context, AppStrings.Contact).SetAutomationIdForView(
                    "ContactName");

                section1.Add(_contactPerson);


                // Physical Address
                {
                    var section = new TableViewSection(Context, AppStrings.PhysicalAddress);
                    Sections.Add(section);

                    // DisplayPath names the GeoAddress property shown for each result. UseAsync
                    // pairs with the SearchAsync handler below, which forwards the typed text to
                    // the view model.
                    _findPhysicalAddress = new AddressSearchablePickList(Context, AppStrings.AddPhysicalAddress)
                    {
                        DisplayPath = nameof(GeoAddress.FormattedAddress),
                        UseAsync = true,
                        SearchHint = AppStrings.FindAddress,
                        NoItemsHint = AppStrings.AddressNotFound,
                        IsNoItemsHintVisible = true,
                        IsMultiline = true,

                        IsPrimaryButtonVisible = true,
                        PrimaryButtonCaption = AppStrings.EnterAddressManually,
                        PrimaryButtonCallback = () => _viewModel.EnterPhysicalAddressManually(),
                        SecondaryButtonCaption = AppStrings.CopyFromPostalCaption,
                        SecondaryButtonCallback = () => _viewModel.CopyPhysicalAddressFromPostal()
                    };
                    _findPhysicalAddress.SetAutomationIdForView("PhysicalAddress");

                    // The handler is registered once, at construction, and reads _viewModel when a
                    // search runs; searching is therefore meaningful only after Bind.
                    _findPhysicalAddress.SearchAsync += async searchText => await _viewModel.SearchForAddressAsync(searchText);

                    section.Add(_findPhysicalAddress);
                }
                // Postal Address
                {
                    var section = new TableViewSection(Context, AppStrings.PostalAddress);
                    Sections.Add(section);

                    _findPostalAddress = new AddressSearchablePickList(Context, AppStrings.AddPostalAddress)
                    {
                        DisplayPath = nameof(GeoAddress.FormattedAddress),
                        UseAsync = true,
                        SearchHint = AppStrings.FindAddress,
                        NoItemsHint = AppStrings.AddressNotFound,
                        IsNoItemsHintVisible = true,
                        IsMultiline = true,

                        IsPrimaryButtonVisible = true,
                        PrimaryButtonCaption = AppStrings.EnterAddressManually,
                        PrimaryButtonCallback = () => _viewModel.EnterPostalAddressManually(),
                        SecondaryButtonCaption = AppStrings.CopyFromPhysicalCaption,
                        SecondaryButtonCallback = () => _viewModel.CopyPostalAddressFromPhysical()
                    };
                    _findPostalAddress.SetAutomationIdForView("PostalAddress");
                    // Same search wiring as the physical picker; only the manual-entry and copy
                    // callbacks differ.
                    _findPostalAddress.SearchAsync += async searchText => await _viewModel.SearchForAddressAsync(searchText);

                    section.Add(_findPostalAddress);
                }

                // Contact Details
                {
                    var section = new TableViewSection(Context, AppStrings.ContactDetailsTitle);
                    Sections.Add(section);

                    _email = new ListLabelledEditText(Context, AppStrings.EmailAddress).SetAutomationIdForView(
                        "Email");
                    _email.Hint = AppStrings.EmailAddressesPlaceholder;
                    // Combines the text input class with the email-address variation, so Android
                    // offers an email-oriented keyboard. A variation given without a class would
                    // not form a complete input type.
                    _email.InputType = InputTypes.TextVariationEmailAddress | InputTypes.ClassText;
                    section.Add(_email);

                    // Mobile, phone and fax share the phone-number row type; in Bind, only phone
                    // and mobile receive GetTemplateOptions.
                    _mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile).SetAutomationIdForView(
                        "Mobile");

                    section.Add(_mobile);

                    _phone = new ListPhoneNumberEditText(Context, AppStrings.Phone).SetAutomationIdForView(
                        "Phone");

                    section.Add(_phone);

                    _fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber).SetAutomationIdForView(
                        "Fax");

                    section.Add(_fax);
                }

                // Additional information section
                {
                    var section = new TableViewSection(Context, AppStrings.MoreOptions);
                    Sections.Add(section);

                    var financialInformation =
                        new ListLabelledTextView(Context, AppStrings.FinancialInformation).SetAutomationIdForView(
                            "FinancialInformation");

                    // The arrow accessory and the click handler make this row a navigation link
                    // rather than an editable field.
                    financialInformation.RightItemAccessoryType = ListItemAccessoryType.Arrow;
                    financialInformation.Click += (_, _) => _viewModel.EditFinancialInformation();

                    section.Add(financialInformation);
                }
            }
            finally
            {
                ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Any object other than a SupplierDetailViewModel makes the cast throw before anything is
        /// bound. Every row binds to the Supplier object read at this moment, and each binding
        /// names a property of that object.
        /// </summary>
        public void Bind(object item)
        {
            _viewModel = (SupplierDetailViewModel)item;
            // Removed again in OnUnbind; without that removal, each rebind would add one more
            // handler.
            _viewModel.ValidationFailed += ViewModel_ValidationFailed;

            // The header title and its two detail lines mirror the supplier's name, contact and
            // formatted physical address.
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.MainTitle), _viewModel.Supplier,
                nameof(SupplierEntity.SupplierName));
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.FirstRowOfDetails), _viewModel.Supplier,
                nameof(SupplierEntity.Contact));
            _overviewControl.LegacyBindings.Add(nameof(DetailOverviewControl.SecondRowOfDetails), _viewModel.Supplier,
                nameof(SupplierEntity.FormattedPhysicalAddress));
            // Each header button's disabled flag is derived from one supplier string through
            // InvertedStringHasContentToBooleanTypeConverter. The tap action is set right after
            // each flag: navigate pairs with FormattedPhysicalAddress, mail with Email, call with
            // CallingPhoneNumber and message with MobileNumber.
            _overviewControl.LegacyBindings.Add(
                nameof(DetailOverviewControl.FirstButtonDisabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.FormattedPhysicalAddress),
                LegacyBindingMode.OneWay,
                new InvertedStringHasContentToBooleanTypeConverter(),
                null);
            _overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToSupplier();
            _overviewControl.LegacyBindings.Add(
                nameof(DetailOverviewControl.SecondButtonDisabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.Email),
                LegacyBindingMode.OneWay,
                new InvertedStringHasContentToBooleanTypeConverter(),
                null);
            _overviewControl.SecondButtonTapped = () => _viewModel.NewEmail();
            _overviewControl.LegacyBindings.Add(
                nameof(DetailOverviewControl.ThirdButtonDisabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.CallingPhoneNumber),
                LegacyBindingMode.OneWay,
                new InvertedStringHasContentToBooleanTypeConverter(),
                null);
            _overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions();
            _overviewControl.LegacyBindings.Add(
                nameof(DetailOverviewControl.FourthButtonDisabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.MobileNumber),
                LegacyBindingMode.OneWay,
                new InvertedStringHasContentToBooleanTypeConverter(),
                null);
            _overviewControl.FourthButtonTapped = () => _viewModel.SendTextMessage();
            // The header and the contacts button both bind Visibility to IsNewSupplier, with the
            // two ViewStates passed in swapped order. As a result, one is Gone whenever the other
            // is Visible.
            _overviewControl.LegacyBindings.Add(
                nameof(DetailOverviewControl.Visibility),
                _viewModel.Supplier,
                nameof(SupplierEntity.IsNewSupplier),
                LegacyBindingMode.OneWay,
                new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible),
                null);
            _chooseFromContacts.LegacyBindings.Add(
                nameof(View.Visibility),
                _viewModel.Supplier,
                nameof(SupplierEntity.IsNewSupplier),
                LegacyBindingMode.OneWay,
                new ViewStatesFromBooleanConverter(ViewStates.Visible, ViewStates.Gone),
                null);

            // Each editable row gets a Text and an IsEnabled binding. IsEnabled comes from
            // CanUpdate in every case, so a supplier that cannot be updated disables all of the
            // fields and both pickers at once.
            SupplierName.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.SupplierName));

            SupplierName.LegacyBindings.Add(nameof(SupplierName.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.Contact));

            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            _phone.LegacyBindings.Add(nameof(ListPhoneNumberEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.PhoneNumber));

            _phone.LegacyBindings.Add(nameof(ListPhoneNumberEditText.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            // The method group becomes a delegate bound to the current view model instance; a
            // later Bind replaces it.
            _phone.GetTemplateOptions = _viewModel.GetTemplateOptions;

            _fax.LegacyBindings.Add(nameof(ListPhoneNumberEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.FaxNumber));

            _fax.LegacyBindings.Add(nameof(ListPhoneNumberEditText.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            _mobile.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.MobileNumber));

            // nameof(SupplierName.IsEnabled) yields just "IsEnabled", the same string as
            // nameof(ListLabelledEditText.IsEnabled). This therefore binds the mobile row's own
            // IsEnabled.
            _mobile.LegacyBindings.Add(nameof(SupplierName.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            _mobile.GetTemplateOptions = _viewModel.GetTemplateOptions;

            _email.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Supplier,
                nameof(SupplierEntity.Email));

            _email.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            // LabelText is derived from PhysicalGeoAddress through a converter that receives the
            // same add-address prompt the picker was built with.
            _findPhysicalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.LabelText),
                _viewModel.Supplier,
                nameof(SupplierEntity.PhysicalGeoAddress),
                LegacyBindingMode.OneWay, new InvertedHasValueToStringTypeConverter(AppStrings.AddPhysicalAddress),
                null);

            // SelectedItem is bound without an explicit mode or converter, unlike the OneWay
            // bindings around it.
            _findPhysicalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.SelectedItem),
                _viewModel.Supplier,
                nameof(SupplierEntity.PhysicalGeoAddress));

            _findPhysicalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.IsEnabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            // The copy-from-postal button's visibility depends on PostalGeoAddress, passed through
            // ObjectToBooleanTypeConverter, and not on this picker's own address.
            _findPhysicalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.IsSecondaryButtonVisible),
                _viewModel.Supplier,
                nameof(SupplierEntity.PostalGeoAddress),
                LegacyBindingMode.OneWay,
                new ObjectToBooleanTypeConverter(),
                null);

            _findPostalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.LabelText),
                _viewModel.Supplier,
                nameof(SupplierEntity.PostalGeoAddress),
                LegacyBindingMode.OneWay, new InvertedHasValueToStringTypeConverter(AppStrings.AddPostalAddress),
                null);

            _findPostalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.SelectedItem),
                _viewModel.Supplier,
                nameof(SupplierEntity.PostalGeoAddress));

            _findPostalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.IsEnabled),
                _viewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));

            // Mirrors the physical picker's rule: the copy-from-physical button's visibility
            // depends on PhysicalGeoAddress.
            _findPostalAddress.LegacyBindings.Add(
                nameof(AddressSearchablePickList.IsSecondaryButtonVisible),
                _viewModel.Supplier,
                nameof(SupplierEntity.PhysicalGeoAddress),
                LegacyBindingMode.OneWay,
                new ObjectToBooleanTypeConverter(),
                null);

            // Notifies once, after every binding is in place. The scroll then resets the position,
            // so a newly bound supplier does not open at the previous offset.
            NotifyItemsChanged();

            ScrollToTop();
        }

        protected override void OnUnbind()
        {
            // Drops the handler added in Bind before the base class unbinds.
            _viewModel.ValidationFailed -= ViewModel_ValidationFailed;
            base.OnUnbind();
        }

        /// <summary>
        /// Flattens the sections in display order and takes the first ListItemView whose HasErrors
        /// is set. An error in the name row therefore wins over one in the email row. OfType skips
        /// any items that are not ListItemView.
        /// </summary>
        private void ViewModel_ValidationFailed(object? sender, EventArgs e)
        {
            var firstItemWithError = Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .FirstOrDefault(item => item.HasErrors);

            // When no row reports an error, focus and scroll position are left as they are.
            if (firstItemWithError == null)
                return;

            this.ClearCurrentFocus();
            this.SmoothScrollToItem(firstItemWithError);
        }
    }
}
