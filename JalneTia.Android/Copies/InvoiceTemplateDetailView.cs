/*
 * Shows one invoice template as an editable screen with these sections in order: details, invoice
 * lines, totals, notes, audit and, unless the template is deleted, a delete button.
 * InitializeTableView builds the controls and stores them in fields. OnBind then binds those
 * fields to ViewModel.Template, so the controls must exist before OnBind runs. OnBind also
 * subscribes to the view model's Saved and ValidationFailed events, and OnUnbind removes them.
 * Toolbar buttons are rebuilt after each save. On phones the title is re-evaluated whenever the
 * view's size changes.
 */
using System;
using System.Linq;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    public class InvoiceTemplateDetailView : ToolBarTableView<InvoiceTemplateDetailViewModel>
    {
        /// <summary>
        /// Assigned by SetupDetailSection; all the control fields stay null until
        /// InitializeTableView has run.
        /// </summary>
        private ListLabelledTextView _templateName;
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _invoiceTemplateLines;
        private TableViewListSection _totalItems;
        private TableViewListSection _invoiceTemplateNotes;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;

        /// <summary>
        /// Calls OnBind once the base constructor has finished, because the bindings need the
        /// fields that the table setup assigned.
        /// </summary>
        public InvoiceTemplateDetailView(MainActivity mainActivity, InvoiceTemplateDetailViewModel viewModel) : base (mainActivity, viewModel)
        {
            OnBind();
        }

        /// <summary>
        /// Wires events first, then the toolbar, then two-way bindings for editable fields and
        /// one-way bindings for lists and the creation date. It finishes by refreshing the table
        /// and returning to the top, so a rebind never leaves the old scroll position or stale
        /// rows.
        /// </summary>
        protected override void OnBind()
        {
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;

            UpdateToolBarTitle();
            UpdateToolBarButtons();

            _templateName.Bindings.Add<string>("Text", () => ViewModel.Template, () => ViewModel.Template.InvoiceName);
            // This overload takes the property path as a string, so the bound property can be
            // chosen at runtime by GetInvoiceDescriptionBiding.
            _description.Bindings.Add<string>("Text", () => ViewModel.Template, GetInvoiceDescriptionBiding());          
            // The picker's choices come from the view model. The selected item is bound to the
            // template's own TaxCalculationMethod.
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add<TaxCalculationMethodEntity>("SelectedItem", () => ViewModel.Template, () => ViewModel.Template.TaxCalculationMethod);
            // The three list sections are OneWay: they only display the template's collections.
            // Adding and editing go through the view model handlers wired in the Setup methods.
            _invoiceTemplateLines.Bindings.Add("ItemsSource", () => ViewModel.Template, () => ViewModel.Template.InvoiceTemplateLines, BindingMode.OneWay);
            _totalItems.Bindings.Add("ItemsSource", () => ViewModel.Template, () => ViewModel.Template.TotalItems, BindingMode.OneWay);
            _invoiceTemplateNotes.Bindings.Add("ItemsSource", () => ViewModel.Template, () => ViewModel.Template.InvoiceTemplateNotes, BindingMode.OneWay);
            _createdBy.Bindings.Add("Text", () => ViewModel.Template, () => ViewModel.Template.CreatedBy);
            // The converter turns CreatedOn into short date text. The binding is OneWay, so the
            // label never writes back to the entity.
            _createdOn.Bindings.Add("Text", () => ViewModel.Template, () => ViewModel.Template.CreatedOn, BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Short));

            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Returns the name of the property the description editor binds to. With the
        /// NotesFormatting feature on it is "FormattedDescription", otherwise "Description".
        /// </summary>
        private string GetInvoiceDescriptionBiding()
        {
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.NotesFormatting))
            {
                return "FormattedDescription";
            }

            return "Description";
        }

        /// <summary>
        /// Unsubscribes the same two handlers OnBind added before handing over to the base class.
        /// </summary>
        protected override void OnUnbind()
        {
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            base.OnUnbind();
        }

        /// <summary>
        /// Ignores the toolBar argument and sets buttons on the ToolBar property through
        /// UpdateToolBarButtons.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// The order of the Add calls sets the on-screen order of the sections.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            tableView.Sections.Add(SetupDetailSection());
            tableView.Sections.Add(SetupInvoiceLinesSection());
            tableView.Sections.Add(SetupTotalsSection());
            tableView.Sections.Add(SetupInvoiceNotesSection());
            tableView.Sections.Add(SetupAuditSection());

            // A template already marked Deleted gets no delete button. Any other state adds it in
            // a section of its own at the bottom.
            if (ViewModel.Template.EntityState != EntityState.Deleted)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, async () =>
                {
                    await ViewModel.Delete();
                });

                tableView.Sections.Add(new TableViewSection(Context) { deleteButton });
            }
        }

        private TableViewSection SetupDetailSection()
        {
            // The header text is AppStrings.ItemTemplateInfo with the template type name for
            // InvoiceTemplateEntity put into it.
            var detailSection = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(InvoiceTemplateEntity))));

            _templateName = new ListLabelledTextView(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required
            };
            detailSection.Add(_templateName);

            // The factory supplies the description editor. Its GetView result is what gets added
            // to the section.
            _description = MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            _description.Orientation = Android.Widget.Orientation.Vertical;
            _description.IsEnabled = true;

            detailSection.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description",
                IsEnabled = true
            };

            detailSection.Add(_taxCalculationMethod);

            return detailSection;
        }

        private TableViewListSection SetupInvoiceLinesSection()
        {
            // IsNoItemsHintVisible is false, so an empty line list shows only its add button and
            // no hint text.
            _invoiceTemplateLines = new TableViewListSection(Context, AppStrings.InvoiceLines, true)
            {
                AddButtonText = AppStrings.AddNewInvoiceLine,
                NoItemsHint = AppStrings.NoInvoiceLines,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };

            // Every row in this section is drawn with InvoiceTemplateLineListItemView.
            _invoiceTemplateLines.GetItemViewType += delegate (object s, GetListItemTypeEventArgs e)
            {
                e.ViewType = typeof(InvoiceTemplateLineListItemView);
            };

            _invoiceTemplateLines.ItemClick += delegate (object s, ListItemClickEventArgs e)
            {
                // The clicked item is cast straight to InvoiceTemplateLineEntity, so the section's
                // ItemsSource must hold only line entities.
                ViewModel.EditInvoiceTemplateLine((InvoiceTemplateLineEntity)e.Item);
            };

            _invoiceTemplateLines.AddButtonClick += delegate (object s, EventArgs e)
            {
                ViewModel.AddNewLineItem();
            };

            return _invoiceTemplateLines;
        }
        /// <summary>
        /// Totals have no click or add handlers, so this section is display only.
        /// </summary>
        private TableViewListSection SetupTotalsSection()
        {
            _totalItems = new TableViewListSection(Context, AppStrings.InvoiceTotals, true);

            _totalItems.GetItemViewType += delegate (object s, GetListItemTypeEventArgs e)
            {
                e.ViewType = typeof(TotalItemListItemView);
            };

            return _totalItems;
        }

        private TableViewListSection SetupInvoiceNotesSection()
        {
            _invoiceTemplateNotes = new TableViewListSection(Context, AppStrings.InvoiceNotes, true)
            {
                AddButtonText = AppStrings.AddNewInvoiceNote,
                NoItemsHint = AppStrings.NoInvoiceNotes,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };

            _invoiceTemplateNotes.GetItemViewType += delegate (object s, GetListItemTypeEventArgs e)
            {
                e.ViewType = typeof(InvoiceTemplateNoteListItemView);
            };

            _invoiceTemplateNotes.ItemClick += delegate (object s, ListItemClickEventArgs e)
            {
                // As with lines, the item must be an InvoiceTemplateNoteEntity for the cast to
                // succeed.
                ViewModel.EditInvoiceTemplateNote((InvoiceTemplateNoteEntity)e.Item);
            };

            _invoiceTemplateNotes.AddButtonClick += delegate (object s, EventArgs e)
            {
                ViewModel.AddNewInvoiceTemplateNote();
            };

            return _invoiceTemplateNotes;
        }

        /// <summary>
        /// Both audit fields are disabled, so CreatedBy and CreatedOn can be seen but not edited.
        /// </summary>
        private TableViewSection SetupAuditSection()
        {
            var auditSection = new TableViewSection(Context, AppStrings.AuditInformation);

            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };

            auditSection.Add(_createdBy);

            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };

            auditSection.Add(_createdOn);

            return auditSection;
        }

        /// <summary>
        /// Creates new Save and Cancel buttons on every call, replacing the old ones. Saving and
        /// cancelling go straight to the view model methods.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, ViewModel.Save);
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        /// <summary>
        /// Does nothing on tablets and other non-phone devices. On a phone it first clears the
        /// title and its bindings. It then binds the title to the template name only in portrait,
        /// so a phone in landscape shows no title.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Phone)
            {
                return;
            }

            ToolBar.Bindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
            {
                ToolBar.Bindings.Add("Title", () => ViewModel.Template, () => ViewModel.Template.TemplateName, BindingMode.OneWay);
            }
        }

        /// <summary>
        /// Flattens the items of every section, keeps only ListItemView rows, and takes the first
        /// one reporting HasErrors. If no row has an error the view stays where it is.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // Just scroll to the first error item
            var item = TableView.Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .FirstOrDefault(item => item.HasErrors);

            if (item == null)
            {
                return;
            }

            // Focus is cleared before scrolling, so an open editor does not hold the view at its
            // current position.
            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(item);
        }

        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// The base class handles the resize first. The title is then recomputed, so rotating a
        /// phone switches between a bound title and none.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        /// <summary>
        /// Screen data is sent before base.OnShow runs.
        /// </summary>
        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
    }
}
