/*
 * Builds the Android editing screen for an estimate template as a stack of table sections:
 * template details, ungrouped lines, one header/lines/totals trio per non-empty line group,
 * template totals, notes, audit fields and, for templates that already exist, a delete button.
 * InitializeTableView creates the sections and stores the controls in fields. OnBind then binds
 * those controls to the view model's template and subscribes to its events. Reloads, a closed line
 * editor, or a cancel on a phone that leaves changes all rebuild the grouped-line sections.
 * Removed group sections are pushed onto three per-type stacks and popped again on the next
 * rebuild, so their controls and event handlers are reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using JalneTia.Framework.Controls;
using JalneTia.Framework.Controls.ExtensionMethods;
using JalneTia.Framework.Services;
using Android.Graphics.Drawables;

namespace JalneTia
{
    /// <summary>
    /// OnBind dereferences fields that only the Setup methods assign, so the table must already be
    /// initialized when the constructor calls it.
    /// </summary>
    public class EstimateTemplateDetailView : ToolBarTableView<EstimateTemplateDetailViewModel>
    {
        private ListLabelledEditText _templateName;
        private IMultilineTextEditor _description;
        private ListPickList _taxCalculationMethod;
        private TableViewListSection _totalsSection;
        private TableViewListSection _estimateTemplateNotes;

        /// <summary>
        /// Always sits at table index 1, straight after the details section; the grouped sections
        /// are inserted behind it.
        /// </summary>
        private TableViewListSection _estimateTemplateLinesNoGroupSection;
        /// <summary>
        /// Holds the grouped-line sections currently shown, in display order: header, lines and,
        /// for a real group, totals, repeated per group. Each rebuild empties it and refills it.
        /// </summary>
        private List<TableViewSection> _estimateTemplateLinesSections = new List<TableViewSection>();
        /// <summary>
        /// These three stacks are pools of sections removed in a rebuild;
        /// CreateEstimateTemplateLinesSections pops from them before constructing new ones, so
        /// handlers attached at creation stay with the reused section.
        /// </summary>
        private Stack<EstimateTemplateLinesSection> _cachedEstimateTemplateLinesSections = new Stack<EstimateTemplateLinesSection>();
        private Stack<EstimateTemplateLinesHeaderSection> _cachedEstimateTemplateLinesHeaderSections = new Stack<EstimateTemplateLinesHeaderSection>();
        private Stack<EstimateTemplateLinesTotalsSection> _cachedEstimateTemplateLinesTotalsSections = new Stack<EstimateTemplateLinesTotalsSection>();

        private ListLabelledTextView _createdBy;
        private ListLabelledTextView _createdOn;

        public EstimateTemplateDetailView(MainActivity mainActivity, EstimateTemplateDetailViewModel viewModel) : base(mainActivity, viewModel)
        {
            OnBind();
        }

        protected override void OnBind()
        {
            // Every subscription here has a matching unsubscribe in OnUnbind; adding an event to
            // one list without the other leaves the view model holding this view.
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.Cancelled += ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateTemplateLineView += ViewModelAfterCloseEstimateTemplateLineView;
            ViewModel.EstimateTemplateReloaded += ViewModelEstimateTemplateReloaded;

            UpdateToolBarButtons();
            UpdateToolBarTitle();

            _templateName.Bindings.Add(nameof(ListLabelledEditText.Text), ViewModel.Template, nameof(EstimateTemplateEntity.EstimateTemplateName));
            // The bound property depends on a feature toggle, so the same editor control edits
            // either the plain or the formatted description.
            _description.Bindings.Add(nameof(IMultilineTextEditor.Text), ViewModel.Template, GetEstimateDescriptionBiding());
            _taxCalculationMethod.ItemsSource = ViewModel.TaxCalculationMethods;
            _taxCalculationMethod.Bindings.Add(nameof(ListPickList.SelectedItem), ViewModel.Template, nameof(EstimateTemplateEntity.TaxCalculationMethod));

            // One-way because totals are derived by the entity and are only displayed here.
            _totalsSection.Bindings.Add(nameof(TableViewListSection.ItemsSource), ViewModel.Template, nameof(EstimateTemplateEntity.TotalItems), BindingMode.OneWay);

            // Sets the ungrouped line list and inserts the grouped sections between the ungrouped
            // lines and the totals section.
            UpdateEstimateTemplateLineTableViewSections();

            _estimateTemplateNotes.Bindings.Add(nameof(TableViewListSection.ItemsSource), ViewModel.Template, nameof(EstimateTemplateEntity.EstimateTemplateNotes), BindingMode.OneWay);

            _createdBy.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Template, nameof(EstimateTemplateEntity.CreatedBy));
            // Shows the creation timestamp as text through a converter; one-way, so the read-only
            // field never writes back.
            _createdOn.Bindings.Add(nameof(ListLabelledTextView.Text), ViewModel.Template, nameof(EstimateTemplateEntity.CreatedOn), BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.DayMonthYearHourMinute));

            // Refreshes the table once after all bindings are in place, then starts the screen at
            // the top.
            TableView.NotifyItemsChanged();
            TableView.ScrollToTop();
        }

        /// <summary>
        /// Returns the name of the entity property to bind: Description when the legacy HTML editor
        /// feature is off, FormattedDescription when it is on.
        /// </summary>
        private string GetEstimateDescriptionBiding()
        {
            if (!FeatureToggleHelper.IsFeatureEnabled(Feature.UseLegacyHtmlEditor))
            {
                return nameof(EstimateTemplateEntity.Description);
            }
            return nameof(EstimateTemplateEntity.FormattedDescription);
        }

        protected override void OnUnbind()
        {
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.Cancelled -= ViewModel_Cancelled;
            ViewModel.AfterCloseEstimateTemplateLineView -= ViewModelAfterCloseEstimateTemplateLineView;
            ViewModel.EstimateTemplateReloaded -= ViewModelEstimateTemplateReloaded;

            base.OnUnbind();
        }

        /// <summary>
        /// Section order is fixed: 0 details, 1 ungrouped lines, 2 totals, 3 notes, 4 audit.
        /// UpdateEstimateTemplateLineTableViewSections relies on index 2 to place grouped sections
        /// ahead of the totals.
        /// </summary>
        protected override void InitializeTableView(TableView tableView)
        {
            tableView.Sections.Add(SetupDetailSection());
            tableView.Sections.Add(SetupLinesSection());
            tableView.Sections.Add(SetupTotalsSection());
            tableView.Sections.Add(SetupNotesSection());
            tableView.Sections.Add(SetupAuditSection());

            // A template still in the Created state has no delete button; every other state gets
            // one in a section of its own at the end.
            if (ViewModel.Template.EntityState != EntityState.Created)
            {
                tableView.Sections.Add(new TableViewSection(Context)
                {
                    new ListButton(Context, SystemButtonType.Delete, async () => { await ViewModel.Delete(); })
                });
            }
        }

        private TableViewSection SetupDetailSection()
        {
            var section = new TableViewSection(Context, string.Format(AppStrings.ItemTemplateInfo, TemplateHelpers.TemplateType(typeof(EstimateTemplateEntity))));

            _templateName = new ListLabelledEditText(Context, AppStrings.TemplateName)
            {
                Hint = AppStrings.Required,
                Gravity = Android.Views.GravityFlags.End
            };
            section.Add(_templateName);

            _description = MultilineTextEditControlFactory.GetControl(Context, AppStrings.Description);
            _description.Orientation = Android.Widget.Orientation.Vertical;
            _description.IsEnabled = true;
            section.Add(_description.GetView());

            _taxCalculationMethod = new ListPickList(Context, AppStrings.TaxCalculationMethodId)
            {
                DisplayPath = nameof(TaxCalculationMethodEntity.Description),
                IsEnabled = true
            };
            section.Add(_taxCalculationMethod);

            return section;
        }

        private TableViewSection SetupLinesSection()
        {
            // Always present, even with no ungrouped lines, because its add button is the only way
            // to create a line from this screen. The empty hint stays hidden.
            _estimateTemplateLinesNoGroupSection = new TableViewListSection(Context, AppStrings.EstimateLines, true)
            {
                AddButtonText = AppStrings.AddNewEstimateLine,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };

            _estimateTemplateLinesNoGroupSection.GetItemViewType += (s, e) => { e.ViewType = typeof(EstimateTemplateLineListItemView); };

            _estimateTemplateLinesNoGroupSection.ItemClick += (s, e) => { ViewModel.EditEstimateTemplateLine((EstimateTemplateLineEntity)e.Item); };

            _estimateTemplateLinesNoGroupSection.AddButtonClick += (s, e) => { ViewModel.AddNewEstimateTemplateLine(); };

            return _estimateTemplateLinesNoGroupSection;
        }

        /// <summary>
        /// These three empty subclasses exist only so the rebuild can tell removed sections apart
        /// by type and return each to the matching stack.
        /// </summary>
        private class EstimateTemplateLinesSection : TableViewListSection
        {
            public EstimateTemplateLinesSection(Android.Content.Context context) : base(context, true)
            {
            }
        }

        private class EstimateTemplateLinesHeaderSection : TableViewSection
        {
            public EstimateTemplateLinesHeaderSection(Android.Content.Context context) : base(context)
            {
            }
        }

        private class EstimateTemplateLinesTotalsSection : TableViewListSection
        {
            public EstimateTemplateLinesTotalsSection(Android.Content.Context context) : base(context, true)
            {
            }
        }

        private TableViewListSection SetupTotalsSection()
        {
            _totalsSection = new TableViewListSection(Context, AppStrings.EstimateTotals, true);
            _totalsSection.GetItemViewType += (s, e) => { e.ViewType = typeof(TotalItemListItemView); };
            return _totalsSection;
        }

        private TableViewListSection SetupNotesSection()
        {
            // Unlike the lines section, a no-notes hint text is set, but it starts hidden.
            _estimateTemplateNotes = new TableViewListSection(Context, AppStrings.EstimateNotes, true)
            {
                AddButtonText = AppStrings.AddNewEstimateNote,
                NoItemsHint = AppStrings.NoEstimateNotes,
                IsAddButtonVisible = true,
                IsNoItemsHintVisible = false
            };

            _estimateTemplateNotes.GetItemViewType += (s, e) => { e.ViewType = typeof(EstimateTemplateNoteListItemView); };

            _estimateTemplateNotes.ItemClick += (s, e) => { ViewModel.EditEstimateTemplateNote((EstimateTemplateNoteEntity)e.Item); };

            _estimateTemplateNotes.AddButtonClick += (s, e) => { ViewModel.AddNewEstimateTemplateNote(); };

            return _estimateTemplateNotes;
        }

        private TableViewSection SetupAuditSection()
        {
            var section = new TableViewSection(Context, AppStrings.AuditInformation);

            // Audit fields are disabled and only display values bound in OnBind.
            _createdBy = new ListLabelledTextView(Context, AppStrings.EnteredBy) { IsEnabled = false };
            section.Add(_createdBy);

            _createdOn = new ListLabelledTextView(Context, AppStrings.EnteredOn) { IsEnabled = false };
            section.Add(_createdOn);

            return section;
        }

        /// <summary>
        /// Re-points the ungrouped section at the template's current ungrouped lines, then removes
        /// every grouped section from the table and pools it. It builds fresh sections for each
        /// group that has lines and inserts them from index 2. Item-change notifications are
        /// suspended for the whole swap and resumed in finally, so an exception cannot leave the
        /// table suspended.
        /// </summary>
        private void UpdateEstimateTemplateLineTableViewSections()
        {
            _estimateTemplateLinesNoGroupSection.ItemsSource =
                ViewModel.Template.EstimateTemplateLinesWithNoGroup;

            TableView.SuspendItemsChanged();

            try
            {
                // Iterates a copy because the loop removes entries from the list it would
                // otherwise be enumerating.
                foreach (var section in _estimateTemplateLinesSections.ToList())
                {
                    TableView.Sections.Remove(section);
                    _estimateTemplateLinesSections.Remove(section);

                    // Only the three private section types are ever added to the list, so each
                    // removed section lands in exactly one stack.
                    switch (section)
                    {
                        case EstimateTemplateLinesSection estimateTemplateLines:
                            _cachedEstimateTemplateLinesSections.Push(estimateTemplateLines);
                            break;

                        case EstimateTemplateLinesHeaderSection estimateTemplateLinesHeader:
                            _cachedEstimateTemplateLinesHeaderSections.Push(estimateTemplateLinesHeader);
                            break;

                        case EstimateTemplateLinesTotalsSection estimateTemplateLinesTotals:
                            _cachedEstimateTemplateLinesTotalsSections.Push(estimateTemplateLinesTotals);
                            break;
                    }
                }

                foreach (var estimateTemplateLineGroup in ViewModel.Template.EstimateTemplateLineGroups)
                {
                    var estimateTemplateLines = estimateTemplateLineGroup.EstimateTemplateLines.ToList();

                    // A group with no lines gets no sections at all: no header and no totals.
                    if (estimateTemplateLines.Count() == 0)
                    {
                        continue;
                    }

                    CreateEstimateTemplateLinesSections(estimateTemplateLines, estimateTemplateLineGroup, _estimateTemplateLinesSections);
                }

                // Index 2 is just after details and ungrouped lines. For two groups with lines,
                // the sections land at indexes 2 to 7, and the template totals shift from 2 to 8.
                var j = 2;
                foreach (var lineSection in _estimateTemplateLinesSections)
                {
                    TableView.Sections.Insert(j, lineSection);
                    j += 1;
                }
            }
            finally
            {
                TableView.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// Appends a header, a lines section and, when the group is not null, a group totals
        /// section to the given list. Each one is popped from its pool if available, otherwise
        /// constructed with its handlers. Every reused section is reset, so nothing from its
        /// previous group remains.
        /// </summary>
        private void CreateEstimateTemplateLinesSections(IEnumerable<EstimateTemplateLineEntity> estimateTemplateLines, EstimateTemplateLineGroupEntity estimateTemplateLineGroup, List<TableViewSection> sections)
        {
            EstimateTemplateLinesHeaderSection headerSection;
            if (_cachedEstimateTemplateLinesHeaderSections.Count > 0)
            {
                headerSection = _cachedEstimateTemplateLinesHeaderSections.Pop();
            }
            else
            {
                // A new header holds exactly one ListTextView. Its click handler reads the group
                // from the view's Data at click time, so it stays correct after the header is
                // reused for another group.
                headerSection = new EstimateTemplateLinesHeaderSection(Context) { IsHeaderVisible = false };
                var view = new ListTextView(Context) { Gravity = Android.Views.GravityFlags.CenterHorizontal, BackgroundColor = ColorHelper.Aluminium };
                view.ItemClick += (s, e) =>
                {
                    ViewModel.EditEstimateTemplateLineGroup((EstimateTemplateLineGroupEntity)((ListTextView)s).Data);
                };
                headerSection.Add(view);
            }

            // Relies on the single item added above; a pooled header still has it.
            var listTextView = (ListTextView)headerSection.Items[0];
            listTextView.BackgroundColor = ColorHelper.Aluminium;
            // Clears bindings so a reused header stops following the DisplayName of the group it
            // showed before.
            listTextView.Bindings.Clear();

            // With a real group, the label is tappable and bound to the group's name. With a null
            // group, it shows the generic lines title, carries no data and is disabled, so the
            // click handler is never reached with null.
            if (estimateTemplateLineGroup != null)
            {
                listTextView.Text = estimateTemplateLineGroup.DisplayName;
                listTextView.Data = estimateTemplateLineGroup;
                listTextView.IsEnabled = true;
                listTextView.Bindings.Add(nameof(ListTextView.Text), estimateTemplateLineGroup, nameof(EstimateTemplateLineGroupEntity.DisplayName));
            }
            else
            {
                listTextView.Text = AppStrings.EstimateLines;
                listTextView.Data = null;
                listTextView.IsEnabled = false;
            }

            sections.Add(headerSection);

            EstimateTemplateLinesSection lineSection;
            if (_cachedEstimateTemplateLinesSections.Count > 0)
            {
                lineSection = _cachedEstimateTemplateLinesSections.Pop();
            }
            else
            {
                lineSection = new EstimateTemplateLinesSection(Context) { IsHeaderVisible = false };
                // Each handler is attached only when the section is created; pooled sections keep
                // theirs, which is why nothing is attached after popping.
                lineSection.GetItemViewType += (s, e) =>
                {
                    e.ViewType = typeof(EstimateTemplateLineListItemView);
                };

                lineSection.ItemClick += (s, e) =>
                {
                    ViewModel.EditEstimateTemplateLine((EstimateTemplateLineEntity)e.Item);
                };
            }

            lineSection.ItemsSource = estimateTemplateLines;
            // ItemsSource is assigned directly, so any leftover bindings are cleared to keep them
            // from overwriting it.
            lineSection.Bindings.Clear();

            sections.Add(lineSection);

            // Only a real group gets a totals section; a null group yields a header and lines
            // only.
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

        /// <summary>
        /// Replaces both toolbar buttons with new ones; it runs again after a save.
        /// </summary>
        private void UpdateToolBarButtons()
        {
            ToolBar.RightView = new ToolBarButton(Context, SystemButtonType.Save, AppStrings.Save, ViewModel.Save);
            ToolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel);
        }

        /// <summary>
        /// Only phones show a title, and only in landscape, where it follows the template name.
        /// Bindings are cleared and the title nulled first, so after a turn back to portrait no
        /// binding keeps refilling it.
        /// </summary>
        private void UpdateToolBarTitle()
        {
            if (DeviceType != DeviceType.Phone)
                return;

            ToolBar.Bindings.Clear();
            ToolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
                ToolBar.Bindings.Add(nameof(ToolBar.Title), ViewModel.Template, nameof(EstimateTemplateEntity.TemplateName), BindingMode.OneWay);
        }

        protected override void OnShow()
        {
            // Reports screen data to the view model before the base class shows the view.
            ViewModel.SendScreenData(null);
            base.OnShow();
        }

        private void ViewModelEstimateTemplateReloaded(object sender, EventArgs e)
        {
            UpdateEstimateTemplateLineTableViewSections();
        }

        private void ViewModelAfterCloseEstimateTemplateLineView(object sender, EventArgs e)
        {
            UpdateEstimateTemplateLineTableViewSections();
        }

        /// <summary>
        /// Looks through all sections in table order and picks the first list item reporting
        /// errors. If none is found, it does nothing. Otherwise it clears focus so the keyboard or
        /// editor lets go, then scrolls that item into view.
        /// </summary>
        private void ViewModel_ValidationFailed(object sender, EventArgs e)
        {
            var itemView = TableView.Sections.SelectMany(section => section.Items).OfType<ListItemView>().FirstOrDefault(item => item.HasErrors);

            if (itemView == null)
            {
                return;
            }

            this.ClearCurrentFocus();

            TableView.SmoothScrollToItem(itemView);
        }

        private void ViewModel_Cancelled(object sender, EventArgs e)
        {
            // Skips the rebuild on tablets and when the template has no changes. Otherwise it
            // rebuilds the grouped sections so they match the template's state after the cancel.
            if (DeviceType == DeviceType.Tablet || ViewModel.Template.EntityState == EntityState.Unchanged)
            {
                return;
            }

            UpdateEstimateTemplateLineTableViewSections();
        }

        private void ViewModel_Saved(object sender, EventArgs e)
        {
            UpdateToolBarButtons();
        }

        /// <summary>
        /// A size change can be a rotation, so the phone title is re-evaluated against the new
        /// orientation.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }
    }
}
