/*
 * Shows and edits an existing enquiry as a table of three sections: an overview header with badges
 * and navigate, email and call buttons, an information section of editors, and an attachment list.
 * InitializeTableView builds the sections and creates the controls held in the fields; OnBind then
 * wires those controls to ViewModel.BaseEntity and ViewModel, so it can only run once they exist.
 * The toolbar carries cancel, save and an enquiry actions button, and is rebuilt after each save.
 * While the view is shown, a coach mark anchored to the actions button is set up again on every
 * workspace layout change, and it is removed on hide.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class EnquiryDetailView : ToolBarTableView<EnquiryDetailViewModel>
    {
        /// <summary>
        /// Editors for the enquiry's own fields; each is created in CreateEnquiryInfoSection and
        /// bound to a BaseEntity property in BindEnquiryInfoSection.
        /// </summary>
        ListLabelledEditText _name;
        ListLabelledEditText _phoneNumber;
        ListLabelledEditText _email;
        ListLabelledEditText _description;
        ListSearchablePickList _location;
        ListLabelledEditText _dateReceived;
        ListLabelledTextView _source;
        ListLabelledTextView _enquiryNumber;

        /// <summary>
        /// Kept as a field so SetupEnquiryActionsButtonCoachMark can anchor the coach mark to it;
        /// UpdateToolBarButtons replaces it with a new instance every time it runs, and the coach
        /// mark reads whichever instance is current.
        /// </summary>
        ToolBarButton _enquiryActionsButton;

        /// <summary>
        /// Header control created by CreateDetailOverviewSection and bound in
        /// BindDetailOverviewSection.
        /// </summary>
        DetailOverviewControl _overviewControl;

        public EnquiryDetailView(MainActivity mainActivity, EnquiryDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            // The controls bound by OnBind are created in InitializeTableView, so they must
            // already exist when the constructor reaches this call.
            OnBind();
        }

        protected override void OnBind()
        {
            // Subscribed here and removed in OnUnbind, so a bind followed by an unbind leaves no
            // handler behind.
            ViewModel.ValidationFailed += ViewModelValidationFailed;
            ViewModel.Saved += ViewModelSaved;

            UpdateToolBarButtons();
            UpdateToolBarTitle();

            BindDetailOverviewSection();
            BindEnquiryInfoSection();

            // Runs only after every binding has been added, then returns the list to its first
            // row.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        private void BindDetailOverviewSection()
        {
            // The left badge gets a fixed colour and empty text here; its text is then supplied by
            // the EnquiryNumber binding further down.
            _overviewControl.LeftBadgeProperties = new StatusBadgeProperties(StyleHelper.DuctTape, string.Empty);

            _overviewControl.Bindings.Add(nameof(_overviewControl.MainTitle), ViewModel.BaseEntity, nameof(EnquiryEntity.Name));
            _overviewControl.Bindings.Add(nameof(_overviewControl.RightBadgeProperties), ViewModel.BaseEntity, nameof(EnquiryEntity.StateId), mode: BindingMode.OneWayToSource, converter: new EnquiryStatusToStringConverter());
            _overviewControl.Bindings.Add(nameof(_overviewControl.LeftBadgeText), ViewModel.BaseEntity, nameof(EnquiryEntity.EnquiryNumber));

            _overviewControl.Bindings.Add(nameof(_overviewControl.FirstRowOfDetails), ViewModel.BaseEntity, nameof(EnquiryEntity.Location));
            _overviewControl.Bindings.Add(nameof(_overviewControl.SecondRowOfDetails), ViewModel.BaseEntity, nameof(EnquiryEntity.CreatedOn), mode: BindingMode.OneWayToSource, converter: new DateTimeToStringTypeConverter(DateTimeFormat.TimeDayMonth));

            // Each action button's disabled state follows the field it needs (location to
            // navigate, email to mail, phone to call) through the inverted has-content converter,
            // and its tap calls the matching view model method.
            _overviewControl.Bindings.Add(nameof(_overviewControl.FirstButtonDisabled), ViewModel.BaseEntity, nameof(EnquiryEntity.Location), mode: BindingMode.OneWayToSource, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.FirstButtonTapped = () => ViewModel.GetDirections();
            _overviewControl.Bindings.Add(nameof(_overviewControl.SecondButtonDisabled), ViewModel.BaseEntity, nameof(EnquiryEntity.Email), mode: BindingMode.OneWayToSource, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.SecondButtonTapped = () => ViewModel.ShowMailComposer();
            _overviewControl.Bindings.Add(nameof(_overviewControl.ThirdButtonDisabled), ViewModel.BaseEntity, nameof(EnquiryEntity.Phone), mode: BindingMode.OneWayToSource, converter: new InvertedStringHasContentToBooleanTypeConverter());
            _overviewControl.ThirdButtonTapped = () => ViewModel.ShowCallingOptions();
        }

        private void BindEnquiryInfoSection()
        {
            _name.Bindings.Add("Text", ViewModel.BaseEntity, "Name");
            _name.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            // Phone and location are bound only when their controls exist.
            if (_phoneNumber != null)
            {
                _phoneNumber.Bindings.Add("Text", ViewModel.BaseEntity, "Phone");
                _phoneNumber.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");
            }

            _email.Bindings.Add("Text", ViewModel.BaseEntity, "Email");
            _email.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _description.Bindings.Add("Text", ViewModel.BaseEntity, "Description");
            _description.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            if (_location != null)
            {
                _location.Bindings.Add("Text", ViewModel.BaseEntity, "Location");
                _location.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");
            }

            // The received date has only a Text binding, formatted with time, day, month and year,
            // so it keeps the disabled state it was created with.
            _dateReceived.Bindings.Add("Text", ViewModel.BaseEntity, "CreatedOn", converter: new DateTimeToStringTypeConverter(DateTimeFormat.TimeDayMonthYear), mode: BindingMode.OneWayToSource);

            // The source converter is given the entity itself as well as the SourceTypeId value.
            _source.Bindings.Add("Text", ViewModel.BaseEntity, "SourceTypeId", converter: new EnquirySourceTypeToStringConverter(ViewModel.BaseEntity), mode: BindingMode.OneWayToSource);
            _source.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");

            _enquiryNumber.Bindings.Add("Text", ViewModel.BaseEntity, "EnquiryNumber");
            _enquiryNumber.Bindings.Add("IsEnabled", ViewModel.BaseEntity, "IsEditable");
        }

        protected override void OnUnbind()
        {
            // Detaching the handlers stops a later validation failure or save from reaching this
            // view once it is unbound.
            ViewModel.ValidationFailed -= ViewModelValidationFailed;
            ViewModel.Saved -= ViewModelSaved;

            base.OnUnbind();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Section order is the on-screen order: overview header, enquiry information, then
            // attachments. The overview section must be created here because creating it is what
            // assigns _overviewControl.
            tableView.Sections.Add(CreateDetailOverviewSection());
            tableView.Sections.Add(CreateEnquiryInfoSection());
            tableView.Sections.Add(CreateEnquiryAttachmentsSection());
        }

        private void UpdateToolBarButtons()
        {
            // Builds fresh button lists and assigns them to the toolbar, so calling this again, as
            // ViewModelSaved does, replaces every button rather than adding more.
            var rightViews = new List<ToolBarButton>();
            var leftViews = new List<ToolBarButton>();

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.CancelAsync());
            leftViews.Add(cancelButton);

            var saveButton = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, () => ViewModel.Save());
            rightViews.Add(saveButton);

            // SetupCoachMarks runs only after ShowOptions has finished, re-anchoring the coach
            // mark to the current actions button.
            _enquiryActionsButton = new ToolBarButton(Context, SystemButtonType.Option, AppStrings.EnquiryActions, async () => {
                await ViewModel.ShowOptions();
                SetupCoachMarks();
            });
            _enquiryActionsButton.SystemButtonImagePosition = SystemButtonImagePosition.Right;
            // The icon is drawn 40 wide and 30 high, to the right of the label.
            _enquiryActionsButton.DrawableSize = new Rectangle(0, 0, 40, 30);

            rightViews.Add(_enquiryActionsButton);

            ToolBar.RightViews = rightViews;
            ToolBar.LeftViews = leftViews;
        }

        void UpdateToolBarTitle()
        {
            // On devices other than phones the toolbar title and its bindings are left as they
            // are; on phones both are cleared. Called on bind and on every size change, so a
            // resize applies it again.
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }

            ToolBar.Bindings.Clear();
            ToolBar.Title = null;
        }

        protected override void OnShow()
        {
            // Coach mark updates are enabled before the layout-change subscription and the first
            // SetupCoachMarks call; OnHide undoes these steps in reverse order.
            ViewModel.SendScreenData();
            CoachMarkViewManager.UpdatesEnabled = true;
            (Workspace as global::Android.Views.View)?.LayoutChange += OnWorkspaceLayoutChange;
            SetupCoachMarks();

            base.OnShow();
        }

        /// <summary>
        /// Re-anchors the coach mark whenever the workspace lays out again.
        /// </summary>
        private void OnWorkspaceLayoutChange(object sender, LayoutChangeEventArgs e)
        {
            SetupCoachMarks();
        }

        protected override void OnHide()
        {
            (Workspace as global::Android.Views.View)?.LayoutChange -= OnWorkspaceLayoutChange;
            // Mirrors OnShow: updates are disabled and existing coach marks removed before the
            // base hide runs.
            CoachMarkViewManager.UpdatesEnabled = false;
            CoachMarkViewManager.CleanCoachMarks();

            base.OnHide();
        }

        void ViewModelValidationFailed(object sender, EventArgs e)
        {
            // Flattens every section's items in display order and takes the first ListItemView
            // reporting errors; with a valid name but an invalid email, for example, the email row
            // is the one found.
            var itemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            // Nothing is scrolled if no row reports errors.
            if (itemView == null)
            {
                return;
            }

            // Focus is cleared before the list scrolls to the failing row.
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemView);
        }

        void ViewModelSaved(object sender, EventArgs e)
        {
            // Rebuilds the toolbar after a save.
            UpdateToolBarButtons();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Runs after the base has handled the new size.
            UpdateToolBarTitle();
        }

        private TableViewSection CreateEnquiryInfoSection()
        {
            // Rows are added in display order: name, phone, email, description, location,
            // received, source, an optional open-original-email button, and the enquiry number
            // last.
            var section = new TableViewSection(Context, AppStrings.EnquiryInformation);

            _name = new ListLabelledEditText(Context, AppStrings.Name);
            _email = new ListLabelledEditText(Context, AppStrings.EmailAddress);
            _description = new ListLabelledEditText(Context, AppStrings.Description)
            {
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Android.Widget.Orientation.Vertical
            };
            // Received, source and enquiry number start disabled; BindEnquiryInfoSection later
            // binds IsEnabled for source and number, but not for received.
            _dateReceived = new ListLabelledEditText(Context, AppStrings.Received) { IsEnabled = false };
            _source = new ListLabelledTextView(Context, AppStrings.Source) { IsEnabled = false };
            _enquiryNumber = new ListLabelledTextView(Context, AppStrings.EnquiryNumber) { IsEnabled = false };
            _phoneNumber = new ListLabelledEditText(Context, AppStrings.Phone);
            // Address picker with editable multi-line text of up to six lines, left aligned,
            // searching asynchronously and showing a not-found hint when a search returns nothing.
            _location = new AddressSearchablePickList(Context, AppStrings.Location)
            {
                SearchHint = AppStrings.FindAddress,
                IsTextEditable = true,
                IsMultiline = true,
                MaxLines = 6,
                Orientation = Android.Widget.Orientation.Vertical,
                Gravity = GravityFlags.Left,
                NoItemsHint = AppStrings.AddressNotFound,
                IsNoItemsHintVisible = true,
                AutoUpdateRightItemAccessoryType = false,
                UseAsync = true
            };
            // Searches typed into the location picker are answered by the view model.
            _location.SearchAsync += ViewModel.SearchForAddressAsync;

            section.Add(_name);
            section.Add(_phoneNumber);
            section.Add(_email);
            section.Add(_description);
            section.Add(_location);
            section.Add(_dateReceived);
            section.Add(_source);

            // The button is added only when the view model holds the original email HTML at the
            // moment the section is built, and tapping it opens that HTML as an attachment.
            if (ViewModel.EmailHTML != null)
            {
                var openOriginalEmailButton = new ListButton(Context, SystemButtonType.DefaultGrey, AppStrings.OpenOriginalEmail, () => AttachmentHelper.ViewAttachment(ViewModel.EmailHTML));
                section.Add(openOriginalEmailButton);
            }

            section.Add(_enquiryNumber);

            return section;
        }

        private TableViewSection CreateEnquiryAttachmentsSection()
        {
            // List with no add button; each row is a note attachment view without extra actions,
            // and tapping a row opens its item as an EnquiryAttachmentEntity. Items come from
            // ViewModel.Attachments rather than from BaseEntity.
            var section = new TableViewListSection(Context, true) { IsAddButtonVisible = false };

            section.GetItemView += (s, e) => e.View = new NoteAttachmentListItemView(Context) { ShowExtraActionsButton = false };
            section.ItemClick += (s, e) => AttachmentHelper.ViewAttachment((EnquiryAttachmentEntity)e.Item);

            section.Bindings.Add("ItemsSource", ViewModel, "Attachments", mode: BindingMode.OneWayToSource);

            return section;
        }

        private TableViewSection CreateDetailOverviewSection()
        {
            var section = new TableViewSection(Context);

            _overviewControl = new DetailOverviewControl(Context);
            // Each button gets a normal and a selected drawable plus a title, in the order
            // navigate, email, contact.
            _overviewControl.SetFirstButton(ContextCompat.GetDrawable(Context, Resource.Drawable.overview_navigate), ContextCompat.GetDrawable(Context, Resource.Drawable.overview_selected_navigate), AppStrings.NavigateTitle);
            _overviewControl.SetSecondButton(ContextCompat.GetDrawable(Context, Resource.Drawable.overview_email), ContextCompat.GetDrawable(Context, Resource.Drawable.overview_selected_email), AppStrings.EmailTitle);
            _overviewControl.SetThirdButton(ContextCompat.GetDrawable(Context, Resource.Drawable.overview_phone), ContextCompat.GetDrawable(Context, Resource.Drawable.overview_selected_phone), AppStrings.ContactTitle);

            section.Add(_overviewControl);

            return section;
        }

        private void SetupCoachMarks()
        {
            SetupEnquiryActionsButtonCoachMark();
        }

        private void SetupEnquiryActionsButtonCoachMark()
        {
            // The coach mark is attached to the toolbar's grandparent view; if that is null, no
            // coach mark is set up.
            var rootView = (ViewGroup)ToolBar.Parent.Parent;

            if (rootView == null)
            {
                return;
            }

            // When the coach mark is used, the view model records the enquiry actions tooltip as
            // used.
            CoachMarkViewManager.SetupCoachMarkForView(ViewModel.CreateEnquiryActionsButtonCoachMark(), rootView, _enquiryActionsButton, coachMark => ViewModel.MarkEnquiryActionsTooltipAsUsed());
        }
    }
}
