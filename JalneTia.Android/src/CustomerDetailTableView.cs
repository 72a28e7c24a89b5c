/*
 * Builds the customer detail form as a sectioned table. It holds a header with four action
 * buttons, a choose-from-contacts button, name and contact fields, searchable physical and postal
 * address pickers, contact numbers, and rows that open further editors. The constructor builds all
 * the controls without a view model. Bind must run afterwards to set _viewModel, wire one-way and
 * default bindings from the Customer's properties to the controls, and subscribe to
 * ValidationFailed; OnUnbind removes that subscription. Callbacks created in the constructor read
 * _viewModel only when they fire, so they act on whichever view model Bind set last.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using CustomerDetailModel = JalneTia.CustomerEntity;

namespace JalneTia
{
    public class CustomerDetailTableView : TableView, IBind
    {
        /// <summary>
        /// Resolved once in the constructor; it decides whether the custom information row is
        /// built.
        /// </summary>
        readonly IFeatureAccessService _featureAccessService;
        
        /// <summary>
        /// Null until Bind runs, so the callbacks set up in the constructor need Bind to have been
        /// called first.
        /// </summary>
        private CustomerDetailViewModel _viewModel;
        
        private readonly DetailOverviewControl _overviewControl;
        public readonly ListLabelledEditText CustomerName;
        private readonly ListLabelledEditText _contactPerson;
        private readonly ListPhoneNumberEditText _phone;
        private readonly ListPhoneNumberEditText _fax;
        private readonly ListPhoneNumberEditText _mobile;
        private readonly ListLabelledEditText _email;
        private readonly AddressSearchablePickList _findPhysicalAddress;
        private readonly AddressSearchablePickList _findPostalAddress;
        private readonly ListButton _chooseFromContacts;

        public CustomerDetailTableView(Context context)
            : base(context)
        {
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            
            // Building the sections is bracketed by Suspend/ResumeItemsChanged, and the finally
            // block makes sure the resume runs even if a step throws.
            SuspendItemsChanged();
            
            try
            {
                Sections = new TableViewSectionCollection();

                var topSection = new TableViewSection(Context);

                // Each header button gets an active image, a disabled image and a title, in the
                // order navigate, email, call, message; Bind later ties each disabled state to a
                // customer field.
                _overviewControl = new DetailOverviewControl(Context);
                _overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
                _overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
                _overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
                _overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
                topSection.Add(_overviewControl);

                Sections.Add(topSection);

                // The lambda reads _viewModel when the button is tapped, not when it is created.
                _chooseFromContacts = new ListButton(Context, SystemButtonType.Default, AppStrings.ChooseFromContacts, () => _viewModel.ChooseFromContacts());

                Sections.Add(new TableViewSection(Context)
                {
                    _chooseFromContacts,
                });

                var detailsSection = new TableViewSection(Context);
                Sections.Add(detailsSection);
                
                CustomerName = new ListLabelledEditText(Context, AppStrings.CustomerName)
                {
                    Hint = AppStrings.Required,
                };
                
                detailsSection.Add(CustomerName);
                
                _contactPerson = new ListLabelledEditText(Context, AppStrings.Contact)
                {
                    Hint = AppStrings.SameAsCustomerName
                };
                
                detailsSection.Add(_contactPerson);
                
                var physicalAddressSection = new TableViewSection(Context, AppStrings.PhysicalAddress);
                Sections.Add(physicalAddressSection);

                // DisplayPath names the property shown for each search result. The primary button
                // switches to manual entry, and the secondary button copies the postal address;
                // Bind controls when that secondary button is visible.
                _findPhysicalAddress = new AddressSearchablePickList(Context, AppStrings.AddPhysicalAddress)
                {
                    DisplayPath = "FormattedAddress",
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
                
                // Search text is passed to the view model, and both address pickers use the same
                // search method.
                _findPhysicalAddress.SearchAsync += async searchText =>await _viewModel.SearchForAddressAsync(searchText);

                physicalAddressSection.Add(_findPhysicalAddress);
                
                var postalAddressSection = new TableViewSection(Context, AppStrings.PostalAddress);
                Sections.Add(postalAddressSection);
                
                // Mirrors the physical address picker, but its secondary button copies from the
                // physical address instead.
                _findPostalAddress = new AddressSearchablePickList(Context, AppStrings.AddPostalAddress)
                {
                    DisplayPath = "FormattedAddress",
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
                
                _findPostalAddress.SearchAsync += async searchText => await _viewModel.SearchForAddressAsync(searchText);
                
                postalAddressSection.Add(_findPostalAddress);

                var moreDetailsSection = new TableViewSection(Context, AppStrings.ContactDetailsTitle);
                Sections.Add(moreDetailsSection);

                // The email input type combines the plain text class with the email address
                // variation.
                _email = new ListLabelledEditText(Context, AppStrings.Email)
                {
                    Hint = AppStrings.EmailAddressesPlaceholder,
                    InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress
                };
                
                moreDetailsSection.Add(_email);
                
                _mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile);
                moreDetailsSection.Add(_mobile);
                
                _phone = new ListPhoneNumberEditText(Context, AppStrings.Phone);
                moreDetailsSection.Add(_phone);
                
                _fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber);
                moreDetailsSection.Add(_fax);

                var moreInformationSection = new TableViewSection(Context, AppStrings.MoreOptions);
                Sections.Add(moreInformationSection);
                
                // Each row in this section shows an arrow and opens a separate editor in the view
                // model when clicked. The automation id gives the row a fixed identifier string.
                var financialInformationButton = new ListLabelledTextView(Context, AppStrings.FinancialInformation)
                {
                    RightItemAccessoryType = ListItemAccessoryType.Arrow
                };
                
                financialInformationButton.Click += (sender, args) => _viewModel.EditFinancialInformation();
                
                financialInformationButton.SetAutomationId("FinancialInfo");
                
                moreInformationSection.Add(financialInformationButton);

                var deliveryMethodsButton = new ListLabelledTextView(Context, AppStrings.DeliveryMethods)
                {
                    RightItemAccessoryType = ListItemAccessoryType.Arrow
                };
                
                deliveryMethodsButton.Click += (sender, args) => _viewModel.EditDeliveryMethods();
                
                deliveryMethodsButton.SetAutomationId("DeliveryMethods");
                
                moreInformationSection.Add(deliveryMethodsButton);

                // Feature availability is checked only here, so the custom information row appears
                // only if the feature is available when the table is built.
                if (_featureAccessService.IsCustomJobValuesAvailable())
                {
                    var customInformationButton = new ListLabelledTextView(Context, AppStrings.CustomInformation)
                    {
                        RightItemAccessoryType = ListItemAccessoryType.Arrow
                    };
                    
                    customInformationButton.Click += (sender, args) => _viewModel.EditCustomInformation();
                    
                    customInformationButton.SetAutomationId("CustomInformation");
                    
                    moreInformationSection.Add(customInformationButton);
                }
            }
            finally
            {
                ResumeItemsChanged();
            }
        }

        /// <summary>
        /// The cast throws if the item is not a CustomerDetailViewModel.
        /// </summary>
        public void Bind(object item)
        {
            _viewModel = (CustomerDetailViewModel) item;

            // This subscription is removed in OnUnbind.
            _viewModel.ValidationFailed += ViewModel_ValidationFailed;

            // The header's title and two detail rows show the customer name, the contact and the
            // formatted physical address.
            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.MainTitle), _viewModel.Customer, nameof(CustomerDetailModel.CustomerName));

            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.FirstRowOfDetails), _viewModel.Customer, nameof(CustomerDetailModel.Contact));

            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.SecondRowOfDetails), _viewModel.Customer, nameof(CustomerDetailModel.FormattedPhysicalAddress));

            // The navigate button's disabled state follows the formatted physical address through
            // the inverted has-content converter, flowing one way from model to control.
            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.FirstButtonDisabled), _viewModel.Customer, nameof(CustomerDetailModel.FormattedPhysicalAddress),
                    LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            // Tap handlers are set here, so they use the view model from this Bind.
            _overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToCustomer();
            
            // The email, call and message buttons follow the same pattern, keyed to Email,
            // CallingPhoneNumber and MobileNumber.
            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.SecondButtonDisabled), _viewModel.Customer, nameof(CustomerDetailModel.Email),
                    LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            _overviewControl.SecondButtonTapped = () => _viewModel.NewEmail();

            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.ThirdButtonDisabled), _viewModel.Customer, nameof(CustomerDetailModel.CallingPhoneNumber),
                    LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            _overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions();

            _overviewControl
                .LegacyBindings
                .Add(nameof(DetailOverviewControl.FourthButtonDisabled), _viewModel.Customer, nameof(CustomerDetailModel.MobileNumber),
                    LegacyBindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter());

            _overviewControl.FourthButtonTapped = () => _viewModel.ShowMessagingOptions();

            // The header and the choose-from-contacts button both bind IsNewCustomer through the
            // same converter with the two states swapped. Whenever one of them is Visible the
            // other is Gone.
            _overviewControl
                .LegacyBindings
                .Add(nameof(Visibility), _viewModel.Customer, nameof(CustomerDetailModel.IsNewCustomer), 
                    LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Gone, ViewStates.Visible));

            _chooseFromContacts
                .LegacyBindings
                .Add(nameof(Visibility), _viewModel.Customer, nameof(CustomerDetailModel.IsNewCustomer), 
                    LegacyBindingMode.OneWay, new ViewStatesFromBooleanConverter(ViewStates.Visible, ViewStates.Gone));

            _chooseFromContacts.SetAutomationId("ChooseFromContacts");


            // Each editable field binds Text to its customer property and IsEnabled to CanUpdate,
            // so that one flag locks or unlocks the whole form.
            CustomerName.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.CustomerName));
            CustomerName.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            CustomerName.SetAutomationId("CustomerName");

            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.Contact));
            _contactPerson.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            _contactPerson.SetAutomationId("ContactPerson");
            
            _phone.LegacyBindings.Add(nameof(ListPhoneNumberEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.PhoneNumber));
            _phone.LegacyBindings.Add(nameof(ListPhoneNumberEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            // Only the phone and mobile fields get GetTemplateOptions; the fax field has none.
            _phone.GetTemplateOptions = _viewModel.GetTemplateOptions;
            _phone.SetAutomationId("Phone");
            
            _fax.LegacyBindings.Add(nameof(ListPhoneNumberEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.FaxNumber));
            _fax.LegacyBindings.Add(nameof(ListPhoneNumberEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            _fax.SetAutomationId("Fax");
            
            _mobile.LegacyBindings.Add(nameof(ListPhoneNumberEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.MobileNumber));
            _mobile.LegacyBindings.Add(nameof(ListPhoneNumberEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            _mobile.GetTemplateOptions = _viewModel.GetTemplateOptions;
            _mobile.SetAutomationId("Mobile");
            
            _email.LegacyBindings.Add(nameof(ListLabelledEditText.Text), _viewModel.Customer, nameof(CustomerDetailModel.Email));
            _email.LegacyBindings.Add(nameof(ListLabelledEditText.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            _email.SetAutomationId("Email");
            
            // The label comes from PhysicalGeoAddress through a converter that is given the
            // add-address prompt. The selected item binds directly to the same property.
            _findPhysicalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.LabelText), _viewModel.Customer, nameof(CustomerDetailModel.PhysicalGeoAddress),
                LegacyBindingMode.OneWay, new InvertedHasValueToStringTypeConverter(AppStrings.AddPhysicalAddress));
            _findPhysicalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.SelectedItem), _viewModel.Customer, nameof(CustomerDetailModel.PhysicalGeoAddress));
            _findPhysicalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            // Whether the copy-from-postal button shows depends on the other address,
            // PostalGeoAddress, passed through ObjectToBooleanTypeConverter.
            _findPhysicalAddress.LegacyBindings.Add(nameof(AddressSearchablePickList.IsSecondaryButtonVisible), _viewModel.Customer, nameof(CustomerDetailModel.PostalGeoAddress),
                LegacyBindingMode.OneWay, new ObjectToBooleanTypeConverter());
            _findPhysicalAddress.SetAutomationId("FindPhysicalAddress");
            
            _findPostalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.LabelText), _viewModel.Customer, nameof(CustomerDetailModel.PostalGeoAddress),
                LegacyBindingMode.OneWay, new InvertedHasValueToStringTypeConverter(AppStrings.AddPostalAddress));
            _findPostalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.SelectedItem), _viewModel.Customer, nameof(CustomerDetailModel.PostalGeoAddress));
            _findPostalAddress.LegacyBindings.Add(nameof(ListSearchablePickList.IsEnabled), _viewModel.Customer, nameof(CustomerDetailModel.CanUpdate));
            // The postal picker's copy button likewise depends on PhysicalGeoAddress.
            _findPostalAddress.LegacyBindings.Add(nameof(AddressSearchablePickList.IsSecondaryButtonVisible), _viewModel.Customer, nameof(CustomerDetailModel.PhysicalGeoAddress),
                LegacyBindingMode.OneWay, new ObjectToBooleanTypeConverter());
            _findPostalAddress.SetAutomationId("FindPostalAddress");

            // The table is refreshed once after all bindings are in place and then scrolled to the
            // top.
            NotifyItemsChanged();
           
            ScrollToTop();
        }

        /// <summary>
        /// The event subscription lets the view model keep a reference to this view, so it is
        /// removed before the base unbind runs.
        /// </summary>
        protected override void OnUnbind()
        {
            _viewModel.ValidationFailed -= ViewModel_ValidationFailed;
            
            base.OnUnbind();
        }

        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // The search flattens every section's items in table order and takes the first
            // ListItemView that reports errors.
            var item = Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .Where(item => item.HasErrors)
                .FirstOrDefault();

            // If no item reports errors, focus and the scroll position are left as they are.
            if(item == null)
            {
                return;
            }

            this.ClearCurrentFocus();
            this.SmoothScrollToItem(item);
        }
        /// <summary>
        /// Each Clicked method makes the same view model call as the matching header tap handler
        /// set in Bind.
        /// </summary>
        void ClickedFirstOverview()
        {
            _viewModel.GetDirectionsToCustomer();
        }
        void ClickedSecondOverview()
        {
            _viewModel.NewEmail();
        }
        void ClickedThirdOverview()
        {
            _viewModel.ShowCallingOptions();
        }
        void ClickedFourthOverview()
        {
            _viewModel.ShowMessagingOptions();
        }
    }
}
