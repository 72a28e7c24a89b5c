/*
 * Shows and edits one customer location as a form of four table sections: location, contact
 * details, address and custom fields. InitializeTableView creates every field and section. The
 * constructor then calls OnBind, which subscribes to the view model's Saved and ValidationFailed
 * events, builds the toolbar and binds each field's value and enabled state to the view model.
 * OnBind reads the fields that InitializeTableView assigns, so the table must exist before
 * binding. Toolbar buttons are rebuilt after each save, and a failed validation scrolls the form
 * to the first field that has errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// The toolbar and table come from the generic base. This class only supplies the fields, the
    /// bindings and the event handlers.
    /// </summary>
    public class CustomerLocationDetailView : ToolBarTableView<CustomerLocationDetailViewModel>
    {
        /// <summary>
        /// The sixteen field references are kept so that OnBind can attach bindings to the same
        /// controls that InitializeTableView placed in the sections.
        /// </summary>
        private ListLabelledEditText _locationName;
        private ListLabelledEditText _contactPerson;
        private ListPhoneNumberEditText _phone;
        private ListPhoneNumberEditText _fax;
        private ListPhoneNumberEditText _mobile;
        private ListLabelledEditText _email;
        /// <summary>
        /// The address lookup control. Its selected result is bound to the view model's GeoAddress
        /// and not to a path on the location entity.
        /// </summary>
        private AddressSearchablePickList _findAddress;
        private ListLabelledEditText _addressStreet;
        private ListLabelledEditText _addressCity;
        private ListLabelledEditText _addressRegion;
        private ListLabelledEditText _addressPostCode;
        private ListLabelledEditText _addressCountry;
        private ListLabelledEditText _custom1;
        private ListLabelledEditText _custom2;
        private ListLabelledEditText _custom3;
        private ListLabelledEditText _custom4;

        /// <summary>
        /// Binding happens right after base construction, so the view is fully wired as soon as it
        /// is created.
        /// </summary>
        public CustomerLocationDetailView(MainActivity mainActivity, CustomerLocationDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            OnBind();
        }

        protected override void OnBind()
        {
            // These two subscriptions are matched by the removals in OnUnbind. Any handler added
            // here needs a matching removal there.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += ViewModel_Saved;

            // The buttons depend on entity state and permissions, so they are built here and built
            // again from ViewModel_Saved.
            UpdateToolBarButtons();

            // Text uses the nested path CustomerLocation.LocationName. Every editable field also
            // binds IsEnabled to CustomerLocation.CanUpdate, so a location that cannot be updated
            // shows all fields locked.
            _locationName.LegacyBindings.Add("Text", 
                ViewModel, 
                "CustomerLocation.LocationName");
            _locationName.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _contactPerson.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Contact");
            _contactPerson.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _phone.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.PhoneNumber");
            _phone.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _fax.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.FaxNumber");
            _fax.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _mobile.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.MobileNumber");
            _mobile.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            ///////////////////////// EMAIL /////////////////////////
            _email.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Email");
            _email.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            // The address search binds IsVisible rather than IsEnabled, so the whole lookup row is
            // hidden when the location cannot be updated.
            _findAddress.LegacyBindings.Add("SelectedItem",
                ViewModel,
                "GeoAddress");
            _findAddress.LegacyBindings.Add("IsVisible",
                ViewModel,
                "CustomerLocation.CanUpdate");

            // The address parts bind to view-model properties such as AddressStreet and not to
            // CustomerLocation paths. The view model therefore sits between these fields and the
            // entity's address.
            _addressStreet.LegacyBindings.Add("Text", 
                ViewModel, 
                "AddressStreet");
            _addressStreet.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _addressCity.LegacyBindings.Add("Text", 
                ViewModel, 
                "AddressCity");
            _addressCity.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _addressRegion.LegacyBindings.Add("Text", 
                ViewModel, 
                "AddressRegion");
            _addressRegion.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _addressPostCode.LegacyBindings.Add("Text", 
                ViewModel, 
                "AddressPostalCode");
            _addressPostCode.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _addressCountry.LegacyBindings.Add("Text", 
                ViewModel, 
                "AddressCountry");
            _addressCountry.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            ///////////////////////// CUSTOM /////////////////////////

            _custom1.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Custom1");
            _custom1.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _custom2.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Custom2");
            _custom2.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _custom3.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Custom3");
            _custom3.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            _custom4.LegacyBindings.Add("Text",
                ViewModel,
                "CustomerLocation.Custom4");
            _custom4.LegacyBindings.Add("IsEnabled",
                ViewModel,
                "CustomerLocation.CanUpdate");

            // The table is refreshed once all bindings are in place so the rows show the bound
            // values, and it is scrolled back to the first section.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Removes the handlers added in OnBind before the base class unbinds, so a detached view
        /// no longer reacts to saves or validation failures.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= ViewModel_Saved;

            base.OnUnbind();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.CustomerLocation;
        }

        /// <summary>
        /// Sections are added in display order: location information, contact information, address,
        /// custom information. Each field is added to its section right after it is created.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            TableViewSection customerLocationInformationSection;
            TableViewSection contactInformationSection;
            TableViewSection addressSection;
            TableViewSection customInformationSection;

            customerLocationInformationSection = new TableViewSection(Context, AppStrings.CustomerLocationInformation);
            tableView.Sections.Add(customerLocationInformationSection);

            _locationName = new ListLabelledEditText(Context, AppStrings.LocationName);
            // When the name is empty, the hint shows the Required text in its place.
            _locationName.Hint = AppStrings.Required;
            customerLocationInformationSection.Add(_locationName);

            _contactPerson = new ListLabelledEditText(Context, AppStrings.Contact);
            customerLocationInformationSection.Add(_contactPerson);

            contactInformationSection = new TableViewSection(Context, AppStrings.ContactInformation);
            tableView.Sections.Add(contactInformationSection);

            _phone = new ListPhoneNumberEditText(Context, AppStrings.Phone);
            contactInformationSection.Add(_phone);

            _fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber);
            contactInformationSection.Add(_fax);

            _mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile);
            contactInformationSection.Add(_mobile);

            _email = new ListLabelledEditText(Context, AppStrings.EmailAddress);
            _email.Hint = AppStrings.EmailAddressesPlaceholder;
            // Combines the text class with the email-address variation so the keyboard suited to
            // email entry is offered.
            _email.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;
            contactInformationSection.Add(_email);

            addressSection = new TableViewSection(Context, AppStrings.Address);
            tableView.Sections.Add(addressSection);

            // Results are shown by their FormattedAddress property. With UseAsync set, each search
            // text is handed to ViewModel.SearchForAddressAsync and the awaited result fills the
            // list.
            _findAddress = new AddressSearchablePickList(Context, AppStrings.FindAddress);
            _findAddress.DisplayPath = "FormattedAddress";
            _findAddress.UseAsync = true;
            _findAddress.SearchAsync += async (searchText) =>
            {
                return await ViewModel.SearchForAddressAsync(searchText);
            };
            _findAddress.SearchHint = AppStrings.FindAddress;
            _findAddress.NoItemsHint = AppStrings.AddressNotFound;
            // When a search returns no matches, the list shows the AddressNotFound text instead of
            // an empty area.
            _findAddress.IsNoItemsHintVisible = true;
            _findAddress.IsMultiline = true;
            addressSection.Add(_findAddress);

            _addressStreet = new ListLabelledEditText(Context, AppStrings.StreetAddress);
            // The street field takes several lines at medium height, with its label stacked above
            // the entry rather than beside it.
            _addressStreet.IsMultiline = true;
            _addressStreet.EntrySize = MultilineEntrySize.Medium;
            _addressStreet.Orientation = Orientation.Vertical;
            addressSection.Add(_addressStreet);

            _addressCity = new ListLabelledEditText(Context, AppStrings.City);
            addressSection.Add(_addressCity);

            _addressRegion = new ListLabelledEditText(Context, AppStrings.Region);
            addressSection.Add(_addressRegion);

            _addressPostCode = new ListLabelledEditText(Context, AppStrings.PostalCode);
            addressSection.Add(_addressPostCode);

            _addressCountry = new ListLabelledEditText(Context, AppStrings.Country);
            addressSection.Add(_addressCountry);

            customInformationSection = new TableViewSection(Context, AppStrings.CustomInformation);
            tableView.Sections.Add(customInformationSection);

            // The four custom field labels come from the system options' Job custom display names
            // and not from AppStrings, so they change with that configuration.
            _custom1 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
            customInformationSection.Add(_custom1);

            _custom2 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
            customInformationSection.Add(_custom2);

            _custom3 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
            customInformationSection.Add(_custom3);

            _custom4 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);
            customInformationSection.Add(_custom4);
        }

        /// <summary>
        /// Rebuilds both toolbar sides from current state. When the location can be updated, Cancel
        /// goes on the left and Save or Done on the right. Otherwise there is only a Done that pops
        /// the view. The Action button is added only for a location that is not in Added state and
        /// whose customer can be updated. Example: an existing location that is read-only, under an
        /// updatable customer, gets no left buttons and Done plus Action on the right.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            ToolBarButton cancelButton, doneButton;

            // This checks the entity's own state and is separate from ViewModel.IsNew. Both must
            // be true for the plain system Cancel button.
            var isNew = ViewModel.CustomerLocation.EntityState == EntityState.Added;
            var canUpdateCustomer = ViewModel.CustomerLocation.Customer.CanUpdate;
            var canUpdateCustomerLocation = ViewModel.CustomerLocation.CanUpdate;
            var leftViews = new List<ToolBarButton>();
            var rightViews = new List<ToolBarButton>();

            if (canUpdateCustomerLocation)
            {
                cancelButton = ViewModel.IsNew && isNew ?
                    new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel()) :
                    new ToolBarButton(Context, SystemButtonType.DefaultGrey, AppStrings.Cancel, () => ViewModel.Cancel());
                leftViews.Add(cancelButton);

                SystemButtonType systemButtonType;

                // SaveChanges selects the label only. Either way the button calls ViewModel.Save.
                systemButtonType = ViewModel.SaveChanges ? SystemButtonType.Save : SystemButtonType.Done;
                doneButton = new ToolBarButton(Context, systemButtonType, () => ViewModel.Save());
                rightViews.Add(doneButton);
            }
            else
            {
                doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.PopViewFromWorkspace());
                rightViews.Add(doneButton);
            }

            if (!isNew && canUpdateCustomer)
            {
                ToolBarButton actionButton = new ToolBarButton(Context,
                                                               SystemButtonType.Action,
                                                               () => ViewModel.ShowOptions());
                rightViews.Add(actionButton);
            }

            // Whole lists are assigned rather than appended, so calling this again after a save
            // replaces the earlier buttons instead of adding duplicates.
            ToolBar.LeftViews = leftViews;
            ToolBar.RightViews = rightViews;
        }

        /// <summary>
        /// Recomputes the toolbar from the state after the save. If the save leaves the entity no
        /// longer in Added state, the Action button appears and Cancel switches to the grey text
        /// style.
        /// </summary>
        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // Walks all sections in display order and picks the first ListItemView whose HasErrors
            // is true. Items that are not ListItemView are skipped.
            var invalidItem = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>()
                                        .Where(item => item.HasErrors).FirstOrDefault();

            // If no row reports errors, the view stays where it is.
            if (invalidItem == null)
                return;

            // Focus is cleared before scrolling, so an open editor does not keep the screen where
            // it is.
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(invalidItem);
        }
    }
}
