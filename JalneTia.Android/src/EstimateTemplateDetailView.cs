/*
 * Builds the Android editing screen for an estimate template as a table of sections. The sections
 * are template details, ungrouped lines, one header, lines and totals trio per non-empty line
 * group, estimate totals, notes, audit fields and, for a template that is not newly added, a
 * delete button. The controls are created by the Setup methods, then OnBind links them to the view
 * model with legacy bindings and subscribes to its events. On a reload, a closed line editor or a
 * tablet cancel with pending changes, the group sections are removed, pushed into stacks by type
 * and reused while the table is rebuilt from the template's line groups. The toolbar buttons are
 * rebuilt after a save, and the tablet title is re-evaluated when the view's size changes.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.DependencyInjection;
using NativeMedia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia
{
    public class EstimateTemplateDetailView : ToolBarTableView<EstimateTemplateDetailViewModel>
    {
        /// <summary>
        /// These control fields are assigned only in the Setup methods, so they are null until
        /// InitializeTableView has run and must exist before OnBind adds bindings to them.
        /// </summary>
        private ListLabelledEditText _templateName;
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _totalsSection;
        private TableViewListSection _estimateTemplateNotes;
        private TableViewListSection _estimateTemplateLinesNoGroupSection;
        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;

        //HACK: There is an issue where adding multiple sections/items causes a delay every time a new section is added because the table
        //      view cannnot use the cached views (because they are not compatible with view type changes, the same view is used for an item view type).
        //      This temporarity fixes the delay by caching the expensive sections and removing/re-adding them.
        private List<TableViewSection> _estimateTemplateLinesSections = new List<TableViewSection>();

        /// <summary>
        /// These are pools of group sections taken out of the table. Each rebuild pushes removed
        /// sections here by type, and CreateEstimateTemplateLinesSections pops from them before
        /// creating anything new. A reused section keeps the event handlers it was given when first
        /// built.
        /// </summary>
        private Stack<EstimateTemplateLinesSection> _cachedEstimateTemplateLinesSections = new Stack<EstimateTemplateLinesSection>();
        private Stack<EstimateTemplateLinesHeaderSection> _cachedEstimateTemplateLinesHeaderSections = new Stack<EstimateTemplateLinesHeaderSection>();
        private Stack<EstimateTemplateLinesTotalsSection> _cachedEstimateTemplateLinesTotalsSections = new Stack<EstimateTemplateLinesTotalsSection>();

        #region Constructors

        public EstimateTemplateDetailView(MainActivity mainActivity, EstimateTemplateDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            // OnBind dereferences every control field, so the Setup methods must already have run
            // by the time this call is made.
            OnBind();
        }

        #endregion Constructors

        #region Methods

        protected override void OnBind()
        {
            // Each handler subscribed here is removed in OnUnbind. Add any new subscription in
            // both places, or the view model will keep referencing a discarded view.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.Cancelled += ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateTemplateLineView += ViewModelAfterCloseEstimateTemplateLineView;
            ViewModel.EstimateTemplateReloaded += ViewModelEstimateTemplateReloaded;

            UpdateToolBarButtons();
            UpdateToolBarTitle();

            // TwoWay bindings write edits of the name, description, tax method and creator back to
            // the template. The totals, notes and creation date are bound OneWay and are only
            // displayed here.
            _templateName.LegacyBindings.Add("Text", ViewModel.Template, "EstimateTemplateName", LegacyBindingMode.TwoWay);
            _description.LegacyBindings.Add("Text", ViewModel.Template, "FormattedDescription", LegacyBindingMode.TwoWay);
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.LegacyBindings.Add("SelectedItem", ViewModel.Template, "TaxCalculationMethod", LegacyBindingMode.TwoWay);
            _totalsSection.LegacyBindings.Add("ItemsSource", ViewModel.Template, "TotalItems", LegacyBindingMode.OneWay);

            // Group sections are built before the NotifyItemsChanged call below, so the first
            // refresh already includes them.
            UpdateEstimateTemplateLineTableViewSections();

            _estimateTemplateNotes.LegacyBindings.Add("ItemsSource", ViewModel.Template, "EstimateTemplateNotes", LegacyBindingMode.OneWay);
            _createdBy.LegacyBindings.Add("Text", ViewModel.Template, "CreatedBy", LegacyBindingMode.TwoWay);
            // The creation date is shown as text through the converter using the Normal date
            // format.
            _createdOn.LegacyBindings.Add("Text", ViewModel.Template, "CreatedOn", LegacyBindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.Normal));

            // A single refresh runs after all bindings are in place, and then the list is scrolled
            // to its top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        protected override void OnUnbind()
        {
            // Mirrors the subscriptions made in OnBind one for one.
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.Cancelled -= ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateTemplateLineView -= ViewModelAfterCloseEstimateTemplateLineView;
            ViewModel.EstimateTemplateReloaded -= ViewModelEstimateTemplateReloaded;

            base.OnUnbind();
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // This order matters. UpdateEstimateTemplateLineTableViewSections inserts group
            // sections at index 2, which relies on the details section being at 0 and the
            // ungrouped lines section at 1.
            tableView.Sections.Add(SetupDetailSection());
            tableView.Sections.Add(SetupLinesSection());
            tableView.Sections.Add(SetupTotalsSection());
            tableView.Sections.Add(SetupNotesSection());
            tableView.Sections.Add(SetupAuditSection());

            // The delete section is added last, and only for a template whose state is not Added.
            if (ViewModel.Template.EntityState != EntityState.Added)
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
            var section = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(EstimateTemplateEntity))));

            _templateName = new ListLabelledEditText(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required,
                Gravity = GravityFlags.End
            };
            section.Add(_templateName);

            _description = new ListLabelledRichTextEditor(Context, AppStrings.Description)
            {
                TextAssistantEntityType = EntityType.Quote,
                TextAssistantTaskContext = TaskContext.Description,
                IsMultiline = true,
                EntrySize = MultilineEntrySize.Large,
                Orientation = Orientation.Vertical,
                IsEnabled = true
            };
            section.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = "Description",
                IsEnabled = true
            };
            section.Add(_taxCalculationMethod);

            return section;
        }

        private TableViewSection SetupLinesSection()
        {
            _estimateTemplateLinesNoGroupSection = new TableViewListSection(Context, AppStrings.EstimateLines, true)
            {
                AddButtonText = AppStrings.AddNewEstimateLine,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };
            // Every ungrouped item uses EstimateTemplateLineListItemView, and clicks cast the item
            // to EstimateTemplateLineEntity, so this section's ItemsSource must hold only line
            // entities.
            _estimateTemplateLinesNoGroupSection.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(EstimateTemplateLineListItemView);
            };
            _estimateTemplateLinesNoGroupSection.ItemClick += (s, e) =>
            {
                ViewModel.EditEstimateTemplateLine((EstimateTemplateLineEntity)e.Item);
            };
            _estimateTemplateLinesNoGroupSection.AddButtonClick += (s, e) =>
            {
                ViewModel.AddNewEstimateTemplateLine();
            };

            return _estimateTemplateLinesNoGroupSection;
        }

        private TableViewListSection SetupTotalsSection()
        {
            _totalsSection = new TableViewListSection(Context, AppStrings.EstimateTotals, true);
            // Each total item is drawn with TotalItemListItemView. This list's items come from the
            // OneWay TotalItems binding.
            _totalsSection.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(TotalItemListItemView);
            };

            return _totalsSection;
        }

        private TableViewListSection SetupNotesSection()
        {
            // The no-items hint text is set, but the hint is hidden. Clicks and the add button
            // hand the work to the view model's note editing.
            _estimateTemplateNotes = new TableViewListSection(Context, AppStrings.EstimateNotes, true)
            {
                AddButtonText = AppStrings.AddNewEstimateNote,
                NoItemsHint = AppStrings.NoEstimateNotes,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };
            _estimateTemplateNotes.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(EstimateTemplateNoteListItemView);
            };
            _estimateTemplateNotes.ItemClick += (s, e) =>
            {
                ViewModel.EditEstimateTemplateNote((EstimateTemplateNoteEntity)e.Item);
            };
            _estimateTemplateNotes.AddButtonClick += (s, e) =>
            {
                ViewModel.AddNewEstimateTemplateNote();
            };

            return _estimateTemplateNotes;
        }

        private TableViewSection SetupAuditSection()
        {
            var section = new TableViewSection(Context, AppStrings.AuditInformation);

            // Both audit fields are disabled, so they act as read-only text.
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy)
            {
                IsEnabled = false
            };
            section.Add(_createdBy);

            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn)
            {
                IsEnabled = false
            };
            section.Add(_createdOn);

            return section;
        }

        private void UpdateEstimateTemplateLineTableViewSections()
        {
            // Ungrouped lines go straight into the fixed section, and only grouped lines get
            // sections of their own below it.
            _estimateTemplateLinesNoGroupSection.ItemsSource = ViewModel.Template.EstimateTemplateLinesWithNoGroup;

            //Suspend to improve performance
            TableView.SuspendItemsChanged();

            // Resume is called in finally, so a failure while rebuilding cannot leave the table's
            // change notifications suspended.
            try
            {
                //Remove existing estimate template line item group sections
                foreach (TableViewSection section in _estimateTemplateLinesSections.ToList())
                {
                    // The loop iterates a copy because the list itself is edited inside the loop.
                    // Each section leaves both the table and the list before it is pooled.
                    TableView.Sections.Remove(section);
                    _estimateTemplateLinesSections.Remove(section);

                    // The list only ever holds the three nested section types, so anything that is
                    // not a lines or header section is treated as a totals section. The cast in
                    // the default branch would throw if another type were added to the list.
                    switch (section)
                    {
                        case EstimateTemplateLinesSection s:
                            _cachedEstimateTemplateLinesSections.Push(s);
                            break;

                        case EstimateTemplateLinesHeaderSection s:
                            _cachedEstimateTemplateLinesHeaderSections.Push(s);
                            break;

                        default:
                            _cachedEstimateTemplateLinesTotalsSections.Push((EstimateTemplateLinesTotalsSection)section);
                            break;
                    }
                }

                //Create a new sections for each estimate template line item group
                foreach (var estimateTemplateLineGroup in ViewModel.Template.EstimateTemplateLineGroups)
                {
                    // The lines are materialized once. A group with no lines gets no sections at
                    // all, not even a header.
                    var estimateLines = estimateTemplateLineGroup.EstimateTemplateLines.ToList();
                    if (estimateLines.Count() > 0)
                    {
                        CreateEstimateTemplateLinesSections(estimateLines, estimateTemplateLineGroup, _estimateTemplateLinesSections);
                    }
                }

                //Add the new sections - insert so they display under the estimate template line section (e.g. against line items which have no group)
                var insertIndex = 2;
                // Starting at 2 places the group sections directly after the ungrouped lines
                // section. For example, two non-empty named groups give six sections at indexes 2
                // to 7, which moves the estimate totals section from 2 to 8.
                foreach (TableViewSection section in _estimateTemplateLinesSections)
                {
                    TableView.Sections.Insert(insertIndex, section);
                    insertIndex++;
                }
            }
            finally
            {
                //Resume
                TableView.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Appends a header, a lines section and, for a non-null group, a totals section to
        /// sections, reusing pooled instances first. A null group produces a disabled header
        /// captioned with the estimate lines label and no totals section, so either two or three
        /// sections are added.
        /// </summary>
        private void CreateEstimateTemplateLinesSections(IEnumerable<EstimateTemplateLineEntity> estimateTemplateLines, EstimateTemplateLineGroupEntity estimateTemplateLineGroup, List<TableViewSection> sections)
        {
            EstimateTemplateLinesHeaderSection headerSection;
            ListTextView estimateTemplateLinesHeaderListTextView;
            
            // Pooled headers keep the ListTextView and click handler from when they were built, so
            // only their content is refreshed below.
            if (_cachedEstimateTemplateLinesHeaderSections.Count > 0)
            {
                headerSection = _cachedEstimateTemplateLinesHeaderSections.Pop();
            }
            else
            {
                headerSection = new EstimateTemplateLinesHeaderSection(Context)
                {
                    IsHeaderVisible = false
                };

                var headerItemView = new ListTextView(Context)
                {
                    Gravity = GravityFlags.CenterHorizontal,
                    BackgroundColor = ColorHelper.Aluminium // Background color changes back to transparent after onclick
                };
                // The handler reads the group from the clicked view's Data rather than a captured
                // variable. This way a reused header opens whichever group it was most recently
                // assigned.
                headerItemView.ItemClick += (s, e) =>
                    ViewModel.EditEstimateTemplateLineGroup((EstimateTemplateLineGroupEntity)((ListTextView)s).Data);
                headerSection.Add(headerItemView);
            }

            // New and reused headers both hold a single ListTextView at index 0. Its state is
            // reset here for the current group.
            estimateTemplateLinesHeaderListTextView = (ListTextView)headerSection.Items[0];
            estimateTemplateLinesHeaderListTextView.BackgroundColor = ColorHelper.Aluminium; // Background color changes back to transparent after onclick
            // Clearing first drops the DisplayName binding to the group this header showed before
            // it was pooled.
            estimateTemplateLinesHeaderListTextView.LegacyBindings.Clear();

            if (estimateTemplateLineGroup != null)
            {
                estimateTemplateLinesHeaderListTextView.Text = estimateTemplateLineGroup.DisplayName;
                estimateTemplateLinesHeaderListTextView.Data = estimateTemplateLineGroup;
                estimateTemplateLinesHeaderListTextView.IsEnabled = true;
                // The binding keeps the caption in step if the group's DisplayName changes while
                // the header is shown.
                estimateTemplateLinesHeaderListTextView.LegacyBindings.Add("Text", estimateTemplateLineGroup, "DisplayName");
            }
            else
            {
                estimateTemplateLinesHeaderListTextView.Text = AppStrings.EstimateLines;
                // Data is cleared and the header disabled, so a click cannot reach a group this
                // header showed earlier.
                estimateTemplateLinesHeaderListTextView.Data = null;
                estimateTemplateLinesHeaderListTextView.IsEnabled = false;
            }

            sections.Add(headerSection);

            EstimateTemplateLinesSection estimateTemplateLinesSection;
            if (_cachedEstimateTemplateLinesSections.Count > 0)
            {
                estimateTemplateLinesSection = _cachedEstimateTemplateLinesSections.Pop();
            }
            else
            {
                estimateTemplateLinesSection = new EstimateTemplateLinesSection(Context)
                {
                    IsHeaderVisible = false
                };
                estimateTemplateLinesSection.GetItemViewType += (s, e) =>
                {
                    e.ViewType = typeof(EstimateTemplateLineListItemView);
                };
                estimateTemplateLinesSection.ItemClick += (s, e) =>
                {
                    ViewModel.EditEstimateTemplateLine((EstimateTemplateLineEntity)e.Item);
                };
            }

            // A reused lines section keeps its GetItemViewType and ItemClick handlers, so only its
            // items are swapped.
            estimateTemplateLinesSection.ItemsSource = estimateTemplateLines;

            estimateTemplateLinesSection.LegacyBindings.Clear();
            sections.Add(estimateTemplateLinesSection);

            // Totals exist only for named groups. Because of this, the totals pool can hold fewer
            // sections than the other two pools.
            if (estimateTemplateLineGroup != null)
            {
                EstimateTemplateLinesTotalsSection totalsSection;
                if (_cachedEstimateTemplateLinesTotalsSections.Count > 0)
                {
                    totalsSection = _cachedEstimateTemplateLinesTotalsSections.Pop();
                }
                else
                {
                    totalsSection = new EstimateTemplateLinesTotalsSection(Context);
                    totalsSection.GetItemViewType += (s, e) =>
                    {
                        e.ViewType = typeof(TotalItemListItemView);
                    };
                }

                totalsSection.ItemsSource = estimateTemplateLineGroup.TotalItems;

                sections.Add(totalsSection);
            }
        }

        private void UpdateToolBarButtons()
        {
            // New buttons replace both toolbar sides on every call. This method runs at bind time
            // and again after each save.
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, ViewModel.Save);
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        private void UpdateToolBarTitle()
        {
            //NOTE: Only bind the title on large devices, since a small device uses a different home view
            if (DeviceType != DeviceType.Tablet)
            {
                return;
            }

            // On tablets, the bindings and title are cleared first, so a landscape layout shows no
            // title and no stale binding remains. Only a portrait tablet binds the title to the
            // template's TemplateName.
            ToolBar.LegacyBindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait)
            {
                ToolBar.LegacyBindings.Add("Title", ViewModel.Template, "TemplateName", LegacyBindingMode.OneWay);
            }
        }

        #endregion Methods

        #region Event Arg Handlers

        private void ViewModelEstimateTemplateReloaded(object sender, EventArgs e)
        {
            // Rebuilds the group sections from the reloaded template's line groups.
            UpdateEstimateTemplateLineTableViewSections();
        }

        private void ViewModelAfterCloseEstimateTemplateLineView(object sender, EventArgs e)
        {
            // Rebuilds the group sections so that lines added, edited or regrouped in the line
            // editor are reflected here.
            UpdateEstimateTemplateLineTableViewSections();
        }

        /// <summary>
        /// Phones return without changes. Tablets also skip the rebuild when the template is
        /// Unchanged, and otherwise rebuild the group sections.
        /// </summary>
        private void ViewModel_Cancelled(object sender, EventArgs e)
        {
            //NOTE: Small devices are redirected to a home view.
            if (DeviceType == DeviceType.Phone)
            {
                return;
            }

            if (ViewModel.Template.EntityState == EntityState.Unchanged)
            {
                return;
            }

            UpdateEstimateTemplateLineTableViewSections();
        }

        /// <summary>
        /// Finds the first item, in table order, whose HasErrors is true, ignoring items that are
        /// not ListItemView. If no item has errors, nothing happens; otherwise focus is cleared and
        /// the table scrolls to that item.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            //NOTE: Target the first item which has error - for the case when there are multiple errors.
            var firstErrorItem = TableView.Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .FirstOrDefault(item => item.HasErrors);

            if (firstErrorItem == null)
            {
                return;
            }

            this.ClearCurrentFocus();

            TableView.SmoothScrollToItem(firstErrorItem);
        }

        private void ViewModel_Saved(object sender, EventArgs e)
        {
            // Recreates the Save and Cancel toolbar buttons after the view model reports a save.
            UpdateToolBarButtons();
        }

        /// <summary>
        /// A size change can mean rotation, so the tablet title is re-evaluated for the current
        /// orientation.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            UpdateToolBarTitle();
        }

        #endregion Event Arg Handlers

        #region Nested Classes

        /// <summary>
        /// Separate subclasses exist so the removal switch can sort pooled sections by type into
        /// their own stacks.
        /// </summary>
        private class EstimateTemplateLinesSection : TableViewListSection
        {
            public EstimateTemplateLinesSection(Context context)
                : base(context, true)
            {
            }
        }

        private class EstimateTemplateLinesHeaderSection : TableViewSection
        {
            public EstimateTemplateLinesHeaderSection(Context context)
                : base(context)
            {
            }
        }

        private class EstimateTemplateLinesTotalsSection : TableViewListSection
        {
            public EstimateTemplateLinesTotalsSection(Context context)
                : base(context, true)
            {
            }
        }

        #endregion Nested Classes
    }
}
