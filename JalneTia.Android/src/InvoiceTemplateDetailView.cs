/*
 * Builds and binds the edit screen for one invoice template. InitializeTableView creates a details
 * section, list sections for lines, totals and notes, an audit section and, for saved templates, a
 * delete button, and stores the row controls in fields. OnBind then binds each field to a property
 * of ViewModel.Template and subscribes to the view model's Saved and ValidationFailed events;
 * OnUnbind removes both subscriptions. Taps on lines, notes and add buttons are passed to the view
 * model. On phones the toolbar title is checked again whenever the view's size changes.
 */
using Android.Content;
using Android.Views;
using System;
using System.Linq;
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia
{
    public class InvoiceTemplateDetailView : ToolBarTableView<InvoiceTemplateDetailViewModel>
    {
        ListLabelledEditText _templateName;
        IMultilineTextEditor _description;
        ListPickList _taxCalculationMethod;
        TableViewListSection _invoiceTemplateLines;
        TableViewListSection _totalItems;
        TableViewListSection _invoiceTemplateNotes;
        ListLabelledTextView _createdBy;
        ListLabelledTextView _createdOn;

        public InvoiceTemplateDetailView(MainActivity mainActivity, InvoiceTemplateDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // Binding starts in the constructor body, so the fields created by InitializeTableView
            // must already exist by this point, or the first binding line throws.
            OnBind();
        }

        protected override void OnBind()
        {
            // These subscriptions are paired with the removals in OnUnbind; subscribing again
            // without unbinding would run each handler twice per event.
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            UpdateToolBarTitle();
            UpdateToolBarButtons();

            // The list sections and the created-on date are bound OneWay, so they only carry
            // changes from the template to the screen; bindings without a mode argument use the
            // binding's default mode.
            _templateName.LegacyBindings.Add(nameof(_templateName.Text), ViewModel.Template, nameof(InvoiceTemplateEntity.InvoiceName));
            _description.LegacyBindings.Add(nameof(_description.Text), ViewModel.Template, nameof(InvoiceTemplateEntity.FormattedDescription));
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.LegacyBindings.Add(nameof(_taxCalculationMethod.SelectedItem), ViewModel.Template, nameof(InvoiceTemplateEntity.TaxCalculationMethod));
            _invoiceTemplateLines.LegacyBindings.Add(nameof(_invoiceTemplateLines.ItemsSource), ViewModel.Template, nameof(InvoiceTemplateEntity.InvoiceTemplateLines), LegacyBindingMode.OneWay);
            _totalItems.LegacyBindings.Add(nameof(_totalItems.ItemsSource), ViewModel.Template, nameof(InvoiceTemplateEntity.TotalItems), LegacyBindingMode.OneWay);
            _invoiceTemplateNotes.LegacyBindings.Add(nameof(_invoiceTemplateNotes.ItemsSource), ViewModel.Template, nameof(InvoiceTemplateEntity.InvoiceTemplateNotes), LegacyBindingMode.OneWay);
            _createdBy.LegacyBindings.Add(nameof(_createdBy.Text), ViewModel.Template, nameof(InvoiceTemplateEntity.CreatedBy));
            _createdOn.LegacyBindings.Add(nameof(_createdOn.Text), ViewModel.Template, nameof(InvoiceTemplateEntity.CreatedOn), LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter());
            // The table is refreshed once all bindings are in place, and then scrolled back to the
            // first row.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        protected override void OnUnbind()
        {
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            base.OnUnbind();
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The toolbar argument is not used; the buttons go onto the view's ToolBar property,
            // the same way OnBind and ViewModel_Saved place them.
            UpdateToolBarButtons();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // Sections appear in the order they are added: details, lines, totals, notes, audit.
            tableView.Sections.Add(SetupDetailSection());
            tableView.Sections.Add(SetupInvoiceLinesSection());
            tableView.Sections.Add(SetupTotalsSection());
            tableView.Sections.Add(SetupInvoiceNotesSection());
            tableView.Sections.Add(SetupAuditSection());

            // A template that is still new (EntityState.Added) gets no delete section, so only
            // templates that already exist can be deleted here.
            if (ViewModel.Template.EntityState != EntityState.Added)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete,
                    async () => await ViewModel.Delete());
                tableView.Sections.Add(new TableViewSection(Context) { deleteButton });
            }
        }

        TableViewSection SetupDetailSection()
        {
            var section = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(InvoiceTemplateEntity))));

            _templateName = new ListLabelledEditText(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required,
                Gravity = GravityFlags.End
            };

            section.Add(_templateName);
            // _description is held as IMultilineTextEditor, so the section receives the editor's
            // Android view from GetView rather than the editor object itself.
            _description = new ListLabelledRichTextEditor(Context, AppStrings.Description);
            _description.TextAssistantEntityType = EntityType.Invoice;
            _description.TextAssistantTaskContext = TaskContext.Description;
            _description.IsMultiline = true;
            _description.EntrySize = MultilineEntrySize.Small;
            _description.Orientation = Android.Widget.Orientation.Vertical;
            _description.IsEnabled = true;

            section.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description",
                IsEnabled = true
            };

            section.Add(_taxCalculationMethod);

            return section;
        }

        TableViewListSection SetupInvoiceLinesSection()
        {
            // The empty-list hint stays hidden and the add button is shown; tapping the button
            // asks the view model for a new line.
            _invoiceTemplateLines = new TableViewListSection(Context, AppStrings.InvoiceLines, true)
            {
                AddButtonText = AppStrings.AddNewInvoiceLine,
                NoItemsHint = AppStrings.NoInvoiceLines,
                IsNoItemsHintVisible = false,
                IsAddButtonVisible = true
            };

            // Every row is drawn with InvoiceTemplateLineListItemView. ItemClick casts the tapped
            // item to InvoiceTemplateLineEntity, so the bound list must hold only that type or the
            // cast throws.
            _invoiceTemplateLines.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceTemplateLineListItemView);
            _invoiceTemplateLines.ItemClick += (s, e) => ViewModel.EditInvoiceTemplateLine((InvoiceTemplateLineEntity)e.Item);
            _invoiceTemplateLines.AddButtonClick += (s, e) => ViewModel.AddNewLineItem();

            return _invoiceTemplateLines;
        }

        TableViewListSection SetupTotalsSection()
        {
            _totalItems = new TableViewListSection(Context, AppStrings.InvoiceTotals, true);
            _totalItems.GetItemViewType += (s, e) => e.ViewType = typeof(TotalItemListItemView);

            return _totalItems;
        }

        TableViewListSection SetupInvoiceNotesSection()
        {
            _invoiceTemplateNotes = new TableViewListSection(Context, AppStrings.InvoiceNotes, true)
            {
                AddButtonText = AppStrings.AddNewInvoiceNote,
                NoItemsHint = AppStrings.NoInvoiceNotes,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false,
            };

            // Note rows use InvoiceTemplateNoteListItemView, and each tap casts the item to
            // InvoiceTemplateNoteEntity before the view model opens it for editing.
            _invoiceTemplateNotes.GetItemViewType += (s, e) => e.ViewType = typeof(InvoiceTemplateNoteListItemView);
            _invoiceTemplateNotes.ItemClick += (s, e) => ViewModel.EditInvoiceTemplateNote((InvoiceTemplateNoteEntity)e.Item);
            _invoiceTemplateNotes.AddButtonClick += (s, e) => ViewModel.AddNewInvoiceTemplateNote();

            return _invoiceTemplateNotes;
        }

        TableViewSection SetupAuditSection()
        {
            var section = new TableViewSection(Context, AppStrings.AuditInformation);

            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy);
            _createdBy.IsEnabled = false;
            section.Add(_createdBy);

            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn);
            _createdOn.IsEnabled = false;
            section.Add(_createdOn);
            return section;
        }

        void UpdateToolBarButtons()
        {
            // Each call assigns new button objects to RightView and LeftView, so repeated calls
            // during bind, toolbar setup and after a save leave one pair of buttons.
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, ViewModel.Save);
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        void UpdateToolBarTitle()
        {
            // On any device other than a phone, the toolbar title is left untouched.
            if (DeviceType != DeviceType.Phone) return;

            // Old bindings and the title are cleared first. In portrait the title therefore ends
            // up empty, and in landscape it follows TemplateName. Without the clear, repeated
            // rotations would stack title bindings.
            ToolBar.LegacyBindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.LegacyBindings.Add(nameof(ToolBar.Title), ViewModel.Template, nameof(InvoiceTemplateEntity.TemplateName), LegacyBindingMode.OneWay);
            }
        }

        void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // The items of all sections are flattened in order, and the first ListItemView whose
            // HasErrors is true is chosen. For example, an invalid name in the details section
            // wins over any later row.
            var itemWithErrors = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            // When no row reports an error, focus and scroll position stay as they are.
            if (itemWithErrors == null) return;

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemWithErrors);
        }

        void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // Rotation changes the view's size, so after the base handling the phone title is
            // checked again for landscape or portrait.
            UpdateToolBarTitle();
        }
    }
}
