namespace JalneTia
{
    /// <summary>
    /// Shared logic of the quote line editors (product, labour, misc and BOM): the line is edited
    /// in place and saved with its quote; closing tells the caller whether editing finished and
    /// whether another line of the same kind is wanted.
    /// </summary>
    public class EstimateLineDetailBaseViewModel : ViewModel, IEstimateLineDetail
    {
        private EstimateLineEntity _estimateLine;
        public EstimateLineEntity EstimateLine
        {
            get => _estimateLine;
            private set => SetProperty(ref _estimateLine, value);
        }

        /// <summary>
        /// The amount label follows the quote's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(EstimateLine?.Estimate?.TaxCalculationMethodId);

        private EstimateLineDetailCallback _callback;

        public event EventHandler AfterCloseView;

        public EstimateLineDetailBaseViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        /// <summary>
        /// isPopPending means the previous line screen is closing as this one opens ("add
        /// another"), so this one comes in without animation.
        /// </summary>
        public virtual void Edit(EstimateLineEntity estimateLine, bool isPopPending, EstimateLineDetailCallback callback = null)
        {
            EstimateLine = estimateLine;
            _callback = callback;
            PushViewOnToWorkspace(isPopPending ? TransitionAnimation.None : TransitionAnimation.Slide);
        }

        public void Done()
        {
            if (!Validator.Validate(EstimateLine))
                return;

            Close(true, false);
        }

        public void AddAnother()
        {
            if (!Validator.Validate(EstimateLine))
                return;

            Close(true, true);
        }

        /// <summary>
        /// A new line is dropped with its BOM lines; an existing one gets its old values back.
        /// </summary>
        public void Cancel()
        {
            if (EstimateLine.EntityState == EntityState.Added)
                RemoveLine();
            else
                MellatraDomainContext.Default.RevertEntities(new List<Entity> { EstimateLine }.Concat(EstimateLine.EstimateBOMLines));

            Close(false, false);
        }

        protected void RemoveLine()
        {
            foreach (var estimateBOMLine in EstimateLine.EstimateBOMLines.ToList())
                MellatraDomainContext.Default.EstimateBOMLines.Remove(estimateBOMLine);

            MellatraDomainContext.Default.EstimateLines.Remove(EstimateLine);
        }

        public void AddNewEstimateLineGroup()
        {
            new EstimateLineGroupDetailViewModel(CurrentWorkspace).AddNew(EstimateLine.Estimate, group => EstimateLine.EstimateLineGroup = group);
        }

        protected void Close(bool isDone, bool isAddAnother)
        {
            var estimate = EstimateLine.Estimate;
            estimate?.CalcTotals();
            estimate?.RaisePropertyChanged(nameof(EstimateEntity.EstimateLines));

            PopViewFromWorkspace(isAddAnother ? TransitionAnimation.None : TransitionAnimation.Slide);
            AfterCloseView?.Invoke(this, EventArgs.Empty);
            _callback?.Invoke(isDone, isAddAnother);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // An unchanged line may always be left; a changed one must validate first.
            return !EstimateLine.IsAddedOrModified || Validator.Validate(EstimateLine);
        }
    }
}
