namespace JalneTia
{
    /// <summary>
    /// Edits one component line of a quote template's BOM line; it is saved with the template.
    /// </summary>
    public class EstimateTemplateBOMLineDetailViewModel : ViewModel
    {
        private EstimateTemplateBOMLineEntity _estimateTemplateBOMLine;
        public EstimateTemplateBOMLineEntity EstimateTemplateBOMLine
        {
            get => _estimateTemplateBOMLine;
            private set => SetProperty(ref _estimateTemplateBOMLine, value);
        }

        /// <summary>
        /// The amount label follows the quote template's tax calculation method.
        /// </summary>
        public string AmountLabelText => TaxHelper.GetAmountLabelText(EstimateTemplateBOMLine?.EstimateTemplate?.TaxCalculationMethodId);

        public EstimateTemplateBOMLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void Edit(EstimateTemplateBOMLineEntity estimateTemplateBOMLine)
        {
            EstimateTemplateBOMLine = estimateTemplateBOMLine;
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public void Done()
        {
            if (!Validator.Validate(EstimateTemplateBOMLine))
                return;

            PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // A changed component line must validate before the screen closes; the template's
            // totals follow the change.
            if (EstimateTemplateBOMLine.IsAddedOrModified && !Validator.Validate(EstimateTemplateBOMLine))
                return false;

            EstimateTemplateBOMLine.EstimateTemplate?.CalcTotals();
            return true;
        }
    }
}
