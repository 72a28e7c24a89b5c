/*
 * Form for creating an enquiry: a send-copy-to-customer checkbox above name, phone, email,
 * location and description editors, each bound to a property of ViewModel.BaseEntity.
 * InitializeTableView creates the controls and OnBind binds them, so binding relies on the
 * sections already being built. The toolbar has cancel and save and is rebuilt after each save,
 * and a validation failure scrolls the list to the first row with errors.
 */
using System;
using System.Linq;
using Android.OS;

namespace JalneTia
{
    public class NewEnquiryView : ToolBarTableView<NewEnquiryViewModel>
    {
        /// <summary>
        /// Controls created by the Create*Section methods and bound in OnBind.
        /// </summary>
        ListLabelledEditText _name;
        ListLabelledEditText _phoneNumber;
        ListLabelledEditText _email;
        ListLabelledEditText _description;
        ListSearchablePickList _location;
        ListLabelledCheckBox _sendCustomerCopy;

        public NewEnquiryView(MainActivity mainActivity, NewEnquiryViewModel viewModel) : base(mainActivity, viewModel)
        {
            // The controls created in InitializeTableView must exist before this binding runs.
            OnBind();
        }

        protected override void OnBind()
        {
            // Handlers added here are removed in OnUnbind.
            ViewModel.ValidationFailed += ViewModelValidationFailed;
            ViewModel.Saved += ViewModelSaved;

            UpdateToolBarButtons();
            UpdateToolBarTitle();

            _name.Bindings.Add("Text", ViewModel.BaseEntity, "Name");
            _name.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _phoneNumber.Bindings.Add("Text", ViewModel.BaseEntity, "Phone");
            _phoneNumber.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _email.Bindings.Add("Text", ViewModel.BaseEntity, "Email");
            _email.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _description.Bindings.Add("Text", ViewModel.BaseEntity, "Description");
            _description.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _location.Bindings.Add("Text", ViewModel.BaseEntity, "Location");
            _location.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            // The checkbox has only an IsChecked binding; nothing here ties it to IsEditable.
            _sendCustomerCopy.Bindings.Add("IsChecked", ViewModel.BaseEntity, "SendEmailToCustomer");

            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        protected override void OnUnbind()
        {
            ViewModel.ValidationFailed -= ViewModelValidationFailed;
            ViewModel.Saved -= ViewModelSaved;

            base.OnUnbind();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // The checkbox section is placed above the enquiry information section.
            tableView.Sections.Add(CreateSendCopyToCustomerSection());
            tableView.Sections.Add(CreateEnquiryInfoSection());
        }

        private void UpdateToolBarButtons()
        {
            // New lists on each call replace the toolbar's buttons rather than appending to them;
            // unlike the detail view there is no actions button.
            var rightViews = new System.Collections.Generic.List<ToolBarButton>();
            var leftViews = new System.Collections.Generic.List<ToolBarButton>();

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.CancelAsync());
            leftViews.Add(cancelButton);

            var saveButton = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, () => ViewModel.Save());
            rightViews.Add(saveButton);

            ToolBar.RightViews = rightViews;
            ToolBar.LeftViews = leftViews;
        }

        void UpdateToolBarTitle()
        {
            // Only phones clear the toolbar title and its bindings; this runs again on every size
            // change.
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }

            ToolBar.Bindings.Clear();
            ToolBar.Title = null;
        }

        protected override void OnShow()
        {
            // Screen data is sent before the base show runs.
            ViewModel.SendScreenData();
            base.OnShow();
        }

        void ViewModelValidationFailed(object sender, EventArgs e)
        {
            // The search runs in section order, so rows in the checkbox section are checked before
            // the editors.
            var itemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            if (itemView == null)
            {
                return;
            }

            // Focus is cleared, then the list scrolls smoothly to the failing row; when no row has
            // errors nothing happens.
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemView);
        }

        void ViewModelSaved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        private TableViewSection CreateEnquiryInfoSection()
        {
            _name = new ListLabelledEditText(Context, AppStrings.Name);
            _phoneNumber = new ListLabelledEditText(Context, AppStrings.Phone);
            // The phone entry uses Android's phone input class, which brings up a phone-number
            // keyboard.
            _phoneNumber.InputType = Android.Text.InputTypes.ClassPhone;
            _email = new ListLabelledEditText(Context, AppStrings.Email);
            _description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Android.Widget.Orientation.Vertical
            };
            // Each search result is shown by its FormattedAddress property; the text is editable
            // up to six lines, searched asynchronously, with a not-found hint.
            _location = new ListSearchablePickList(Context, AppStrings.Location)
            {
                DisplayPath = "FormattedAddress",
                SearchHint = AppStrings.EnterAddress,
                IsTextEditable = true,
                IsMultiline = true,
                MaxLines = 6,
                Orientation = Android.Widget.Orientation.Vertical,
                Gravity = Android.Views.GravityFlags.Left,
                NoItemsHint = AppStrings.AddressNotFound,
                IsNoItemsHintVisible = true,
                AutoUpdateRightItemAccessoryType = false,
                UseAsync = true
            };
            // Address searches are answered by the view model.
            _location.SearchAsync += ViewModel.SearchForAddressAsync;

            // The collection initializer fixes the display order: name, phone, email, location,
            // then description.
            return new TableViewSection(Context, AppStrings.EnquiryInformation) { _name, _phoneNumber, _email, _location, _description };
        }

        private TableViewSection CreateSendCopyToCustomerSection()
        {
            _sendCustomerCopy = new ListLabelledCheckBox(Context, AppStrings.SendCustomerCopyWhenSaved);

            // Untitled section holding only the checkbox.
            return new TableViewSection(Context) { _sendCustomerCopy };
        }
    }
}
