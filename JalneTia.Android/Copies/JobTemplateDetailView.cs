/*
 * Shows and edits a job template as a scrolling table of sections. The sections are template info,
 * tasks, custom fields, staff, notes, optional tax and materials sections, audit details and, for
 * saved templates, a delete button. The Create* methods build the controls and keep them in
 * fields. OnBind, called from the constructor, then binds each field to ViewModel.Template and
 * subscribes to the view model's Saved and ValidationFailed events, which OnUnbind removes. The
 * Jobs_Job_TaxRate feature check controls both the creation and the binding of the tax and
 * materials controls, so the two checks must agree. Row clicks and add buttons in the list
 * sections call view-model methods.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using JalneTia.Framework;
using JalneTia.Framework.Bindings;
using JalneTia.Framework.Controls;
using JalneTia.Framework.Helpers;
using JalneTia.Framework.Interfaces;
using JalneTia.Framework.Views;

namespace JalneTia
{
    public sealed class JobTemplateDetailView : ToolBarTableView<JobTemplateDetailViewModel>, IBind
    {
        #region Initialization

        /// <summary>
        /// The Create* methods assign these control fields while the table is built, and OnBind
        /// reads them later. Each field stays null until its section exists.
        /// </summary>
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
        /// <summary>
        /// This field and the products, misc costs and materials total fields below are assigned
        /// only when Jobs_Job_TaxRate is enabled. Any use of them must sit behind the same check.
        /// </summary>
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
        /// Taken once from ColorHelper.CountTextColor in the field initializer, before the base
        /// constructor builds the table, and applied to the three read-only materials total rows.
        /// </summary>
        private readonly Color _textColor = ColorHelper.CountTextColor;

        public JobTemplateDetailView(MainActivity mainActivity, JobTemplateDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
            // OnBind reads the control fields, so the table sections must already exist when this
            // runs. Otherwise the Bindings.Add calls would dereference null fields.
            OnBind();
        }

        #endregion

        #region BindAndUnbind

        protected override void OnBind()
        {
            // These handlers are attached here and detached in OnUnbind, so the two must stay
            // paired.
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;

            // Both calls read the current ViewModel, so running them here rebuilds the Cancel and
            // Save buttons and the phone title each time the view is bound.
            UpdateToolBarButtons();
            UpdateToolBarTitle();

            _jobTemplateName.Bindings.Add("Text", ViewModel.Template, "JobTemplateName", BindingMode.TwoWay);
            _jobType.Bindings.Add("SelectedItem", ViewModel.Template, "JobType", BindingMode.TwoWay);
            _jobType2.Bindings.Add("SelectedItem", ViewModel.Template, "JobType2", BindingMode.TwoWay);
            _description.Bindings.Add("Text", ViewModel.Template, GetJobDescriptionBiding(), BindingMode.TwoWay);

            // Both properties follow the same flag in opposite directions. When CanUpdateTasks is
            // false, the add button hides and InvertedBooleanConverter makes the no-items hint
            // show instead.
            _tasksSection.Bindings.Add("IsAddButtonVisible", ViewModel.Template, "CanUpdateTasks", BindingMode.OneWay);
            _tasksSection.Bindings.Add("IsNoItemsHintVisible", ViewModel.Template, "CanUpdateTasks", BindingMode.OneWay, new InvertedBooleanConverter());
            _tasksSection.Bindings.Add("ItemsSource", ViewModel.Template, "JobTemplateTasks", BindingMode.OneWay);

            _custom1.Bindings.Add("Text", ViewModel.Template, "Custom1", BindingMode.TwoWay);
            _custom2.Bindings.Add("Text", ViewModel.Template, "Custom2", BindingMode.TwoWay);
            _custom3.Bindings.Add("Text", ViewModel.Template, "Custom3", BindingMode.TwoWay);
            _custom4.Bindings.Add("Text", ViewModel.Template, "Custom4", BindingMode.TwoWay);

            // The row displays StaffCaption. Choosing staff goes through ViewModel.SelectStaff
            // from the row's click handler.
            _staff.Bindings.Add("Text", ViewModel.Template, "StaffCaption", BindingMode.TwoWay);

            _notesSection.Bindings.Add("ItemsSource", ViewModel.Template, "JobTemplateNotes", BindingMode.OneWay);

            // This is the same check InitializeTableView uses to decide whether the tax and
            // materials controls exist. Without it, these lines would dereference null fields.
            if (AppSettings.IsFeatureEnabled(Feature.Jobs_Job_TaxRate))
            {
                _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
                _taxCalculationMethod.Bindings.Add("SelectedItem", ViewModel.Template, "TaxCalculationMethod", BindingMode.TwoWay);
                // The view model supplies the tax method choices. The staff role's
                // CanAccessReports flag sets whether this picker and the totals section below are
                // visible, and the bindings are added even when they are hidden.
                _taxCalculationMethod.IsVisible = AppContext.Current.StaffMember.Role.CanAccessReports;

                _productsSection.Bindings.Add("ItemsSource", ViewModel.Template, "JobTemplateProducts", BindingMode.OneWay);

                _miscCostsSection.Bindings.Add("ItemsSource", ViewModel.Template, "JobTemplateMiscCosts", BindingMode.OneWay);

                _materialsTotalsSection.IsVisible = AppContext.Current.StaffMember.Role.CanAccessReports;
                // The three totals are one-way and formatted by CurrencyToStringTypeConverter, so
                // they only display values already computed on the template.
                _materialsTotalCost.Bindings.Add("Text", ViewModel.Template, "MaterialsTotalCost", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                _materialsTotalAmount.Bindings.Add("Text", ViewModel.Template, "MaterialsTotalAmount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
                _materialsGrossProfit.Bindings.Add("Text", ViewModel.Template, "MaterialsGrossProfit", BindingMode.OneWay, new CurrencyToStringTypeConverter());
            }

            _createdBy.Bindings.Add("Text", ViewModel.Template, "CreatedBy", BindingMode.TwoWay);
            // DateTimeToStringTypeConverter shows CreatedOn as a short date and time.
            _createdOn.Bindings.Add("Text", ViewModel.Template, "CreatedOn", BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDateTime));
        }
        
        /// <summary>
        /// Chooses the template property the description editor binds to: FormattedDescription when
        /// the Documents feature is on, Description otherwise. The check uses FeatureToggleHelper,
        /// not the AppSettings check that controls the tax sections.
        /// </summary>
        private string GetJobDescriptionBiding()
        {
            if (FeatureToggleHelper.IsFeatureEnabled(Feature.Documents))
            {
                return "FormattedDescription";
            }

            return "Description";
        }

        protected override void OnUnbind()
        {
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;

            base.OnUnbind();
        }

        #endregion

        #region ToolBar

        /// <summary>
        /// The toolBar parameter is not used. The buttons are set on the ToolBar property, the same
        /// way UpdateToolBarButtons does when OnBind calls it again and after a save.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            UpdateToolBarButtons();
        }
        
        /// <summary>
        /// Creates new Cancel and Save button instances each time, replacing whatever the toolbar
        /// held. It runs on initialization, on bind and after every Saved event.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, ViewModel.Save);
        }

        private void UpdateToolBarTitle()
        {
            // On any device other than a phone, the toolbar title is left as it is.
            if (DeviceType != DeviceType.Phone) return;

            // Clearing all toolbar bindings first keeps an earlier title binding from overwriting
            // the null title. On a phone in portrait the title stays empty; in landscape it
            // follows TemplateName.
            ToolBar.Bindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                ToolBar.Bindings.Add("Title", ViewModel.Template, "TemplateName", BindingMode.OneWay);
            }
        }

        #endregion

        #region TableView

        protected override void InitializeTableView(TableView tableView)
        {
            // Sections appear in the order they are added: info, tasks, custom information, staff,
            // notes, then the optional materials group, audit and delete.
            tableView.Sections.Add(CreateJobTemplateInfoSection());
            tableView.Sections.Add(CreateTasksSection());
            tableView.Sections.Add(CreateCustomInfoSection());
            tableView.Sections.Add(CreateStaffSection());
            tableView.Sections.Add(CreateNotesSection());

            if (AppSettings.IsFeatureEnabled(Feature.Jobs_Job_TaxRate))
            {
                tableView.Sections.Add(CreateMaterialsSections());
            }

            tableView.Sections.Add(CreateAuditSection());

            // Only an existing template gets a delete button. For a New template the table ends
            // with the audit section.
            if (ViewModel.Template.EntityState != EntityState.New)
            {
                var deleteButton = new ListButton(Context, SystemButtonType.Delete, async () => await ViewModel.Delete());
                tableView.Sections.Add(new TableViewSection(Context) { deleteButton });
            }
        }

        private TableViewSection CreateJobTemplateInfoSection()
        {
            // End gravity aligns the typed name to the trailing edge of the row.
            _jobTemplateName = new ListLabelledEditText(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required,
                Gravity = GravityFlags.End,
            };
            // Both job type pickers draw from the active types in MellatraDomainContext.Default.
            // AllowUnselect lets the user clear the choice back to none, and the labels come from
            // system options.
            _jobType = new ListPickList(Context, AppContext.Current.SystemOptions.JobTypeDisplayName)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveJobTypes,
                DisplayPath = "Description",
                AllowUnselect = true,
            };
            _jobType2 = new ListPickList(Context, AppContext.Current.SystemOptions.JobType2DisplayName)
            {
                ItemsSource = MellatraDomainContext.Default.ActiveJobType2s,
                DisplayPath = "Description",
                AllowUnselect = true,
            };
            // The factory returns the editor as an interface, so its Android view is added to the
            // section through GetView rather than directly.
            _description = MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            _description.Orientation = Orientation.Vertical;

            // The header fills AppStrings.ItemTemplateInfo with the template type name taken from
            // JobTemplateEntity.
            var section = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(JobTemplateEntity))))
            {
                _jobTemplateName,
                _jobType,
                _jobType2,
                _description.GetView(),
            };

            return section;
        }

        private TableViewSection CreateTasksSection()
        {
            // The add button and the no-items hint are not set here; the CanUpdateTasks bindings
            // in OnBind control them.
            _tasksSection = new TableViewListSection(Context, AppStrings.JobTasks, true)
            {
                IsHeaderVisible = true,
                NoItemsHint = AppStrings.NoJobTasks,
                AddButtonText = AppStrings.AddNewJobTask,
            };
            // Each row is rendered by JobTemplateTaskListItemView. Clicked items are cast to
            // JobTemplateTaskEntity, so the bound JobTemplateTasks must hold only that type.
            _tasksSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateTaskListItemView);
            _tasksSection.ItemClick += (s, e) => ViewModel.EditJobTemplateTask((JobTemplateTaskEntity) e.Item);
            _tasksSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateTask();

            return _tasksSection;
        }

        private TableViewSection CreateCustomInfoSection()
        {
            _custom1 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom1DisplayName);
            _custom2 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom2DisplayName);
            _custom3 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom3DisplayName);
            _custom4 = new ListLabelledEditText(Context, AppContext.Current.SystemOptions.JobCustom4DisplayName);

            var section = new TableViewSection(Context, AppStrings.CustomInformation)
            {
                _custom1,
                _custom2,
                _custom3,
                _custom4,
            };

            return section;
        }

        private TableViewSection CreateStaffSection()
        {
            _staff = new ListTextView(Context);
            // Staff whose role can dispatch jobs get an enabled row with an arrow. Everyone else
            // sees a disabled row with no accessory.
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

            var section = new TableViewSection(Context, AppStrings.Staff)
            {
                _staff,
            };

            return section;
        }

        private TableViewSection CreateNotesSection()
        {
            // Unlike the tasks section, notes always show the add button and never the no-items
            // hint.
            _notesSection = new TableViewListSection(Context, AppStrings.Notes, true)
            {
                NoItemsHint = AppStrings.NoJobNotes,
                AddButtonText = AppStrings.AddNewJobNote,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false,
            };
            _notesSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateNoteListItemView);
            // Clicked items are cast to JobTemplateNoteEntity, so the items bound from
            // JobTemplateNotes must be of that type.
            _notesSection.ItemClick += (s, e) => ViewModel.EditJobTemplateNote((JobTemplateNoteEntity)e.Item);
            _notesSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateNote();

            return _notesSection;
        }

        /// <summary>
        /// Builds four sections that are returned together: the tax calculation picker, products,
        /// misc costs and totals. The picker's ItemsSource is left empty here and filled in OnBind.
        /// </summary>
        private TableViewSectionCollection CreateMaterialsSections()
        {
            var sections = new TableViewSectionCollection();

            var taxRateSection = new TableViewSection(Context, AppStrings.TaxRate);
            sections.Add(taxRateSection);

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description",
                IsEnabled = true,
            };
            taxRateSection.Add(_taxCalculationMethod);

            _productsSection = new TableViewListSection(Context, AppStrings.JobProducts, true)
            {
                NoItemsHint = AppStrings.NoJobProducts,
                AddButtonText = AppStrings.AddJobProduct,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false,
            };
            _productsSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateProductListItemView);
            _productsSection.ItemClick += (s, e) => ViewModel.EditJobTemplateProduct((JobTemplateProductEntity)e.Item);
            _productsSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateProduct();
            sections.Add(_productsSection);

            _miscCostsSection = new TableViewListSection(Context, AppStrings.JobMiscCosts, true)
            {
                NoItemsHint = AppStrings.NoJobMiscCost,
                AddButtonText = AppStrings.AddJobMiscCost,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false,
            };
            _miscCostsSection.GetItemViewType += (s, e) => e.ViewType = typeof(JobTemplateMiscCostListItemView);
            _miscCostsSection.ItemClick += (s, e) => ViewModel.EditJobTemplateMiscCost((JobTemplateMiscCostEntity)e.Item);
            _miscCostsSection.AddButtonClick += (s, e) => ViewModel.AddNewJobTemplateMiscCost();
            sections.Add(_miscCostsSection);

            // The totals section only holds three read-only rows; no item view type, click or add
            // handler is attached to it.
            _materialsTotalsSection = new TableViewListSection(Context, AppStrings.Costs, true);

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
            // Both audit rows are disabled, so the entered-by and entered-on values cannot be
            // edited in the form.
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false,
            };
            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false,
            };

            var section = new TableViewSection(Context, AppStrings.AuditInformation)
            {
                _createdBy,
                _createdOn,
            };

            return section;
        }

        #endregion

        #region ViewModel event handlers

        /// <summary>
        /// Flattens every section's items in table order and keeps only ListItemView rows, so the
        /// first row with HasErrors is the topmost invalid field. For example, an error on the
        /// template name in the first section is chosen over an error in the custom fields.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            // scroll to the first item with an error
            var focusable = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>();
            var firstError = focusable.FirstOrDefault(item => item.HasErrors);

            // When no row reports errors, focus and scroll position stay unchanged.
            if (firstError == null) return;

            this.ClearCurrentFocus();
            TableView.SmoothScrollToItem(firstError);
        }

        /// <summary>
        /// After a save the toolbar buttons are rebuilt, so they again point at the view model's
        /// Cancel and Save.
        /// </summary>
        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        #endregion
    }
}
