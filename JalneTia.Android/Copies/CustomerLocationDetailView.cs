/*
 * Shows and edits one customer location as a sectioned table. InitializeTableView builds the rows,
 * and OnBind ties each row to a CustomerLocation property on the view model and builds the
 * toolbar. OnUnbind detaches the view-model events again. CustomerLocation.CanUpdate decides
 * whether the text rows are editable and whether the address finder is shown. The toolbar is
 * rebuilt after each save, and a failed validation scrolls to the first row reporting errors.
 */
using System.Linq;
using System;
using Android.Text;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace JalneTia
{
	public class CustomerLocationDetailView : ToolBarTableView<CustomerLocationDetailViewModel>
	{
		private ListLabelledEditText _locationName;
		private ListLabelledEditText _contactPerson;
		private ListPhoneNumberEditText _phone;
		private ListPhoneNumberEditText _fax;
		private ListPhoneNumberEditText _mobile;
		private ListLabelledEditText _email;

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

		public override bool IsCacheable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// OnBind dereferences the row fields, so InitializeTableView must already have created
		/// them when this body runs; otherwise the first Bindings.Add throws a
		/// NullReferenceException.
		/// </summary>
		public CustomerLocationDetailView(MainActivity mainActivity, CustomerLocationDetailViewModel viewModel)
			: base(mainActivity, viewModel)
		{
			this.OnBind();
		}

		protected override void OnBind()
		{
			// OnUnbind removes exactly these two handlers, so a Saved or ValidationFailed raised
			// while bound reaches this view and later ones do not.
			this.ViewModel.ValidationFailed += ViewModel_ValidationFailed;
			this.ViewModel.Saved += ViewModel_Saved;
			// Reads CustomerLocation and its Customer, so both must be set on the view model
			// before binding; a null Customer would throw here.
			this.UpdateToolBarButtons();

			// Each text row gets two bindings: Text to its CustomerLocation property and IsEnabled
			// to CanUpdate, so a location the user may not update is shown read-only.
			_locationName.Bindings.Add("Text", this.ViewModel, "CustomerLocation.LocationName");
			_locationName.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_contactPerson.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Contact");
			_contactPerson.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_phone.Bindings.Add("Text", this.ViewModel, "CustomerLocation.PhoneNumber");
			_phone.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_fax.Bindings.Add("Text", this.ViewModel, "CustomerLocation.FaxNumber");
			_fax.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_mobile.Bindings.Add("Text", this.ViewModel, "CustomerLocation.MobileNumber");
			_mobile.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_email.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Email");
			_email.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");

			// The address finder is bound differently: its selected item goes to GeoAddress, and
			// CanUpdate drives IsVisible rather than IsEnabled, so the finder is hidden entirely
			// when updates are not allowed.
			_findAddress.Bindings.Add("SelectedItem", this.ViewModel, "CustomerLocation.GeoAddress");
			_findAddress.Bindings.Add("IsVisible", this.ViewModel, "CustomerLocation.CanUpdate");
			_addressStreet.Bindings.Add("Text", this.ViewModel, "CustomerLocation.AddressStreet");
			_addressStreet.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_addressCity.Bindings.Add("Text", this.ViewModel, "CustomerLocation.AddressCity");
			_addressCity.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_addressRegion.Bindings.Add("Text", this.ViewModel, "CustomerLocation.AddressRegion");
			_addressRegion.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_addressPostCode.Bindings.Add("Text", this.ViewModel, "CustomerLocation.AddressPostalCode");
			_addressPostCode.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_addressCountry.Bindings.Add("Text", this.ViewModel, "CustomerLocation.AddressCountry");
			_addressCountry.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");

			_custom1.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Custom1");
			_custom1.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_custom2.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Custom2");
			_custom2.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_custom3.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Custom3");
			_custom3.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");
			_custom4.Bindings.Add("Text", this.ViewModel, "CustomerLocation.Custom4");
			_custom4.Bindings.Add("IsEnabled", this.ViewModel, "CustomerLocation.CanUpdate");

			this.TableView.NotifyItemsChanged();
			this.TableView.ScrollToTop();
		}

		protected override void OnUnbind()
		{
			// Removes the handlers added in OnBind, so an unbound view no longer rebuilds its
			// toolbar or scrolls on view-model events.
			this.ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
			this.ViewModel.Saved -= ViewModel_Saved;
			base.OnUnbind();
		}

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.Title = AppStrings.CustomerLocation;
		}

		/// <summary>
		/// Adds four sections in display order: location, contact information, address and custom
		/// fields. ViewModel_ValidationFailed walks sections and items in this same order, so this
		/// order decides which invalid row is scrolled to.
		/// </summary>
		protected override void InitializeTableView(TableView tableView)
		{
			// ------------------- Customer Location Section -------------------
			TableViewSection customerLocationMasterSection = new TableViewSection(this.Context, AppStrings.CustomerLocationInformation);
			tableView.Sections.Add(customerLocationMasterSection);

			_locationName = new ListLabelledEditText(this.Context, AppStrings.LocationName);
			// The hint is text only; nothing in this view checks the value.
			_locationName.Hint = AppStrings.Required;
			customerLocationMasterSection.Add(_locationName);

			_contactPerson = new ListLabelledEditText(this.Context, AppStrings.Contact);
			customerLocationMasterSection.Add(_contactPerson);

			// ------------------- Contact Information Section -------------------
			TableViewSection contactInformationSection = new TableViewSection(this.Context, AppStrings.ContactInformation);
			tableView.Sections.Add(contactInformationSection);

			_phone = new ListPhoneNumberEditText(this.Context, AppStrings.Phone);
			contactInformationSection.Add(_phone);
			_fax = new ListPhoneNumberEditText(this.Context, AppStrings.FaxNumber);
			contactInformationSection.Add(_fax);
			_mobile = new ListPhoneNumberEditText(this.Context, AppStrings.Mobile);
			contactInformationSection.Add(_mobile);
			_email = new ListLabelledEditText(this.Context, AppStrings.EmailAddress);
			// Combines the text class with the email-address variation so the keyboard suits email
			// entry.
			_email.InputType = InputTypes.TextVariationEmailAddress
				| InputTypes.ClassText;
			contactInformationSection.Add(_email);

			// ------------------- Address Section -------------------
			TableViewSection addressSection = new TableViewSection(this.Context, AppStrings.Address);
			tableView.Sections.Add(addressSection);

			_findAddress = new AddressSearchablePickList(this.Context, AppStrings.FindAddress);
			_findAddress.DisplayPath = "FormattedAddress";
			// Searches go through this async delegate, which passes the typed text to the view
			// model and returns its results to the list, shown by their FormattedAddress.
			_findAddress.UseAsync = true;
			_findAddress.SearchAsync += async (string searchText) =>
			{
				return await this.ViewModel.SearchForAddressAsync(searchText);
			};
			_findAddress.SearchHint = AppStrings.FindAddress;
			_findAddress.NoItemsHint = AppStrings.AddressNotFound;
			_findAddress.IsNoItemsHintVisible = true;
			_findAddress.IsMultiline = true;
			addressSection.Add(_findAddress);

			_addressStreet = new ListLabelledEditText(this.Context, AppStrings.StreetAddress);
			_addressStreet.IsMultiline = true;
			_addressStreet.EntrySize = MultilineEntrySize.Large;
			_addressStreet.Orientation = Orientation.Vertical;
			addressSection.Add(_addressStreet);
			_addressCity = new ListLabelledEditText(this.Context, AppStrings.City);
			addressSection.Add(_addressCity);
			_addressRegion = new ListLabelledEditText(this.Context, AppStrings.Region);
			addressSection.Add(_addressRegion);
			_addressPostCode = new ListLabelledEditText(this.Context, AppStrings.PostalCode);
			addressSection.Add(_addressPostCode);
			_addressCountry = new ListLabelledEditText(this.Context, AppStrings.Country);
			addressSection.Add(_addressCountry);

			// ------------------- Custom Information Section -------------------
			TableViewSection customSection = new TableViewSection(this.Context, AppStrings.CustomInformation);
			tableView.Sections.Add(customSection);

			// The custom rows are labelled with the system options' job custom display names, read
			// once when the table is built.
			_custom1 = new ListLabelledEditText(this.Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
			customSection.Add(_custom1);
			_custom2 = new ListLabelledEditText(this.Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
			customSection.Add(_custom2);
			_custom3 = new ListLabelledEditText(this.Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
			customSection.Add(_custom3);
			_custom4 = new ListLabelledEditText(this.Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);
			customSection.Add(_custom4);
		}

		/// <summary>
		/// Rebuilds both button lists from scratch on each call and replaces the toolbar's lists.
		/// Example: an existing location the user may not update, whose Customer may be updated,
		/// ends with no left button and right buttons Done (pops the view) then Options.
		/// </summary>
		private void UpdateToolBarButtons()
		{
			bool isBrandNew = this.ViewModel.CustomerLocation.EntityState == EntityState.New;
			bool isAllowedCustomerAccess = this.ViewModel.CustomerLocation.Customer.CanUpdate;
			bool isAllowedAccess = this.ViewModel.CustomerLocation.CanUpdate;

			List<ToolBarButton> customerLocationLeftViews = new List<ToolBarButton>();
			List<ToolBarButton> customerLocationRightViews = new List<ToolBarButton>();

			// With update rights, the left button is Cancel only when the view model is new and
			// the entity is New; otherwise it is a grey Remove button, and both call
			// ViewModel.Cancel. The right button is Save when SaveChanges is set, else Done, and
			// both call ViewModel.Save.
			if (isAllowedAccess)
			{
				// LEFT VIEW = Cancel / Remove
				ToolBarButton canOrRemoveButton = 
					this.ViewModel.IsNew && isBrandNew?
						new ToolBarButton(this.Context, SystemButtonType.Cancel, () => this.ViewModel.Cancel()) :
						new ToolBarButton(this.Context, SystemButtonType.DefaultGrey, AppStrings.Remove, () => this.ViewModel.Cancel());
				customerLocationLeftViews.Add(canOrRemoveButton);

				// RIGHT VIEW = Save (toolbar button or done) / Done
				SystemButtonType saveButtonType = 
					this.ViewModel.SaveChanges ?
						SystemButtonType.Save :
						SystemButtonType.Done;
				ToolBarButton saveButton = new ToolBarButton(this.Context, saveButtonType, () => this.ViewModel.Save());
				customerLocationRightViews.Add(saveButton);
			}
			else
			{
				// Without update rights nothing can be saved, so the only right button just leaves
				// the screen.
				ToolBarButton doneButton = new ToolBarButton(this.Context, SystemButtonType.Done, () => this.ViewModel.PopViewFromWorkspace());
				customerLocationRightViews.Add(doneButton);
			}

			// ADD OPTIONS BUTTON
			// RIGHT END SIDE BUTTON
			if (!isBrandNew && isAllowedCustomerAccess)
			{
				// Appended after Save or Done so it sits at the far end; shown only for a location
				// that is not New and whose customer the user may update.
				ToolBarButton optionsButton = new ToolBarButton(this.Context, SystemButtonType.Action, () => this.ViewModel.ShowOptions());
				customerLocationRightViews.Add(optionsButton);
			}

			this.ToolBar.LeftViews = customerLocationLeftViews;
			this.ToolBar.RightViews = customerLocationRightViews;
		}

		private void ViewModel_Saved(object sender, EventArgs e)
		{
			// The Cancel-or-Remove choice and the Options button both depend on EntityState, so
			// the buttons are recomputed after a save.
			UpdateToolBarButtons();
		}

		private void ViewModel_ValidationFailed(object sender, EventArgs e)
		{
			// Flattens every section's items in display order and takes the first ListItemView
			// with errors; items of other types are dropped by OfType.
			ListItemView firstUnrespondedItem = this
				.TableView
				.Sections
				.SelectMany(section => section.Items)
				.OfType<ListItemView>()
				.Where(item => item.HasErrors)
				.FirstOrDefault();

			// No row reports errors, so there is nowhere to scroll.
			if (firstUnrespondedItem == null)
				return;

			// Animated focus
			this.ClearCurrentFocus();
			this.TableView.SmoothScrollToItem(firstUnrespondedItem);
		}

		protected override void OnShow()
		{
            this.ViewModel.SendScreenData();
			base.OnShow();
		}
	}
}
