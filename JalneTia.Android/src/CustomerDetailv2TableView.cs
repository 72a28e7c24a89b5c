/*
 * Builds a customer detail form as a table of sections and wires it to a CustomerDetailViewModel.
 * The sections are an overview header with four action buttons, name and contact fields, physical
 * and postal address pickers, contact numbers and email, and rows that open further editors. The
 * constructor creates every row while item-change notifications are suspended. Bind must run
 * before any button, picker or row callback fires, because those lambdas all dereference
 * _viewModel. Bind then adds data bindings from each control to the view model's Customer and
 * subscribes to ValidationFailed, which OnUnbind removes. A validation failure scrolls to the
 * first row that reports errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

namespace JalneTia
{
	public class CustomerDetailv2TableView : TableView, IBind
    {
		/// <summary>
		/// Null until Bind assigns it; the constructor's lambdas read it only when they are
		/// invoked.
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
		/// <summary>
		/// Optional callback raised after each update of the CustomerName text binding; a null
		/// value is skipped.
		/// </summary>
		public Action OnRefreshCoachMarks;

		public CustomerDetailv2TableView(Context context) : base(context)
		{
			// Notifications stay suspended while all sections and rows are added, and the finally
			// block resumes them even if a row constructor throws.
			SuspendItemsChanged();
			try
			{
				// Build table view
				Sections = new TableViewSectionCollection();

				// Overview
				TableViewSection overview = new TableViewSection(Context);
				// Each action button gets an active and a disabled bitmap; the ButtonDisabled
				// bindings set up in Bind choose which one applies.
				_overviewControl = new DetailOverviewControl(Context);
				_overviewControl.SetFirstButton(ImageSourceHelper.ActiveCircleNavigate.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleNavigate.ToBitmapDrawable(Context), AppStrings.NavigateTitle);
				_overviewControl.SetSecondButton(ImageSourceHelper.ActiveCircleMail.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMail.ToBitmapDrawable(Context), AppStrings.EmailTitle);
				_overviewControl.SetThirdButton(ImageSourceHelper.ActiveCirclePhone.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCirclePhone.ToBitmapDrawable(Context), AppStrings.CallTitle);
				_overviewControl.SetFourthButton(ImageSourceHelper.ActiveCircleMessage.ToBitmapDrawable(Context), ImageSourceHelper.DisabledCircleMessage.ToBitmapDrawable(Context), AppStrings.MessageTitle);
				overview.Add(_overviewControl);
				Sections.Add(overview);
				
				TableViewSection customerInfoSection = new TableViewSection(Context);
				Sections.Add(customerInfoSection);
				
				// name
				CustomerName = new ListLabelledEditText(Context, AppStrings.CustomerName);
				CustomerName.Hint = AppStrings.Required;
				customerInfoSection.Add(CustomerName);
				
				//ContactPerson
				_contactPerson = new ListLabelledEditText(Context, AppStrings.Contact);
	            _contactPerson.Hint = AppStrings.SameAsCustomerName;
	            customerInfoSection.Add(_contactPerson);


	            // Address information
	            TableViewSection physicalAddressSection = new TableViewSection(Context, AppStrings.PhysicalAddress);
	            Sections.Add(physicalAddressSection);

	            // DisplayPath names the property shown for each search result; the primary button
	            // opens manual entry and the secondary one copies the postal address into the
	            // physical one.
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
	            // Both address pickers send their search text to the same view model search
	            // method.
	            _findPhysicalAddress.SearchAsync += async searchText => await _viewModel.SearchForAddressAsync(searchText);
	            physicalAddressSection.Add(_findPhysicalAddress);

	            TableViewSection postalAddressSection = new TableViewSection(Context, AppStrings.PostalAddress);
	            Sections.Add(postalAddressSection);

	            // Mirrors the physical picker, except that its buttons act on the postal address
	            // and copy from the physical one.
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
	            _findPostalAddress.SearchAsync += async (searchText) => await _viewModel.SearchForAddressAsync(searchText);
	            postalAddressSection.Add(_findPostalAddress);

	            // Contact details
	            TableViewSection contactSection = new TableViewSection(Context, AppStrings.ContactDetailsTitle);
	            Sections.Add(contactSection);

	            _email = new ListLabelledEditText(Context, AppStrings.EmailAddress);
	            // Combining the text class with the email variation requests an email-style
	            // keyboard for this field.
	            _email.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
	            contactSection.Add(_email);

	            _mobile = new ListPhoneNumberEditText(Context, AppStrings.Mobile);
	            contactSection.Add(_mobile);

	            _phone = new ListPhoneNumberEditText(Context, AppStrings.Phone);
	            contactSection.Add(_phone);

	            _fax = new ListPhoneNumberEditText(Context, AppStrings.FaxNumber);
	            contactSection.Add(_fax);

				// Other options
				TableViewSection otherOptionsSection = new TableViewSection (Context, AppStrings.MoreOptions);
				Sections.Add (otherOptionsSection);

				// The three rows below show an arrow and open separate editors through the view
				// model on click; they have no data bindings.
				ListLabelledTextView financialInformation = new ListLabelledTextView (Context, AppStrings.FinancialInformation)
				{
					RightItemAccessoryType = ListItemAccessoryType.Arrow
				};
				financialInformation.Click+= (sender, args) => _viewModel.EditFinancialInformation ();
				otherOptionsSection.Add (financialInformation);

				ListLabelledTextView deliveryMethod = new ListLabelledTextView (Context, AppStrings.DeliveryMethods)
				{
					RightItemAccessoryType = ListItemAccessoryType.Arrow
				};
				deliveryMethod.Click += (sender, args) => _viewModel.EditDeliveryMethods ();
				otherOptionsSection.Add (deliveryMethod);

				ListLabelledTextView customInformation = new ListLabelledTextView (Context, AppStrings.CustomInformation)
				{
					RightItemAccessoryType = ListItemAccessoryType.Arrow
				};
				customInformation.Click += (sender, args) => _viewModel.EditCustomInformation ();
				otherOptionsSection.Add (customInformation);
			}
			finally
			{
				ResumeItemsChanged();
			}
        }

		public void Bind (object item)
		{
			// The cast throws if item is not a CustomerDetailViewModel; each Bind adds one
			// ValidationFailed handler, so Bind and OnUnbind are expected to come in pairs.
			_viewModel = (CustomerDetailViewModel)item;
			_viewModel.ValidationFailed += ViewModel_ValidationFailed;

			// Overview
			_overviewControl.Bindings.Add ("MainTitle", _viewModel.Customer, "CustomerName");
			_overviewControl.Bindings.Add ("FirstRowOfDetails", _viewModel.Customer, "Contact");
			_overviewControl.Bindings.Add ("SecondRowOfDetails", _viewModel.Customer, "FormattedPhysicalAddress");
			
			// Each action button's disabled flag is bound one way, through the inverted string
			// converter, to the customer field that its action uses: the physical address, email,
			// calling number and mobile number.
			_overviewControl.Bindings.Add ("FirstButtonDisabled", _viewModel.Customer, "FormattedPhysicalAddress", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter ());
			_overviewControl.FirstButtonTapped = () => _viewModel.GetDirectionsToCustomer ();
			
			_overviewControl.Bindings.Add ("SecondButtonDisabled", _viewModel.Customer, "Email", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter ());
			_overviewControl.SecondButtonTapped = () => _viewModel.NewEmail ();
			
			_overviewControl.Bindings.Add ("ThirdButtonDisabled", _viewModel.Customer, "CallingPhoneNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter ());
			_overviewControl.ThirdButtonTapped = () => _viewModel.ShowCallingOptions ();
			
			_overviewControl.Bindings.Add ("FourthButtonDisabled", _viewModel.Customer, "MobileNumber", BindingMode.OneWay, new InvertedStringHasContentToBooleanTypeConverter ());
			_overviewControl.FourthButtonTapped = () => _viewModel.ShowMessagingOptions ();
			
			// The whole overview header takes its visibility from IsNewCustomer through a
			// converter built with Gone and Visible.
			_overviewControl.Bindings.Add ("Visibility", _viewModel.Customer, "IsNewCustomer", BindingMode.OneWay, new ViewStatesFromBooleanConverter (ViewStates.Gone, ViewStates.Visible));

			// Core
			CustomerName.Bindings.AddWithUpdateCallback("Text", _viewModel.Customer, "CustomerName", () => OnRefreshCoachMarks?.Invoke());
            // CanUpdate drives IsEnabled on every editable row and picker, so a customer that
            // cannot be updated shows a read-only form.
            CustomerName.Bindings.Add("IsEnabled", _viewModel.Customer, "CanUpdate");

            _contactPerson.Bindings.Add ("Text", _viewModel.Customer, "Contact");
            _contactPerson.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
            
			// Contact details
			_phone.Bindings.Add ("Text", _viewModel.Customer, "PhoneNumber");
			_phone.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
			// Phone and mobile take template options from the view model; fax is given none.
			_phone.GetTemplateOptions = _viewModel.GetTemplateOptions;
			
			_fax.Bindings.Add ("Text", _viewModel.Customer, "FaxNumber");
			_fax.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
			
			_mobile.Bindings.Add ("Text", _viewModel.Customer, "MobileNumber");
			_mobile.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
			_mobile.GetTemplateOptions = _viewModel.GetTemplateOptions;
			
			_email.Bindings.Add ("Text", _viewModel.Customer, "Email");
			_email.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");

			// Address details
			_findPhysicalAddress.Bindings.Add("LabelText", _viewModel.Customer, "PhysicalGeoAddress", BindingMode.OneWay, new InvertedHasValueToStringTypeConverter (AppStrings.AddPhysicalAddress));
			_findPhysicalAddress.Bindings.Add ("SelectedItem", _viewModel.Customer, "PhysicalGeoAddress");
			_findPhysicalAddress.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
			// The copy-from-postal button's visibility follows whether PostalGeoAddress has a
			// value, through ObjectToBooleanTypeConverter; the postal picker below mirrors this
			// with the physical address.
			_findPhysicalAddress.Bindings.Add ("IsSecondaryButtonVisible", _viewModel.Customer, "PostalGeoAddress", BindingMode.OneWay, new ObjectToBooleanTypeConverter ());
			
			_findPostalAddress.Bindings.Add("LabelText", _viewModel.Customer, "PostalGeoAddress", BindingMode.OneWay, new InvertedHasValueToStringTypeConverter (AppStrings.AddPostalAddress));
			_findPostalAddress.Bindings.Add ("SelectedItem", _viewModel.Customer, "PostalGeoAddress");
			_findPostalAddress.Bindings.Add ("IsEnabled", _viewModel.Customer, "CanUpdate");
			_findPostalAddress.Bindings.Add ("IsSecondaryButtonVisible", _viewModel.Customer, "PhysicalGeoAddress", BindingMode.OneWay, new ObjectToBooleanTypeConverter ());

			// Notify changes
			NotifyItemsChanged ();
			ScrollToTop ();
		}

		protected override void OnUnbind ()
		{
			// Removes the handler added in Bind, which requires Bind to have run because
			// _viewModel is dereferenced here.
			_viewModel.ValidationFailed -= ViewModel_ValidationFailed;
			base.OnUnbind ();
		}

		private void ViewModel_ValidationFailed (object sender, EventArgs e)
		{
			// Rows are flattened in section order, then item order, so the first invalid match is
			// the top-most row on screen.
			IEnumerable<ListItemView> listItems = Sections.SelectMany (section => section.Items).OfType<ListItemView>();
			ListItemView firstInvalidItem = listItems.Where(item => item.HasErrors).FirstOrDefault ();
			// If no row reports errors, focus and scroll position stay unchanged.
			if (firstInvalidItem == null)
				return;

			// Focus is cleared before the smooth scroll to the first invalid row.
			this.ClearCurrentFocus ();
			SmoothScrollToItem (firstInvalidItem);
		}
	}
}
