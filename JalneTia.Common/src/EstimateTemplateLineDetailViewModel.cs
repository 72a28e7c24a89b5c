/*
 * Edits quote template lines and routes each line to the right screen. The public AddNew asks for
 * a cost type, creates the line in the shared domain context and calls the one-argument Edit. For
 * a line still in the Added state, that Edit builds the cost type's editor subclass, passes it
 * IsNew, the result callback and close notifications, and lets it push its own screen; saved lines
 * open here instead. Done, Cancel and Delete all end in Close, which refreshes the template's
 * totals and line list before popping the screen and reporting.
 */
namespace JalneTia
{
    /// <summary>
    /// Editor for a saved quote template line of any kind. Lines being added open the editor for
    /// their cost type (1 product, 2 labour, 3 misc, 4 BOM), which derives from this class.
    /// </summary>
    public class EstimateTemplateLineDetailViewModel : ViewModel
    {
        private EstimateTemplateLineEntity _estimateTemplateLine;
        public EstimateTemplateLineEntity EstimateTemplateLine
        {
            get => _estimateTemplateLine;
            private set => SetProperty(ref _estimateTemplateLine, value);
        }

        /// <summary>
        /// The amount label follows the quote template's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(EstimateTemplateLine?.EstimateTemplate?.TaxCalculationMethodId);

        /// <summary>
        /// Public setter so ShowLineDetailForCostType can copy the flag onto the cost type editor
        /// it creates.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// Set only by the two-argument Edit; when it is null, Close reports nothing.
        /// </summary>
        private Action<bool> _result;

        /// <summary>
        /// Raised once the line screen has closed, so the template screen can refresh.
        /// </summary>
        public event EventHandler AfterCloseView;

        public EstimateTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(EstimateTemplateLineEntity estimateTemplateLine)
        {
            EstimateTemplateLine = estimateTemplateLine;

            // A line still being added is handed to its cost type's editor rather than shown on
            // this screen.
            if (estimateTemplateLine.EntityState == EntityState.Added)
                ShowLineDetailForCostType();
            else
                PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Opens this editor for the line; the result is true when it is done and false when it
        /// is cancelled.
        /// </summary>
        public void Edit(EstimateTemplateLineEntity estimateTemplateLine, Action<bool> result)
        {
            EstimateTemplateLine = estimateTemplateLine;
            _result = result;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        /// <summary>
        /// Asks for the kind of line, then adds it after the template's last line.
        /// </summary>
        public void AddNew(EstimateTemplateEntity estimateTemplate)
        {
            var items = new ActionSheetItems(CurrentWorkspace);
            items.Add(AppStrings.Product, () => AddNew(estimateTemplate, 1), ActionSheetButtonType.Other);
            items.Add(AppStrings.Labour, () => AddNew(estimateTemplate, 2), ActionSheetButtonType.Other);
            items.Add(AppStrings.Misc, () => AddNew(estimateTemplate, 3), ActionSheetButtonType.Other);
            items.Add(AppStrings.BOM, () => AddNew(estimateTemplate, 4), ActionSheetButtonType.Other);
            items.PresentActionSheet();
        }

        private void AddNew(EstimateTemplateEntity estimateTemplate, int costType)
        {
            IsNew = true;

            var line = new EstimateTemplateLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.EstimateTemplateLines.Add(line);
            line.EstimateTemplate = estimateTemplate;
            line.CostType = costType;
            // One past the highest existing sort order; DefaultIfEmpty makes an empty template
            // yield 0, so its first line gets 1, and sort orders 2 and 5 give 6.
            line.SortOrder = estimateTemplate.EstimateTemplateLines.Select(l => l.SortOrder).DefaultIfEmpty().Max() + 1;
            line.Quantity = 1;
            line.TaxRate = estimateTemplate.GetDefaultTaxRate(null);
            // Only labour lines take the system's default work type.
            if (costType == 2)
                line.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;
            estimateTemplate.RaisePropertyChanged(nameof(EstimateTemplateEntity.EstimateTemplateLines));

            Edit(line);
        }

        private void ShowLineDetailForCostType()
        {
            EstimateTemplateLineDetailViewModel viewModel = EstimateTemplateLine.CostType switch
            {
                1 => new ProductEstimateTemplateLineDetailViewModel(Workspace),
                2 => new LabourEstimateTemplateLineDetailViewModel(Workspace),
                3 => new MiscEstimateTemplateLineDetailViewModel(Workspace),
                4 => new BOMEstimateTemplateLineDetailViewModel(Workspace),
                _ => null
            };

            // For a cost type outside 1 to 4 no editor opens.
            if (viewModel == null)
                return;

            viewModel.IsNew = IsNew;
            // Relays the subclass editor's close as this instance's event, with this instance as
            // sender, so a listener on this object still hears it.
            viewModel.AfterCloseView += (sender, args) => AfterCloseView?.Invoke(this, EventArgs.Empty);
            viewModel.Edit(EstimateTemplateLine, _result);
        }

        public void Done()
        {
            if (!Validator.Validate(EstimateTemplateLine))
                return;

            Close(true);
        }

        /// <summary>
        /// A new line is dropped with its BOM lines; an existing one gets its old values back.
        /// </summary>
        public void Cancel()
        {
            if (EstimateTemplateLine.EntityState == EntityState.Added)
                RemoveLine();
            else
                MellatraDomainContext.Default.RevertEntities(new List<Entity> { EstimateTemplateLine }.Concat(EstimateTemplateLine.EstimateTemplateBOMLines));

            Close(false);
        }

        public void Delete()
        {
            RemoveLine();
            Close(true);
        }

        private void RemoveLine()
        {
            // Iterates a copy so the BOM line collection is not enumerated while its entries are
            // removed from the context.
            foreach (var bomLine in EstimateTemplateLine.EstimateTemplateBOMLines.ToList())
                MellatraDomainContext.Default.EstimateTemplateBOMLines.Remove(bomLine);

            MellatraDomainContext.Default.EstimateTemplateLines.Remove(EstimateTemplateLine);
        }

        private void Close(bool result)
        {
            var template = EstimateTemplateLine.EstimateTemplate;
            // Totals are recalculated on every close, including cancel and delete, so reverted or
            // removed lines stop counting.
            template?.CalcTotals();
            template?.RaisePropertyChanged(nameof(EstimateTemplateEntity.EstimateTemplateLines));

            // The screen is popped before AfterCloseView and the result fire, so listeners run
            // once it has gone.
            PopViewFromWorkspace(TransitionAnimation.Slide);
            AfterCloseView?.Invoke(this, EventArgs.Empty);
            _result?.Invoke(result);
        }

        public void AddNewEstimateTemplateLineGroup()
        {
            // The new group is attached to this line only when the group editor finishes with
            // Done.
            new EstimateTemplateLineGroupDetailViewModel(CurrentWorkspace).AddNew(EstimateTemplateLine.EstimateTemplate, group => EstimateTemplateLine.EstimateTemplateLineGroup = group);
        }

        public void EditEstimateTemplateBOMLine(EstimateTemplateBOMLineEntity estimateTemplateBOMLine)
        {
            new EstimateTemplateBOMLineDetailViewModel(CurrentWorkspace).Edit(estimateTemplateBOMLine);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An untouched line may always be dismissed; an added or modified one must validate.
            return !EstimateTemplateLine.IsAddedOrModified || Validator.Validate(EstimateTemplateLine);
        }
    }
}
