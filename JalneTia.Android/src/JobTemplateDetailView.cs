/*
 * Builds the editing screen for one job template as a table of sections and binds each row to the
 * template held by the view model. InitializeTableView creates the rows and stores them in fields,
 * choosing sections by feature access, the materials setting and the current staff role. OnBind
 * later wires those same fields to template properties, so both must apply identical conditions or
 * OnBind will touch rows that were never created. Toolbar Save and Cancel call into the view
 * model, and its Saved and ValidationFailed events come back to refresh the toolbar or scroll to
 * the first row with errors.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;
using System;
using System.Linq;
using System.Runtime.Versioning;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia
{
    public sealed class JobTemplateDetailView : ToolBarTableView<JobTemplateDetailViewModel>, IBind
    {
        /// <summary>
        /// Read by InitializeTableView and the Create methods while the sections are built, so it
        /// has to be assigned in InitializeServices before the table exists; OnBind reads it again
        /// with the same checks.
        /// </summary>
        private IFeatureAccessService _featureAccessService;
        private ListLabelledEditText _jobTemplateName;
        private ListPickList _jobType;
        private ListPickList _jobType2;
        private IMultilineTextEditor _description;
        private TableViewListSection _tasksSection;
        private ListLabelledEditText _custom1;
        private ListLabelledEditText _custom2;
        private ListLabelledEditText _custom3;
        private ListLabelledEditText _custom4;
        private ListTextView _staff;
        private TableViewListSection _notesSection;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _productsSection;
        private TableViewListSection _miscCostsSection;
        private TableViewListSection _materialsTotalsSection;
        private ListLabelledTextView _materialsTotalCost;
        private ListLabelledTextView _materialsTotalAmount;
        private ListLabelledTextView _materialsGrossProfit;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;
        /// <summary>
        /// Set in the field initializer, before the base constructor builds the table through
        /// InitializeTableView and its total rows take this colour.
        /// </summary>
        private readonly Color _textColor = ColorHelper.CountTextColor;


        /// <summary>
        /// OnBind runs here, after the base constructor, so every row field it binds must already
        /// have been set by the table build; OnUnbind removes the event handlers it adds.
        /// </summary>
        public JobTemplateDetailView(MainActivity mainActivity, JobTemplateDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            OnBind();
        }

        /// <summary>
        /// Assigns the feature service that the section builders and OnBind both query; if it were
        /// left null, the first feature check would throw a NullReferenceException.
        /// </summary>
        protected override void InitializeServices()
        {
            base.InitializeServices();

            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
        }

        /// <summary>
        /// Each binding names a template property as a string, so renaming a property on the
        /// template needs the matching string changed here too.
        /// </summary>
        protected override void OnBind()
        {
            // These handlers are removed in OnUnbind; without that removal the view model's events
            // would keep this view reachable.
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;

            UpdateToolBarButtons();
            UpdateToolBarTitle();

            _jobTemplateName.LegacyBindings.Add("Text", ViewModel.Template, "JobTemplateName");

            // Same check as in InitializeTableView; without it _jobType and _jobType2 would be
            // null here, because their rows were never created.
            if (_featureAccessService.IsCustomJobValuesAvailable())
            {
                _jobType.LegacyBindings.Add("SelectedItem", ViewModel.Template, "JobType");
                _jobType2.LegacyBindings.Add("SelectedItem", ViewModel.Template, "JobType2");
            }

            _description.LegacyBindings.Add("Text", ViewModel.Template, "FormattedDescription");

            if (_featureAccessService.IsJobTasksAvailable())
            {
                // The add button and the no-items hint follow the same flag in opposite
                // directions: with CanUpdateTasks true the add button shows and the hint hides,
                // and with false the button hides and the hint shows.
                _tasksSection.LegacyBindings.Add("IsAddButtonVisible", ViewModel.Template, "CanUpdateTasks", LegacyBindingMode.OneWay);
                _tasksSection.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel.Template, "CanUpdateTasks", LegacyBindingMode.OneWay, converter: new InvertedBooleanConverter());
                _tasksSection.LegacyBindings.Add("ItemsSource", ViewModel.Template, "JobTemplateTasks", LegacyBindingMode.OneWay);
            }

            if (_featureAccessService.IsCustomJobValuesAvailable())
            {
                _custom1.LegacyBindings.Add("Text", ViewModel.Template, "Custom1");
                _custom2.LegacyBindings.Add("Text", ViewModel.Template, "Custom2");
                _custom3.LegacyBindings.Add("Text", ViewModel.Template, "Custom3");
                _custom4.LegacyBindings.Add("Text", ViewModel.Template, "Custom4");
            }

            _staff.LegacyBindings.Add("Text", ViewModel.Template, "StaffCaption");

            _notesSection.LegacyBindings.Add("ItemsSource", ViewModel.Template, "JobTemplateNotes", LegacyBindingMode.OneWay);

            if (AppSettings.IsFeatureEnabled(Feature.Materials))
            {
                _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
                _taxCalculationMethod.LegacyBindings.Add("SelectedItem", ViewModel.Template, "TaxCalculationMethod");
                // The picker and the totals section are hidden from staff whose role lacks
                // CanAccessReports, but they stay bound even when hidden.
                _taxCalculationMethod.IsVisible = AppContext.Current.StaffMember.Role.CanAccessReports;

                _productsSection.LegacyBindings.Add("ItemsSource", ViewModel.Template, "JobTemplateProducts", LegacyBindingMode.OneWay);

                _miscCostsSection.LegacyBindings.Add("ItemsSource", ViewModel.Template, "JobTemplateMiscCosts", LegacyBindingMode.OneWay);

                _materialsTotalsSection.IsVisible = AppContext.Current.StaffMember.Role.CanAccessReports;
                // All three totals are one-way bindings formatted as currency; the rows themselves
                // are disabled in CreateMaterialsSections, so they only display values.
                _materialsTotalCost.LegacyBindings.Add("Text", ViewModel.Template, "MaterialsTotalCost", LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                _materialsTotalAmount.LegacyBindings.Add("Text", ViewModel.Template, "MaterialsTotalAmount", LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
                _materialsGrossProfit.LegacyBindings.Add("Text", ViewModel.Template, "MaterialsGrossProfit", LegacyBindingMode.OneWay, converter: new CurrencyToStringTypeConverter());
            }

            _createdBy.LegacyBindings.Add("Text", ViewModel.Template, "CreatedBy");
            // CreatedOn is shown in the short date-time format and is never written back.
            _createdOn.LegacyBindings.Add("Text", ViewModel.Template, "CreatedOn", LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.Short));
        }

        protected override void OnUnbind()
        {
            // Detaches the handlers added in OnBind before the base class unbinds.
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;

            base.OnUnbind();
        }

        /// <summary>
        /// Installs the same Cancel and Save buttons that OnBind and the Saved handler install;
        /// each call replaces the previous ones.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// Creates fresh buttons on every call and assigns them to the left and right slots,
        /// replacing whatever was there, so repeated calls never add extra buttons.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.Save);
        }

        private void UpdateToolBarTitle()
        {
            // On devices other than phones the toolbar title is left untouched.
            if (DeviceType != DeviceType.Phone)
                return;

            // Clearing all toolbar bindings and the title first means repeated calls never stack a
            // second Title binding; in portrait the title stays empty, and in landscape it follows
            // the template's TemplateName.
            ToolBar.LegacyBindings.Clear();
            ToolBar.Title = null;
            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
                ToolBar.LegacyBindings.Add("Title", ViewModel.Template, "TemplateName", LegacyBindingMode.OneWay);
        }

        /// <summary>
        /// Sections are added in display order: info, tasks, custom values, staff, notes,
        /// materials, audit, then delete. The optional sections use the same conditions as OnBind,
        /// which relies on their fields being set.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            tableView.Sections.Add(CreateJobTemplateInfoSection());

            if (_featureAccessService.IsJobTasksAvailable())
                tableView.Sections.Add(CreateTasksSection());
            if (_featureAccessService.IsCustomJobValuesAvailable())
                tableView.Sections.Add(CreateCustomInfoSection());

            tableView.Sections.Add(CreateStaffSection());

            tableView.Sections.Add(CreateNotesSection());

            if (AppSettings.IsFeatureEnabled(Feature.Materials))
                tableView.Sections.Add(CreateMaterialsSections());

            tableView.Sections.Add(CreateAuditSection());

            // A template whose EntityState is Added gets no Delete section; every other state
            // shows one.
            if (ViewModel.Template.EntityState != EntityState.Added)
            {

                ListButton deleteButton = new ListButton(Context, SystemButtonType.Delete, async () => await ViewModel.Delete());
                tableView.Sections.Add(new TableViewSection(Context) { deleteButton });
            }
        }

        private TableViewSection CreateJobTemplateInfoSection()
        {
            // The section title is made by putting the template type name for JobTemplateEntity
            // into the ItemTemplateInfo format string.
            var result = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(JobTemplateEntity))));

            // The hint shows the Required text while the name is empty, and the text is aligned to
            // the end of the row.
            _jobTemplateName = new ListLabelledEditText(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required,
                Gravity = GravityFlags.End,
            };
            result.Add(_jobTemplateName);

            if (_featureAccessService.IsCustomJobValuesAvailable())
            {
                // Both job type pickers list only active job types and show each item's
                // Description. They allow the selection to be cleared, and their labels come from
                // the system options.
                _jobType = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveJobTypes,
                    DisplayPath = "Description",
                    AllowUnselect = true,
                };
                result.Add(_jobType);

                _jobType2 = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName)
                {
                    ItemsSource = MellatraDomainContext.Default.ActiveJobType2s,
                    DisplayPath = "Description",
                    AllowUnselect = true,
                };
                result.Add(_jobType2);
            }

            // _description is typed as the interface, so the concrete editor's view is added to
            // the section through GetView rather than directly.
            _description = new ListLabelledRichTextEditor(Context, AppStrings.Description);
            _description.TextAssistantEntityType = EntityType.Quote;
            _description.TextAssistantTaskContext = TaskContext.Description;
            _description.IsMultiline = true;
            _description.EntrySize = MultilineEntrySize.Medium;
            _description.Orientation = Orientation.Vertical;

            result.Add(_description.GetView());

            return result;
        }

        private TableViewSection CreateTasksSection()
        {
            _tasksSection = new TableViewListSection(Context, AppStrings.JobTasks, true)
            {
                IsHeaderVisible = true,
                NoItemsHint = AppStrings.NoJobTasks,
                AddButtonText = AppStrings.AddNewJobTask
            };
            // Every task row is drawn by JobTemplateTaskListItemView, and a click casts the item
            // to JobTemplateTaskEntity, so the bound JobTemplateTasks collection must hold only
            // that type.
            _tasksSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateTaskListItemView);
            _tasksSection.ItemClick += (s, e) => ViewModel.EditJobTemplateTask((JobTemplateTaskEntity)e.Item);
            _tasksSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateTask();
            return _tasksSection;
        }

        private TableViewSection CreateCustomInfoSection()
        {
            // Each field is labelled with the display name configured for that custom slot, so the
            // labels follow the system options rather than fixed strings.
            _custom1 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
            _custom2 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
            _custom3 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
            _custom4 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);

            return new TableViewSection(Context, AppStrings.CustomInformation) { _custom1, _custom2, _custom3, _custom4 };
        }

        private TableViewSection CreateStaffSection()
        {
            _staff = new ListTextView(Context);
            // Only roles that can dispatch jobs get an enabled staff row with an arrow; other
            // roles see the row disabled with no accessory. The click handler is attached either
            // way.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                _staff.IsEnabled = true;
                _staff.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            }
            else
            {
                _staff.IsEnabled = false;
                _staff.RightItemAccessoryType = ListItemAccessoryType.Gone;
            }
            _staff.ItemClick += (s, e) => ViewModel.SelectStaff();

            return new TableViewSection(Context, JobHelper.GetStaffMemberPickerTitle())
            {
                _staff
            };
        }

        private TableViewSection CreateNotesSection()
        {
            // Unlike the tasks section, the notes add button is always shown and the empty-list
            // hint is always hidden; neither is bound.
            _notesSection = new TableViewListSection(Context, AppStrings.Notes, true)
            {
                NoItemsHint = AppStrings.NoJobNotes,
                AddButtonText = AppStrings.AddNewJobNote,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };
            _notesSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateNoteListItemView);
            _notesSection.ItemClick += (s, e) => ViewModel.EditJobTemplateNote((JobTemplateNoteEntity)e.Item);
            _notesSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateNote();

            return _notesSection;
        }

        /// <summary>
        /// Builds four sections in this order: tax rate, products, misc costs and totals. They are
        /// returned together so that InitializeTableView adds them as one group.
        /// </summary>
        private TableViewSectionCollection CreateMaterialsSections()
        {
            var sections = new TableViewSectionCollection();

            TableViewSection taxRateSection = new TableViewSection(Context, AppStrings.TaxRate);
            sections.Add(taxRateSection);

            // Its ItemsSource is left unset here; OnBind assigns ViewModel.TaxCalculationMethods.
            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description",
                IsEnabled = true
            };
            taxRateSection.Add(_taxCalculationMethod);

            _productsSection = new TableViewListSection(Context, AppStrings.JobProducts, true)
            {
                NoItemsHint = AppStrings.NoJobProducts,
                AddButtonText = AppStrings.AddJobProduct,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };
            // Row clicks cast the item to JobTemplateProductEntity, so the products collection
            // must hold only that type.
            _productsSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateProductListItemView);
            _productsSection.ItemClick += (s, e) => ViewModel.EditJobTemplateProduct((JobTemplateProductEntity)e.Item);
            _productsSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateProduct();
            sections.Add(_productsSection);

            _miscCostsSection = new TableViewListSection(Context, AppStrings.JobMiscCosts, true)
            {
                NoItemsHint = AppStrings.NoJobMiscCost,
                AddButtonText = AppStrings.AddJobMiscCost,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };
            // Rows are drawn by JobTemplateMiscCostListItemView, whose OnBind casts the item to
            // JobTemplateMiscCostEntity, the same cast as in ItemClick.
            _miscCostsSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateMiscCostListItemView);
            _miscCostsSection.ItemClick += (s, e) => ViewModel.EditJobTemplateMiscCost((JobTemplateMiscCostEntity)e.Item);
            _miscCostsSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateMiscCost();
            sections.Add(_miscCostsSection);

            // The totals use the same list-section type but are filled with fixed rows instead of
            // an items source.
            _materialsTotalsSection = new TableViewListSection(Context, AppStrings.Costs, true);

            // These are disabled display rows coloured with _textColor; their text comes only from
            // the one-way currency bindings in OnBind.
            _materialsTotalCost = new ListLabelledTextView(Context, AppStrings.MaterialsTotalCost)
            {
                TextColor = _textColor,
                IsEnabled = false
            };
            _materialsTotalsSection.Add(_materialsTotalCost);

            _materialsTotalAmount = new ListLabelledTextView(Context, AppStrings.MaterialsTotalAmount)
            {
                TextColor = _textColor,
                IsEnabled = false
            };
            _materialsTotalsSection.Add(_materialsTotalAmount);

            _materialsGrossProfit = new ListLabelledTextView(Context, AppStrings.MaterialsGrossProfit)
            {
                TextColor = _textColor,
                IsEnabled = false
            };
            _materialsTotalsSection.Add(_materialsGrossProfit);

            sections.Add(_materialsTotalsSection);

            return sections;
        }

        private TableViewSection CreateAuditSection()
        {
            // Both audit rows are disabled and only show the values bound in OnBind.
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };

            return new TableViewSection(Context, AppStrings.AuditInformation) { _createdBy, _createdOn };
        }

        /// <summary>
        /// Walks every section's items in display order and picks the first ListItemView that
        /// reports errors. Items of other types are skipped, and if none has errors nothing
        /// happens. For example, errors on the name row and on a custom value row scroll to the
        /// name row, because the info section comes first.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var itemWithError = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);
            if (itemWithError == null) return;

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(itemWithError);
        }

        /// <summary>
        /// Rebuilds the toolbar buttons after a save; the title is not refreshed here.
        /// </summary>
        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }
    }
}
